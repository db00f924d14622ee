using System;
using System.Runtime.InteropServices;

namespace Siemens.Automation.Setup.SIALib.Tools.ApiNativeFunctions
{
    /// <summary>
    /// The processor architecture that is installed on the system. If wProcessorArchitecture 
    /// is PROCESSOR_ARCHITECTURE_AMD64, then CPU emulation is not enabled.
    /// </summary>
    public enum ProcessorArchitecture : ushort
    {
        /// <summary>
        /// The enum is backed by ushort so that it fills the WORD-sized first field of SYSTEM_INFO
        /// exactly. 0xFFFF is the value Windows reports for an architecture it does not recognise.
        /// </summary>
        PROCESSOR_ARCHITECTURE_UNKNOWN = 0xFFFF,//Unknown architecture. 
        PROCESSOR_ARCHITECTURE_INTEL = 0,//x86 (AMD or Intel)
        PROCESSOR_ARCHITECTURE_IA64 = 6,//Intel Itanium-based
        PROCESSOR_ARCHITECTURE_AMD64 = 9,//x64 (AMD or Intel)
    }

    /// <summary>
    /// VER_NT_CLIENT and VER_NT_WORKSTATION share the value 1, so they are aliases. Converting the
    /// value 1 back to a name can give either of them.
    /// Backed by byte. The numbers must stay 0 to 3 to match the one-byte product type that Windows
    /// reports.
    /// </summary>
    public enum ProductType : byte
    {
        VER_NT_CLIENT = 1,
        VER_NT_DOMAIN_CONTROLLER = 0x0000002,
        VER_NT_SERVER = 0x0000003,
        VER_NT_UNKNOWN = 0x0000000,
        VER_NT_WORKSTATION = 0x0000001
    }

    /// <summary>
    /// Equivalences of the Windows OS related constants
    /// </summary>
    public enum SystemMetric {
        /// <summary>
        /// These are index arguments for GetSystemMetrics and must keep these exact numbers. The
        /// call returns nonzero when the feature applies.
        /// </summary>
        SM_TABLETPC = 86,
        SM_MEDIACENTER = 87,
        SM_STARTER = 88,
        SM_SERVERR2 = 89,
    }


