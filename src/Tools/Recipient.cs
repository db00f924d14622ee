/*
 * Holds one mail recipient's address, optional display name and type (To unless a constructor sets
 * another), and turns it into a MapiRecipDesc that RecipientCollection copies into unmanaged
 * memory for MAPISendMail.
 */
using System.Runtime.InteropServices;
using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.Tools
{
	/// <summary>
	/// A single recipient of a MAPI mail message.
	/// </summary>
	public class Recipient
	{
		#region copied from ctor
		public string Address = null;
		public string DisplayName = null;
		public MapiMailMessage.RecipientType RecipientType = MapiMailMessage.RecipientType.To;
		#endregion

		public Recipient(string address)
		{
			Address = address;
		}
		public Recipient(string address, string displayName)
		{
			Address = address;
			DisplayName = displayName;
		}
		public Recipient(string address, MapiMailMessage.RecipientType recipientType)
		{
			Address = address;
			this.RecipientType = recipientType;
		}
		public Recipient(string address, string displayName, MapiMailMessage.RecipientType recipientType)
		{
			Address = address;
			this.RecipientType = recipientType;
			this.DisplayName = displayName;
		}

		/// <summary>
		/// Copy Marshal Recipient-Data naar COM object (C++)
		/// internal because only used by class only
		/// </summary>
		/// <returns></returns>
		internal MapiMailMessage.MAPIHelperInterop.MapiRecipDesc GetInteropRepresentation()
		{
			MapiMailMessage.MAPIHelperInterop.MapiRecipDesc descriptor = new MapiMailMessage.MAPIHelperInterop.MapiRecipDesc();
			// Without a display name the address is passed as Name and Address stays null; with
			// one, both are filled, e.g. ("a@x", "Ann") gives Name "Ann", Address "a@x".
			if (this.DisplayName == null)
			{
				descriptor.Name = Address;
			}
			else
			{
				descriptor.Name = DisplayName;
				descriptor.Address = Address;
			}
			// The enum value is cast directly, so To, CC and BCC become 1, 2 and 3.
			descriptor.RecipientClass = (int)this.RecipientType;
			return descriptor;
		}
	}
}
