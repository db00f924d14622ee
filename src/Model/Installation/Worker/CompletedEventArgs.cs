/*
 * Event data reported when an MSI operation finishes, holding the MSI result code, any exception
 * raised and whether the operation was cancelled, all fixed at construction.
 */
using System;
using System.Diagnostics;
using System.Security.Permissions;
using System.Management;

using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.ParameterFiles;
using Siemens.Automation.Setup.SIALib.Model.Installation.Result;

namespace Siemens.Automation.Setup.SIALib.Model.Installation.Worker
{
	#region Completed Event Args

	[DebuggerDisplay("{ToString()}")]
	public class CompletedEventArgs : System.EventArgs
	{
		private Exception m_Error;
		private Msi.Interop.MSIERROR m_Result;
		private Boolean m_Cancelled;


		public Msi.Interop.MSIERROR Result
		{
			get { return this.m_Result; }
		}

		public Exception Error
		{
			get { return this.m_Error; }
		}

		public Boolean Cancelled
		{
			get { return this.m_Cancelled; }
		}

		/// <summary>
		/// Reports "No" for the exception when Error is null, otherwise only its message.
		/// </summary>
		public override string ToString()
		{
			return String.Format("Cancelled: {0}; Exception: {1}; Result: {2}; ", this.Cancelled, (this.Error == null) ? "No" : this.Error.Message, m_Result);
		}

		public CompletedEventArgs(Msi.Interop.MSIERROR result, Exception e, bool cancelled) : base()
		{
			m_Result = result;
			m_Error = e;
			m_Cancelled = cancelled;
		} // Constructor

	} // class CompletedEventArgs
	#endregion
} // namespace