    /// <summary>
    /// This enumerates the product versions as treaten by the GetProductInfo function
    /// </summary>
    public enum ProductInfo : uint
    {
        /// <summary>
        /// PRODUCT_UNKNOWN and PRODUCT_UNDEFINED share the value 0. ToString and Enum.GetName may
        /// therefore return either name for 0, so compare by value rather than by name.
        /// </summary>
        PRODUCT_UNKNOWN = 0x00000000,
        PRODUCT_BUSINESS = 0x00000006,
        PRODUCT_BUSINESS_N = 0x00000010,
        PRODUCT_CLUSTER_SERVER = 0x00000012,
        PRODUCT_DATACENTER_SERVER = 0x00000008,
        PRODUCT_DATACENTER_SERVER_CORE = 0x0000000C,
        PRODUCT_DATACENTER_SERVER_CORE_V = 0x00000027,
        PRODUCT_DATACENTER_SERVER_V = 0x00000025,
        PRODUCT_ENTERPRISE = 0x00000004,
        PRODUCT_ENTERPRISE_E = 0x00000046,
        PRODUCT_ENTERPRISE_N = 0x0000001B,
        PRODUCT_ENTERPRISE_SERVER = 0x0000000A,
        PRODUCT_ENTERPRISE_SERVER_CORE = 0x0000000E,
        PRODUCT_ENTERPRISE_SERVER_CORE_V = 0x00000029,
        PRODUCT_ENTERPRISE_SERVER_IA64 = 0x0000000F,
        PRODUCT_ENTERPRISE_SERVER_V = 0x00000026,
        PRODUCT_HOME_BASIC = 0x00000002,
        PRODUCT_HOME_BASIC_E = 0x00000043,
        PRODUCT_HOME_BASIC_N = 0x00000005,
        PRODUCT_HOME_PREMIUM = 0x00000003,
        PRODUCT_HOME_PREMIUM_E = 0x00000044,
        PRODUCT_HOME_PREMIUM_N = 0x0000001A,
        PRODUCT_HOME_SERVER = 0x00000013,
        PRODUCT_HYPERV = 0x0000002A,
        PRODUCT_MEDIUMBUSINESS_SERVER_MANAGEMENT = 0x0000001E,
        PRODUCT_MEDIUMBUSINESS_SERVER_MESSAGING = 0x00000020,
        PRODUCT_MEDIUMBUSINESS_SERVER_SECURITY = 0x0000001F,
        PRODUCT_PROFESSIONAL = 0x00000030,
        PRODUCT_PROFESSIONAL_E = 0x00000045,
        PRODUCT_PROFESSIONAL_N = 0x00000031,
        PRODUCT_SERVER_FOR_SMALLBUSINESS = 0x00000018,
        PRODUCT_SERVER_FOR_SMALLBUSINESS_V = 0x00000023,
        PRODUCT_SERVER_FOUNDATION = 0x00000021,
        PRODUCT_SMALLBUSINESS_SERVER = 0x00000009,
        PRODUCT_STANDARD_SERVER = 0x00000007,
        PRODUCT_STANDARD_SERVER_CORE = 0x0000000D,
        PRODUCT_STANDARD_SERVER_CORE_V = 0x00000028,
        PRODUCT_STANDARD_SERVER_V = 0x00000024,
        PRODUCT_STARTER = 0x0000000B,
        PRODUCT_STARTER_E = 0x00000042,
        PRODUCT_STARTER_N = 0x0000002F,
        PRODUCT_STORAGE_ENTERPRISE_SERVER = 0x00000017,
        PRODUCT_STORAGE_EXPRESS_SERVER = 0x00000014,
        PRODUCT_STORAGE_STANDARD_SERVER = 0x00000015,
        PRODUCT_STORAGE_WORKGROUP_SERVER = 0x00000016,
        PRODUCT_UNDEFINED = 0x00000000,
        PRODUCT_ULTIMATE = 0x00000001,
        PRODUCT_ULTIMATE_E = 0x00000047,
        PRODUCT_ULTIMATE_N = 0x0000001C,
        PRODUCT_WEB_SERVER = 0x00000011,
        PRODUCT_WEB_SERVER_CORE = 0x0000001D
    } ;

    /// <summary>
    /// These are bit flags, so a suite mask can hold several at once. Test each with a bitwise AND
    /// instead of comparing for equality. Backed by ushort to fill the WORD-sized suite mask of
    /// OSVERSIONINFOEX exactly.
    /// </summary>
    [Flags]
    public enum SuitMask : ushort
    {
        VER_SUITE_BACKOFFICE = 0x00000004,//Microsoft BackOffice components are installed. This flag is defined but not supported as of Windows 2000.
        VER_SUITE_BLADE = 0x00000400,//Windows Server 2003, Web Edition is installed.
        VER_SUITE_COMPUTE_SERVER = 0x00004000,//Windows Server 2003, Compute Cluster Edition is installed.
        VER_SUITE_DATACENTER = 0x00000080,//Windows 2000 Datacenter Server, Windows Server 2003, Datacenter Edition, or Windows Server 2003, Datacenter x64 Edition is installed.
        VER_SUITE_ENTERPRISE = 0x00000002,//Windows 2000 Advanced Server, Windows Server 2003, Enterprise Edition, or Windows Server 2003, Enterprise x64 Edition is installed.
        VER_SUITE_EMBEDDEDNT = 0x00000040,//Windows XP Embedded is installed.
        VER_SUITE_PERSONAL = 0x00000200,//Windows Vista Home Premium, Windows Vista Home Basic, or Windows XP Home Edition is installed.
        VER_SUITE_SINGLEUSERTS = 0x00000100,//Remote Desktop is supported, a single active session mode is enabled on the server and this server is not running Remote Application Server(RAS) mode.
        VER_SUITE_SMALLBUSINESS = 0x00000001,//Microsoft Small Business Server was once installed on the system, but may have been upgraded to another version of Windows. For more information, see Remarks.
        VER_SUITE_SMALLBUSINESS_RESTRICTED = 0x00000020,//Microsoft Small Business Server is installed with the restrictive client license in force.For more information, see Remarks.For Windows Server 2008 and Windows Server 2003, this value was replaced by VER_SUITE_SINGLEUSERTS.
        VER_SUITE_STORAGE_SERVER = 0x00002000,//Windows Storage Server 2003, Express Edition, Workgroup Edition, Standard Edition, or Enterprise Edition is installed.
        VER_SUITE_TERMINAL = 0x00000010,//Terminal Services is installed.This flag corresponds to the Remote Desktop Session Host role service, which replaces Terminal Services in Windows Server 2008 (Terminal Services was is in Windows Server 2003). To determine 
        //whether Terminal Services mode supports multiple sessions check whether this flag and VER_SUITE_TERMINAL are set.
        //If this value is set and VER_SUITE_SINGLEUSERTS is not, Terminal Services mode is remote administration mode and only two simultaneous remote administration connections are allowed.
        //For information about installing this mode or adding the Remote Desktop Session Host role service, see Remote Desktop Session Host.
    }

