using System;
using System.Runtime.InteropServices;

namespace Siemens.Automation.Setup.SIALib.Msi.Interop
{
	/// <summary>
	/// Enumeration for Feature State.
	/// </summary>
	public enum INSTALLFEATUREATTRIBUTE
	{
		/// <summary>
		/// Prefer to use local disk with feature.
		/// </summary>
		INSTALLFEATUREATTRIBUTE_FAVORLOCAL = 1,
		/// <summary>
		/// Prefer to run with network source for feature.
		/// </summary>
		INSTALLFEATUREATTRIBUTE_FAVORSOURCE = 2,
		/// <summary>
		/// Follow parent's selection state.
		/// </summary>
		INSTALLFEATUREATTRIBUTE_FOLLOWPARENT = 4,
		/// <summary>
		/// Prefer advertised state for the feature.
		/// </summary>
		INSTALLFEATUREATTRIBUTE_FAVORADVERTISE = 8,
		/// <summary>
		/// Cannot advertise for this feature.
		/// </summary>
		INSTALLFEATUREATTRIBUTE_DISALLOWADVERTISE = 16,
		/// <summary>
		/// Feature's advertised state is not signed correctly.
		/// </summary>
		INSTALLFEATUREATTRIBUTE_NOUNSUPPORTEDADVERTISE = 32
	}

	/// <summary>
	/// Enumeration for InstallLevel.
	/// </summary>
	public enum INSTALLLEVEL
	{
		/// <summary>
		/// Default installation.
		/// </summary>
		INSTALLLEVEL_DEFAULT = 0,
		/// <summary>
		/// Minimum level of installation.
		/// </summary>
		INSTALLLEVEL_MINIMUM = 1,
		/// <summary>
		/// Maximum installation possible.
		/// </summary>
		INSTALLLEVEL_MAXIMUM = 0xFFFF,
	}

	/// <summary>
	/// Enumeration for log file attribute properties.
	/// </summary>
	public enum INSTALLLOGATTRIBUTES
	{
		/// <summary>
		/// Append messages to the log instead of overwriting.
		/// </summary>
		INSTALLLOGATTRIBUTES_APPEND = 1,
		/// <summary>
		/// Write log messages to log as written rather than cached.
		/// </summary>
		INSTALLLOGATTRIBUTES_FLUSHEACHLINE = 2
	}

	/// <summary>
	/// Enumeration for installer messages.
	/// </summary>
	public enum INSTALLMESSAGE
	{
		/// <summary>
		/// Premature termination, possibly fatal OutOfMemory
		/// </summary>
		INSTALLMESSAGE_FATALEXIT = 0,    
		/// <summary>
		/// Formatted error message, message argument list
		/// </summary>
		INSTALLMESSAGE_ERROR = 0x01000000,
		/// <summary>
		/// Formatted warning message, message argument list
		/// </summary>
		INSTALLMESSAGE_WARNING = 0x02000000,
		/// <summary>
		/// User request, message box style in first argument
		/// </summary>
		INSTALLMESSAGE_USER = 0x03000000,
		/// <summary>
		/// Informative message for log, message argument list
		/// </summary>
		INSTALLMESSAGE_INFO = 0x04000000,
		/// <summary>
		/// List of files in use that need replacing, retrieve
		/// record with GetActiveDatabase and MsiGetRecordInt,
		/// field 0 set to 1 for busy, 2 for modified, for each
		/// file record, field 1 has path using [1]'s from File table
		/// </summary>
		INSTALLMESSAGE_FILESINUSE = 0x05000000,
		/// <summary>
		/// Request to determine a valid source location,
		/// no error data
		/// </summary>
		INSTALLMESSAGE_RESOLVESOURCE = 0x06000000, 
		/// <summary>
		/// Insufficient disk space message,
		/// no error data
		/// </summary>
		INSTALLMESSAGE_OUTOFDISKSPACE = 0x07000000,
		/// <summary>
		/// Start of action: action name & description, advertise
		/// </summary>
		INSTALLMESSAGE_ACTIONSTART = 0x08000000,
		/// <summary>
		/// Formatted data associated with individual action item,
		/// message argument list
		/// </summary>
		INSTALLMESSAGE_ACTIONDATA = 0x09000000,
		/// <summary>
		/// UI progress field names for progress bar
		/// </summary>
		INSTALLMESSAGE_PROGRESS = 0x0A000000,
		/// <summary>
		/// This has the same 0xNN000000 layout as its neighbours. The top byte is the message type,
		/// and shifting it right by 24 gives 11.
		/// </summary>
		INSTALLMESSAGE_COMMONDATA = 0x0B000000,
		/// <summary>
		/// Sent prior to UI initialization, no string data
		/// </summary>
		INSTALLMESSAGE_INITIALIZE = 0x0C000000,
		/// <summary>
		/// The top byte is 13. INSTALLLOGMODE_EXTRADEBUG and INSTALLLOGMODE_TERMINATE both derive
		/// their bit from it.
		/// </summary>
		INSTALLMESSAGE_TERMINATE = 0x0D000000,
		/// <summary>
		/// Sent prior to display or authored dialog or wizard
		/// </summary>
		INSTALLMESSAGE_SHOWDIALOG = 0x0E000000 
	}

