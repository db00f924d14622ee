using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.Tools
{
	/// <summary>
	/// Collection of recipients of a MAPI mail message.
	/// </summary>

	public class RecipientCollection : CollectionBase
	{
		/// <summary>
		/// Untyped CollectionBase; the indexer casts back to Recipient, so only Recipient objects
		/// belong in List.
		/// </summary>
		public void Add(Recipient value)
		{
			this.List.Add(value);
		}
		public void Add(string address)
		{
			this.Add(new Recipient(address));
		}
		public void Add(string address, string displayName)
		{
			this.Add(new Recipient(address, displayName));
		}
		public void Add(string address, MapiMailMessage.RecipientType recipientType)
		{
			this.Add(new Recipient(address, recipientType));
		}
		public void Add(string address, string displayName, MapiMailMessage.RecipientType recipientType)
		{
			this.Add(new Recipient(address, displayName, recipientType));
		}
		public Recipient this[int index]
		{
			get
			{
				return (Recipient)this.List[index];
			}
		}
		/// <summary>
		/// Used to Gets the interop representation of this instance by copying the data to unmanaged memory (IntPtr) which is automatically
		/// disposed using the IDispose support of the InteropRecipientCollection struct.
		/// </summary>
		/// <returns></returns>
		internal InteropRecipientCollection GetInteropRepresentation()
		{
			return new InteropRecipientCollection(this);
		}
		/// <summary>
		/// A Structure used to copy the data from a managed to an unmanaged mem.
		/// This struct is used in a using statement to ensure release of the unmanaged memory.
		/// </summary>
		internal struct InteropRecipientCollection : IDisposable
		{
			private IntPtr _handle;
			private int _count;

			/// <summary>
			/// Owns one unmanaged block. Copies of this struct share the handle, so only one copy
			/// may be disposed. Recipient i lies at handle + i * structSize.
			/// </summary>
			public InteropRecipientCollection(RecipientCollection outer)
			{
				// cache the length
				_count = outer.Count;

				// shortcut - No need to do something if there are no recipients
				if (_count == 0)
				{
					// A zero handle with a count of 0 is what MAPI receives for no recipients, and
					// Dispose skips it.
					_handle = IntPtr.Zero;
					return;
				}

				// Retrieve the size of MapiRecipDesc, as retrieved through reflection.
				int structSize = Marshal.SizeOf(typeof(MapiMailMessage.MAPIHelperInterop.MapiRecipDesc));

				// Allocate global HGlobal
				// allocated using count * structSize
				_handle = Marshal.AllocHGlobal(_count * structSize);

				// Store the offset, which is used to move the memory pointer.
				long offset = _handle.ToInt64();

				// Loop through managed list passing structures to unmanaged code.
				foreach (Recipient recipient in outer)
				{
					// Each Recipient is converted fresh; StructureToPtr copies its strings into
					// unmanaged memory.
					MapiMailMessage.MAPIHelperInterop.MapiRecipDesc descriptor = recipient.GetInteropRepresentation();

					// Package the structure into a IntPtr - fDelete must be false to avoid AccessViolationException.
					Marshal.StructureToPtr(descriptor, (IntPtr)offset, false);

					// increment the offset
					offset += structSize;
				}
			}

			public IntPtr Handle
			{
				get { return _handle; }
			}

			#region IDisposable Members

			public void Dispose()
			{
				// Zero for an empty collection or after an earlier Dispose, so a second Dispose
				// does nothing.
				if (_handle != IntPtr.Zero)
				{
					Type structureType = typeof(MapiMailMessage.MAPIHelperInterop.MapiRecipDesc);

					int structSize = Marshal.SizeOf(structureType);
					long offset = _handle.ToInt64();

					for (int i = 0; i < _count; i++)
					{
						// Frees the Name and Address strings allocated by StructureToPtr before
						// the block itself.
						Marshal.DestroyStructure((IntPtr)offset, structureType);
						offset += structSize;
					}

					Marshal.FreeHGlobal(_handle);

					// Reset so that a repeated Dispose on this copy cannot free the block twice.
					_handle = IntPtr.Zero;
					_count = 0;
				}
			}

			#endregion
		}
	}
}
