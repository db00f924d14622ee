using System;

namespace Siemens.Automation.Setup.SIALib.Model.Installation.Worker
{
    /// <summary>
    /// Events are raised on the thread that called StartAsync when it has a synchronization
    /// context.
    /// </summary>
    public interface IInstallWorker
    {
        event EventHandler<CompletedEventArgs> Completed;
        event EventHandler<ProgressEventArgs> Progress;
        void StartAsync();
        void CancelAsync();
    }
}
