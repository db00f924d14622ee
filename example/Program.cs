/*
 * Runs a setup from the command line: it points a new log at a file, prints any locked interlocks,
 * prints the package's product data, waits for disk costing, installs the MSI package into the
 * target directory, prints three properties of the installed product and then runs an executable
 * silently. Each asynchronous step is made blocking by a ManualResetEvent that the step's
 * completion handler sets. Run reaches the log through LogFile.GetInstance instead of taking it as
 * a parameter. InstallationFinished writes the summary before the log is disposed.
 */
using System;
using System.IO;
using System.Threading;
using Siemens.Automation.Setup.SIALib;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.Costing;
using Siemens.Automation.Setup.SIALib.Model.Installation.Interlock;
using Siemens.Automation.Setup.SIALib.Model.Installation.Worker;
using Siemens.Automation.Setup.SIALib.Msi;
using Siemens.Automation.Setup.SIALib.Msi.Interop;

/// <summary>
/// What a setup program does with the library: open the setup log, check the interlocks, read,
/// cost and install an MSI package, run one more install step and write the log summary.
/// </summary>
class Program
{
    static int Main(string[] args)
    {
        // args[0] to args[3] are required and the executable's arguments are optional. Exit code 2
        // marks a usage error, and 0 is returned whatever the install results are.
        if (args.Length < 4)
        {
            Console.WriteLine("Usage: Example.exe LOGFILE PACKAGE TARGETDIR EXE [ARGUMENTS]");
            return 2;
        }

        LogFile log = LogFile.CreateInstance();
        log.FullPath = args[0];
        Console.WriteLine("Setup log: " + log.FullPath);

        IlCombined interlocks = new IlCombined("Setup");
        interlocks.AddItem("Another installation is running");
        // Only the executable's file name is passed, not its full path.
        interlocks.AddItem(Path.GetFileName(args[3]), "The install step is already running");
        foreach (IInterlock locked in interlocks.GetLockedItems())
        {
            Console.WriteLine("Locked: " + locked.Title);
        }

        MsiFileInfo info = new MsiFileInfo(args[1]);
        Console.WriteLine("Package: {0} {1} ({2}), product code {3}", info.ProductName, info.Version.Release, info.Type, info.ProductCode);

        // The handler sets this event and WaitOne blocks on it, so the install starts only after
        // the costing result has been printed.
        ManualResetEvent costed = new ManualResetEvent(false);
        DiskSpaceCosting costing = new DiskSpaceCosting();
        costing.AddCostingItem(InstallationMode.Install, "package", args[1]).InstallDir = args[2];
        // The handler is attached before StartCosting so that a completion raised early is not
        // missed.
        costing.CostingCompleted += e => { Console.WriteLine("Costing: " + e.Result); costed.Set(); };
        costing.StartCosting();
        costed.WaitOne();

        MSIERROR result;
        using (MsiWorker msi = new MsiWorker())
        {
            msi.MsiFile = args[1];
            // The MSI log is written into the setup log's directory.
            msi.MsiLogFile = Path.Combine(Path.GetDirectoryName(log.FullPath), "msi.log");
            msi.AddProperty("TARGETDIR", args[2]);
            // result is reused by the exe step, so the MSI result is printed before it is
            // overwritten.
            result = Run(msi);
        }
        Console.WriteLine("MSI install: " + result);
        foreach (InstallProperty property in new[] { InstallProperty.InstalledProductName, InstallProperty.VersionString, InstallProperty.InstallLocation })
        {
            string value;
            // The lookup uses the product code read from the package file.
            MsiFunctions.GetProductInfo(info.ProductCode, property, out value);
            Console.WriteLine("  {0}: {1}", property, value);
        }

        using (ExeWorker worker = new ExeWorker())
        {
            worker.ExePath = args[3];
            worker.Arguments = args.Length > 4 ? args[4] : null;
            worker.Silent = true;
            result = Run(worker);
        }
        // The cast shows the raw exit code next to the enum name. A code that no MSIERROR member
        // names prints as a number in both places.
        Console.WriteLine("Exit code: " + (int)result + " (" + result + ")");

        log.InstallationFinished();
        Console.WriteLine("Summary written: {0} errors, {1} warnings", log.Errors, log.Warnings);
        log.Dispose();
        return 0;
    }

    /// <summary>
    /// Runs an install step, printing its progress, and returns its result.
    /// </summary>
    static MSIERROR Run(InstallWorkerTemplate worker)
    {
        // The value stays ERROR_FUNCTION_FAILED unless Completed supplies a result.
        MSIERROR result = MSIERROR.ERROR_FUNCTION_FAILED;
        ManualResetEvent done = new ManualResetEvent(false);
        // Tick events print the percentage, and all other progress events print the action text.
        worker.Progress += (s, e) => Console.WriteLine("Progress: " + (e.Type == ProgressEventType.Tick ? e.Progress + "%" : e.Action));
        // result is read only after WaitOne returns, which happens once this handler has stored
        // the value and set done.
        worker.Completed += (s, e) => { result = e.Result; done.Set(); };
        LogFile.GetInstance().InstallationStarts();
        worker.StartAsync();
        done.WaitOne();
        return result;
    }
}
