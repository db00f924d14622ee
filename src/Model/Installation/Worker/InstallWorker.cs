using System;

namespace Siemens.Automation.Setup.SIALib.Model.Installation.Worker
{
	/// <summary>
	/// Enumeration for progress messages
	/// </summary>
	public enum ProgressEventType
	{
		/// <summary>
		/// Allways used for messages
		/// </summary>
		Message,

		/// <summary>
		/// Just ticks (by seconds normally)
		/// </summary>
		Tick,

		/// <summary>
		/// Indicates the actions on product/package level
		/// </summary>
		ActionStart
	}

	/// <summary>
	/// Abstraction of current InstallWorker
	/// </summary>
	public interface IInstallWorker: IDisposable
	{
		/// <summary>
		/// Event to receive completion notifications (Completed, Cancelled, Failed)
		/// </summary>
		event System.EventHandler<CompletedEventArgs> Completed;

		/// <summary>
		/// Event to receive progress notifications
		/// </summary>
		event System.EventHandler<ProgressEventArgs> Progress;

		/// <summary>
		/// Query to check if the engine is still running
		/// </summary>
		bool IsBusy {get;}

		/// <summary>
		/// Start the work request (async using current thread context)
		/// </summary>
		void StartAsync();

		/// <summary>
		/// Stop a running process asynchronously
		/// </summary>
		void CancelAsync();
	}
}