	/// <summary>
	/// Enumeration for installation mode.
	/// </summary>
	public enum INSTALLMODE
	{
		/// <summary>
		/// Do not detect or search for any components or products.
		/// </summary>
		INSTALLMODE_NODETECTION_ANY = -4, 
		/// <summary>
		/// Do not resolve source. Product must be advertised.
		/// </summary>
		INSTALLMODE_NOSOURCERESOLUTION = -3, 
		/// <summary>
		/// Do not detect or search for any components or products.
		/// </summary>
		INSTALLMODE_NODETECTION = -2, 
		/// <summary>
		/// Product must currently be installed.
		/// </summary>
		INSTALLMODE_EXISTING = -1,
		/// <summary>
		/// Runs the configuration run only if product is installed.
		/// </summary>
		INSTALLMODE_DEFAULT = 0
	}

	/// <summary>
	/// Enumeration for installation log mode.
	/// </summary>
	public enum INSTALLOGMODE : uint
	{
		/// <summary>
		/// Each log-mode bit is 1 shifted left by the top byte of the matching message. For
		/// FATALEXIT the top byte is 0, so the bit is 1.
		/// </summary>
		INSTALLLOGMODE_FATALEXIT       = (1 << ((int)INSTALLMESSAGE.INSTALLMESSAGE_FATALEXIT >> 24)),
		/// <summary>
		/// ERROR is 0x01000000, and shifting right by 24 gives 1. The bit is 1 &lt;&lt; 1 = 2.
		/// </summary>
		INSTALLLOGMODE_ERROR           = (1 << ((int)INSTALLMESSAGE.INSTALLMESSAGE_ERROR >> 24)), 
		/// <summary>
		/// WARNING is 0x02000000, which gives 1 &lt;&lt; 2 = 4.
		/// </summary>
		INSTALLLOGMODE_WARNING         = (1 << ((int)INSTALLMESSAGE.INSTALLMESSAGE_WARNING >> 24)),  
		/// <summary>
		/// USER is 0x03000000, which gives 1 &lt;&lt; 3 = 8.
		/// </summary>
		INSTALLLOGMODE_USER            = (1 << ((int)INSTALLMESSAGE.INSTALLMESSAGE_USER >> 24)),
		/// <summary>
		/// INFO is 0x04000000, which gives 1 &lt;&lt; 4 = 0x10.
		/// </summary>
		INSTALLLOGMODE_INFO            = (1 << ((int)INSTALLMESSAGE.INSTALLMESSAGE_INFO >> 24)),
		/// <summary>
		/// FILESINUSE is 0x05000000, which gives 1 &lt;&lt; 5 = 0x20.
		/// </summary>
		INSTALLLOGMODE_FILESINUSE      = (1 << ((int)INSTALLMESSAGE.INSTALLMESSAGE_FILESINUSE >> 24)),  
		/// <summary>
		/// RESOLVESOURCE is 0x06000000, which gives 1 &lt;&lt; 6 = 0x40.
		/// </summary>
		INSTALLLOGMODE_RESOLVESOURCE   = (1 << ((int)INSTALLMESSAGE.INSTALLMESSAGE_RESOLVESOURCE >> 24)),  
		/// <summary>
		/// OUTOFDISKSPACE is 0x07000000, which gives 1 &lt;&lt; 7 = 0x80.
		/// </summary>
		INSTALLLOGMODE_OUTOFDISKSPACE  = (1 << ((int)INSTALLMESSAGE.INSTALLMESSAGE_OUTOFDISKSPACE >> 24)),  
		/// <summary>
		/// ACTIONSTART is 0x08000000, which gives 1 &lt;&lt; 8 = 0x100.
		/// </summary>
		INSTALLLOGMODE_ACTIONSTART     = (1 << ((int)INSTALLMESSAGE.INSTALLMESSAGE_ACTIONSTART >> 24)),   
		/// <summary>
		/// ACTIONDATA is 0x09000000, which gives 1 &lt;&lt; 9 = 0x200.
		/// </summary>
		INSTALLLOGMODE_ACTIONDATA      = (1 << ((int)INSTALLMESSAGE.INSTALLMESSAGE_ACTIONDATA >> 24)),
		/// <summary>
		/// COMMONDATA is 0x0B000000, which gives 1 &lt;&lt; 11 = 0x800.
		/// </summary>
		INSTALLLOGMODE_COMMONDATA      = (1 << ((int)INSTALLMESSAGE.INSTALLMESSAGE_COMMONDATA >> 24)),
		/// <summary>
		/// The mask keeps only the top byte. For PROGRESS that is 0x0A, so the bit is 1 &lt;&lt; 10
		/// = 0x400, the same value as INSTALLLOGMODE_PROGRESS.
		/// </summary>
		INSTALLLOGMODE_PROPERTYDUMP    = (1 << (int)(((int)INSTALLMESSAGE.INSTALLMESSAGE_PROGRESS & 0xFF000000) >> 24 )),
		/// <summary>
		/// This uses INITIALIZE's top byte 0x0C, so the bit is 1 &lt;&lt; 12 = 0x1000, the same
		/// value as INSTALLLOGMODE_INITIALIZE.
		/// </summary>
		INSTALLLOGMODE_VERBOSE         = (1 << (int)(((int)INSTALLMESSAGE.INSTALLMESSAGE_INITIALIZE & 0xFF000000) >> 24 )),
		/// <summary>
		/// This uses TERMINATE's top byte 0x0D, so the bit is 1 &lt;&lt; 13 = 0x2000, the same
		/// value as INSTALLLOGMODE_TERMINATE.
		/// </summary>
		INSTALLLOGMODE_EXTRADEBUG      = (1 << (int)(((int)INSTALLMESSAGE.INSTALLMESSAGE_TERMINATE & 0xFF000000) >> 24 )),
		/// <summary>
		/// This uses SHOWDIALOG's top byte 0x0E, so the bit is 1 &lt;&lt; 14 = 0x4000, the same
		/// value as INSTALLLOGMODE_SHOWDIALOG.
		/// </summary>
		INSTALLLOGMODE_LOGONLYONERROR  = (1 << (int)(((int)INSTALLMESSAGE.INSTALLMESSAGE_SHOWDIALOG & 0xFF000000) >> 24 )),
		/// <summary>
		/// PROGRESS is 0x0A000000, which gives 1 &lt;&lt; 10 = 0x400. The bits combine with OR into
		/// a single log mask.
		/// </summary>
		INSTALLLOGMODE_PROGRESS        = (1 << ((int)INSTALLMESSAGE.INSTALLMESSAGE_PROGRESS >> 24)),
		/// <summary>
		/// INITIALIZE is 0x0C000000, which gives 1 &lt;&lt; 12 = 0x1000.
		/// </summary>
		INSTALLLOGMODE_INITIALIZE      = (1 << ((int)INSTALLMESSAGE.INSTALLMESSAGE_INITIALIZE >> 24)),
		/// <summary>
		/// TERMINATE is 0x0D000000, which gives 1 &lt;&lt; 13 = 0x2000.
		/// </summary>
		INSTALLLOGMODE_TERMINATE       = (1 << ((int)INSTALLMESSAGE.INSTALLMESSAGE_TERMINATE >> 24)),
		/// <summary>
		/// SHOWDIALOG is 0x0E000000, which gives 1 &lt;&lt; 14 = 0x4000.
		/// </summary>
		INSTALLLOGMODE_SHOWDIALOG      = (1 << ((int)INSTALLMESSAGE.INSTALLMESSAGE_SHOWDIALOG >> 24))
	}

