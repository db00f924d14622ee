using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Siemens.Automation.Setup.SIALib.BaseClasses;


namespace Siemens.Automation.Setup.SIALib.Msi.Interop
{
	/// <summary>
	/// This class contains declarations (Dll imports) of the function in the Msi-Interop-DLL (msi.dll).
    /// based upon Microsoft SDK 
	/// </summary>
	public sealed class MsiH
	{
		/// <summary>
		/// Callback that receives installation messages.
		/// </summary>
        /// <param name="context">Context information passed to MsiSetExternalUI.</param>
        /// <param name="messageType">Type of the message.</param>
        /// <param name="message">Message text.</param>
        public delegate int InstallUIHandler(System.IntPtr context, uint messageType, [MarshalAs(UnmanagedType.LPTStr)] string message);

        /// <summary>
        /// Returns product information for published and installed products.
        /// </summary>
        /// <param name="product">Product code of the product.</param>
        /// <param name="property">Property to be retrieved.</param>
        /// <param name="value">Buffer that receives the property value.</param>
        /// <param name="valueSize">On input the size of the buffer, on output the number of TCHARs copied.</param>
        /// <returns>MSIERROR</returns>
        /// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern MSIERROR MsiGetProductInfo(
            [In] [MarshalAs(UnmanagedType.LPWStr)] string product,
            [In] [MarshalAs(UnmanagedType.LPWStr)] string property, 
			StringBuilder value,
            ref uint valueSize);

