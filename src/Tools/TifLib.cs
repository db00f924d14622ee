using System;
using System.Reflection;
using System.Windows.Forms;

namespace Siemens.Automation.Setup.SIALib.Tools
{
	/// <summary>
	/// Some Tools for use of standard Siemens dialogs in Tif mode.
	/// </summary>
	public class TifLib
	{
		public TifLib()
		{
		}
		/// <summary>
		/// Copies the content of Text Property to the AccessebleDescription.
		/// The "&" will be deleted.
		/// </summary>
		/// <param name="ctl">Any object derived from Control.
		/// The children are also converted.</param>
		public static void SetAccessibleDescriptions(Control ctl)
		{
			// Recursion ends at null. Each child is handled by the loop at the end of this method.
			if (ctl == null) return;
			Type ctlType = ctl.GetType();
			string ctlText = null;
			// Reflection allows any control type that exposes Text and AccessibleDescription, even
			// through shadowed members.
			PropertyInfo[] pi = ctlType.GetProperties();
			foreach (PropertyInfo prop in pi)
			{
				if (prop.Name == "Text")
				{
					ctlText = prop.GetValue(ctl, null) as string;
				}
			}
			if (!string.IsNullOrEmpty(ctlText))
			{
				foreach (PropertyInfo prop in pi)
				{
					if (prop.Name == "AccessibleDescription")
					{
						// Removes mnemonic markers, so "&Next" becomes "Text=Next".
						ctlText = ctlText.Replace("&", string.Empty);
						prop.SetValue(ctl, "Text=" + ctlText, null);
					}

				}


			}
			// Recursive, so the whole control tree is updated, not only the top control.
			foreach (Control child in ctl.Controls)
			{
				SetAccessibleDescriptions(child);
			}
		}
	}
}
