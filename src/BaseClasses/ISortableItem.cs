using System;

namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
	/// <summary>
	/// Interface for items which can be sorted by index or key
	/// </summary>
	/// <typeparam name="TIndex">Type of the index by the collection can be sorted. This can be a string, int and so on
	/// depending on the implementation</typeparam>
	/// <typeparam name="TKey">etc.pp.</typeparam>
	public interface ISortableItem<TIndex, TKey>
	{
		/// <summary>
		/// Index an item can be sorted by
		/// </summary>
		TIndex Index { get; }

		/// <summary>
		/// alternative Key an item can be sorted by
		/// </summary>
		TKey Key { get; }
	}
}
