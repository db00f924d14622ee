namespace Siemens.Automation.Setup.SIALib.Msi.Interop
{
	/// <summary>
	/// Specifies the indention for CostTree in MsiBrowseObject
	/// </summary>
	public enum MsiCostTree
	{
		/// <summary>
		/// Features without sub-features
		/// </summary>
		SelfOnly		= 0,

		/// <summary>
		/// Indention to include all children for a particular feature
		/// </summary>
		Children		= 1,

		/// <summary>
		/// Indention to include all parent for a particular feature
		/// </summary>
		Parents			= 2
	}
}
