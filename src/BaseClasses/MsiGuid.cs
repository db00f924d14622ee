using System;

namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
    /// <summary>
    /// Opject representing guids formatted for MSI-Applications.
    /// Best Practice: deliver any GUID-Parameter with this object and not as string or GUID.
    /// </summary>
    public class MsiGuid
    {
        /// <summary>
        /// No exception
        /// </summary>
        /// <param name="guidStr"></param>
        /// <param name="guidObj"></param>
        /// <returns>null = ok; not null = exception message</returns>
        public static string TryToInitialize(string guidStr, out MsiGuid guidObj)
        {
            string s = null;
            guidObj = null;
            try
            {
                guidObj = new MsiGuid(guidStr);
            }
            catch (Exception exce)
            {
                s = exce.Message;
            }
            return s;
        }

        private Guid _guid;

        public System.Guid GetGuid()
        {
            return _guid;
        }

        public MsiGuid(Guid guid)
        {
            _guid = guid;
        }
        public MsiGuid()
        {
            _guid = Guid.NewGuid();
        }
        public MsiGuid(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                throw new ArgumentNullException("guid");
            }
            // alter format, for 'normal'-guids just translate the form from PK to Standard:
            guid = guid.Replace("_", "-");

            _guid = new Guid(guid);
        }

        /// <summary>
        /// Case-Insensitive returns guid in all caps
        /// </summary>
        public string Standard
        {
            get
            {
                return "{" + _guid.ToString().ToUpperInvariant() + "}";
            }
        }

        /// <summary>
        /// For Use with many Microsoft Installer API calls;
        /// </summary>
        /// <returns></returns>
        public string PK
        {
            // Same as Standard but without braces and with underscores instead of hyphens.
            get { return _guid.ToString().ToUpperInvariant().Replace("-", "_"); }
        }

        /// <summary>
        /// Guid in all caps without the "-" separators
        /// </summary>
        public string OnlyDigits
        {
            get { return _guid.ToString().ToUpperInvariant().Replace("-", ""); }
        }

        public override string ToString()
        {
            return Standard;
        }

        #region Comparison and Equality
        public static bool operator ==(MsiGuid first, MsiGuid second)
        {
            // Also true when both are null. Otherwise the GUIDs are compared as strings, ignoring
            // case.
            if (Object.Equals(first, second))
                return true;
            if (Object.Equals(first, null) || Object.Equals(second, null))
            {
                return false;
            }
            return string.Compare(first.Standard, second.Standard, StringComparison.OrdinalIgnoreCase) == 0;
        }

        public static bool operator !=(MsiGuid first, MsiGuid second)
        {
            return !(first == second);
        }

        /// <summary>
        /// Equals and GetHashCode still compare by reference, so two instances that are equal by ==
        /// are not equal in collections or when Equals is called.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion //Comparison and Equality
    }
}
