using System;
using System.Threading;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.Model.Installation.Interlock;
using Siemens.Automation.Setup.SIALib.Model.Installation.Worker;
using Siemens.Automation.Setup.SIALib.Msi.Interop;

/// <summary>
/// What a setup program does with the library: open the setup log, check the interlocks,
/// run one install step and write the log summary.
/// </summary>
class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("Usage: Example.exe LOGFILE EXE [ARGUMENTS]");
            return 2;
        }

        LogFile log = LogFile.CreateInstance();
        log.FullPath = args[0];
        Console.WriteLine("Setup log: " + log.FullPath);

        IlCombined interlocks = new IlCombined("Setup");
        interlocks.AddItem("Another installation is running");
        interlocks.AddItem(System.IO.Path.GetFileName(args[1]), "The install step is already running");
        foreach (IInterlock locked in interlocks.GetLockedItems())
        {
            Console.WriteLine("Locked: " + locked.Title);
        }

        MSIERROR result = MSIERROR.ERROR_FUNCTION_FAILED;
        ManualResetEvent done = new ManualResetEvent(false);
        using (ExeWorker worker = new ExeWorker())
        {
            worker.ExePath = args[1];
            worker.Arguments = args.Length > 2 ? args[2] : null;
            worker.Silent = true;
            worker.Progress += (s, e) => Console.WriteLine("Progress: " + e.Action);
            worker.Completed += (s, e) => { result = e.Result; done.Set(); };
            log.InstallationStarts();
            worker.StartAsync();
            done.WaitOne();
        }
        Console.WriteLine("Exit code: " + (int)result + " (" + result + ")");

        log.InstallationFinished();
        Console.WriteLine("Summary written: {0} errors, {1} warnings", log.Errors, log.Warnings);
        log.Dispose();
        return 0;
    }
}
