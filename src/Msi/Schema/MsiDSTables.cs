/*
 * Holds MSI package tables in an ADO.NET DataSet. The constructor adds typed tables whose names
 * and columns follow the package's tables, and ReadFromDatabase fills them by running SELECT * on
 * each table through the MSI view API. Values are matched by column name: a package column with no
 * DataTable column is dropped, and a DataTable column the package lacks stays DBNull. Every table
 * type derives from MsiDataTable, which builds columns from name and type pairs and makes the
 * DataTable create rows of its TRow type. The Component to FeatureComponents relation links rows
 * by component name, and TryToGetProperty searches Property before ADS_SIA_Properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.Msi.Interop;

namespace Siemens.Automation.Setup.SIALib.Msi.Schema
{
public partial class MsiDS : DataSet {

	/// <summary>
	/// Creates the tables; their columns carry the names and types of the MSI tables of the
	/// same name.
	/// </summary>
	public MsiDS() {
		this.DataSetName = "MsiDS";
		this.Tables.Add(new ADS_SIA_LanguageDataTable());
		this.Tables.Add(new ADS_SIA_PropertiesDataTable());
		this.Tables.Add(new PropertyDataTable());
		this.Tables.Add(new ADS_SIA_BillboardDataTable());
		this.Tables.Add(new ADS_SIA_ConditionsDataTable());
		this.Tables.Add(new ADS_SIA_FileProcessInUseDataTable());
		this.Tables.Add(new ADS_SIA_ProductsForbiddenDataTable());
		this.Tables.Add(new ADS_SIA_ProductsRequiredDataTable());
		this.Tables.Add(new ADS_SIA_StartApplAfterDataTable());
		this.Tables.Add(new ADS_SIA_StartApplBeforDataTable());
		this.Tables.Add(new ADS_SIA_StringTableDataTable());
		this.Tables.Add(new FeatureDataTable());
		this.Tables.Add(new ComponentDataTable());
		this.Tables.Add(new FeatureComponentsDataTable());
		this.Tables.Add(new FileDataTable());
		// The relation is added last because both tables must already be in Tables. Passing false
		// creates no constraints, so a FeatureComponents row may name a component that has no
		// Component row.
		this.Relations.Add(ComponentRelation, this.Component.ComponentColumn, this.FeatureComponents.Component_Column, false);
	}

	/// <summary>
	/// ComponentRow on FeatureComponentsRow looks up the parent row through this name, so both must
	/// stay the same.
	/// </summary>
	private const string ComponentRelation = "Component_FeatureComponents";

	/// <summary>
	/// Each accessor casts the table stored under its name; the cast holds because the constructor
	/// added a table of that exact type under that name.
	/// </summary>
	public ADS_SIA_LanguageDataTable ADS_SIA_Language { get { return (ADS_SIA_LanguageDataTable)this.Tables["ADS_SIA_Language"]; } }
	public ADS_SIA_PropertiesDataTable ADS_SIA_Properties { get { return (ADS_SIA_PropertiesDataTable)this.Tables["ADS_SIA_Properties"]; } }
	public PropertyDataTable Property { get { return (PropertyDataTable)this.Tables["Property"]; } }
	public ADS_SIA_BillboardDataTable ADS_SIA_Billboard { get { return (ADS_SIA_BillboardDataTable)this.Tables["ADS_SIA_Billboard"]; } }
	public ADS_SIA_ConditionsDataTable ADS_SIA_Conditions { get { return (ADS_SIA_ConditionsDataTable)this.Tables["ADS_SIA_Conditions"]; } }
	public ADS_SIA_FileProcessInUseDataTable ADS_SIA_FileProcessInUse { get { return (ADS_SIA_FileProcessInUseDataTable)this.Tables["ADS_SIA_FileProcessInUse"]; } }
	public ADS_SIA_ProductsForbiddenDataTable ADS_SIA_ProductsForbidden { get { return (ADS_SIA_ProductsForbiddenDataTable)this.Tables["ADS_SIA_ProductsForbidden"]; } }
	public ADS_SIA_ProductsRequiredDataTable ADS_SIA_ProductsRequired { get { return (ADS_SIA_ProductsRequiredDataTable)this.Tables["ADS_SIA_ProductsRequired"]; } }
	public ADS_SIA_StartApplAfterDataTable ADS_SIA_StartApplAfter { get { return (ADS_SIA_StartApplAfterDataTable)this.Tables["ADS_SIA_StartApplAfter"]; } }
	public ADS_SIA_StartApplBeforDataTable ADS_SIA_StartApplBefor { get { return (ADS_SIA_StartApplBeforDataTable)this.Tables["ADS_SIA_StartApplBefor"]; } }
	public ADS_SIA_StringTableDataTable ADS_SIA_StringTable { get { return (ADS_SIA_StringTableDataTable)this.Tables["ADS_SIA_StringTable"]; } }
	public FeatureDataTable Feature { get { return (FeatureDataTable)this.Tables["Feature"]; } }
	public ComponentDataTable Component { get { return (ComponentDataTable)this.Tables["Component"]; } }
	public FeatureComponentsDataTable FeatureComponents { get { return (FeatureComponentsDataTable)this.Tables["FeatureComponents"]; } }
	public FileDataTable File { get { return (FileDataTable)this.Tables["File"]; } }

	/// <summary>
	/// Fills the listed tables, or every table of the data set when allTables is set, from the
	/// package's tables of the same name. A table the package does not have is skipped and
	/// logged through sender, which may be null.
	/// </summary>
	public void ReadFromDatabase(Database db, bool allTables, MessageSender sender, List<string> tables) {
		// tables is read only when allTables is false, so it may be null when allTables is true.
		// Names are compared exactly, so case must match.
		foreach (DataTable table in this.Tables) {
			if (!allTables && !tables.Contains(table.TableName)) {
				continue;
			}
			IntPtr view;
			MSIERROR res = MsiH.MsiDatabaseOpenView(db.InternalHandle, "SELECT * FROM `" + table.TableName + "`", out view);
			// If the view cannot be opened, for example for a table the package does not have,
			// that table is skipped and keeps its current rows.
			if (res != MSIERROR.ERROR_SUCCESS) {
				if (sender != null) {
					sender.RaiseLogMessage(LogMessageSeverity.Debug, "Table not read: " + table.TableName + " (" + res + ")");
				}
				continue;
			}
			// The finally block closes and frees the view even when ReadView throws, for example
			// when a value overflows its column type.
			try {
				ReadView(view, table);
			}
			finally {
				MsiH.MsiViewClose(view);
				MsiH.MsiCloseHandle(view);
			}
		}
	}

	/// <summary>
	/// Adds a row per record; the columns are matched by name, integer columns left null
	/// where the record has no value.
	/// </summary>
	private static void ReadView(IntPtr view, DataTable table) {
		IntPtr record;
		MsiH.MsiViewExecute(view, IntPtr.Zero);
		// The names record gives each package column its 1-based field number. The map lets
		// columns match by name whatever their order in the package.
		MsiH.MsiViewGetColumnInfo(view, (int)MSICOLINFO.MSICOLINFO_NAMES, out record);
		Dictionary<string, uint> fields = new Dictionary<string, uint>();
		// Record fields are numbered from 1, so the loop runs to the field count inclusive.
		for (uint i = 1; i <= MsiH.MsiRecordGetFieldCount(record); i++) {
			fields[GetString(record, i)] = i;
		}
		// The names record is closed before the same variable receives fetched rows.
		MsiH.MsiCloseHandle(record);
		// The loop ends at the first result other than ERROR_SUCCESS, which includes reaching the
		// end of the rows.
		while (MsiH.MsiViewFetch(view, out record) == MSIERROR.ERROR_SUCCESS) {
			DataRow row = table.NewRow();
			foreach (DataColumn column in table.Columns) {
				uint field;
				// A column the package lacks is skipped and stays DBNull in the new row.
				if (!fields.TryGetValue(column.ColumnName, out field)) {
					continue;
				}
				// String columns always receive the text, so a null MSI field becomes an empty
				// string rather than DBNull.
				if (column.DataType == typeof(string)) {
					row[column] = GetString(record, field);
				}
				else if (!MsiH.MsiRecordIsNull(record, field)) {
					// MsiRecordGetInteger returns an int that ChangeType converts to the column
					// type. Level, for example, becomes a short, and a value such as 40000 throws
					// OverflowException because it does not fit in a short.
					row[column] = Convert.ChangeType(MsiH.MsiRecordGetInteger(record, field), column.DataType);
				}
			}
			// Each fetched record is closed once its values are copied, and the row is added only
			// after all its columns are set.
			MsiH.MsiCloseHandle(record);
			table.Rows.Add(row);
		}
	}

	/// <summary>
	/// A 256-character buffer is tried first. On ERROR_MORE_DATA, length holds the needed size
	/// without the terminator, so it is raised by one and the call repeated. A 300-character value
	/// gives length 300, a 301-character buffer and the full text.
	/// </summary>
	private static string GetString(IntPtr record, uint field) {
		int length = 256;
		StringBuilder value = new StringBuilder(length);
		if (MsiH.MsiRecordGetString(record, field, value, ref length) == MSIERROR.ERROR_MORE_DATA) {
			value = new StringBuilder(++length);
			MsiH.MsiRecordGetString(record, field, value, ref length);
		}
		return value.ToString();
	}

	/// <summary>
	/// The value of a property from the Property table, else from the ADS_SIA_Properties table.
	/// </summary>
	public bool TryToGetProperty(string name, out string value) {
		// Rows are scanned in order and the first match is returned, so a name found in Property
		// hides the same name in ADS_SIA_Properties.
		foreach (PropertyRow row in this.Property) {
			if (row.Property == name) {
				value = row.Value;
				return true;
			}
		}
		foreach (ADS_SIA_PropertiesRow row in this.ADS_SIA_Properties) {
			if (row.Property == name) {
				value = row.Value;
				return true;
			}
		}
		value = null;
		return false;
	}

	/// <summary>
	/// A typed table: rows of type TRow, columns given as name and type pairs.
	/// </summary>
	public abstract class MsiDataTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow {
		/// <summary>
		/// Arguments alternate between name and type: even positions hold column names and odd
		/// positions their types. The pairs become columns in that order.
		/// </summary>
		protected MsiDataTable(string name, params object[] columns) : base(name) {
			for (int i = 0; i < columns.Length; i += 2) {
				this.Columns.Add((string)columns[i], (Type)columns[i + 1]);
			}
		}

		/// <summary>
		/// This makes the DataTable report TRow as its row type.
		/// </summary>
		protected override Type GetRowType() {
			return typeof(TRow);
		}

		protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
			// The DataTable calls this for every new row. Only non-public instance constructors
			// are searched, so each TRow must declare its DataRowBuilder constructor non-public,
			// as the internal constructors here do.
			return (TRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { builder }, null);
		}

		/// <summary>
		/// foreach over a table yields typed rows; TryToGetProperty relies on this.
		/// </summary>
		public IEnumerator<TRow> GetEnumerator() {
			foreach (TRow row in this.Rows) {
				yield return row;
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}
	}

	public class ADS_SIA_LanguageDataTable : MsiDataTable<ADS_SIA_LanguageRow> {
		public ADS_SIA_LanguageDataTable() : base("ADS_SIA_Language", "PackageLanguage", typeof(short), "DefaultLanguage", typeof(short)) { }
		internal DataColumn PackageLanguageColumn { get { return this.Columns["PackageLanguage"]; } }
		internal DataColumn DefaultLanguageColumn { get { return this.Columns["DefaultLanguage"]; } }
	}

	public partial class ADS_SIA_LanguageRow : DataRow {
		private ADS_SIA_LanguageDataTable tableADS_SIA_Language;

		internal ADS_SIA_LanguageRow(DataRowBuilder rb) : base(rb) {
			this.tableADS_SIA_Language = ((ADS_SIA_LanguageDataTable)(this.Table));
		}
	}

	/// <summary>
	/// Property and ADS_SIA_Properties share this base, so both have the Property and Value columns
	/// that TryToGetProperty reads.
	/// </summary>
	public abstract class PropertyTable<TRow> : MsiDataTable<TRow> where TRow : DataRow {
		protected PropertyTable(string name) : base(name, "Property", typeof(string), "Value", typeof(string)) { }
		internal DataColumn PropertyColumn { get { return this.Columns["Property"]; } }
		internal DataColumn ValueColumn { get { return this.Columns["Value"]; } }
	}

	public class ADS_SIA_PropertiesDataTable : PropertyTable<ADS_SIA_PropertiesRow> {
		public ADS_SIA_PropertiesDataTable() : base("ADS_SIA_Properties") { }
	}

	public class PropertyDataTable : PropertyTable<PropertyRow> {
		public PropertyDataTable() : base("Property") { }
	}

	public class ADS_SIA_BillboardDataTable : MsiDataTable<ADS_SIA_BillboardRow> {
		/// <summary>
		/// Column names must equal the package's column names, because ReadView matches them by
		/// name. A misspelt name leaves its column DBNull after reading.
		/// </summary>
		public ADS_SIA_BillboardDataTable() : base("ADS_SIA_Billboard", "Index", typeof(int), "Language", typeof(string), "Path", typeof(string),
			"Feature", typeof(string), "Time", typeof(int), "Progress", typeof(int), "Repeat", typeof(int)) { }
		internal DataColumn IndexColumn { get { return this.Columns["Index"]; } }
		internal DataColumn LanguageColumn { get { return this.Columns["Language"]; } }
		internal DataColumn PathColumn { get { return this.Columns["Path"]; } }
		internal DataColumn FeatureColumn { get { return this.Columns["Feature"]; } }
		internal DataColumn TimeColumn { get { return this.Columns["Time"]; } }
		internal DataColumn ProgressColumn { get { return this.Columns["Progress"]; } }
		internal DataColumn RepeatColumn { get { return this.Columns["Repeat"]; } }
	}

	public class ADS_SIA_ConditionsDataTable : MsiDataTable<ADS_SIA_ConditionsRow> {
		public ADS_SIA_ConditionsDataTable() : base("ADS_SIA_Conditions", "Index", typeof(int), "Name", typeof(string), "Type", typeof(int),
			"Condition", typeof(string), "Critical", typeof(int), "Result", typeof(string), "VersionMin", typeof(string),
			"VersionMax", typeof(string), "Message", typeof(string)) { }
		internal DataColumn IndexColumn { get { return this.Columns["Index"]; } }
		internal DataColumn NameColumn { get { return this.Columns["Name"]; } }
		internal DataColumn TypeColumn { get { return this.Columns["Type"]; } }
		internal DataColumn ConditionColumn { get { return this.Columns["Condition"]; } }
		internal DataColumn CriticalColumn { get { return this.Columns["Critical"]; } }
		internal DataColumn ResultColumn { get { return this.Columns["Result"]; } }
		internal DataColumn VersionMinColumn { get { return this.Columns["VersionMin"]; } }
		internal DataColumn VersionMaxColumn { get { return this.Columns["VersionMax"]; } }
		internal DataColumn MessageColumn { get { return this.Columns["Message"]; } }
	}

	public class ADS_SIA_FileProcessInUseDataTable : MsiDataTable<ADS_SIA_FileProcessInUseRow> {
		public ADS_SIA_FileProcessInUseDataTable() : base("ADS_SIA_FileProcessInUse", "Index", typeof(int), "Type", typeof(int),
			"Name", typeof(string), "Path", typeof(string), "AppName", typeof(string)) { }
		internal DataColumn IndexColumn { get { return this.Columns["Index"]; } }
		internal DataColumn TypeColumn { get { return this.Columns["Type"]; } }
		internal DataColumn NameColumn { get { return this.Columns["Name"]; } }
		internal DataColumn PathColumn { get { return this.Columns["Path"]; } }
		internal DataColumn AppNameColumn { get { return this.Columns["AppName"]; } }
	}

	public abstract class ProductsTable<TRow> : MsiDataTable<TRow> where TRow : DataRow {
		/// <summary>
		/// The five shared columns come first and Join appends the pairs passed by a subclass. With
		/// Required added, ADS_SIA_ProductsRequired ends up with six columns.
		/// </summary>
		protected ProductsTable(string name, params object[] more) : base(name, Join(new object[] { "Index", typeof(int),
			"ShortName", typeof(string), "NameDispl", typeof(string), "VersionMin", typeof(string), "VersionMax", typeof(string) }, more)) { }
		internal DataColumn IndexColumn { get { return this.Columns["Index"]; } }
		internal DataColumn ShortNameColumn { get { return this.Columns["ShortName"]; } }
		internal DataColumn NameDisplColumn { get { return this.Columns["NameDispl"]; } }
		internal DataColumn VersionMinColumn { get { return this.Columns["VersionMin"]; } }
		internal DataColumn VersionMaxColumn { get { return this.Columns["VersionMax"]; } }
	}

	/// <summary>
	/// Join is static because it runs inside a base-constructor call, where no instance members can
	/// be used. It returns first followed by second in a new array.
	/// </summary>
	private static object[] Join(object[] first, object[] second) {
		object[] all = new object[first.Length + second.Length];
		first.CopyTo(all, 0);
		second.CopyTo(all, first.Length);
		return all;
	}

	public class ADS_SIA_ProductsForbiddenDataTable : ProductsTable<ADS_SIA_ProductsForbiddenRow> {
		public ADS_SIA_ProductsForbiddenDataTable() : base("ADS_SIA_ProductsForbidden") { }
	}

	public class ADS_SIA_ProductsRequiredDataTable : ProductsTable<ADS_SIA_ProductsRequiredRow> {
		public ADS_SIA_ProductsRequiredDataTable() : base("ADS_SIA_ProductsRequired", "Required", typeof(string)) { }
		internal DataColumn RequiredColumn { get { return this.Columns["Required"]; } }
	}

	public abstract class StartApplTable<TRow> : MsiDataTable<TRow> where TRow : DataRow {
		/// <summary>
		/// Both the Before and After tables use this base. Only Index and Timeout are integers, so
		/// only they can stay DBNull for a null MSI field; the other columns become empty strings.
		/// </summary>
		protected StartApplTable(string name) : base(name, "Index", typeof(int), "StartAt", typeof(string), "Path", typeof(string),
			"Parameter", typeof(string), "NoWait", typeof(string), "WorkDir", typeof(string), "IfDll", typeof(string),
			"IfFileLocked", typeof(string), "IfVersion", typeof(string), "Silent", typeof(string), "Condition", typeof(string),
			"ReturnError", typeof(string), "ReturnOk", typeof(string), "ReturnReboot", typeof(string), "Critical", typeof(string),
			"Timeout", typeof(int)) { }
		internal DataColumn IndexColumn { get { return this.Columns["Index"]; } }
		internal DataColumn StartAtColumn { get { return this.Columns["StartAt"]; } }
		internal DataColumn PathColumn { get { return this.Columns["Path"]; } }
		internal DataColumn ParameterColumn { get { return this.Columns["Parameter"]; } }
		internal DataColumn NoWaitColumn { get { return this.Columns["NoWait"]; } }
		internal DataColumn WorkDirColumn { get { return this.Columns["WorkDir"]; } }
		internal DataColumn IfDllColumn { get { return this.Columns["IfDll"]; } }
		internal DataColumn IfFileLockedColumn { get { return this.Columns["IfFileLocked"]; } }
		internal DataColumn IfVersionColumn { get { return this.Columns["IfVersion"]; } }
		internal DataColumn SilentColumn { get { return this.Columns["Silent"]; } }
		internal DataColumn ConditionColumn { get { return this.Columns["Condition"]; } }
		internal DataColumn ReturnErrorColumn { get { return this.Columns["ReturnError"]; } }
		internal DataColumn ReturnOkColumn { get { return this.Columns["ReturnOk"]; } }
		internal DataColumn ReturnRebootColumn { get { return this.Columns["ReturnReboot"]; } }
		internal DataColumn CriticalColumn { get { return this.Columns["Critical"]; } }
		internal DataColumn TimeoutColumn { get { return this.Columns["Timeout"]; } }
	}

	public class ADS_SIA_StartApplAfterDataTable : StartApplTable<ADS_SIA_StartApplAfterRow> {
		public ADS_SIA_StartApplAfterDataTable() : base("ADS_SIA_StartApplAfter") { }
	}

	public class ADS_SIA_StartApplBeforDataTable : StartApplTable<ADS_SIA_StartApplBeforRow> {
		public ADS_SIA_StartApplBeforDataTable() : base("ADS_SIA_StartApplBefor") { }
	}

	public class ADS_SIA_StringTableDataTable : MsiDataTable<ADS_SIA_StringTableRow> {
		public ADS_SIA_StringTableDataTable() : base("ADS_SIA_StringTable", "Message", typeof(string)) { }
		internal DataColumn MessageColumn { get { return this.Columns["Message"]; } }
	}

	public class FeatureDataTable : MsiDataTable<FeatureRow> {
		/// <summary>
		/// Level is a short, so ReadView narrows the MSI integer to 16 bits.
		/// </summary>
		public FeatureDataTable() : base("Feature", "Feature", typeof(string), "Level", typeof(short)) { }
	}

	public class FeatureRow : DataRow {
		internal FeatureRow(DataRowBuilder rb) : base(rb) { }
		/// <summary>
		/// These getters cast the stored value directly, so a DBNull left for a column the package
		/// lacks makes them throw InvalidCastException.
		/// </summary>
		public string Feature { get { return (string)this["Feature"]; } }
		public short Level { get { return (short)this["Level"]; } }
	}

	public class ComponentDataTable : MsiDataTable<ComponentRow> {
		public ComponentDataTable() : base("Component", "Component", typeof(string), "Directory_", typeof(string),
			"Condition", typeof(string), "KeyPath", typeof(string)) {
			// The primary key is what makes Rows.Find work. It also makes Component unique and
			// non-null, so a duplicate component name coming from the package makes Rows.Add throw
			// ConstraintException.
			this.PrimaryKey = new DataColumn[] { this.ComponentColumn };
		}
		internal DataColumn ComponentColumn { get { return this.Columns["Component"]; } }

		public ComponentRow FindByComponent(string component) {
			// Find returns null when no row has the key.
			return (ComponentRow)this.Rows.Find(component);
		}
	}

	public class ComponentRow : DataRow {
		internal ComponentRow(DataRowBuilder rb) : base(rb) { }
		public string Component { get { return (string)this["Component"]; } }
		public string Directory_ { get { return (string)this["Directory_"]; } }
		public string Condition { get { return (string)this["Condition"]; } }
		public string KeyPath { get { return (string)this["KeyPath"]; } }
	}

	public class FeatureComponentsDataTable : MsiDataTable<FeatureComponentsRow> {
		public FeatureComponentsDataTable() : base("FeatureComponents", "Feature_", typeof(string), "Component_", typeof(string)) { }
		internal DataColumn Component_Column { get { return this.Columns["Component_"]; } }
	}

	public class FeatureComponentsRow : DataRow {
		internal FeatureComponentsRow(DataRowBuilder rb) : base(rb) { }
		public string Feature_ { get { return (string)this["Feature_"]; } }
		public string Component_ { get { return (string)this["Component_"]; } }
		/// <summary>
		/// The parent is looked up through the relation by Component_. The result is null when no
		/// Component row has that name.
		/// </summary>
		public ComponentRow ComponentRow { get { return (ComponentRow)this.GetParentRow(ComponentRelation); } }
	}

	public class FileDataTable : MsiDataTable<FileRow> {
		public FileDataTable() : base("File", "File", typeof(string), "FileName", typeof(string), "FileSize", typeof(int)) {
			// File has the same primary-key rule as Component: it must be unique, and FindByFile
			// returns null for an unknown key.
			this.PrimaryKey = new DataColumn[] { this.Columns["File"] };
		}

		public FileRow FindByFile(string file) {
			return (FileRow)this.Rows.Find(file);
		}
	}

	public class FileRow : DataRow {
		internal FileRow(DataRowBuilder rb) : base(rb) { }
		public string File { get { return (string)this["File"]; } }
		public string FileName { get { return (string)this["FileName"]; } }
		public int FileSize { get { return (int)this["FileSize"]; } }
	}
}
}