        /// <summary>
        /// Determines which patches apply to the specified package and in what sequence.
        /// </summary>
        /// <param name="productPackagePath">Full path to the product package.</param>
        /// <param name="patchInfo">Number of entries in patchInfos.</param>
        /// <param name="patchInfos">Patch information to be evaluated; receives the sequence information.</param>
        /// <returns>MSIERROR</returns>
        /// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern MSIERROR MsiDetermineApplicablePatches(
            [In] [MarshalAs(UnmanagedType.LPWStr)] string productPackagePath,
            [In]                                   uint   patchInfo,
            [In, Out] [MarshalAs(UnmanagedType.LPArray)] MSIPATCHSEQUENCEINFO[] patchInfos);

		/// <summary>
		/// Extracts information from patches and returns in dataLen.
		/// </summary>
		/// <param name="patchPath">Pointer to a buffer that specifies the path to the patch package for which to retrieve information.</param>
        /// <param name="reserved">Reserved. Should be null for now.</param>
		/// <param name="xmlData">A pointer to a buffer that receives the information. This parameter is optional and can be set to NULL. If this parameter is NULL, the function returns ERROR_SUCCESS and the required size of the information buffer is returned through the dataLen parameter.</param>
		/// <param name="dataLen">On input, specifies the number of TCHARs to be written to the information buffer. This parameter is ignored if xmlData is NULL.</param>
		/// <returns>MSIERROR</returns>
        /// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern MSIERROR MsiExtractPatchXMLData(
            [In]    [MarshalAs(UnmanagedType.LPWStr)] string    patchPath,
            [In]                                      uint      reserved,
            [Out, Optional]  [MarshalAs(UnmanagedType.LPWStr)] string     xmlData,
            [In, Out, Optional]                       ref uint      dataLen);


		/// <summary>
		/// Executes a built-in action, custom action, or user-interface wizard action.
		/// </summary>
		/// <param name="hInstall">Handle to the installation session.</param>
		/// <param name="szAction">Name of the action to execute.</param>
		/// <returns>MSIERROR</returns>
        /// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet=CharSet.Unicode)]
		public static extern MSIERROR MsiDoAction(System.IntPtr hInstall, String szAction);
		
		/// <summary>
        /// Enumerates the cost of all drives for the specified component.
        /// The returned costs are in 512-byte block units.
        /// </summary>
        /// <param name="hInstall">Handle to the install session requesting the information.</param>
		/// <param name="szComponent">String that specifies the component.</param>
		/// <param name="lpDriveBuf">Buffer that receives the name of the drive.</param>
		/// <param name="pcchDriveBuf">On input the size of lpDriveBuf, on output the number of TCHARs copied.</param>
        /// <param name="piCost">Specifies the cost required to install the component.</param>
        /// <param name="pTempCost">Specifies the cost required to install the component in a temporary location.</param>
		/// <param name="iState">Specifies the state of the component to cost. Typically, this parameter is one of the following values: INSTALLSTATE_LOCAL, INSTALLSTATE_SOURCE, INSTALLSTATE_DEFAULT, or INSTALLSTATE_ABSENT.</param>
		/// <param name="dwIndex">counter.</param>
		/// <returns>MSIERROR</returns>
        /// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet=CharSet.Unicode)]
		public static extern MSIERROR MsiEnumComponentCosts(System.IntPtr hInstall, String szComponent, Int32 dwIndex, INSTALLSTATE iState, [MarshalAs(UnmanagedType.LPWStr)] String lpDriveBuf, ref Int32 pcchDriveBuf, ref Int32 piCost, ref Int32 pTempCost);

        /// <summary>
        /// Enumerates through the products of all advertised and installed applications.
        /// </summary>
        /// <param name="iProductIndex">Value that indicates the product within the context to enumerate. During enumeration, this parameter must be incremented by using a loop until the function returns ERROR_NO_MORE_ITEMS.</param>
        /// <param name="lpProductBuf">Pointer to a buffer to which the product identifier GUID is copied. The buffer must be at least 39 TCHARs in length.</param>
        /// <returns>MSIERROR</returns>
        /// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
		private static extern MSIERROR MsiEnumProducts(Int32 iProductIndex, StringBuilder lpProductBuf);

		/// <summary>
        /// Enumerates through the products advertised by the same installation package as defined by the provided upgrade code.
		/// </summary>
        /// <param name="upgradeCode">Pointer to a string that specifies the upgrade code GUID as defined in the Upgrade table. </param>
        /// <param name="dwReserved">Currently unused; set to 0. </param>
        /// <param name="iProductIndex">Value that indicates the product within the context to enumerate. During enumeration, this parameter must be incremented by using a loop until the function returns ERROR_NO_MORE_ITEMS.</param>
        /// <param name="lpProductBuf">Pointer to a buffer to which the product identifier GUID is copied. The buffer must be at least 39 TCHARs in length. </param>
		/// <returns>MSIERROR</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern MSIERROR MsiEnumRelatedProducts(string upgradeCode, int dwReserved, int iProductIndex, [MarshalAs(UnmanagedType.LPWStr)] string lpProductBuf);

		/// <summary>
		/// Retrieves the cost of the specified feature.
		/// The returned cost is in 512-byte block units.
		/// </summary>
        /// <param name="hInstall">Handle to the install session requesting the information.</param>
        /// <param name="szFeature">Pointer to a null-terminated string that specifies the feature to query.</param>
        /// <param name="iCostTree">Determines whether the cost returned applies only to this feature or whether the total cost of all features installed with this feature as the parent.</param>
		/// <param name="piCost">Pointer to a variable that receives the total disk cost. The cost returns as an integer value representing the number of 512-byte disk blocks. </param>
		/// <param name="iState">Specifies the state of the feature to cost. Typically, this parameter is one of the following values: INSTALLSTATE_LOCAL, INSTALLSTATE_SOURCE, INSTALLSTATE_DEFAULT, or INSTALLSTATE_ABSENT.</param>
		/// <returns>MSIERROR</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
		public static extern MSIERROR MsiGetFeatureCost(System.IntPtr hInstall, String szFeature, MsiCostTree iCostTree, INSTALLSTATE iState, out Int32 piCost);

		/// <summary>
        /// Sets the state of the specified feature, and, optionally, the states of its parents and/or children.
		/// </summary>
        /// <param name="hInstall">Handle to an installation session. </param>
        /// <param name="szFeature">Pointer to a null-terminated string that names the feature to change. </param>
		/// <param name="iState">Specifies the new state for the feature. This parameter can be one of the following values: INSTALLSTATE_ADVERTISED, INSTALLSTATE_ABSENT, or INSTALLSTATE_LOCAL.</param>
		/// <returns>MSIERROR</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
		public static extern MSIERROR MsiSetFeatureState(System.IntPtr hInstall, [MarshalAs(UnmanagedType.LPWStr)] string szFeature, INSTALLSTATE iState);

		/// <summary>
		/// Sets the action state of the specified component. 
		/// Since components do not have persistent state, this function must be called for all components in a product during execution of an installation.
		/// </summary>
        /// <param name="hInstall">Handle to the installation session whose action state is being set.</param>
        /// <param name="szComponent">Pointer to a null-terminated string that specifies the component for which to retrieve the action state. Component names are case sensitive.</param>
		/// <param name="iState">Action state that is to be set for the component</param>
		/// <returns>MSIERROR</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
		public static extern MSIERROR MsiSetComponentState(System.IntPtr hInstall, [MarshalAs(UnmanagedType.LPWStr)] string szComponent, INSTALLSTATE iState);
		
		/// <summary>
		/// Sets the internal installation level of the installation. This is only valid in the UI sequence.
		/// The level will affect which features will be selected for the installation once costing is performed.
		/// </summary>
        /// <param name="hInstall">Handle to the installation session.</param>
        /// <param name="iInstallLevel">Nonzero integer value greater than zero. If no installation level is specified in the database, a value of one selects all features that have no level specified. </param>
		/// <returns>MSIERROR</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet=CharSet.Unicode)]
		public static extern MSIERROR MsiSetInstallLevel(System.IntPtr hInstall, Int32 iInstallLevel);
		
		/// <summary>
		/// Gets the installation state and, optionally, the action state of the specified feature.
		/// </summary>
        /// <param name="hInstall">Handle to the install session requesting the information. </param>
        /// <param name="szFeature">Pointer to a null-terminated string that specifies the feature to query. </param>
        /// <param name="piInstalled">Specifies the feature's already-installed state. For definitions of the possible return values, see Windows Installer Constants. </param>
        /// <param name="piAction">Specifies the feature's future installation state. For definitions of the possible return values, see Windows Installer Constants.</param>
		/// <returns>MSIERROR</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
		public static extern MSIERROR MsiGetFeatureState(System.IntPtr hInstall, [MarshalAs(UnmanagedType.LPWStr)] string szFeature, out INSTALLSTATE piInstalled, out INSTALLSTATE piAction);

		/// <summary>
		/// Gets the installation state and, optionally, the action state of a specified component.
		/// </summary>
        /// <param name="hInstall">Handle to the install session requesting the information.</param>
        /// <param name="szComponent">Pointer to a null-terminated string that specifies the component to query. </param>
		/// <param name="piInstalled">Specifies the component's already-installed state. For definitions of the possible return values, see Windows Installer Constants.</param>
		/// <param name="piAction">Specifies the component's future installation state. For definitions of the possible return values, see Windows Installer Constants.</param>
		/// <returns>MSIERROR</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
		public static extern MSIERROR MsiGetComponentState(System.IntPtr hInstall, [MarshalAs(UnmanagedType.LPWStr)] string szComponent, out INSTALLSTATE piInstalled, out INSTALLSTATE piAction);

		/// <summary>
        /// Retrieves a record containing the names of the columns that comprise a table's primary key.
		/// </summary>
        /// <param name="database">Handle returned by MsiOpenDatabase.</param>
        /// <param name="tableName">Name of table to be queried.</param>
        /// <param name="recordHandle">A pointer to a variable that receives the handle of the new record.</param>
        /// <returns>MSIERROR</returns>
        /// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet=CharSet.Unicode) ]
        public static extern MSIERROR MsiDatabaseGetPrimaryKeys(System.IntPtr database, [MarshalAs(UnmanagedType.LPWStr)] string tableName, out System.IntPtr recordHandle);

		/// <summary>
        /// Invokes the built-in Windows Installer sequence specified by iSequenceMode
		/// </summary>
        /// <param name="hInstall">Handle to the installation session. </param>
        /// <param name="tableName">Pointer to a null-terminated string that specifies the name of a table containing a sequence of actions. </param>
        /// <param name="iSequenceMode">Determines the start point of the install. </param>
		/// <returns>MSIERROR</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet=CharSet.Unicode)]
		public static extern MSIERROR MsiSequence(System.IntPtr hInstall, String tableName, Int32 iSequenceMode);

        /// <summary>
		/// Opens an installation package.
		/// </summary>
		/// <param name="package">Package to be opened. Can either be a full path to an MSI file, a MSM file, an MSP file, or a product code.</param>
        /// <param name="options">May be zero or more of the following: MSIDBOPEN_CREATE, MSIDBOPEN_CREATEDIRECT, MSIDBOPEN_DIRECT, MSIDBOPEN_PATCHFILE, MSIDBOPEN_READONLY</param>
		/// <param name="product">Installation package identifier.</param>
        /// <returns>Returns ERROR_SUCCESS if the function succeeds.</returns>
        /// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern MSIERROR MsiOpenPackageEx(string package, int options, out System.IntPtr product);
		
		/// <summary>
		/// Sets the value of an installation property.
		/// </summary>
		/// <param name="hInstall">Handle to the installation session.</param>
		/// <param name="szName">Property name.</param>
		/// <param name="szValue">New property value.</param>
		/// <returns>MSIERROR</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet=CharSet.Unicode)]
		public static extern MSIERROR MsiSetProperty(System.IntPtr hInstall, String szName, String szValue);

        /// <summary>
        /// Returns property information from the active installation.
        /// </summary>
        /// <param name="hInstall">Handle to the installation session.</param>
		/// <param name="szName">Property name.</param>
        /// <param name="szValueBuf">Pointer to a buffer to receive the current value of the property. </param>
		/// <param name="pchValueBuf">Upon call this specifies the size of the buffer. Upon return it will contain the number of TCHARs copied to the buffer, excluding the terminating null. </param>
		/// <returns>MSIERROR</returns>
        /// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
		public static extern MSIERROR MsiGetProperty(IntPtr hInstall, 
            String szName,
            [Out] StringBuilder szValueBuf, 
            ref Int32 pchValueBuf);

        /// <summary>
        /// The MsiGetActiveDatabase function obtains the database handle from the current installation session.
        /// </summary>
        /// <param name="hInstall">Handle to the current installation session.</param>
		/// <returns>Handle of the active database.</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll")]
        public static extern IntPtr MsiGetActiveDatabase(IntPtr hInstall);

		/// <summary>
		/// Set the state change, the source and the target path for a folder in the installation session.
		/// </summary>
        /// <param name="hInstall">Handle to the installation session.</param>
        /// <param name="szFolder">Pointer to a null-terminated string that specifies the name of the Directory table record for the folder, or its full, unsplit default target path.</param>
        /// <param name="szFolderPath">Pointer to a null-terminated string that specifies the directory to which to impose the change, or for some actions this string may be null.</param>
		/// <returns>MSIERROR</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern MSIERROR MsiSetTargetPath(IntPtr hInstall, String szFolder, String szFolderPath);

		/// <summary>
		/// Evaluates a conditional expression containing property names and values.
		/// </summary>
		/// <param name="hInstall">Handle to the installation session.</param>
		/// <param name="szCondition">Conditional expression.</param>
		/// <returns>Result of the evaluation.</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
		public static extern Int32 MsiEvaluateCondition(System.IntPtr hInstall, String szCondition);
		
        /// <summary>
		/// The MsiDatabaseApplyTransform function applies a transform to an open database.
        /// </summary>
        /// <param name="database">An open database handle returned by <see cref="MsiOpenDatabase"/>.</param>
        /// <param name="transformFile">The absolute path of the transformation database.</param>
		/// <param name="errorConditions">A bitfield determining the types of errors that may be ignored. Setting a bit configures the transform process to ignore the corresponding types of errors.</param>
		/// <returns>MSIERROR</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
		public static extern MSIERROR MsiDatabaseApplyTransform(System.IntPtr database, [MarshalAs(UnmanagedType.LPWStr)] string transformFile, MSITRANSFORMERRORCONDITIONS errorConditions);

		/// <summary>
		///  The MsiDatabaseGenerateTransform function compares two databases and generates a transform of the modifications necessary to alter the reference database to make it identical to the modified database.
		/// </summary>
        /// <param name="database">Copy of the reference database, which will have had modifications applied to it.</param>
        /// <param name="databaseReference">Reference copy of database.</param>
        /// <param name="transformFile">File to which to write the generated transform.</param>
        /// <param name="reserved1">Reserved parameter.</param>
		/// <param name="reserved2">Reserved parameter.</param>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet=CharSet.Unicode)]
        public static extern MSIERROR MsiDatabaseGenerateTransform(System.IntPtr database, System.IntPtr databaseReference, [MarshalAs(UnmanagedType.LPWStr)] string transformFile, int reserved1, int reserved2);

		/// <summary>
		/// Applies a patch to the specified product.
		/// </summary>
        /// <param name="patchPackage">The full name of the patch package.</param>
        /// <param name="installPackage">Not implemented: Reserved for future use. The path to the msi package of the product to update. </param>
        /// <param name="installType">Value indicating the type of install to use for the update. More types will be added in the future.</param>
        /// <param name="commandLine">Property settings. These must be public properties (uppercase). Example: "REINSTALLMODE=omus REINSTALL=ALL"</param>
		/// <returns>Returns ERROR_SUCCESS if the function succeeds.</returns>
        /// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern uint MsiApplyPatch([MarshalAs(UnmanagedType.LPWStr)] string patchPackage, [MarshalAs(UnmanagedType.LPWStr)] string installPackage, INSTALLTYPE installType, [MarshalAs(UnmanagedType.LPWStr)] string commandLine);

		/// <summary>
		/// Applies multiple patches to the specified product.
		/// </summary>
        /// <param name="patchPackages">MSI patch packages.</param>
        /// <param name="productCode">Specifies the ProductCode of the product to patch.</param>
        /// <param name="propertiesList">Not implemented. Example: "REINSTALLMODE=omus REINSTALL=ALL"</param>
		/// <returns>Returns ERROR_SUCCESS if the function succeeds.</returns>
        /// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern uint MsiApplyMultiplePatches([MarshalAs(UnmanagedType.LPWStr)] string patchPackages, [MarshalAs(UnmanagedType.LPWStr)] string productCode, [MarshalAs(UnmanagedType.LPWStr)] string propertiesList);

		/// <summary>
		/// Enable installation messages in a callback function.
		/// </summary>
        /// <param name="handler">Pointer to the callback function.</param>
        /// <param name="messageFilter">Specifies the message types to be sent to the callback function. This value must contain at least one message type with a bitwise OR operator.</param>
		/// <param name="context">Context information that is transferred to the callback function.</param>
		/// <returns>Returns the previous installation-message-handler function that was set, or NULL indicating no previous callback function existed.</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern InstallUIHandler MsiSetExternalUI(InstallUIHandler handler, uint messageFilter, System.IntPtr context);

        /// <summary>
        /// Retrieves version/language information for a file.
        /// Max version has 27 characters.
        /// Max language string has 9 characters.
        /// </summary>
        /// <param name="filePath">Pointer to a string that specifies the file name for which to retrieve the version.</param>
        /// <param name="versionBuf">Pointer to an optional buffer that will receive the version string.</param>
        /// <param name="versionBufSize">On input, specifies the length of versionBuf in characters. On output, indicates how many characters are used by the version string.</param>
        /// <param name="langBuf">Pointer to an optional buffer that will receive the language string.</param>
        /// <param name="langBufSize">On input, specifies the length of langBuf in characters. On output, indicates how many characters are used by the lang string.</param>
		/// <returns>Returns ERROR_SUCCESS if the function succeeds.</returns>
        /// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern uint MsiGetFileVersion(string filePath, [MarshalAs(UnmanagedType.LPTStr)] string versionBuf, ref int versionBufSize, [MarshalAs(UnmanagedType.LPTStr)] string langBuf, ref int langBufSize);

		/// <summary>
		/// Sets the log mode for all subsequent installations.
		/// </summary>
        /// <param name="logMode">Bitwise OR combination of INSTALLLOGMODE_ constants. At least one log mode must be specified.</param>
		/// <param name="logFile">Pointer to a string that specifies the file name. </param>
		/// <param name="logAttributes">Log file attributes. If this parameter is currently not used. Leave at zero until otherwise specified. Currently the only attribute is to append to an existing file or to create a new file.</param>
		/// <returns>Returns ERROR_SUCCESS if the function succeeds.</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern MSIERROR MsiEnableLog(INSTALLOGMODE logMode,
            string logFile,
            INSTALLLOGATTRIBUTES logAttributes);

		/// <summary>
		/// Sets the user interface level in the internal portion of an installation session.
		/// </summary>
        /// <param name="UILevel">INSTALLUILEVEL constant specifying what level of UI is to be displayed. </param>
        /// <param name="hWnd">Parent window for a user interface. </param>
		/// <returns>Returns the previous user interface level that was set at the internal installation level prior to calling MsiSetExternalUI.</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet=CharSet.Unicode)]
		public static extern INSTALLUILEVEL MsiSetInternalUI(INSTALLUILEVEL UILevel, ref System.IntPtr hWnd);

		/// <summary>
		/// Installs or configures a product.
		/// </summary>
        /// <param name="packagePath">
        /// Path to the product package. The path can be:
        ///   - Fully qualified.
        ///   - A network share (UNC) path.
        ///   - A URL to a share.
        /// </param>
        /// <param name="commandLine">Properties to set. The commandLine parameter can be null. </param>
		/// <returns>Returns ERROR_SUCCESS if the function succeeds.</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet=CharSet.Unicode)]
		public static extern uint MsiInstallProduct(string packagePath, string commandLine);
		
		/// <summary>
		/// Processes the specified record according to the format string defined in the field zero (0). 
		/// Field zero defines the message string and should be what the record handle is opened against with MsiCreateRecord.
		/// </summary>
        /// <param name="hInstall">The handle of the installation.</param>
        /// <param name="hRecord">The handle of the record to format. This must be a valid record handle. If this is set to NULL, the function retrieves the record from the active installation (see Remarks).</param>
        /// <param name="szResultBuf">Pointer to a buffer that receives the formatted string. If this parameter is NULL, pchRecordBuf receives the required length of the buffer(see Remarks).</param>
        /// <param name="pcchResultBuf">Pointer to an integer that, on input, specifies the length of the buffer. On output, this parameter contains the number of characters which were written, not including the null-terminating character.</param>
		/// <returns>Returns ERROR_SUCCESS if the function succeeds.</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet=CharSet.Unicode)]
		public static extern MSIERROR MsiFormatRecord(IntPtr hInstall, IntPtr hRecord, [MarshalAs(UnmanagedType.LPWStr)] string szResultBuf, ref int pcchResultBuf);

		/// <summary>
		/// The MsiGetLastErrorRecord function retrieves the error record corresponding to the last installer error that occurred during a function call.
		/// </summary>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr MsiGetLastErrorRecord();

		/// <summary>
		/// Open a database file for viewing and updates. The database is in an Installer database format.
		/// </summary>
		/// <param name="databasePath">Database to open.</param>
		/// <param name="persist">Database-to-handle persistence mode. One of MSIDBOPEN_READONLY, MSIDBOPEN_READDIRECT, MSIDBOPEN_CREATE, MSIDBOPEN_CREATEDIRECT, or MSIDBOPEN_TRANSACT.</param>
		/// <param name="database">A pointer to a handle that on successful return receives the database object opened.</param>
		/// <returns>Returns ERROR_SUCCESS if the function succeeds.</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern uint MsiOpenDatabase(string databasePath, int persist,  out System.IntPtr database);

		/// <summary>
		/// Closes an open installer handle.
		/// </summary>
		/// <param name="database">A handle to a database object allocated by one of the database handle methods.</param>
		/// <returns>Returns ERROR_SUCCESS if the function succeeds.</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern uint MsiCloseHandle(System.IntPtr database);

		/// <summary>
		/// Creates a new record object with the specified number of fields.
		/// </summary>
		/// <param name="cParams">Number of fields the record holds.</param>
		/// <returns>The record handle, or NULL when the record cannot be created.</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr MsiCreateRecord(uint cParams);

		/// <summary>
		/// Copies a string into the designated field of a record.
		/// </summary>
		/// <param name="hRecord">Handle to the record.</param>
		/// <param name="iField">Field of the record to set.</param>
		/// <param name="szValue">The string value of the field.</param>
		/// <returns>Returns ERROR_SUCCESS if the function succeeds.</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern MSIERROR MsiRecordSetString(IntPtr hRecord, uint iField, string szValue);

		/// <summary>
		/// Prepares a database query and creates a view object.
		/// </summary>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern MSIERROR MsiDatabaseOpenView(IntPtr database, string szQuery, out IntPtr phView);

		/// <summary>
		/// Executes a SQL view query, with the parameters of the record (or IntPtr.Zero).
		/// </summary>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern MSIERROR MsiViewExecute(IntPtr hView, IntPtr hRecord);

		/// <summary>
		/// Fetches the next record of a view; ERROR_NO_MORE_ITEMS after the last one.
		/// </summary>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern MSIERROR MsiViewFetch(IntPtr hView, out IntPtr phRecord);

		/// <summary>
		/// Returns a record with the column names (MSICOLINFO_NAMES = 0) or types of a view.
		/// </summary>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern MSIERROR MsiViewGetColumnInfo(IntPtr hView, int eColumnInfo, out IntPtr phRecord);

		/// <summary>
		/// Releases the result set of an executed view.
		/// </summary>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern MSIERROR MsiViewClose(IntPtr hView);

		/// <summary>
		/// Returns the number of fields in a record.
		/// </summary>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern uint MsiRecordGetFieldCount(IntPtr hRecord);

		/// <summary>
		/// Reports whether a record field is null.
		/// </summary>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern bool MsiRecordIsNull(IntPtr hRecord, uint iField);

		/// <summary>
		/// Returns the integer value of a record field, MSI_NULL_INTEGER when it has none.
		/// </summary>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern int MsiRecordGetInteger(IntPtr hRecord, uint iField);

		/// <summary>
		/// Returns the string value of a record field.
		/// </summary>
		/// <returns>ERROR_MORE_DATA when the buffer is too small; pcchValueBuf then holds the length needed.</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern MSIERROR MsiRecordGetString(IntPtr hRecord, uint iField, StringBuilder szValueBuf, ref int pcchValueBuf);

		/// <summary>
		/// Saves the current database in persistent storage. If the database was opened read-only, the handle is invalid for database operations and MsiDatabaseCommit will fail. 
		/// Closing a database with MsiCloseHandle that has not been committed in transact mode results in the updates being rolled back. 
		/// If you need to access database tables from the database that you have updated before the database has been committed, use another MsiOpenDatabase to obtain another handle to the database. 
		/// All functions are supported on the database handle. Either handle can be used to complete calls to MsiCloseHandle, MsiDatabaseCommit, and MsiDatabaseMerge.
		/// </summary>
		/// <param name="database">The handle of the database to persist.</param>
		/// <returns>Returns ERROR_SUCCESS if the function succeeds.</returns>
		/// <remarks>Documented in Platform SDK.</remarks>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern uint MsiDatabaseCommit(IntPtr database);

		/// <summary>
		/// Gets property information.
		/// </summary>
		/// <param name="productId">Installation package identifier.</param>
		/// <param name="prop">Enumerator for properties.</param>
		/// <param name="propertyValue">Property value.</param>
		/// <returns>Returns ERROR_SUCCESS if the function succeeds.</returns>
		// \remarks documented under MsiGetProductInfo in Platform SDK.
        public static MSIERROR GetProductInfo(string productId, INSTALLPROPERTY prop, out string propertyValue)
		{			
			uint valueLen = 0;
            StringBuilder propValue	= new StringBuilder();
            MSIERROR err			= MSIERROR.ERROR_MORE_DATA;

            // The loop runs until the call returns something other than ERROR_MORE_DATA. Any other
            // error ends it, and that error is returned to the caller.
            while(err == MSIERROR.ERROR_MORE_DATA )
            {
                // The value buffer is used to get a 6 TCHAR file version string or a registry key tickcount (19 TCHARs).
				// In case of a string property value does not exceed 512 chars add 512 in a loop.
				// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/msi/setup/msigetproductinfo.asp
                valueLen += 512;
                // A fresh builder is created on each pass so its capacity matches the length
                // passed in.
                propValue  = new StringBuilder((int)valueLen);
                err = MsiGetProductInfo(productId, prop.ToString(), propValue, ref valueLen);
            }

            // propertyValue is assigned even when err is not ERROR_SUCCESS, so callers must check
            // the returned code before using it.
            propertyValue = propValue.ToString();

			return err;
		}

		/// <summary>
        /// Returns the product codes of all products related to the given upgrade code.
		/// </summary>
        /// <param name="upgradeCode">Upgrade code GUID.</param>
        /// <returns>List of product codes.</returns>
		// \remarks documented under MsiEnumRelatedProducts in Platform SDK.
		public static List<string> GetRelatedProducts(string upgradeCode)
		{
			List<string> Products = new List<string>();

			int productIndex	       = 0;
            MSIERROR msiError          = MSIERROR.ERROR_SUCCESS;

            // Enumeration stops at the first result other than ERROR_SUCCESS. This includes
            // ERROR_NO_MORE_ITEMS and any other error. Such errors are not reported, and the codes
            // collected so far are returned.
            while (msiError == MSIERROR.ERROR_SUCCESS)
            {
                // The call writes into the string it is given, so each call gets its own: 39
                // characters hold a braced 38-character product code GUID plus the terminating
                // null.
                string upgradeProductLocal = new string(' ', 39);
                msiError = MsiEnumRelatedProducts(upgradeCode, 0, productIndex, upgradeProductLocal);
                // Trailing nulls written by the call are removed so that only the product code is
                // added.
                upgradeProductLocal = upgradeProductLocal.TrimEnd(new char[] { '\0' });

                if (msiError == MSIERROR.ERROR_SUCCESS)
                    Products.Add(upgradeProductLocal);

				// The index must rise by one per call, as the enumeration requires, until the call
				// stops returning ERROR_SUCCESS.
				productIndex++;
			}

			return Products;
		}

		/// <summary>
		/// Returns the product codes of all advertised and installed products.
		/// </summary>
		/// <returns>List of product codes.</returns>
		// \remarks documented under MsiEnumProducts in Platform SDK.
		public static List<string> GetInstalledProducts()
		{
			List<string> Products = new List<string>();
            int ItemNo = 0;

            MSIERROR msiError = MSIERROR.ERROR_SUCCESS;
            // Only ERROR_NO_MORE_ITEMS ends the loop normally. ERROR_BAD_CONFIGURATION is logged
            // and skipped over, and every other error throws.
            while (msiError != MSIERROR.ERROR_NO_MORE_ITEMS)
            {
                // A new 39-character builder per index keeps a previous product code from carrying
                // over into this entry.
                StringBuilder productCode = new StringBuilder(39);
				msiError = MsiEnumProducts(ItemNo, productCode);

                if (msiError == MSIERROR.ERROR_SUCCESS)
                {
                    Products.Add(productCode.ToString());
                }
                else if (msiError == MSIERROR.ERROR_BAD_CONFIGURATION)
                {
                    // ERROR_BAD_CONFIGURATION can still come with a product code. When it does,
                    // the code is kept. Otherwise the placeholder text is used only in the log
                    // entry and is never added to the list.
                    if (productCode.Length > 0)
                        Products.Add(productCode.ToString());
                    else
                        productCode.Append("No ProductCode returned");

                    // The log entry records the product code, or the placeholder, and enumeration
                    // goes on with the next index.
                    MessageSender.OnLogSIA(
						"MsiH", 
						LogMessageSeverity.Error, 
						"GetInstalledProducts()",
                        "ERROR_BAD_CONFIGURATION",
 						productCode.ToString());
                }
                else if (msiError != MSIERROR.ERROR_NO_MORE_ITEMS)
                {
                    // The index and error code are included in the message so the failing entry
                    // can be identified.
                    throw new Exception(string.Format("Error while collecting MSI products. ItemNo: {0}; Err: {1}",
						                               ItemNo.ToString(), msiError.ToString()));
                }

                // The index rises after every result, including a logged ERROR_BAD_CONFIGURATION,
                // so a bad entry is not read again.
                ItemNo++;
			}
			return Products;
		}

		/// <summary>
        /// Get formatted string from an installation session.
		/// </summary>
        /// <param name="hInstall">Handle to the installation session.</param>
        /// <param name="templateString">Pointer to the string to format.</param>
		/// <returns>Returns the formatted string.</returns>
        public static string GetFormattedString(System.IntPtr hInstall, string templateString)
		{
			string FormattedString = templateString;
            // With a zero session handle, or a null or empty template, the template is returned
            // unchanged and no record is created.
            if (hInstall != System.IntPtr.Zero)
            {
			    if (!String.IsNullOrEmpty(templateString))
                {

                    // The first attempt sizes the buffer to the template's own length. Longer
                    // formatted output is handled by the retry below.
                    int length = templateString.Length;
                    string result = new String(' ', length);

				    // Create the custom action message record
                    Record MessageRec = new Record(1);
                    // Field 1 holds the template text, and the session formats that record.
                    MessageRec.SetString(1, templateString);

				    // format the record
				    MSIERROR err = MsiFormatRecord(hInstall, MessageRec.InternalHandle, result, ref length);
				    // The buffer is enlarged only once. If the second call also fails, the
				    // template is returned unformatted.
				    if (err == MSIERROR.ERROR_MORE_DATA)
                    {
					    // After ERROR_MORE_DATA, length holds the required count without the
					    // terminating null. Adding one makes the second buffer large enough.
					    length += 1;
                        result = new String(' ', length);
                        err = MsiFormatRecord(hInstall, MessageRec.InternalHandle, result, ref length);
                    }
				
				    // retrieve and format the contents
				    if (err == MSIERROR.ERROR_SUCCESS)
                    {
                        if(!String.IsNullOrEmpty(result))
					    {
							// Only results longer than five characters are changed. Shorter ones
							// leave the template string as the return value.
							if (result.Length > 5)
							{
								// Trim removes the space padding and trailing nulls around the
								// written text. The first three characters are then dropped. For
								// example, a trimmed result of 10 characters returns the 7
								// characters from index 3.
								result = result.Trim(new char[] { ' ', '\0' });
								if (result.Length > 3)
									FormattedString = result.Substring(3, result.Length - 3);
							}
					    }
                    }
				}
            }

			return FormattedString;
		}

		/// <summary>
		/// Retrieve extended information regarding a returned error code.
		/// </summary>
        /// <returns>Returns a string containing the extended error information.</returns>
		// \remarks documented under MsiGetLastErrorRecord in Platform SDK.
		public static string GetExtendedErrorInfo()
		{
 			IntPtr hErr = IntPtr.Zero;
			hErr = MsiGetLastErrorRecord();
			String errInfo = "";
			int len = 0;

            if( IntPtr.Zero != hErr )
            {
                // With a length of zero the first call only asks for the size. ERROR_MORE_DATA
                // returns the needed length without the terminating null, so ++len adds room for
                // it. For example, a 40-character message gives len 40 and a 41-character buffer.
                if( MSIERROR.ERROR_MORE_DATA == MsiFormatRecord(IntPtr.Zero, hErr, errInfo, ref len) )
                {
                    errInfo = new String(' ', ++len);
					// The second call writes into the buffer sized above. Any result other than
					// ERROR_SUCCESS becomes an ExternalException carrying that code.
					var err = MsiFormatRecord( IntPtr.Zero, hErr, errInfo, ref len );

                    // The record handle is closed before the result is checked, so it is released
                    // on both the success path and the throw path.
                    MsiCloseHandle(hErr);

					// The buffer also holds the terminating null, which is not part of the text.
					if (MSIERROR.ERROR_SUCCESS == err)
						return errInfo.TrimEnd('\0');
					else
						throw new System.Runtime.InteropServices.ExternalException("Error getting extended MSI error info",(int)err);
                }
    			
				// This releases the handle when the size query returned anything other than
				// ERROR_MORE_DATA. In that case no text is read, and the method falls through to
				// return an empty string.
				MsiCloseHandle(hErr);
			}
			// An empty string is returned when there is no last error record, or when its size
			// could not be queried.
			return "";
		}
	}
}
