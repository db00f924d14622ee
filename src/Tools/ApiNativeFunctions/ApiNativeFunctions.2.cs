using Siemens.Automation.Setup.SIALib.Tools;

namespace Siemens.Automation.Setup.SIALib.Tools.ApiNativeFunctions
{
    /// <summary>
    /// The processor architecture that is installed on the system. If wProcessorArchitecture 
    /// is PROCESSOR_ARCHITECTURE_AMD64, then CPU emulation is not enabled.
    /// </summary>
    public enum ProcessorArchitecture : ushort
    {
        /// <summary>
        /// Backed by ushort, so UNKNOWN is 0xffff, the largest value of the type. INTEL is 0 and is
        /// also the default of an unset field.
        /// </summary>
        PROCESSOR_ARCHITECTURE_INTEL = 0, PROCESSOR_ARCHITECTURE_IA64 = 6, PROCESSOR_ARCHITECTURE_AMD64 = 9, PROCESSOR_ARCHITECTURE_UNKNOWN = 0xffff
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
        PRODUCT_PROFESSIONAL_N = 0x00000310,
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
    /// Backed by byte. The numbers must stay 0 to 3 to match the one-byte product type that Windows
    /// reports.
    /// </summary>
    public enum ProductType : byte
    {
        VER_NT_DOMAIN_CONTROLLER = 0x0000002,
        VER_NT_SERVER = 0x0000003,
        VER_NT_UNKNOWN = 0x0000000,
        VER_NT_WORKSTATION = 0x0000001
    }
}