	/// <summary>
	/// Enumeration for installer state.
	/// </summary>
	public enum INSTALLSTATE
	{
		/// <summary>
		/// component disabled
		/// </summary>
		INSTALLSTATE_NOTUSED = -7,     
		/// <summary>
		/// configuration data corrupt
		/// </summary>
		INSTALLSTATE_BADCONFIG = -6,  
		/// <summary>
		/// installation suspended or in progress
		/// </summary>
		INSTALLSTATE_INCOMPLETE = -5, 
		/// <summary>
		/// run from source, source is unavailable
		/// </summary>
		INSTALLSTATE_SOURCEABSENT = -4, 
		/// <summary>
		/// Return only
		/// </summary>
		INSTALLSTATE_MOREDATA = -3,    
		/// <summary>
		/// Invalid function argument
		/// </summary>
		INSTALLSTATE_INVALIDARG = -2,  
		/// <summary>
		/// unrecognized product or feature
		/// </summary>
		INSTALLSTATE_UNKNOWN = -1, 
		/// <summary>
		/// broken
		/// </summary>
		INSTALLSTATE_BROKEN = 0,       
		/// <summary>
		/// advertised feature
		/// </summary>
		INSTALLSTATE_ADVERTISED = 1,  
		/// <summary>
		/// component being removed (action state, not settable)
		/// </summary>
		INSTALLSTATE_REMOVED = 1, 
		/// <summary>
		/// uninstalled (or action state absent but clients remain)
		/// </summary>
		INSTALLSTATE_ABSENT = 2,        
		/// <summary>
		/// installed on local drive
		/// </summary>
		INSTALLSTATE_LOCAL = 3,      
		/// <summary>
		/// run from source, CD or net
		/// </summary>
		INSTALLSTATE_SOURCE = 4, 
		/// <summary>
		/// use default, local or source
		/// </summary>
		INSTALLSTATE_DEFAULT = 5 
	}