    /// <summary>
    /// Wrapper for system functions
    /// </summary>
    public class OsNativeFunc
    {
        /// <summary>
        /// GetNativeSystemInfo reports the real machine architecture even when a 32-bit process
        /// runs under WOW64. On a 64-bit system that gives AMD64 where GetSystemInfo would report
        /// INTEL.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetNativeSystemInfo")]
        static extern void GetNativeSystemInfo([MarshalAs(UnmanagedType.Struct)] ref SYSTEM_INFO lpSystemInfo);

        /// <summary>
        /// This is the fallback for systems older than version 5.1, where GetNativeSystemInfo is
        /// not exported. Binding to it there would throw EntryPointNotFoundException.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetSystemInfo")]
        static extern void GetSystemInfo([MarshalAs(UnmanagedType.Struct)] ref SYSTEM_INFO lpSystemInfo);

        /// <summary>
        /// A nonzero return means success, and the edition code arrives in the out parameter. Major
        /// and minor must describe the running OS for the edition code to be meaningful.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto,
                                   SetLastError = true)]
        public static extern Int32 GetProductInfo(Int32 dwOSMajorVersion, Int32 dwOSMinorVersion, Int32 dwSpMajorVersion, Int32 dwSpMinorVersion, out ProductInfo pdwReturnedProductType);

        /// <summary>
        /// The structure is passed by reference as a class instance, and the native call fills it
        /// in place. OSVersionInfoSize must already hold the marshalled size, which the constructor
        /// sets.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Int16 GetVersionEx([In, Out]OSVERSIONINFOEX osVersionInfoEx);

        /// <summary>
        /// The field order and types must follow the native layout, because sequential marshalling
        /// copies them position by position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class OSVERSIONINFOEX
        {
            public Int32 OSVersionInfoSize;
            public Int32 MajorVersion;
            public Int32 MinorVersion;
            public Int32 BuildNumber;
            public Int32 PlatformId;

            //When translated to unmanaged code, this field, an array of Unicode characters, is a fixed-size string 128 characters long.
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string CSDVersion;
            public Int16 ServicePackMajor;
            public Int16 ServicePackMinor;
            public SuitMask SuiteMask;
            public ProductType ProductType;
            public byte Reserved;   //must be 0

            /// <summary>
            /// Struct constructor
            /// </summary>
            public OSVERSIONINFOEX()
            {
                // Windows checks this size field to decide which structure version the caller
                // passed. Marshal.SizeOf gives the unmanaged size, including the 128-character
                // CSDVersion buffer, rather than the managed size.
                OSVersionInfoSize = Marshal.SizeOf(this);
            }
        }

        /// <summary>
        /// SetLastError is true, so after a zero return the failure reason can be read with
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetSystemMetrics", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetSystemMetrics(SystemMetric nIndex);

        /// <summary>
        /// Returns the processor architecture of the machine, not of the current process. Version
        /// 5.1 and later use the native query, so a 32-bit process on x64 still returns AMD64.
        /// </summary>
        public static ProcessorArchitecture GetPlatform()
        {
            SYSTEM_INFO sysinfo = new SYSTEM_INFO();
            // This is true for 5.1 and above: 5.1, 5.2 and every 6.x or later version. Version 5.0
            // and below take the GetSystemInfo branch.
            if (Environment.OSVersion.Version.Major > 5 || (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1))
            {
                GetNativeSystemInfo(ref sysinfo);
            }
            else
            {
                GetSystemInfo(ref sysinfo);
            }

            // Only the architecture is read. The other fields are filled in but not used here.
            return sysinfo.wProcessorArchitecture;
        }

        /// <summary>
        /// The field order and sizes must match the native SYSTEM_INFO, because it is marshalled by
        /// position. IntPtr and UIntPtr fields make the layout differ between 32-bit and 64-bit
        /// processes.
        /// </summary>
        private struct SYSTEM_INFO
        {
            public ProcessorArchitecture wProcessorArchitecture;
            public UInt16 wReserved;
            public UInt32 dwPageSize;
            public IntPtr lpMinimumApplicationAddress;
            public IntPtr lpMaximumApplicationAddress;
            public UIntPtr dwActiveProcessorMask;
            public UInt32 dwNumberOfProcessors;
            public UInt32 dwProcessorType;
            public UInt32 dwAllocationGranularity;
            public UInt16 wProcessorLevel;
            public UInt16 wProcessorRevision;
        }

        /// <summary>
        /// Gets the operating system description of the productType.
        /// </summary>
        /// <param name="pi">The product type</param>
        /// <returns>If succeeded, returns the product type description</returns>
        public static string GetProductInfoDescription(ProductInfo pi)
        {
            // Codes that do not appear here fall through to the same text as PRODUCT_UNKNOWN. Some
            // different codes deliberately map to the same text, such as the two "Enterprise
            // Edition" cases.
            switch (pi)
            {
                case ProductInfo.PRODUCT_BUSINESS:
                    return "Business Edition";
                case ProductInfo.PRODUCT_BUSINESS_N:
                    return "Business Edition N";
                case ProductInfo.PRODUCT_CLUSTER_SERVER:
                    return "Cluster Server Edition";
                case ProductInfo.PRODUCT_DATACENTER_SERVER:
                    return "Datacenter Edition";
                case ProductInfo.PRODUCT_DATACENTER_SERVER_CORE:
                    return "Datacenter Edition (core installation)";
                case ProductInfo.PRODUCT_DATACENTER_SERVER_CORE_V:
                    return "Datacenter Edition without Hyper-V (core installation)";
                case ProductInfo.PRODUCT_DATACENTER_SERVER_V:
                    return "Datacenter Edition without Hyper-V";
                case ProductInfo.PRODUCT_ENTERPRISE:
                    return "Enterprise Edition";
                case ProductInfo.PRODUCT_ENTERPRISE_N:
                    return "Enterprise Edition N";
                case ProductInfo.PRODUCT_ENTERPRISE_E:
                    return "Enterprise Edition E";
                case ProductInfo.PRODUCT_ENTERPRISE_SERVER:
                    return "Enterprise Edition";
                case ProductInfo.PRODUCT_ENTERPRISE_SERVER_CORE:
                    return "Enterprise Edition (core installation)";
                case ProductInfo.PRODUCT_ENTERPRISE_SERVER_CORE_V:
                    return "Enterprise Edition without Hyper-V (core installation)";
                case ProductInfo.PRODUCT_ENTERPRISE_SERVER_IA64:
                    return "Enterprise Edition for Itanium-based Systems";
                case ProductInfo.PRODUCT_ENTERPRISE_SERVER_V:
                    return "Enterprise Edition without Hyper-V";
                case ProductInfo.PRODUCT_HOME_BASIC:
                    return "Home Basic Edition";
                case ProductInfo.PRODUCT_HOME_BASIC_N:
                    return "Home Basic Edition N";
                case ProductInfo.PRODUCT_HOME_BASIC_E:
                    return "Home Basic Edition E";
                case ProductInfo.PRODUCT_HOME_PREMIUM:
                    return "Home Premium Edition";
                case ProductInfo.PRODUCT_HOME_PREMIUM_N:
                    return "Home Premium Edition N";
                case ProductInfo.PRODUCT_HOME_PREMIUM_E:
                    return "Home Premium Edition E";
                case ProductInfo.PRODUCT_HOME_SERVER:
                    return "Home Server Edition";
                case ProductInfo.PRODUCT_HYPERV:
                    return "Hyper-V Server";
                case ProductInfo.PRODUCT_MEDIUMBUSINESS_SERVER_MANAGEMENT:
                    return "Essential Business Server Management Server";
                case ProductInfo.PRODUCT_MEDIUMBUSINESS_SERVER_MESSAGING:
                    return "Essential Business Server Messaging Server";
                case ProductInfo.PRODUCT_MEDIUMBUSINESS_SERVER_SECURITY:
                    return "Essential Business Server Security Server";
                case ProductInfo.PRODUCT_SERVER_FOR_SMALLBUSINESS:
                    return "Essential Server Solutions";
                case ProductInfo.PRODUCT_SERVER_FOR_SMALLBUSINESS_V:
                    return "without Hyper-V for Windows Essential Server Solutions";
                case ProductInfo.PRODUCT_SMALLBUSINESS_SERVER:
                    return "Small Business Server";
                case ProductInfo.PRODUCT_STANDARD_SERVER:
                    return "Standard Edition";
                case ProductInfo.PRODUCT_STANDARD_SERVER_CORE:
                    return "Standard Edition (core installation)";
                case ProductInfo.PRODUCT_STANDARD_SERVER_CORE_V:
                    return "Standard Edition without Hyper-V (core installation)";
                case ProductInfo.PRODUCT_STANDARD_SERVER_V:
                    return "Standard Edition without Hyper-V";
                case ProductInfo.PRODUCT_STARTER:
                    return "Starter Edition";
                case ProductInfo.PRODUCT_STARTER_E:
                    return "Starter Edition E";
                case ProductInfo.PRODUCT_STARTER_N:
                    return "Starter Edition N";
                case ProductInfo.PRODUCT_STORAGE_ENTERPRISE_SERVER:
                    return "Storage Enterprise Edition";
                case ProductInfo.PRODUCT_STORAGE_EXPRESS_SERVER:
                    return "Storage Express Edition";
                case ProductInfo.PRODUCT_STORAGE_STANDARD_SERVER:
                    return "Storage Standard Edition";
                case ProductInfo.PRODUCT_STORAGE_WORKGROUP_SERVER:
                    return "Storage Workgroup Edition";
                case ProductInfo.PRODUCT_UNKNOWN:
                    return "Unknown product";
                case ProductInfo.PRODUCT_ULTIMATE:
                    return "Ultimate Edition";
                case ProductInfo.PRODUCT_ULTIMATE_N:
                    return "Ultimate Edition N";
                case ProductInfo.PRODUCT_ULTIMATE_E:
                    return "Ultimate Edition E";
                case ProductInfo.PRODUCT_WEB_SERVER:
                    return "Web Edition";
                case ProductInfo.PRODUCT_WEB_SERVER_CORE:
                    return "Web Edition (core installation)";
                case ProductInfo.PRODUCT_PROFESSIONAL:
                    return "Professional";
                case ProductInfo.PRODUCT_PROFESSIONAL_E:
                    return "Professional E";
                case ProductInfo.PRODUCT_PROFESSIONAL_N:
                    return "Professional N";
                case ProductInfo.PRODUCT_SERVER_FOUNDATION:
                    return "Server Foundation";
            }
            // Any code without a case returns this text, so the method never returns null.
            return "Unknown product";
        }

    }
}
