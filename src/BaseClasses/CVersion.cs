using System;
using System.Diagnostics;

namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
    /// <summary>
    /// Object of the class represents version of the product in the structure, which is more suitable for the calculations, comparisons, etc.
    /// </summary>
    [DebuggerDisplay("{Complete}")]
    public class CVersion : MessageSender
    {
        #region Public properties, events, indexer

        /// <summary>
        /// When set, TechnVersion returns this text exactly and ignores the parsed parts.
        /// </summary>
        private string m_TechnVersion;
        private char m_CodeChar;

        /// <summary>
        /// Defines how much parts of the version string were initialized (up to 8). 
        /// </summary>
        public int PartsInitialized
        {
            // This is 1-4 or 8 after parsing; parts beyond it stay 0.
            get { return m_PartsInitialized; }
        }


        /// <summary>
        /// Release character at the beginning of the version (e.g. 'V')
        /// </summary>
        public char CodeChar
        {
            get { return m_CodeChar; }
            set { m_CodeChar = value; }
        }

        /// <summary>
        /// Returns the version of the product in MSI version format (00.00.0000)
        /// </summary>
        public string MSIVersion
        {
            // Only the first three parts are used, e.g. parts 9,6,15 give "09.06.0015".
            get { return String.Format("{0:d2}.{1:d2}.{2:d4}", m_Parts[0], m_Parts[1], m_Parts[2]); }
        }

        /// <summary>
        /// Returns the version of the product in format of only 4 parts of version (V09.06.00.03) - without parts 5-8 - for SW5
        /// </summary>
        public string OnlyFourParts
        {
            get { return String.Format("{4}{0:d2}.{1:d2}.{2:d2}.{3:d2}", m_Parts[0], m_Parts[1], m_Parts[2], m_Parts[3], m_CodeChar); }
        }


        /// <summary>
        /// Returns the version of the product in format without "V", as 09.06.00.03_00.00 - without release character at all. For AS Setup folders scan.
        /// </summary>
        public string Develop
        {
            get { return String.Format("{0:d2}.{1:d2}.{2:d2}.{3:d2}_{4:d2}.{5:d2}", m_Parts[0], m_Parts[1], m_Parts[2], m_Parts[3], m_Parts[4], m_Parts[5]); }
        }


        /// <summary>
        /// Returns the version in form V9.6
        /// </summary>
        public string ShortVersion
        {
            // The parts are unpadded and 'V' is fixed regardless of CodeChar, e.g. "V9.6".
            get { return String.Format("V{0}.{1}", m_Parts[0], m_Parts[1]); }
        }

        /// <summary>
        /// Returns the version of the product in format 9.6, without "V" and further parts
        /// </summary>
        public string VeryShortVersion
        {
            get { return String.Format("{0}.{1}", m_Parts[0], m_Parts[1]); }
        }


        /// <summary>
        /// Returns the version of the product in format V9.6 SP15 HF12
        /// </summary>
        public string VersionString
        {
            get
            {
                string result = String.Format("V{0}.{1}", m_Parts[0], m_Parts[1]);

                // Part 2 is read as service pack and part 3 as hotfix; each is left out when zero,
                // e.g. 9,6,0,3 gives "V9.6 HF3".
                ushort sp = m_Parts[2];
                ushort hf = m_Parts[3];

                if (sp > 0)
                    result += String.Format(" SP{0}", sp);

                if (hf > 0)
                    result += String.Format(" HF{0}", hf);

                return result;
            }
        }


        /// <summary>
        /// Returns the version of the product in format V09.06.00.03_00.00.00.00
        /// </summary>
        public string Release
        {
            // Same as Complete but prefixed with CodeChar.
            get { return String.Format("{8}{0:d2}.{1:d2}.{2:d2}.{3:d2}_{4:d2}.{5:d2}.{6:d2}.{7:d2}", m_Parts[0], m_Parts[1], m_Parts[2], m_Parts[3], m_Parts[4], m_Parts[5], m_Parts[6], m_Parts[7], m_CodeChar); }
        }

        /// <summary>
        /// Returns the version of the product in Core format, without character at the beginning (09.06.00.00_11.00.00.00)
        /// </summary>
        public string Complete
        {
            get { return String.Format("{0:d2}.{1:d2}.{2:d2}.{3:d2}_{4:d2}.{5:d2}.{6:d2}.{7:d2}", m_Parts[0], m_Parts[1], m_Parts[2], m_Parts[3], m_Parts[4], m_Parts[5], m_Parts[6], m_Parts[7]); }
        }

        /// <summary>
        /// Returns the version of the product, how it is specified in registry (for the technical versions, it reads registry - therein VNN+4 parts only)
        /// </summary>
        public string TechnVersion
        {
            get
            {
                if (string.IsNullOrEmpty(m_TechnVersion))
                {
                    // Constructed from the stored strings, there is no technical names
                    return String.Format("{4}{0:d2}.{1:d2}.{2:d2}.{3:d2}", m_Parts[0], m_Parts[1], m_Parts[2], m_Parts[3], m_CodeChar);
                }
                else
                {
                    // Created from technical name, which was specified during construction - simply copy it
                    return m_TechnVersion;
                }
            }
            set { m_TechnVersion = value; }
        }


        /// <summary>
        /// Indexer - allows to read or write (not from external, thanks to internal classes...) version parts 
        /// </summary>
        /// <param name="part"></param>
        /// <returns></returns>
        public ushort this[VersionPart part]
        {
            get { return GetPart(part); }
            // Setting changes the parts in place, so equality and ordering of this object change
            // too.
            set { m_Parts[(int)part] = value; }
        }

        /// <summary>
        /// Method to allow getting version part (from outside there is no possibility to set the parts only with the predefined constructor...)
        /// </summary>
        /// <param name="part"></param>
        /// <returns></returns>
        public ushort GetPart(VersionPart part)
        {
            // The VersionPart value is used as the array index and must be in 0..7.
            return m_Parts[(int)part];
        }
        #endregion


        #region Public operators

        /// <summary>
        /// Compares two CVersion objects with the servicepack and hotfix numbers.
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static bool operator !=(CVersion first, CVersion second)
        {
            // Defined through == so both stay consistent, including for null.
            return !(first == second);
        }


        /// <summary>
        /// Compares two CVersion objects with the servicepack and hotfix numbers.
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static bool operator <(CVersion first, CVersion second)
        {
            // Built from >= so that null sorts below any version.
            return !(first >= second);
        }

        /// <summary>
        /// Compares two CVersion objects with the servicepack and hotfix numbers.
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static bool operator >(CVersion first, CVersion second)
        {
            return !(first <= second);
        }

        /// <summary>
        /// Compares version objects with the servicepack and hotfix numbers.
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static bool operator ==(CVersion first, CVersion second)
        {
            // Object.Equals is used instead of == to avoid recursing into this operator; it is
            // true for the same reference or two nulls.
            if (Object.Equals(first, second))
                return true;
            else if (Object.Equals(first, null) || Object.Equals(second, null))
            {
                return false;
            }

            for (int i = 0; i < 8; ++i)
            {
                if (first.m_Parts[i] != second.m_Parts[i])
                {
                    return false;
                }
            }

            return true;
        }



        /// <summary>
        /// Returns true if the first version is less or equal to the second version.
        /// </summary>
        /// <param name="first">Lower version.</param>
        /// <param name="second">Higher version.</param>
        /// <returns>True if whether the first version is equal or lower than the second version.</returns>
        public static bool operator <=(CVersion first, CVersion second)
        {
            // For equal references or two nulls the result is true.
            if (Object.Equals(first, second))
                return true;
            else if (Object.Equals(first, null) || Object.Equals(second, null))
            {
                // A null counts as lower than any version, so null <= x is true and x <= null is
                // false.
                return Object.Equals(first, null);
            }


            // Compared part by part from the most significant; the first differing part decides,
            // e.g. 9.6.1 <= 9.7.0 because 6 < 7.
            for (int i = 0; i < 8; ++i)
            {
                if (first.m_Parts[i] > second.m_Parts[i])
                {
                    return false;
                }

                if (first.m_Parts[i] < second.m_Parts[i])
                {
                    return true;
                }
            }

            // All eight parts equal.
            return true;
        }

        /// <summary>
        /// Returns true, if the first version is greater or equal to the second version.
        /// </summary>
        /// <param name="first">Higher version.</param>
        /// <param name="second">Lower version.</param>
        /// <returns>True, if the first version is greater or equal to the second version.</returns>
        public static bool operator >=(CVersion first, CVersion second)
        {
            if (Object.Equals(first, second))
                return true;
            else if (Object.Equals(first, null) || Object.Equals(second, null))
            {
                // Mirror of <=: x >= null is true and null >= x is false.
                return Object.Equals(second, null);
            }

            for (int i = 0; i < 8; ++i)
            {
                if (first.m_Parts[i] > second.m_Parts[i])
                {
                    return true;
                }

                if (first.m_Parts[i] < second.m_Parts[i])
                {
                    return false;
                }
            }

            return true;
        }
        #endregion


        #region Public static methods

        /// <summary>
        /// Returns negative number, if version1 is smaller than version2, 0 - if they are equal, positive number if version1 > version2.
        /// </summary>
        /// <param name="version1"></param>
        /// <param name="version2"></param>
        /// <returns></returns>
        public static int Compare(CVersion version1, CVersion version2)
        {
            return Compare(version1, version2, true);
        }

        /// <summary>
        /// Returns negative number, if version1 is smaller than version2, 0 - if they are equal, positive number if version1 > version2.
        /// </summary>
        /// <param name="version1"></param>
        /// <param name="version2"></param>
        /// <param name="compareAllNumbers">Compare all version numbers, or only first four values (SP11 Update 2 is the same as SP11 Update 2 + 12.0)</param>
        /// <returns></returns>
        public static int Compare(CVersion version1, CVersion version2, bool compareAllNumbers)
        {
            // Null is ordered lowest; both null compare as equal.
            if (version1 == null && version2 == null)
                return 0;
            else if (version1 == null)
                return -1;
            else if (version2 == null)
                return 1;

            // Reparsing OnlyFourParts gives copies with parts 4-7 cleared; the originals are not
            // changed.
            if (!compareAllNumbers)
            {
                // The prefix character survives the round trip, but any stored technical name is
                // lost, which does not matter for comparing.
                version1 = new CVersion(version1.OnlyFourParts);
                version2 = new CVersion(version2.OnlyFourParts);
            }

            // Only -1, 0 or 1 is returned.
            if (version1 == version2)
                return 0;
            else if (version1 > version2)
                return 1;
            else
                return -1;
        }
        #endregion


        #region Fields and constructors

        /// <summary>
        /// Always eight parts; any part not parsed stays 0 and takes part in comparisons.
        /// </summary>
        private ushort[] m_Parts = new ushort[8];
        private int m_PartsInitialized = 8;


        /// <summary>
        /// Initializes the object from the version string "V08.05.00.00_10.00.00.00" or "08.05.00.00_10.00.00.00"
        /// </summary>
        /// <param name="releaseVersion"></param>
        public CVersion(string releaseVersion)
            : this(releaseVersion, null)
        {
        }


        /// <summary>
        /// Initializes the object from the version string "V08.05.00.00_10.00.00.00" or "08.05.00.00_10.00.00.00".
        /// Optionally may save also the technical name
        /// </summary>
        /// <param name="releaseVersion"></param>
        /// <param name="technVersion"></param>
        public CVersion(string releaseVersion, string technVersion)
        {
            SetContext("ctor()");
            // The raw text is kept for log messages, since releaseVersion is changed below.
            var tmpVersion = releaseVersion;
            m_TechnVersion = technVersion;

            // Empty string is not allowed
            if (string.IsNullOrEmpty(tmpVersion))
                throw new SiaException("Release Version string is empty.");

            // A leading letter is taken as the release character; otherwise 'V' is assumed and the
            // string is parsed as given.
            m_CodeChar = tmpVersion[0];
            if (Char.IsLetter(m_CodeChar))
            {
                // Remove the first letter (release character)
                releaseVersion = releaseVersion.Substring(1).Trim();
            }
            else
            {
                // Any other non-digit first character, such as '_', is kept in the string and
                // makes part 0 unparsable, which then becomes 0.
                m_CodeChar = 'V';
            }

            // There is also possibility of underscore, instead of dot
            releaseVersion = releaseVersion.Replace('_', '.');

            // Split the string to parts
            string[] parts = releaseVersion.Split('.');

            int elemCount = parts.Length;
            // More than eight parts: the ninth onward are ignored.
            if (elemCount > 8)
            {
                RaiseLogMessage(LogMessageSeverity.Info1, "Unexpected format of version string (more than 8 parts will be ignored): " + tmpVersion);
                // Do only first 8 parts
                elemCount = 8;
            }
            else if ((elemCount > 4) && (elemCount < 8))
            {
                RaiseLogMessage(LogMessageSeverity.Info1, "Unexpected format of version string (only first 4 parts will be used): " + tmpVersion);
                // Do only first 4 parts
                elemCount = 4;
            }

            // One to four parts are taken as given, e.g. "9.6" sets two parts.
            m_PartsInitialized = elemCount;

            for (int i = 0; i < elemCount; ++i)
            {
                // A part that is not a number in 0..65535 becomes 0 with a log entry; the
                // constructor does not throw for it.
                if (!UInt16.TryParse(parts[i], out m_Parts[i]))
                {
                    RaiseLogMessage(LogMessageSeverity.Info1, string.Format("Unexpected format of the Release Version string: part {0} is not recognized as number - {1}; Release: {2}", i, parts[i], tmpVersion));
                    // TryParse already sets 0 on failure; the explicit assignment makes that
                    // plain.
                    m_Parts[i] = 0;
                }
            }
        }


        /// <summary>
        /// Zero version
        /// </summary>
        public static readonly CVersion Zero = new CVersion("0");
        #endregion

        /// <summary>
        /// Reference-based hash, matching reference Equals below; == compares by value instead, so
        /// equal versions can have different hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Reference equality, which differs from the value comparison done by ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Checks whether the string can be read as a version string
        /// </summary>
        /// <param name="ver"></param>
        /// <returns></returns>
        public static bool IsValidVersionString(string ver)
        {
            bool isValid = false;
            if (!string.IsNullOrEmpty(ver))
            {
                // Any leading non-digit is dropped here, not just a letter as in the constructor.
                if (!Char.IsDigit(ver, 0))
                {
                    ver = ver.Substring(1).Trim();
                }

                // A lone prefix character such as "V" is not valid.
                if (!string.IsNullOrEmpty(ver))
                {
                    ver = ver.Replace('_', '.');
                    string[] partsTmp = ver.Split('.');
                    UInt16 parseNum = 0;
                    int i = 0;
                    foreach (var p in partsTmp)
                    {
                        ++i;
                        // Only the first eight parts are checked, matching the constructor, which
                        // ignores the rest.
                        if (i == 9)
                        {
                            break;
                        }
                        // An empty part, e.g. from "9..6", fails TryParse and makes the whole
                        // string invalid.
                        if (!UInt16.TryParse(p, out parseNum))
                        {
                            // One of the numbers was not recognized, so the version is wrong...
                            return false;
                        }
                    }

                    // String.Split always returns at least one element, so reaching here means
                    // valid.
                    isValid = partsTmp.Length > 0;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Shortcut to ToString() method.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Complete;
        }
    }
}