	/// <summary>
	/// Enumeration for installer type.
	/// </summary>
	public enum INSTALLTYPE : uint
	{
		/// <summary>
		/// Regular execution
		/// </summary>
		INSTALLTYPE_DEFAULT = 0x00000000,         
		/// <summary>
		/// Administrative image execution, mutually exclusive with INSTALLTYPE_PATCH and INSTALLTYPE_SINGLE_INSTANCE 
		/// </summary>
		INSTALLTYPE_NETWORK_IMAGE = 0x00000001,         
		/// <summary>
		/// Single instance installations (other instances block install until complete) 
		/// </summary>
		INSTALLTYPE_SINGLE_INSTANCE = 0x00000002         
	}

	/// <summary>
	/// Enumeration for user interface level.
	/// </summary>
	public enum INSTALLUILEVEL : uint
	{
		/// <summary>
		/// UI level is unchanged
		/// </summary>
		INSTALLUILEVEL_NOCHANGE = 0x00000000,
		/// <summary>
		/// UI level is default
		/// </summary>
		INSTALLUILEVEL_DEFAULT = 0x00000001,
		/// <summary>
		/// completely silent installation
		/// </summary>
		INSTALLUILEVEL_NONE = 0x00000002,
		/// <summary>
		/// BASIC =  simple progress and error handling
		/// </summary>
		INSTALLUILEVEL_BASIC = 0x00000003,
		/// <summary>
		/// REDUCED = authored UI, wizard dialogs suppresed
		/// </summary>
		INSTALLUILEVEL_REDUCED = 0x00000004,
		/// <summary>
		/// FULL = authored UI with wizards, progress, errors
		/// </summary>
		INSTALLUILEVEL_FULL = 0x00000005,
		/// <summary>
		/// The base levels 0 to 5 fit in the low three bits, so the modifier bits 5 to 8 can be
		/// ORed onto a base level. For example, BASIC | PROGRESSONLY = 3 | 0x40 = 0x43.
		/// </summary>
		INSTALLUILEVEL_ENDDIALOG = (1 << 7),
		/// <summary>
		/// This is bit 6 (0x40), a modifier that is combined with a base level rather than used
		/// alone.
		/// </summary>
		INSTALLUILEVEL_PROGRESSONLY = (1 << 6),
		/// <summary>
		/// This is bit 5 (0x20), another modifier that is ORed onto a base level.
		/// </summary>
		INSTALLUILEVEL_HIDECANCEL = (1 << 5),
		/// <summary>
		/// show only the user the dialog for the source resolution
		/// </summary>
		INSTALLUILEVEL_SOURCERESONLY = (1 << 8)
	}

