/*
 * Describes the running Windows installation once, at construction, and keeps the result as
 * read-only properties. The constructor reads the framework's OS version, then for NT kernels
 * newer than major version 4 asks native version info, processor architecture, system metrics, the
 * registry and WMI for details, and chooses a family, platform, service pack, name, alias and a
 * readable description from them. The branches by major and minor version are separate checks, but
 * the version numbers let at most one of them run. GetStringRepresentation turns the stored values
 * into labelled lines for logging.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace Siemens.Automation.Setup.SIALib.Tools
{
	/// <summary>
	/// The known processor officially supported platforms
	/// </summary>
	public enum OsPlatform { x86, x64 }
	/// <summary>
	/// The numbers are what GetVistaSku casts straight from the WMI OperatingSystemSKU value, so
	/// each member's value must equal the number WMI reports for it.
	/// </summary>
	public enum OsSKU { Undefined = -2, NotSupported = -1, Unlicensed = 0, Ultimate = 1, HomeBasic = 2, HomePremium = 3, Enterprise = 4, HomeBasic_N = 5, Business = 6, Server_Enterprise = 7, Server_Standard = 8, Server_Datacenter = 9, Server_Small_Business = 10, Server_Enterprise_IA64 = 15, Server_Web = 17, Server_Cluster = 18, Server_Home = 19, Server_Storage = 20, HomePremium_N = 26, Server_HyperV_MinCore = 39, Business_N = 16, Home = 101, Home_N = 98, Home_China = 99, Starter = 11, Starter_N = 47, Professional = 48, Professional_N = 49 }

	/// <summary>
	/// The known OS families. Should be used to make a coarse granularity check.
	/// </summary>
	public enum OsFamily
	{
		/// <summary>
		/// Stays the family when no version branch in the constructor matches, for example on a
		/// non-NT platform or an NT major version of 4 or lower.
		/// </summary>
		Undefined,
		Windows2008,
		WindowsVista,
		Windows2003,
		WindowsXP,
		Windows2000,
		WindowsNewer
	}

	public class OsVersion
	{
		#region FieldVariables

		OsFamily m_Family;
		/// <summary>
		/// Left at its default, x86 (the first enum value), unless the processor architecture is
		/// AMD64 or IA64.
		/// </summary>
		OsPlatform m_Platform;
		int m_ServicePack;
		String m_Name;
		String m_Description;
		/// <summary>
		/// Starts as Undefined so that GetStringRepresentation leaves out the SKU line unless the
		/// version 6-and-later branch has read a value.
		/// </summary>
		OsSKU m_SKU = OsSKU.Undefined;

		ApiNativeFunctions.ProductType m_Product;
		ApiNativeFunctions.SuitMask m_Mask;

		String m_Alias;

		/// <summary>
		/// Only assigned in the constructor's version 6-and-later branch.
		/// </summary>
		ApiNativeFunctions.ProductInfo m_ProductInfo;


		#endregion FieldVariables

		#region PublicFunctions

		public List<string> GetStringRepresentation()
		{
			List<string> result = new List<string>();

			result.Add (String.Format ("Description: {0}", m_Description));
			result.Add (String.Format ("Name: {0}", m_Name));
			result.Add (String.Format ("Alias: {0}", m_Alias));
			result.Add (String.Format ("Family: {0}", m_Family));
			result.Add (String.Format ("Platform: {0}", m_Platform));
			result.Add (String.Format ("Service Pack: {0}", m_ServicePack));
			// The suite mask is shown both by name and as hexadecimal with at least two digits.
			result.Add (String.Format ("SuiteMask: {0} (0x{1})", m_Mask, ((UInt16)m_Mask).ToString("X2")));
			if (m_SKU != OsSKU.Undefined)
			{
				result.Add (String.Format("SKU: SKU{0} ({1})", (int)m_SKU, m_SKU));
			}
			if (m_ProductInfo != ApiNativeFunctions.ProductInfo.PRODUCT_UNKNOWN)
			{
				result.Add (String.Format("Product Info: {0}", m_ProductInfo));
			}

			return result;
		}

		#endregion PublicFunctions

		#region Constructor

		public OsVersion ()
		{
			// Every field is filled here; nothing changes after construction.
			OperatingSystem h_os = Environment.OSVersion;

			Version h_actVersion = h_os.Version;
			// Alias is built from the raw version numbers: version 6.1 gives "Windows61", and "64"
			// is added at the end for x64.
			m_Alias = String.Format("Windows{0}{1}", h_actVersion.Major, h_actVersion.Minor);

			m_Description = h_os.VersionString;

			// Only NT kernels newer than major version 4 take the detailed path; any other system
			// keeps its framework version string as its description, family Undefined, platform
			// x86 and service pack 0.
			if (h_os.Platform == PlatformID.Win32NT && h_actVersion.Major > 4)
			{
				// The description is rebuilt from "Microsoft ", the branch below adds the product
				// and edition, and the service pack text, bitness and build number are added after
				// that.
				m_Description = "Microsoft ";

				ApiNativeFunctions.OsNativeFunc.OSVERSIONINFOEX osVersion = new ApiNativeFunctions.OsNativeFunc.OSVERSIONINFOEX ();
				int resApi = ApiNativeFunctions.OsNativeFunc.GetVersionEx (osVersion);
				m_ServicePack = osVersion.ServicePackMajor;

				ApiNativeFunctions.ProcessorArchitecture platform = ApiNativeFunctions.OsNativeFunc.GetPlatform();
				// Both AMD64 and IA64 count as x64.
				if (platform == ApiNativeFunctions.ProcessorArchitecture.PROCESSOR_ARCHITECTURE_AMD64
					|| platform == ApiNativeFunctions.ProcessorArchitecture.PROCESSOR_ARCHITECTURE_IA64)
				{
					m_Platform = OsPlatform.x64;
				}

				m_Product = osVersion.ProductType;
				m_Mask = osVersion.SuiteMask;

				if (h_actVersion.Major > 5)
				{
					// Version 6.1 and later, or any major version above 6, are all WindowsNewer,
					// and their description starts again from the framework's version string; only
					// version 6.0 is split into Vista (workstation) and Server 2008 (any other
					// product type).
					if (h_actVersion.Major > 6 || (h_actVersion.Major == 6 && h_actVersion.Minor > 0))
					{
						m_Family = OsFamily.WindowsNewer;
						m_Description = h_os.VersionString;
					}
					else
					{
						if (osVersion.ProductType == ApiNativeFunctions.ProductType.VER_NT_WORKSTATION)
						{
							m_Family = OsFamily.WindowsVista;
							m_Description += "Windows Vista ";
						}
						else
						{
							m_Family = OsFamily.Windows2008;
							m_Description += "Windows Server 2008 ";
						}
					}
					// For every version of 6 or above, the product type text is added to the
					// description and the SKU is read through WMI. Exceptions from that query are
					// not caught here, so they reach whoever constructs the object.
					ApiNativeFunctions.OsNativeFunc.GetProductInfo(6, 1, 0, 0, out m_ProductInfo);
					m_Description += ApiNativeFunctions.OsNativeFunc.GetProductInfoDescription(m_ProductInfo);

					m_SKU = GetVistaSku();
				}

				// Version 5.2 covers Server 2003, its R2 and Storage variants, and XP x64.
				if (h_actVersion.Major == 5 && h_actVersion.Minor == 2)
				{
					m_Family = OsFamily.Windows2003;
					if (ApiNativeFunctions.OsNativeFunc.GetSystemMetrics(ApiNativeFunctions.SystemMetric.SM_SERVERR2) > 0)
					{
						// The only place the name is set before the fallback below; on x64 it
						// later becomes "Windows2003R264".
						m_Name = OsFamily.Windows2003.ToString() + "R2";
						m_Description += "Windows Server 2003 R2, ";
					}
					else
					{
						// The storage server bit is tested alone, whatever other suite bits are set.
						if ((m_Mask & ApiNativeFunctions.SuitMask.VER_SUITE_STORAGE_SERVER) == ApiNativeFunctions.SuitMask.VER_SUITE_STORAGE_SERVER)
						{
							m_Description += "Windows Storage Server 2003, ";
						}
						else
						{
							// A 5.2 workstation on AMD64 is reported as family WindowsXP, not
							// Windows2003.
							if (m_Product == ApiNativeFunctions.ProductType.VER_NT_WORKSTATION
								&& platform == ApiNativeFunctions.ProcessorArchitecture.PROCESSOR_ARCHITECTURE_AMD64)
							{
								m_Family = OsFamily.WindowsXP;
								m_Description += "Windows XP Professional x64 Edition";
							}
							else
							{
								m_Description += "Windows Server 2003, ";
							}
						}
					}

					// For server products the edition text depends first on the architecture and
					// then on the suite bits, and the first match wins: an AMD64 system with both
					// the Datacenter and Enterprise bits set gets "Datacenter x64 Edition".
					if (m_Product != ApiNativeFunctions.ProductType.VER_NT_WORKSTATION)
					{
						if (platform == ApiNativeFunctions.ProcessorArchitecture.PROCESSOR_ARCHITECTURE_IA64)
						{
							if ((m_Mask & ApiNativeFunctions.SuitMask.VER_SUITE_DATACENTER) == ApiNativeFunctions.SuitMask.VER_SUITE_DATACENTER)
								m_Description += "Datacenter Edition for Itanium-based Systems";
							else if ((m_Mask & ApiNativeFunctions.SuitMask.VER_SUITE_ENTERPRISE) == ApiNativeFunctions.SuitMask.VER_SUITE_ENTERPRISE)
								m_Description += "Enterprise Edition for Itanium-based Systems";
						}
						else if (platform == ApiNativeFunctions.ProcessorArchitecture.PROCESSOR_ARCHITECTURE_AMD64)
						{
							if ((m_Mask & ApiNativeFunctions.SuitMask.VER_SUITE_DATACENTER) == ApiNativeFunctions.SuitMask.VER_SUITE_DATACENTER)
								m_Description += "Datacenter x64 Edition";
							else if ((m_Mask & ApiNativeFunctions.SuitMask.VER_SUITE_ENTERPRISE) == ApiNativeFunctions.SuitMask.VER_SUITE_ENTERPRISE)
								m_Description += "Enterprise x64 Edition";
							else 
								m_Description += "Standard x64 Edition";
						}
						else
						{
							if ((m_Mask & ApiNativeFunctions.SuitMask.VER_SUITE_COMPUTE_SERVER) == ApiNativeFunctions.SuitMask.VER_SUITE_COMPUTE_SERVER)
								m_Description += "Compute Cluster Edition";
							else if ((m_Mask & ApiNativeFunctions.SuitMask.VER_SUITE_DATACENTER) == ApiNativeFunctions.SuitMask.VER_SUITE_DATACENTER)
								m_Description += "Datacenter Edition";
							else if ((m_Mask & ApiNativeFunctions.SuitMask.VER_SUITE_ENTERPRISE) == ApiNativeFunctions.SuitMask.VER_SUITE_ENTERPRISE)
								m_Description += "Enterprise Edition";
							else if ((m_Mask & ApiNativeFunctions.SuitMask.VER_SUITE_BLADE) == ApiNativeFunctions.SuitMask.VER_SUITE_BLADE)
								m_Description += "Web Edition";
							else 
								m_Description += "Standard Edition";
						}
					}
				}

				if (h_actVersion.Major == 5 && h_actVersion.Minor == 1)
				{
					m_Family = OsFamily.WindowsXP;
					m_Description += "Windows XP ";

					// System metrics are tried in the order Media Center, Starter, Tablet PC. Only
					// when none is set do the suite bits choose Home, Embedded or Professional,
					// and the registry flag may add " N".
					if (ApiNativeFunctions.OsNativeFunc.GetSystemMetrics(ApiNativeFunctions.SystemMetric.SM_MEDIACENTER) > 0)
						m_Description += "Media Center Edition";
					else if (ApiNativeFunctions.OsNativeFunc.GetSystemMetrics(ApiNativeFunctions.SystemMetric.SM_STARTER) > 0)
						m_Description += "Starter Edition";
					else if (ApiNativeFunctions.OsNativeFunc.GetSystemMetrics(ApiNativeFunctions.SystemMetric.SM_TABLETPC) > 0)
						m_Description += "Tablet PC Edition";
					else
					{
						if ((m_Mask & ApiNativeFunctions.SuitMask.VER_SUITE_PERSONAL) == ApiNativeFunctions.SuitMask.VER_SUITE_PERSONAL)
							m_Description += "Home Edition";
						else if ((m_Mask & ApiNativeFunctions.SuitMask.VER_SUITE_EMBEDDEDNT) == ApiNativeFunctions.SuitMask.VER_SUITE_EMBEDDEDNT)
							m_Description += "Embedded";
						else
							m_Description += "Professional";

						if (IsEditionN())
						{
							m_Description += " N";
						}
					}
				}

				if (h_actVersion.Major == 5 && h_actVersion.Minor == 0)
				{
					m_Family = OsFamily.Windows2000;
					m_Description += "Windows 2000 ";

					if (m_Product == ApiNativeFunctions.ProductType.VER_NT_WORKSTATION)
					{
						m_Description += "Professional";
					}
					else
					{
						if ((m_Mask & ApiNativeFunctions.SuitMask.VER_SUITE_DATACENTER) == ApiNativeFunctions.SuitMask.VER_SUITE_DATACENTER)
							m_Description += "Datacenter Server";
						else if ((m_Mask & ApiNativeFunctions.SuitMask.VER_SUITE_ENTERPRISE) == ApiNativeFunctions.SuitMask.VER_SUITE_ENTERPRISE)
							m_Description += "Advanced Server";
						else
							m_Description += "Server";
					}
				}

				// Holds the service pack text and is added only when it is not empty.
				if (!String.IsNullOrEmpty(osVersion.CSDVersion))
				{
					m_Description += ", " + osVersion.CSDVersion;
				}

				if (m_Platform == OsPlatform.x64)
				{
					m_Description += ", 64-bit";
				}
				else
				{
					m_Description += ", 32-bit";
				}

				m_Description += ", build " + osVersion.BuildNumber.ToString();
			}
			else
			{
				m_Description = h_os.VersionString;
			}

			// Every family except 2003 R2 takes its name from the family, for example "WindowsXP".
			if (String.IsNullOrEmpty(m_Name))
				m_Name = m_Family.ToString();

			// Name and alias both get "64" at the end, for example "WindowsXP64" and
			// "Windows5264".
			if (m_Platform == OsPlatform.x64)
			{
				m_Name += "64";
				m_Alias += "64";
			}
		}

		/// <summary>
		/// Returns true only if the WindowsFeatures setup key has a value named exactly "N" (the
		/// lookup is case-sensitive) that converts to 1. A missing key or value, or any exception,
		/// gives false.
		/// </summary>
		bool IsEditionN()
		{
			bool bIsN = false;

			try
			{
				Microsoft.Win32.RegistryKey rk = RegistryEx.GetKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Setup\\WindowsFeatures");

				if (rk != null)
				{
					List<string> valueNames = new List<string>(rk.GetValueNames());

					if (valueNames.Contains("N"))
					{
						object regValue = rk.GetValue("N", 0);

						if (Convert.ToInt32(regValue) == 1)
						{
							bIsN = true;
						}
					}
					rk.Close();
				}
			}
			catch (Exception)
			{
			}

			return bIsN;
		}

		/// <summary>
		/// Uses only the first result of the WMI query and casts its number straight to OsSKU, so a
		/// number with no named member is kept as that number. If the query returns no results, the
		/// value is Undefined.
		/// </summary>
		OsSKU GetVistaSku()
		{
			SelectQuery query = new SelectQuery("SELECT OperatingSystemSKU FROM Win32_OperatingSystem");
			using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
			using (ManagementObjectCollection operatingSystems = searcher.Get())
			{
				foreach (ManagementObject operatingSystem in operatingSystems)
				{
					return (OsSKU)Convert.ToInt32((operatingSystem.Properties["OperatingSystemSKU"].Value));
				}
			}
			return OsSKU.Undefined;
		}

		#endregion Constructor

		#region Properties

		public ApiNativeFunctions.ProductInfo ProductInfo
		{
			get
			{
				return m_ProductInfo;
			}
		}

		public string Alias
		{
			get
			{
				return m_Alias;
			}
		}

		public ApiNativeFunctions.SuitMask Mask
		{
			get 
			{ 
				return m_Mask; 
			}
		}

		public ApiNativeFunctions.ProductType Product
		{
			get 
			{ 
				return m_Product; 
			}
		}

		public OsSKU SKU
		{
			get 
			{ 
				return m_SKU; 
			}
		}

		public string Description
		{
			get
			{
				return m_Description;
			}
		}

		public string Name
		{
			get
			{
				return m_Name;
			}
		}

		public int ServicePack
		{
			get
			{
				return m_ServicePack;
			}
		}

		public OsPlatform Platform
		{
			get 
			{ 
				return m_Platform; 
			}
		}

		public SIALib.Tools.OsFamily Family
		{
			get
			{
				return m_Family;
			}
		}

		#endregion Properties
	}
}
