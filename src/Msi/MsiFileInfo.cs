/*
 * Reads a fixed set of properties from an MSI package, either from a file path or from an already
 * loaded MsiDS, and derives a package type and version from them. Both constructors fill the
 * property dictionary before calling Init, which depends on it. ProductCode and UpgradeCode are
 * parsed on first access and cached.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.Msi.Schema;

namespace Siemens.Automation.Setup.SIALib.Msi
{
    public class MsiFileInfo
    {
        public MsiFileInfo(String path)
        {
            // The enum member names are used as property names, so dictionary keys match exactly
            // what GetProperty looks up through prop.ToString(). The default Dictionary comparer
            // is case-sensitive, so RELEASE and Release are separate keys.
            String[] fileInfoProperties = Enum.GetNames(typeof(FileInfoProperties));
            // If opening or reading the database throws, GetMsiProperties logs the exception and
            // returns an empty dictionary. The object is then built without error, with type
            // Foreign and a null Version.
            m_Properties = MsiFunctions.GetMsiProperties(path, fileInfoProperties);
            Init();
        }

        public MsiFileInfo(MsiDS ds)
        {
            String[] fileInfoProperties = Enum.GetNames(typeof(FileInfoProperties));
            // A null ds also yields an empty dictionary rather than an exception.
            m_Properties = MsiFunctions.GetMsiProperties(ds, fileInfoProperties);
            Init();
        }

        public PackageType Type
        {
            get { return (m_Type); }
        }

        public String ProductName
        {
            get { return (GetProperty(FileInfoProperties.ProductName)); }
        }

        public CVersion Version
        {
            get { return (m_Version); }
        }

        public MsiGuid ProductCode
        {
            get
            {
                // The cache only fills when the property is present. If ProductCode is absent, the
                // lookup repeats on every call and null is returned.
                if (m_ProductCode == null)
                {
                    // Passing null as the default separates a missing property from an empty one.
                    // A present but empty value still reaches the MsiGuid constructor.
                    String pc = GetProperty(FileInfoProperties.ProductCode, null);
                    if (pc != null)
                    {
                        m_ProductCode = new MsiGuid(pc);
                    }
                }
                return (m_ProductCode);
            }
        }

        public MsiGuid UpgradeCode
        {
            get
            {
                if (m_UpgradeCode == null)
                {
                    String uc = GetProperty(FileInfoProperties.UpgradeCode, null);
                    if (uc != null)
                    {
                        m_UpgradeCode = new MsiGuid(uc);
                    }
                }
                return (m_UpgradeCode);
            }
        }

        private void Init()
        {
            String release = GetProperty(FileInfoProperties.RELEASE);
            String technVersion = GetProperty(FileInfoProperties.TechnVersion);
            String productVersion = GetProperty(FileInfoProperties.ProductVersion);
            // A valid RELEASE with TechnVersion gives PlusProduct. A valid RELEASE with only
            // TECHN_VERSION gives ClassicProduct, and RELEASE alone gives ClassicComponent.
            // Without a valid RELEASE the type stays Foreign and ProductVersion, if any, supplies
            // the version.
            if (CVersion.IsValidVersionString(release))
            {
                if (String.IsNullOrEmpty(technVersion))
                {
                    m_Type = PackageType.ClassicComponent;
                    // The upper-case TECHN_VERSION is only consulted when TechnVersion is empty,
                    // so TechnVersion takes precedence when both exist.
                    technVersion = GetProperty(FileInfoProperties.TECHN_VERSION);
                    if (!String.IsNullOrEmpty(technVersion))
                    {
                        m_Type = PackageType.ClassicProduct;
                        m_Version = new CVersion(release, technVersion);
                    }
                    else
                    {
                        m_Version = new CVersion(release);
                    }
                }
                else
                {
                    m_Type = PackageType.PlusProduct;
                    m_Version = new CVersion(release,technVersion);
                }
            }
            else if (!String.IsNullOrEmpty(productVersion))
            {
                m_Version = new CVersion(productVersion);
            }

        }

        private String GetProperty(FileInfoProperties prop)
        {
            return GetProperty(prop, String.Empty);
        }

        /// <summary>
        /// Returns defaultValue when the key is missing or its stored value is null. A stored empty
        /// string is returned unchanged.
        /// </summary>
        private String GetProperty(FileInfoProperties prop, String defaultValue)
        {
            String value = defaultValue;
            if (m_Properties.ContainsKey(prop.ToString()))
            {
                value = m_Properties[prop.ToString()];
                if (value == null)
                {
                    value = defaultValue;
                }
            }
            return (value);
        }

        private Dictionary<String, String> m_Properties;
        private MsiGuid m_ProductCode;
        private MsiGuid m_UpgradeCode;
        /// <summary>
        /// Stays null when RELEASE is invalid and ProductVersion is empty.
        /// </summary>
        private CVersion m_Version;
        /// <summary>
        /// This initializer is what makes Foreign the result, because Init assigns m_Type only
        /// inside the valid-RELEASE branch.
        /// </summary>
        private PackageType m_Type = PackageType.Foreign;

        public enum PackageType
        {
            ClassicProduct,
            ClassicComponent,
            PlusProduct,
            Foreign
        };

        private enum FileInfoProperties
        {
            RELEASE,
            Release,
            TechnVersion,
            ProductVersion,
            ProductCode,
            UpgradeCode,
            TECHN_VERSION,
            ProductName
        };
    }
}