	/// <summary>
	/// Enumeration for collumn info.
	/// </summary>
	public enum MSICOLINFO
	{
		/// <summary>
		/// Return Column Names
		/// </summary>
		MSICOLINFO_NAMES = 0,
		/// <summary>
		/// return Column Definitions, datatype with width
		/// </summary>
		MSICOLINFO_TYPES = 1
	}

	/// <summary>
	/// Enumeration for database parameter.
	/// </summary>
	public enum MSIDBOPENPARAM
	{
		/// <summary>
		/// This is the value 0 in the same numbering as the OpenDatabase enum in the Msi namespace.
		/// </summary>
		MSIDBOPEN_READONLY   = 0,  
		/// <summary>
		/// read/write commit at end
		/// </summary>
		MSIDBOPEN_TRANSACT   = 1, 
		/// <summary>
		/// read/write immediate execution
		/// </summary>
		MSIDBOPEN_DIRECT     = 2,   
		/// <summary>
		/// create new database, transact mode read/write
		/// </summary>
		MSIDBOPEN_CREATE     = 3,   
		/// <summary>
		/// create new database, direct mode read/write
		/// </summary>
		MSIDBOPEN_CREATEDIRECT = 4,
		/// <summary>
		/// create a Patch Create working database
		/// </summary>
		MSIDBOPEN_PATCHFILE  = 32
	}

	/// <summary>
	/// Enumeration for summary information property access
	/// </summary>
	public enum MSISUMMARYINFOPROPERTY
	{
		/// <summary>
		/// These are the summary-information property ids passed to the installer. The numbers are
		/// fixed by the installer, so 10 and 17 are skipped on purpose and must not be filled in.
		/// </summary>
		CODEPAGE = 1,
		TITLE = 2,
		SUBJECT = 3,
		AUTHOR = 4,
		KEYWORDS = 5,
		COMMENTS = 6,
		TEMPLATE = 7,
		LASTAUTHOR = 8,
		REVNUMBER = 9,
		LASTPRINTED = 11,
		CREATE_DTM = 12,
		LASTSAVE_DTM = 13,
		PAGECOUNT = 14,
		WORDCOUNT = 15,
		CHARCOUNT = 16,
		APPNAME = 18,
		SECURITY = 19
	}

