using System;
using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.ParameterFiles
{
    /// <summary>
    /// Provides access to the version.ini file of a SIEMENS product
    /// </summary>
    public class VersionIni: IniFile
    {
        #region SectionNames

        public class SectionName
        {
            public SectionName()
            {
            }

            public enum IDENTIFICATION
            {
                /// <summary>
                /// Member names serve as the key names in the identification section.
                /// </summary>
                SetupClass,
                RegKey,
                Name,
                NameDispl,
                Release,
                Version,
                TechnVersion,
                ProductCode,
                UpgradeCode,
                PackageCode,
                LogFileName,
                MSIFILE
            }

        }

        #endregion

        #region Properties

        public string SetupClass
        {
            get 
            {
                return ReadSectionValue<string>(SectionName.IDENTIFICATION.SetupClass, String.Empty);
            }
        }

        public string RegKey
        {
            get
            {
                return ReadSectionValue<string>(SectionName.IDENTIFICATION.RegKey, String.Empty);
            }
        }

        public string Title
        {
            get
            {
                // Reads the Name key, even though the property is called Title.
                return ReadSectionValue<string>(SectionName.IDENTIFICATION.Name, String.Empty);
            }
        }

        public string NameDispl
        {
            get
            {
                return ReadSectionValue<string>(SectionName.IDENTIFICATION.NameDispl, String.Empty);
            }
        }

        public CVersion Release
        {
            get 
            {
                SetContext("GetRelease()");
                // An empty Release gives null without any parsing. TechnVersion is used only when
                // it is present.
                string releaseString = ReadSectionValue<string>(SectionName.IDENTIFICATION.Release, String.Empty);
                string technVersionString = ReadSectionValue<string>(SectionName.IDENTIFICATION.TechnVersion, String.Empty);
                CVersion retval = null;
                if (!String.IsNullOrEmpty(releaseString))
                {
					try
					{
						if (String.IsNullOrEmpty(technVersionString))
						{
							retval = new CVersion(releaseString);
						}
						else
						{
							retval = new CVersion(releaseString, technVersionString);
						}
					}
					catch (SiaException siaExc)
					{
						// A value that cannot be parsed is logged together with the file path and
						// gives null, not an exception.
						RaiseLogMessage(LogMessageSeverity.Info2, Path + " " + siaExc.Message);
						retval = null;
					}
                }
                RestoreContext();
                return retval;
            }
        }

        /// <summary>
        /// Product code as modified by GUID
        /// </summary>
        public MsiGuid ProductCode
        {
            get
            {
                object sectionName = SectionName.IDENTIFICATION.ProductCode;
                Guid dummy = new Guid();
                // When the key is missing, the default is the all-zero GUID string, so a MsiGuid
                // is always built.
                string defaultValue = dummy.ToString();
                return new MsiGuid(ReadSectionValue<string>(sectionName, defaultValue));
            }
        }

        /// <summary>
        /// Upgrade Code to identify a product in the Windows registry for further uninstall before installation of a new version
        /// This value is similar to the service pack code, but is not equal, defined by SIEMENS for our products
        /// </summary>
        public MsiGuid UpgradeCode
        {
            get
            {
                object sectionName = SectionName.IDENTIFICATION.UpgradeCode;
                Guid dummy = new Guid();
                // Same default rule as ProductCode.
                string defaultValue = dummy.ToString();
                return new MsiGuid(ReadSectionValue<string>(sectionName, defaultValue));
            }
        }

        /// <summary>
        /// Package Code to identify a product package for further use in repair operation, included to version.ini
        /// </summary>
        public MsiGuid PackageCode
        {
            get
            {
                object sectionName = SectionName.IDENTIFICATION.PackageCode;
                Guid dummy = new Guid();
                // Same default rule as ProductCode.
                string defaultValue = dummy.ToString();
                return new MsiGuid(ReadSectionValue<string>(sectionName, defaultValue));
            }
        }

		/// <summary>
		/// LogFileName is the Name of the MSI Logfile
		/// </summary>
		public string LogFileName
		{
			get
			{
				return ReadSectionValue<string>(SectionName.IDENTIFICATION.LogFileName, String.Empty);
			}
		}


		/// <summary>
		/// MSIFILE is the Name of the MSI File
		/// </summary>
		public string MSIFILE
		{
			get
			{
				return ReadSectionValue<string>(SectionName.IDENTIFICATION.MSIFILE, String.Empty);
			}
		}
        #endregion
    }

}
