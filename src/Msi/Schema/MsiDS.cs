/*
 * Strongly typed row classes for the tables of the MsiDS DataSet, among them ADS_SIA_Properties,
 * ADS_SIA_Billboard, ADS_SIA_Conditions, ADS_SIA_FileProcessInUse, the two product lists, the two
 * start-application tables and ADS_SIA_StringTable. Each row class keeps a typed reference to its
 * owning table, taken once in its constructor. Each property reads or writes through the DataRow
 * indexer, passing that table's column object, and unboxes the stored object to the property type.
 * Reading a DBNull cell fails in one of two ways. Most properties let the InvalidCastException
 * from the cast escape. The nullable columns of the two start-application rows rethrow it as
 * StrongTypingException and come with Is…Null and Set…Null methods, so callers can test or clear
 * those cells first.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.Data.Common;

namespace Siemens.Automation.Setup.SIALib.Msi.Schema
{
public partial class MsiDS : DataSet {
	public partial class ADS_SIA_LanguageRow : DataRow {
		
		/// <summary>
		/// PackageLanguage goes through tableADS_SIA_Language, the typed table reference of this
		/// row class. The getter unboxes with (short), so the column must store Int16. A value
		/// boxed as Int32, for example 1033 as an int, throws InvalidCastException instead of being
		/// converted, and so does a DBNull cell.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public short PackageLanguage {
			get {
				return ((short)(this[this.tableADS_SIA_Language.PackageLanguageColumn]));
			}
			set {
				// The DataRow indexer setter passes the value to the column, which converts it to
				// the column's data type and raises the table's ColumnChanging and ColumnChanged
				// events. On an attached Unchanged row, the assignment moves RowState to Modified.
				this[this.tableADS_SIA_Language.PackageLanguageColumn] = value;
			}
		}
		
		/// <summary>
		/// DefaultLanguage follows the same Int16 unboxing rule as PackageLanguage. A cell left as
		/// DBNull makes this getter throw InvalidCastException, because no null check is offered
		/// here.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public short DefaultLanguage {
			get {
				return ((short)(this[this.tableADS_SIA_Language.DefaultLanguageColumn]));
			}
			set {
				this[this.tableADS_SIA_Language.DefaultLanguageColumn] = value;
			}
		}
	}
	
	/// <summary>
	///Represents strongly named DataRow class.
	///</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
	public class ADS_SIA_PropertiesRow : DataRow {
		
		/// <summary>
		/// This typed table reference lets every property reach its DataColumn objects without
		/// casting Table again on each access.
		/// </summary>
		private ADS_SIA_PropertiesDataTable tableADS_SIA_Properties;
		
		/// <summary>
		/// A DataRowBuilder is created only by a DataTable when it builds a row, for example
		/// through NewRow or while loading data. Rows of this class therefore always come from the
		/// owning table, not from outside code.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		internal ADS_SIA_PropertiesRow(DataRowBuilder rb) : 
				base(rb) {
			// The cast runs once per row. If the row's table were not an
			// ADS_SIA_PropertiesDataTable, it would throw InvalidCastException and the row would
			// not be built.
			this.tableADS_SIA_Properties = ((ADS_SIA_PropertiesDataTable)(this.Table));
		}
		
		/// <summary>
		/// Indexing by DataColumn object instead of by name skips the name lookup on every read. A
		/// DBNull cell makes the (string) cast throw InvalidCastException, because DBNull is not a
		/// string.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Property {
			get {
				return ((string)(this[this.tableADS_SIA_Properties.PropertyColumn]));
			}
			set {
				// Assigning null or a string here replaces the cell's current value. Any
				// uniqueness or key constraint on the column is checked by the table, not by this
				// row.
				this[this.tableADS_SIA_Properties.PropertyColumn] = value;
			}
		}
		
		/// <summary>
		/// Value has the same DBNull rule as Property, and this class offers no IsValueNull helper.
		/// A caller that may meet an empty cell must check IsNull(column) on the row before
		/// reading.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Value {
			get {
				return ((string)(this[this.tableADS_SIA_Properties.ValueColumn]));
			}
			set {
				this[this.tableADS_SIA_Properties.ValueColumn] = value;
			}
		}
	}
	
	/// <summary>
	///Represents strongly named DataRow class.
	///</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
	public class PropertyRow : DataRow {
		
		/// <summary>
		/// Typed reference to the PropertyDataTable that owns the row, used by both properties
		/// below.
		/// </summary>
		private PropertyDataTable tableProperty;
		
		/// <summary>
		/// PropertyRow has the same two string columns as ADS_SIA_PropertiesRow but is bound to
		/// PropertyDataTable. A row from one table cannot be cast to the other's row type, even
		/// though their shapes match.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		internal PropertyRow(DataRowBuilder rb) : 
				base(rb) {
			// The cast succeeds only when the builder belongs to a PropertyDataTable; otherwise
			// construction fails with InvalidCastException.
			this.tableProperty = ((PropertyDataTable)(this.Table));
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Property {
			get {
				// Same string unboxing as elsewhere, so a DBNull cell throws InvalidCastException
				// instead of returning null.
				return ((string)(this[this.tableProperty.PropertyColumn]));
			}
			set {
				this[this.tableProperty.PropertyColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Value {
			get {
				// Value reads the cell's current version. On a Deleted row, the indexer throws
				// instead of returning the old value.
				return ((string)(this[this.tableProperty.ValueColumn]));
			}
			set {
				this[this.tableProperty.ValueColumn] = value;
			}
		}
	}
	
	/// <summary>
	///Represents strongly named DataRow class.
	///</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
	public class ADS_SIA_BillboardRow : DataRow {
		
		/// <summary>
		/// Typed table reference shared by the seven column properties of this row.
		/// </summary>
		private ADS_SIA_BillboardDataTable tableADS_SIA_Billboard;
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		internal ADS_SIA_BillboardRow(DataRowBuilder rb) : 
				base(rb) {
			// Resolved once, so each of the seven getters below indexes with a ready DataColumn.
			this.tableADS_SIA_Billboard = ((ADS_SIA_BillboardDataTable)(this.Table));
		}
		
		/// <summary>
		/// Index unboxes with (int), so the column must hold Int32. A stored Int64 or a DBNull
		/// throws InvalidCastException instead of being narrowed.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int Index {
			get {
				return ((int)(this[this.tableADS_SIA_Billboard.IndexColumn]));
			}
			set {
				this[this.tableADS_SIA_Billboard.IndexColumn] = value;
			}
		}
		
		/// <summary>
		/// Language is a string column here, while ADS_SIA_LanguageRow holds short values. Code
		/// comparing the two must convert between string and short explicitly.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Language {
			get {
				return ((string)(this[this.tableADS_SIA_Billboard.LanguageColumn]));
			}
			set {
				this[this.tableADS_SIA_Billboard.LanguageColumn] = value;
			}
		}
		
		/// <summary>
		/// Path and Feature are returned as stored, with no trimming or path handling. A DBNull
		/// cell throws InvalidCastException.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Path {
			get {
				return ((string)(this[this.tableADS_SIA_Billboard.PathColumn]));
			}
			set {
				this[this.tableADS_SIA_Billboard.PathColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Feature {
			get {
				return ((string)(this[this.tableADS_SIA_Billboard.FeatureColumn]));
			}
			set {
				this[this.tableADS_SIA_Billboard.FeatureColumn] = value;
			}
		}
		
		/// <summary>
		/// Time, Progress and Repeat are Int32 cells read with a direct unboxing cast, and none has
		/// a null check. Each must be filled before it is read, or the getter throws.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int Time {
			get {
				return ((int)(this[this.tableADS_SIA_Billboard.TimeColumn]));
			}
			set {
				this[this.tableADS_SIA_Billboard.TimeColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int Progress {
			get {
				return ((int)(this[this.tableADS_SIA_Billboard.ProgressColumn]));
			}
			set {
				this[this.tableADS_SIA_Billboard.ProgressColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int Repeat {
			get {
				return ((int)(this[this.tableADS_SIA_Billboard.RepeatColumn]));
			}
			set {
				this[this.tableADS_SIA_Billboard.RepeatColumn] = value;
			}
		}
	}
	
	/// <summary>
	///Represents strongly named DataRow class.
	///</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
	public class ADS_SIA_ConditionsRow : DataRow {
		
		/// <summary>
		/// Typed reference to the conditions table, set once in the constructor below.
		/// </summary>
		private ADS_SIA_ConditionsDataTable tableADS_SIA_Conditions;
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		internal ADS_SIA_ConditionsRow(DataRowBuilder rb) : 
				base(rb) {
			// A single cast here keeps the nine getters free of per-access casts on Table.
			this.tableADS_SIA_Conditions = ((ADS_SIA_ConditionsDataTable)(this.Table));
		}
		
		/// <summary>
		/// Index must be stored as Int32, because the (int) unboxing accepts no other numeric type.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int Index {
			get {
				return ((int)(this[this.tableADS_SIA_Conditions.IndexColumn]));
			}
			set {
				this[this.tableADS_SIA_Conditions.IndexColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Name {
			get {
				return ((string)(this[this.tableADS_SIA_Conditions.NameColumn]));
			}
			set {
				this[this.tableADS_SIA_Conditions.NameColumn] = value;
			}
		}
		
		/// <summary>
		/// Type and Critical are int in this table. In the start-application rows, Critical is a
		/// string, so the two kinds of row need different comparisons.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int Type {
			get {
				return ((int)(this[this.tableADS_SIA_Conditions.TypeColumn]));
			}
			set {
				this[this.tableADS_SIA_Conditions.TypeColumn] = value;
			}
		}
		
		/// <summary>
		/// Condition is held as plain text. The row neither parses nor evaluates it, and only
		/// returns or stores the string.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Condition {
			get {
				return ((string)(this[this.tableADS_SIA_Conditions.ConditionColumn]));
			}
			set {
				this[this.tableADS_SIA_Conditions.ConditionColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int Critical {
			get {
				return ((int)(this[this.tableADS_SIA_Conditions.CriticalColumn]));
			}
			set {
				this[this.tableADS_SIA_Conditions.CriticalColumn] = value;
			}
		}
		
		/// <summary>
		/// Result, Message and the version strings are returned unchanged. An empty cell throws
		/// InvalidCastException instead of yielding null or "".
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Result {
			get {
				return ((string)(this[this.tableADS_SIA_Conditions.ResultColumn]));
			}
			set {
				this[this.tableADS_SIA_Conditions.ResultColumn] = value;
			}
		}
		
		/// <summary>
		/// VersionMin and VersionMax are strings without parsing or range checks. Any version
		/// comparison happens in the caller, and "10.0" and "9.0" compared as text would order the
		/// wrong way.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string VersionMin {
			get {
				return ((string)(this[this.tableADS_SIA_Conditions.VersionMinColumn]));
			}
			set {
				this[this.tableADS_SIA_Conditions.VersionMinColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string VersionMax {
			get {
				return ((string)(this[this.tableADS_SIA_Conditions.VersionMaxColumn]));
			}
			set {
				this[this.tableADS_SIA_Conditions.VersionMaxColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Message {
			get {
				return ((string)(this[this.tableADS_SIA_Conditions.MessageColumn]));
			}
			set {
				this[this.tableADS_SIA_Conditions.MessageColumn] = value;
			}
		}
	}
	
	/// <summary>
	///Represents strongly named DataRow class.
	///</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
	public class ADS_SIA_FileProcessInUseRow : DataRow {
		
		/// <summary>
		/// Typed reference to the file/process-in-use table, used by all five properties.
		/// </summary>
		private ADS_SIA_FileProcessInUseDataTable tableADS_SIA_FileProcessInUse;
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		internal ADS_SIA_FileProcessInUseRow(DataRowBuilder rb) : 
				base(rb) {
			// Fails with InvalidCastException if the builder's table is of another type, so every
			// row of this class has a valid typed table.
			this.tableADS_SIA_FileProcessInUse = ((ADS_SIA_FileProcessInUseDataTable)(this.Table));
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int Index {
			get {
				return ((int)(this[this.tableADS_SIA_FileProcessInUse.IndexColumn]));
			}
			set {
				this[this.tableADS_SIA_FileProcessInUse.IndexColumn] = value;
			}
		}
		
		/// <summary>
		/// Type is unboxed as int. Index and Type both need Int32 cells holding a value before they
		/// are read.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int Type {
			get {
				return ((int)(this[this.tableADS_SIA_FileProcessInUse.TypeColumn]));
			}
			set {
				this[this.tableADS_SIA_FileProcessInUse.TypeColumn] = value;
			}
		}
		
		/// <summary>
		/// Name, Path and AppName are plain string cells. Reading one holding DBNull throws
		/// InvalidCastException.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Name {
			get {
				return ((string)(this[this.tableADS_SIA_FileProcessInUse.NameColumn]));
			}
			set {
				this[this.tableADS_SIA_FileProcessInUse.NameColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Path {
			get {
				return ((string)(this[this.tableADS_SIA_FileProcessInUse.PathColumn]));
			}
			set {
				this[this.tableADS_SIA_FileProcessInUse.PathColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string AppName {
			get {
				return ((string)(this[this.tableADS_SIA_FileProcessInUse.AppNameColumn]));
			}
			set {
				this[this.tableADS_SIA_FileProcessInUse.AppNameColumn] = value;
			}
		}
	}
	
	/// <summary>
	///Represents strongly named DataRow class.
	///</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
	public class ADS_SIA_ProductsForbiddenRow : DataRow {
		
		/// <summary>
		/// Typed reference to the forbidden-products table, set once in the constructor.
		/// </summary>
		private ADS_SIA_ProductsForbiddenDataTable tableADS_SIA_ProductsForbidden;
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		internal ADS_SIA_ProductsForbiddenRow(DataRowBuilder rb) : 
				base(rb) {
			// One cast at construction, shared by all five getters and setters.
			this.tableADS_SIA_ProductsForbidden = ((ADS_SIA_ProductsForbiddenDataTable)(this.Table));
		}
		
		/// <summary>
		/// Index requires an Int32 cell, and a DBNull or a differently typed number throws
		/// InvalidCastException.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int Index {
			get {
				return ((int)(this[this.tableADS_SIA_ProductsForbidden.IndexColumn]));
			}
			set {
				this[this.tableADS_SIA_ProductsForbidden.IndexColumn] = value;
			}
		}
		
		/// <summary>
		/// ShortName and NameDispl are returned as stored text, without normalising case or
		/// whitespace.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string ShortName {
			get {
				return ((string)(this[this.tableADS_SIA_ProductsForbidden.ShortNameColumn]));
			}
			set {
				this[this.tableADS_SIA_ProductsForbidden.ShortNameColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string NameDispl {
			get {
				return ((string)(this[this.tableADS_SIA_ProductsForbidden.NameDisplColumn]));
			}
			set {
				this[this.tableADS_SIA_ProductsForbidden.NameDisplColumn] = value;
			}
		}
		
		/// <summary>
		/// VersionMin and VersionMax are strings here too. Comparing them as text orders "10"
		/// before "9", so numeric comparison needs explicit parsing by the caller.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string VersionMin {
			get {
				return ((string)(this[this.tableADS_SIA_ProductsForbidden.VersionMinColumn]));
			}
			set {
				this[this.tableADS_SIA_ProductsForbidden.VersionMinColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string VersionMax {
			get {
				return ((string)(this[this.tableADS_SIA_ProductsForbidden.VersionMaxColumn]));
			}
			set {
				this[this.tableADS_SIA_ProductsForbidden.VersionMaxColumn] = value;
			}
		}
	}
	
	/// <summary>
	///Represents strongly named DataRow class.
	///</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
	public class ADS_SIA_ProductsRequiredRow : DataRow {
		
		/// <summary>
		/// Typed reference to the required-products table, used by the six properties below.
		/// </summary>
		private ADS_SIA_ProductsRequiredDataTable tableADS_SIA_ProductsRequired;
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		internal ADS_SIA_ProductsRequiredRow(DataRowBuilder rb) : 
				base(rb) {
			// The cast fixes the row to ADS_SIA_ProductsRequiredDataTable for its lifetime.
			this.tableADS_SIA_ProductsRequired = ((ADS_SIA_ProductsRequiredDataTable)(this.Table));
		}
		
		/// <summary>
		/// Index follows the same Int32 unboxing rule as the other Index properties.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int Index {
			get {
				return ((int)(this[this.tableADS_SIA_ProductsRequired.IndexColumn]));
			}
			set {
				this[this.tableADS_SIA_ProductsRequired.IndexColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string ShortName {
			get {
				return ((string)(this[this.tableADS_SIA_ProductsRequired.ShortNameColumn]));
			}
			set {
				this[this.tableADS_SIA_ProductsRequired.ShortNameColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string NameDispl {
			get {
				return ((string)(this[this.tableADS_SIA_ProductsRequired.NameDisplColumn]));
			}
			set {
				this[this.tableADS_SIA_ProductsRequired.NameDisplColumn] = value;
			}
		}
		
		/// <summary>
		/// The version bounds are unparsed strings, as in ADS_SIA_ProductsForbiddenRow.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string VersionMin {
			get {
				return ((string)(this[this.tableADS_SIA_ProductsRequired.VersionMinColumn]));
			}
			set {
				this[this.tableADS_SIA_ProductsRequired.VersionMinColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string VersionMax {
			get {
				return ((string)(this[this.tableADS_SIA_ProductsRequired.VersionMaxColumn]));
			}
			set {
				this[this.tableADS_SIA_ProductsRequired.VersionMaxColumn] = value;
			}
		}
		
		/// <summary>
		/// Required is a string cell, not a bool. The row passes through whatever text the table
		/// holds, and a DBNull makes the getter throw InvalidCastException.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Required {
			get {
				return ((string)(this[this.tableADS_SIA_ProductsRequired.RequiredColumn]));
			}
			set {
				this[this.tableADS_SIA_ProductsRequired.RequiredColumn] = value;
			}
		}
	}
	
	/// <summary>
	///Represents strongly named DataRow class.
	///</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
	public class ADS_SIA_StartApplAfterRow : DataRow {
		
		/// <summary>
		/// Typed reference to the after-start table. It backs the fifteen properties and the eight
		/// null helpers below.
		/// </summary>
		private ADS_SIA_StartApplAfterDataTable tableADS_SIA_StartApplAfter;
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		internal ADS_SIA_StartApplAfterRow(DataRowBuilder rb) : 
				base(rb) {
			// Casting once here lets the null helpers and properties use the typed column objects
			// directly.
			this.tableADS_SIA_StartApplAfter = ((ADS_SIA_StartApplAfterDataTable)(this.Table));
		}
		
		/// <summary>
		/// Index must hold an Int32, and it has no null helper, so it must be set on every row
		/// before it is read.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int Index {
			get {
				return ((int)(this[this.tableADS_SIA_StartApplAfter.IndexColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.IndexColumn] = value;
			}
		}
		
		/// <summary>
		/// StartAt, Path and Parameter are returned as stored strings, without splitting or quoting
		/// the parameter text.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string StartAt {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplAfter.StartAtColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.StartAtColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Path {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplAfter.PathColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.PathColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Parameter {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplAfter.ParameterColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.ParameterColumn] = value;
			}
		}
		
		/// <summary>
		/// NoWait, WorkDir, IfDll, IfFileLocked, IfVersion and Silent are all strings, not typed
		/// flags. They have no null helpers, so a DBNull in any of them throws InvalidCastException
		/// on read.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string NoWait {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplAfter.NoWaitColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.NoWaitColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string WorkDir {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplAfter.WorkDirColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.WorkDirColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string IfDll {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplAfter.IfDllColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.IfDllColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string IfFileLocked {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplAfter.IfFileLockedColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.IfFileLockedColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string IfVersion {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplAfter.IfVersionColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.IfVersionColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Silent {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplAfter.SilentColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.SilentColumn] = value;
			}
		}
		
		/// <summary>
		/// Condition is held as text here and is not evaluated by the row.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Condition {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplAfter.ConditionColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.ConditionColumn] = value;
			}
		}
		
		/// <summary>
		/// ReturnError is one of the four columns of this row that may legitimately be DBNull.
		/// Callers should test IsReturnErrorNull before reading it.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string ReturnError {
			get {
				// The string cast fails on a DBNull cell, and the catch below turns that failure
				// into a StrongTypingException naming the column and table.
				try {
					return ((string)(this[this.tableADS_SIA_StartApplAfter.ReturnErrorColumn]));
				}
				catch (global::System.InvalidCastException e) {
					// The original InvalidCastException is kept as the inner exception, so the
					// underlying cast failure stays available when debugging.
					throw new global::System.Data.StrongTypingException("The value for column \'ReturnError\' in table \'ADS_SIA_StartApplAfter\' is DBNull.", e);
				}
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.ReturnErrorColumn] = value;
			}
		}
		
		/// <summary>
		/// ReturnOk has the same pattern as ReturnError. Read it only after IsReturnOkNull returns
		/// false, or catch StrongTypingException.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string ReturnOk {
			get {
				try {
					return ((string)(this[this.tableADS_SIA_StartApplAfter.ReturnOkColumn]));
				}
				catch (global::System.InvalidCastException e) {
					throw new global::System.Data.StrongTypingException("The value for column \'ReturnOk\' in table \'ADS_SIA_StartApplAfter\' is DBNull.", e);
				}
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.ReturnOkColumn] = value;
			}
		}
		
		/// <summary>
		/// ReturnReboot follows the same DBNull-to-StrongTypingException rule, paired with
		/// IsReturnRebootNull and SetReturnRebootNull.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string ReturnReboot {
			get {
				try {
					return ((string)(this[this.tableADS_SIA_StartApplAfter.ReturnRebootColumn]));
				}
				catch (global::System.InvalidCastException e) {
					throw new global::System.Data.StrongTypingException("The value for column \'ReturnReboot\' in table \'ADS_SIA_StartApplAfter\' is DBNull.", e);
				}
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.ReturnRebootColumn] = value;
			}
		}
		
		/// <summary>
		/// Critical is a string in this table, unlike the int Critical of ADS_SIA_ConditionsRow. It
		/// has no null helper, so an empty cell throws InvalidCastException.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Critical {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplAfter.CriticalColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.CriticalColumn] = value;
			}
		}
		
		/// <summary>
		/// Timeout unboxes to int and wraps a DBNull failure in StrongTypingException. For example,
		/// after SetTimeoutNull, IsTimeoutNull returns true and reading Timeout throws.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int Timeout {
			get {
				try {
					return ((int)(this[this.tableADS_SIA_StartApplAfter.TimeoutColumn]));
				}
				catch (global::System.InvalidCastException e) {
					throw new global::System.Data.StrongTypingException("The value for column \'Timeout\' in table \'ADS_SIA_StartApplAfter\' is DBNull.", e);
				}
			}
			set {
				this[this.tableADS_SIA_StartApplAfter.TimeoutColumn] = value;
			}
		}
		
		/// <summary>
		/// DataRow.IsNull with a column reports whether the cell currently holds DBNull. It is the
		/// check to make before reading ReturnError without an exception.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public bool IsReturnErrorNull() {
			return this.IsNull(this.tableADS_SIA_StartApplAfter.ReturnErrorColumn);
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public void SetReturnErrorNull() {
			// Convert.DBNull is DBNull.Value. Storing it empties the cell, so IsReturnErrorNull
			// then returns true and the ReturnError getter throws.
			this[this.tableADS_SIA_StartApplAfter.ReturnErrorColumn] = global::System.Convert.DBNull;
		}

		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public bool IsReturnOkNull() {
			// Returns true while ReturnOk holds DBNull, including right after SetReturnOkNull.
			return this.IsNull(this.tableADS_SIA_StartApplAfter.ReturnOkColumn);
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public void SetReturnOkNull() {
			// Clears ReturnOk by storing DBNull.Value. As with any assignment, this raises the
			// column change events and can move the row to Modified.
			this[this.tableADS_SIA_StartApplAfter.ReturnOkColumn] = global::System.Convert.DBNull;
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public bool IsReturnRebootNull() {
			// Guard for ReturnReboot. When it returns true, reading ReturnReboot throws
			// StrongTypingException.
			return this.IsNull(this.tableADS_SIA_StartApplAfter.ReturnRebootColumn);
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public void SetReturnRebootNull() {
			// Empties ReturnReboot. Assigning a string later refills it.
			this[this.tableADS_SIA_StartApplAfter.ReturnRebootColumn] = global::System.Convert.DBNull;
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public bool IsTimeoutNull() {
			// Guard for Timeout. When it returns false, the cell holds an Int32 that the Timeout
			// getter can unbox.
			return this.IsNull(this.tableADS_SIA_StartApplAfter.TimeoutColumn);
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public void SetTimeoutNull() {
			// Stores DBNull.Value in Timeout, since an int property cannot express "no value"
			// itself.
			this[this.tableADS_SIA_StartApplAfter.TimeoutColumn] = global::System.Convert.DBNull;
		}
	}
	
	/// <summary>
	///Represents strongly named DataRow class.
	///</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
	public class ADS_SIA_StartApplBeforRow : DataRow {
		
		/// <summary>
		/// Typed reference to the before-start table. It works exactly like the after-start row but
		/// with its own column objects.
		/// </summary>
		private ADS_SIA_StartApplBeforDataTable tableADS_SIA_StartApplBefor;
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		internal ADS_SIA_StartApplBeforRow(DataRowBuilder rb) : 
				base(rb) {
			// A single cast per row, reused by every property and null helper in this class.
			this.tableADS_SIA_StartApplBefor = ((ADS_SIA_StartApplBeforDataTable)(this.Table));
		}
		
		/// <summary>
		/// Index must hold an Int32 and has no null helper.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int Index {
			get {
				return ((int)(this[this.tableADS_SIA_StartApplBefor.IndexColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.IndexColumn] = value;
			}
		}
		
		/// <summary>
		/// StartAt, Path and Parameter are passed through as text, like their after-start
		/// counterparts.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string StartAt {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplBefor.StartAtColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.StartAtColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Path {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplBefor.PathColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.PathColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Parameter {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplBefor.ParameterColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.ParameterColumn] = value;
			}
		}
		
		/// <summary>
		/// The flag-like columns from NoWait to Condition are plain strings without null helpers,
		/// so each must be filled before it is read.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string NoWait {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplBefor.NoWaitColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.NoWaitColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string WorkDir {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplBefor.WorkDirColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.WorkDirColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string IfDll {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplBefor.IfDllColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.IfDllColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string IfFileLocked {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplBefor.IfFileLockedColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.IfFileLockedColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string IfVersion {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplBefor.IfVersionColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.IfVersionColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Silent {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplBefor.SilentColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.SilentColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Condition {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplBefor.ConditionColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.ConditionColumn] = value;
			}
		}
		
		/// <summary>
		/// One of the four nullable columns of this row. Check IsReturnErrorNull first, or be ready
		/// for StrongTypingException.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string ReturnError {
			get {
				try {
					return ((string)(this[this.tableADS_SIA_StartApplBefor.ReturnErrorColumn]));
				}
				catch (global::System.InvalidCastException e) {
					// The message names ADS_SIA_StartApplBefor, so a failure can be told apart
					// from the same column of the after-start table.
					throw new global::System.Data.StrongTypingException("The value for column \'ReturnError\' in table \'ADS_SIA_StartApplBefor\' is DBNull.", e);
				}
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.ReturnErrorColumn] = value;
			}
		}
		
		/// <summary>
		/// ReturnOk uses the same guarded pattern, paired with IsReturnOkNull and SetReturnOkNull.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string ReturnOk {
			get {
				try {
					return ((string)(this[this.tableADS_SIA_StartApplBefor.ReturnOkColumn]));
				}
				catch (global::System.InvalidCastException e) {
					throw new global::System.Data.StrongTypingException("The value for column \'ReturnOk\' in table \'ADS_SIA_StartApplBefor\' is DBNull.", e);
				}
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.ReturnOkColumn] = value;
			}
		}
		
		/// <summary>
		/// ReturnReboot throws StrongTypingException on DBNull. IsReturnRebootNull tests for that
		/// case first.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string ReturnReboot {
			get {
				try {
					return ((string)(this[this.tableADS_SIA_StartApplBefor.ReturnRebootColumn]));
				}
				catch (global::System.InvalidCastException e) {
					throw new global::System.Data.StrongTypingException("The value for column \'ReturnReboot\' in table \'ADS_SIA_StartApplBefor\' is DBNull.", e);
				}
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.ReturnRebootColumn] = value;
			}
		}
		
		/// <summary>
		/// Critical is a string here too, and unguarded: a DBNull cell throws InvalidCastException.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Critical {
			get {
				return ((string)(this[this.tableADS_SIA_StartApplBefor.CriticalColumn]));
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.CriticalColumn] = value;
			}
		}
		
		/// <summary>
		/// Timeout unboxes to int. After SetTimeoutNull, this getter throws StrongTypingException
		/// instead of returning 0.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int Timeout {
			get {
				try {
					return ((int)(this[this.tableADS_SIA_StartApplBefor.TimeoutColumn]));
				}
				catch (global::System.InvalidCastException e) {
					throw new global::System.Data.StrongTypingException("The value for column \'Timeout\' in table \'ADS_SIA_StartApplBefor\' is DBNull.", e);
				}
			}
			set {
				this[this.tableADS_SIA_StartApplBefor.TimeoutColumn] = value;
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public bool IsReturnErrorNull() {
			// True while ReturnError holds DBNull.
			return this.IsNull(this.tableADS_SIA_StartApplBefor.ReturnErrorColumn);
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public void SetReturnErrorNull() {
			// Stores DBNull.Value, so IsReturnErrorNull then returns true.
			this[this.tableADS_SIA_StartApplBefor.ReturnErrorColumn] = global::System.Convert.DBNull;
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public bool IsReturnOkNull() {
			// True while ReturnOk is empty.
			return this.IsNull(this.tableADS_SIA_StartApplBefor.ReturnOkColumn);
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public void SetReturnOkNull() {
			// Empties ReturnOk through the same indexer that the setter uses.
			this[this.tableADS_SIA_StartApplBefor.ReturnOkColumn] = global::System.Convert.DBNull;
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public bool IsReturnRebootNull() {
			// Guard for ReturnReboot before reading it.
			return this.IsNull(this.tableADS_SIA_StartApplBefor.ReturnRebootColumn);
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public void SetReturnRebootNull() {
			// Stores DBNull.Value in ReturnReboot.
			this[this.tableADS_SIA_StartApplBefor.ReturnRebootColumn] = global::System.Convert.DBNull;
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public bool IsTimeoutNull() {
			// Guard for Timeout, needed because an int cannot carry DBNull.
			return this.IsNull(this.tableADS_SIA_StartApplBefor.TimeoutColumn);
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public void SetTimeoutNull() {
			// Empties Timeout. Assigning an int later fills it again.
			this[this.tableADS_SIA_StartApplBefor.TimeoutColumn] = global::System.Convert.DBNull;
		}
	}
	
	/// <summary>
	///Represents strongly named DataRow class.
	///</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
	public partial class ADS_SIA_StringTableRow : DataRow {
		
		/// <summary>
		/// Typed reference to the string table, used by the single Message property.
		/// </summary>
		private ADS_SIA_StringTableDataTable tableADS_SIA_StringTable;
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		internal ADS_SIA_StringTableRow(DataRowBuilder rb) : 
				base(rb) {
			// The cast ties the row to ADS_SIA_StringTableDataTable and fails at construction for
			// any other table type.
			this.tableADS_SIA_StringTable = ((ADS_SIA_StringTableDataTable)(this.Table));
		}
		
		/// <summary>
		/// Message returns the stored text as is. A DBNull cell throws InvalidCastException, since
		/// this class offers no null helper for it.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string Message {
			get {
				return ((string)(this[this.tableADS_SIA_StringTable.MessageColumn]));
			}
			set {
				this[this.tableADS_SIA_StringTable.MessageColumn] = value;
			}
		}
	}
}
}