	/// <summary>
	/// Enumeration for windows installer error code.
	/// </summary>
	public enum MSIERROR : uint
	{
		/// <summary>
		/// The enum is backed by uint so that it matches the unsigned return values of the
		/// installer functions. A returned code can be cast directly to this enum.
		/// </summary>
		ERROR_SUCCESS                    = 0,
		ERROR_INVALID_FUNCTION           = 1,
		ERROR_FILE_NOT_FOUND             = 2,
		ERROR_PATH_NOT_FOUND             = 3,
		ERROR_TOO_MANY_OPEN_FILES        = 4,
		ERROR_ACCESS_DENIED              = 5,
		ERROR_INVALID_HANDLE             = 6,
		ERROR_ARENA_TRASHED              = 7,
		ERROR_NOT_ENOUGH_MEMORY          = 8,
		ERROR_INVALID_BLOCK              = 9,
		ERROR_BAD_ENVIRONMENT            = 10,
		ERROR_BAD_FORMAT                 = 11,
		ERROR_INVALID_ACCESS             = 12,
		ERROR_INVALID_DATA               = 13,
		ERROR_OUTOFMEMORY                = 14,
		ERROR_INVALID_DRIVE              = 15,
		ERROR_CURRENT_DIRECTORY          = 16,
		ERROR_NOT_SAME_DEVICE            = 17,
		ERROR_NO_MORE_FILES              = 18,
		ERROR_WRITE_PROTECT              = 19,
		ERROR_BAD_UNIT                   = 20,
		ERROR_NOT_READY                  = 21,
		ERROR_BAD_COMMAND                = 22,
		ERROR_CRC                        = 23,
		ERROR_BAD_LENGTH                 = 24,
		ERROR_SEEK                       = 25,
		ERROR_INVALID_PARAMETER          = 87,
		ERROR_OPEN_FAILED                = 110,
		ERROR_INVALID_NAME               = 123,
		ERROR_NO_DATA                    = 232,
		ERROR_MORE_DATA                  = 234,
		ERROR_NO_MORE_ITEMS              = 259,
		ERROR_DIRECTORY                  = 267,
		ERROR_FILE_INVALID               = 1006,
		ERROR_INSTALL_SERVICE_FAILURE    = 1601,
		ERROR_INSTALL_USEREXIT           = 1602,
		ERROR_INSTALL_FAILURE            = 1603,
		ERROR_INSTALL_SUSPEND            = 1604,
		ERROR_UNKNOWN_PRODUCT            = 1605,
		ERROR_UNKNOWN_FEATURE            = 1606,
		ERROR_UNKNOWN_COMPONENT          = 1607,
		ERROR_UNKNOWN_PROPERTY           = 1608,
		ERROR_INVALID_HANDLE_STATE       = 1609,
		ERROR_BAD_CONFIGURATION          = 1610,
		ERROR_INDEX_ABSENT               = 1611,
		ERROR_INSTALL_SOURCE_ABSENT      = 1612,
		ERROR_INSTALL_PACKAGE_VERSION    = 1613,
		ERROR_PRODUCT_UNINSTALLED        = 1614,
		ERROR_BAD_QUERY_SYNTAX           = 1615,
		ERROR_INVALID_FIELD              = 1616,
		ERROR_INSTALL_ALREADY_RUNNING    = 1618,
		ERROR_INSTALL_PACKAGE_OPEN_FAILED = 1619,
		ERROR_INSTALL_PACKAGE_INVALID    = 1620,
		ERROR_INSTALL_UI_FAILURE         = 1621,
		ERROR_INSTALL_LOG_FAILURE        = 1622,
		ERROR_INSTALL_LANGUAGE_UNSUPPORTED = 1623,
		ERROR_INSTALL_PACKAGE_REJECTED   = 1625,
		ERROR_FUNCTION_NOT_CALLED        = 1626,
		ERROR_FUNCTION_FAILED            = 1627,
		ERROR_INVALID_TABLE              = 1628,
		ERROR_DATATYPE_MISMATCH          = 1629,
		ERROR_UNSUPPORTED_TYPE           = 1630,
		ERROR_CREATE_FAILED              = 1631,
		ERROR_INSTALL_TEMP_UNWRITABLE    = 1632,
		ERROR_INSTALL_PLATFORM_UNSUPPORTED = 1633,
		ERROR_INSTALL_NOTUSED            = 1634,
		/// <summary>
		/// This member is out of numeric order. Its value 1624 sits between 1623 and 1625, so only
		/// the value matters, not its position.
		/// </summary>
		ERROR_INSTALL_TRANSFORM_FAILURE  = 1624,
		ERROR_PATCH_PACKAGE_OPEN_FAILED  = 1635,
		ERROR_PATCH_PACKAGE_INVALID      = 1636,
		ERROR_PATCH_PACKAGE_UNSUPPORTED  = 1637,
		ERROR_PRODUCT_VERSION            = 1638,
		ERROR_INVALID_COMMAND_LINE       = 1639,
		ERROR_INSTALL_REMOTE_DISALLOWED  = 1640,
		ERROR_SUCCESS_REBOOT_INITIATED   = 1641,
		ERROR_PATCH_TARGET_NOT_FOUND     = 1642,
		ERROR_PATCH_PACKAGE_REJECTED     = 1643,
		ERROR_INSTALL_TRANSFORM_REJECTED = 1644,
		ERROR_INSTALL_REMOTE_PROHIBITED  = 1645,
		ERROR_PATCH_REMOVAL_UNSUPPORTED  = 1646,
		ERROR_UNKNOWN_PATCH              = 1647,
		ERROR_PATCH_NO_SEQUENCE          = 1648,
		ERROR_PATCH_REMOVAL_DISALLOWED   = 1649,
		ERROR_INVALID_PATCH_XML          = 1650,
		ERROR_PATCH_MANAGED_ADVERTISED_PRODUCT = 1651,
		/// <summary>
		/// This code means success that requires a restart, so a check for plain ERROR_SUCCESS
		/// alone will treat it as a failure.
		/// </summary>
		ERROR_SUCCESS_REBOOT_REQUIRED    = 3010
	}

