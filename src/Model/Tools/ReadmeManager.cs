/*
 * Keeps every ReadmeItem created for the program so they can be found again by path, closed
 * together or disposed together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.Model.Tools
{
	public class ReadmeManager : MessageSender, IDisposable
	{
		private List<ReadmeItem> m_Items = new List<ReadmeItem>();

		/// <summary>
		/// Returns a copy, so callers cannot add or remove items through it.
		/// </summary>
		public List<ReadmeItem> Items
		{
			get { return new List<ReadmeItem>(m_Items); }
		}

		public ReadmeItem GetOrCreateItem(string fullPath)
		{
			return GetOrCreateItem(fullPath, false);
		}

		/// <summary>
		/// Matches against each item's stored Path, the full path of the first entry after
		/// Initialize, ignoring case; items whose initialization failed have a null Path and never
		/// match. A null or empty argument returns null without creating an item.
		/// </summary>
		public ReadmeItem GetOrCreateItem(string fullPath, bool enforceCopy)
		{
			ReadmeItem item = null;

			if (!String.IsNullOrEmpty(fullPath))
			{
				foreach (ReadmeItem r in m_Items)
				{
					if (String.Compare(r.Path, fullPath, StringComparison.OrdinalIgnoreCase) == 0)
					{
						item = r;
						break;
					}
				}

				if (item == null)
				{
					item = this.InitializeReadme(fullPath, enforceCopy);
				}
			}

			return item;
		} // GetOrCreateItem


		public ReadmeItem InitializeReadme(string path)
		{
			return InitializeReadme(path, false);
		} // InitializeReadme

		/// <summary>
		/// The item is added even when Initialize fails, so callers must check FileExists on the
		/// result.
		/// </summary>
		public ReadmeItem InitializeReadme(string path, bool enforceCopy)
		{
			ReadmeItem item = new ReadmeItem();
			item.Initialize(path, enforceCopy);
			
			m_Items.Add(item);
			return item;
		} // InitializeReadme

		public void CloseAll()
		{
			foreach (ReadmeItem r in m_Items)
			{
				if (!r.IsClosed) r.Close();
			}
		} // CloseAll

		/// <summary>
		/// True while at least one item still has a running viewer.
		/// </summary>
		public bool IsLocked()
		{
			foreach (ReadmeItem r in m_Items) if (!r.IsClosed) return true;
			return false;
		} // IsLocked

		/// <summary>
		/// Disposes each item, which closes viewers and deletes temp folders; the list itself keeps
		/// its entries.
		/// </summary>
		private void Dispose(bool disposing)
		{
      if (disposing) GC.SuppressFinalize(this);
			foreach (ReadmeItem r in m_Items) r.Dispose();
		} // Dispose

		public void Dispose()
		{
			this.Dispose(true);
		} // Dispose

		~ReadmeManager()
		{
			Dispose(false);
		} // ~ReadmeManager()
	} // class
} // namespace