	/// <summary>
	/// Enumeration for user context.
	/// </summary>
	public enum MSIINSTALLCONTEXT
	{
		/// <summary>
		/// Equivalent to USERMANAGED.
		/// </summary>
		MSIINSTALLCONTEXT_FIRSTVISIBLE   = 0,
		/// <summary>
		/// Product is not managed, or is advertised (allusers).
		/// </summary>
		MSIINSTALLCONTEXT_NONE           = 0,
		/// <summary>
		/// Installed for user, and is managed.
		/// </summary>
		MSIINSTALLCONTEXT_USERMANAGED    = 1,
		/// <summary>
		///  Installed for user, but not managed.
		/// </summary>
		MSIINSTALLCONTEXT_USERUNMANAGED  = 2,
		/// <summary>
		/// Installed per machine.
		/// </summary>
		MSIINSTALLCONTEXT_MACHINE        = 4,
		/// <summary>
		/// Used with MsiEnumProductsEx, and returns all managed products installed per-user and per-machine, and all per-machine products not managed by Windows Installer.
		/// </summary>
		MSIINSTALLCONTEXT_ALL            = 7,
		/// <summary>
		/// Used with MsiEnumProductsEx, and returns all products installed by the cur rent user, and all products installed in a managed context for any user.
		/// </summary>
		MSIINSTALLCONTEXT_ALLUSERMANAGED = 8
	}

	/// <summary>
	/// Type of the specified data
	/// </summary>
	public enum MSIPATCHDATATYPE
	{
		/// <summary>
		/// This tells how patchData is read: as a file path, as a path to XML, or as the XML text
		/// itself.
		/// </summary>
		PatchFile            = 0, 
		XmlPath              = 1,
		XmlBlob              = 2,
	}

	/// <summary>
	/// Provides the patch data for which order and in what status
	/// </summary>
	/// <remarks>used with MSIPatchApplySequence</remarks>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
	public struct MSIPATCHSEQUENCEINFO 
	{
		/// <summary>
		/// Points to the patch data
		/// </summary>
		[MarshalAs(UnmanagedType.LPWStr)]
		public string patchData;
		/// <summary>
		/// Identifies the type of the data
		/// </summary>
		public MSIPATCHDATATYPE patchDataType;
		/// <summary>
		/// If set to 1 it stops if an error occurs
		/// </summary>
		public int order;
		/// <summary>
		/// Reserved, must be 0
		/// </summary>
		public uint status;
	}

	/// <summary>
	/// Applied state of an installer patch
	/// </summary>
	public enum MSIPATCHSTATE 
	{
		/// <summary>
		/// Zero means no state bit is set. The other members are single bits that can be combined.
		/// </summary>
		MSIPATCHSTATE_INVALID        = 0,      
		MSIPATCHSTATE_APPLIED        = 0x00000001, 
		MSIPATCHSTATE_SUPERSEDED     = 0x00000002, 
		MSIPATCHSTATE_OBSOLETED      = 0x00000004, 
		MSIPATCHSTATE_REGISTERED     = 0x00000008, 
		/// <summary>
		/// This is all four bits ORed together: 1 | 2 | 4 | 8 = 0xF.
		/// </summary>
		MSIPATCHSTATE_ALL            = (MSIPATCHSTATE_APPLIED | MSIPATCHSTATE_SUPERSEDED |
			MSIPATCHSTATE_OBSOLETED | MSIPATCHSTATE_REGISTERED) 
	}

	/// <summary>
	/// Flags for MsiCreateTransformSummaryInfo 
	/// </summary>
	[Flags]
	public enum MSITRANSFORMERRORCONDITIONS
	{
		/// <summary>
		/// The new row already exists in the base MSI database.
		/// </summary>
		MSITRANSFORM_ERROR_ADDEXISTINGROW = 0x000001,
		/// <summary>
		/// The changed row does not exist in the base MSI database.
		/// </summary>
		MSITRANSFORM_ERROR_DELMISSINGROW = 0x000002,
		/// <summary>
		/// The new table already exists in the base MSI database.
		/// </summary>
		MSITRANSFORM_ERROR_ADDEXISTINGTABLE = 0x000004,
		/// <summary>
		/// The changed table does not exist in the base MSI database.
		/// </summary>
		MSITRANSFORM_ERROR_DELMISSINGTABLE = 0x000008,
		/// <summary>
		/// Attempts to update a row that does not exist.
		/// </summary>
		MSITRANSFORM_ERROR_UPDATEMISSINGROW = 0x000010,
		/// <summary>
		/// Attempts to change the code page.
		/// </summary>
		MSITRANSFORM_ERROR_CHANGECODEPAGE = 0x000020,
		/// <summary>
		/// All signals to suppress errors.
		/// </summary>
		MSITRANSFORM_ERROR_VIEWTRANSFORM = 0x000100
	}

	/// <summary>
	/// Enumeration for installer property. 
	/// </summary>
	public enum INSTALLPROPERTY
	{
		/// <summary>
		/// the 'DisplayName' value from the uninstall key
		/// </summary>
		InstalledProductName,
		/// <summary>
		/// the 'DisplayVersion' value from uninstall key
		/// </summary>
		VersionString,
		/// <summary>
		/// Value of HelpLink value from uninstall key
		/// </summary>
		HelpLink,
		/// <summary>
		///  Value of HelpTelephone value from uninstall key
		/// </summary> 
		HelpTelephone,
		/// <summary>
		/// Value of InstallLocation value from uninstall key
		/// </summary>
		InstallLocation,
		/// <summary>
		/// volatile product managed source location
		/// </summary>
		InstallSource,
		/// <summary>
		/// Value of InstallDate value from uninstall key
		/// </summary>
		InstallDate,
		/// <summary>
		/// Value of Publisher value from uninstall key
		/// </summary>
		Publisher,
		/// <summary>
		/// fully qualified path to cached package
		/// </summary>
		LocalPackage,
		/// <summary>
		/// Value of URLInfoAbout value from uninstall key
		/// </summary>
		URLInfoAbout,
		/// <summary>
		/// Value of URLUpdateInfo value from uninstall key
		/// </summary>
		URLUpdateInfo,
		/// <summary>
		/// Value of DWORD VersionMinor value from uninstall key
		/// </summary>
		VersionMinor,
		/// <summary>
		/// Value of DWORD VersionMajor value from uninstall key
		/// </summary>
		VersionMajor,
		/// <summary>
		/// Value of REG_STRING from the 'ProductID' value of uninstall key
		/// </summary>
		ProductID,
		/// <summary>
		/// Value of REG_STRING from the 'RegCompany' value of uninstall key
		/// </summary>
		RegCompany,
		/// <summary>
		/// Value of REG_STRING from the 'RegOwner' value of uninstall key
		/// </summary>
		RegOwner,
		/// <summary>
		/// Points to the actual uninstall command for the package
		/// </summary>
		UninstallString,
		/// <summary>
		/// non-zero if package installed from management context
		/// </summary>
		Uninstallable,
		/// <summary>
		/// Indicates package install state regardless of request level
		/// </summary>
		State,
		/// <summary>
		/// Value of DWORD_PTR for the patch type
		/// </summary>
		PatchType,
		/// <summary>
		/// non-zero if LUA Enabled
		/// </summary>
		LUAEnabled,
		/// <summary>
		/// the 'DisplayName' value from the uninstall key
		/// </summary>
		DisplayName,
		/// <summary>
		/// Value of MoreInfoURL value from uninstall key
		/// </summary>
		MoreInfoURL,
		/// <summary>
		/// The implicit ordinals continue from MoreInfoURL (22): LastUsedSource is 23, LastUsedType
		/// 24, MediaPackagePath 25 and DiskPrompt 26.
		/// </summary>
		LastUsedSource,
		LastUsedType,
		MediaPackagePath,
		DiskPrompt
	}
}
