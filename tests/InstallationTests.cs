/*
 * Checks interlock detection and the ExeWorker. IlCombined holds file, process and mutex
 * interlocks and must report those currently held, in the order they were added. ExeWorker runs a
 * program, can wait for named programs that program started, and reports the exit code through
 * Completed. Wait polls event lists that other threads fill.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Siemens.Automation.Setup.SIALib.Model.Installation.Interlock;
using Siemens.Automation.Setup.SIALib.Model.Installation.Worker;
using Siemens.Automation.Setup.SIALib.Msi.Interop;
using Xunit;

public class InterlockTests
{
    [Fact]
    public void CombinedInterlockListsLockedFileProcessAndMutex()
    {
        string file = Path.GetTempFileName();
        IlCombined interlocks = new IlCombined("Setup");
        // These give a file interlock from a folder and a name, a process interlock for sleep, and
        // a one-argument item that the held Global\_MSIExecute mutex must trip. The fourth item
        // names a process that never runs and must never be listed.
        IInterlock fileLock = interlocks.AddItem(Path.GetDirectoryName(file), Path.GetFileName(file), null);
        IInterlock processLock = interlocks.AddItem("sleep", "Sleeper");
        IInterlock mutexLock = interlocks.AddItem("Installer");
        interlocks.AddItem("no-such-process-here", null);
        Assert.Equal(file, fileLock.Title);
        Assert.Empty(interlocks.GetLockedItems());

        ManualResetEvent held = new ManualResetEvent(false), release = new ManualResetEvent(false);
        // The mutex is owned on a separate thread because a .NET Mutex is recursive for its owner,
        // so probing it from the owning thread could take it again instead of finding it held. The
        // owner must also release it itself, hence the release event.
        Thread owner = new Thread(() =>
        {
            using (Mutex m = new Mutex(true, "Global\\_MSIExecute"))
            {
                held.Set();
                release.WaitOne();
                m.ReleaseMutex();
            }
        });
        owner.Start();
        held.WaitOne();
        using (Process sleeper = Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false }))
        using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
        {
            List<IInterlock> locked = interlocks.GetLockedItems();
            // With sleep running, the file opened with FileShare.None and the mutex held, all
            // three interlocks are listed in the order they were added.
            Assert.Equal(new[] { fileLock, processLock, mutexLock }, locked);
            Assert.True(interlocks.IsLocked());
            sleeper.Kill();
            sleeper.WaitForExit();
        }
        release.Set();
        owner.Join();
        // After the process is killed, the stream closed and the mutex released, nothing may count
        // as held.
        Assert.False(interlocks.IsLocked());
    }
}

/// <summary>
/// Progress events and the completion are posted to the thread pool one by one, so a progress
/// event may still arrive after the completion.
/// </summary>
public static class Wait
{
    /// <summary>
    /// Checks the list under its lock up to 50 times, 100 ms apart, so a match has about five
    /// seconds to arrive. Returns true at the first match and false after the last try.
    /// </summary>
    public static bool Until<T>(List<T> events, Func<T, bool> check)
    {
        for (int i = 0; i < 50; i++)
        {
            lock (events)
            {
                if (events.Exists(e => check(e))) return true;
            }
            Thread.Sleep(100);
        }
        return false;
    }
}

public class ExeWorkerTests
{
    /// <summary>
    /// Collects only the Action text of each progress event, under the lock that Wait.Until also
    /// takes.
    /// </summary>
    static CompletedEventArgs Run(ExeWorker worker, List<string> progress)
    {
        CompletedEventArgs result = null;
        ManualResetEvent done = new ManualResetEvent(false);
        worker.Progress += (s, e) => { lock (progress) progress.Add(e.Action); };
        worker.Completed += (s, e) => { result = e; done.Set(); };
        worker.StartAsync();
        Assert.True(done.WaitOne(60000));
        return result;
    }

    [Fact]
    public void RunsAnInstallStepAndReportsItsExitCode()
    {
        List<string> progress = new List<string>();
        using (ExeWorker worker = new ExeWorker { ExePath = "/bin/sh", Arguments = "-c \"exit 3\"", Silent = true })
        {
            CompletedEventArgs result = Run(worker, progress);
            // The script's exit code 3 comes back unchanged as the result. The reported working
            // directory is the folder holding ExePath.
            Assert.Equal((MSIERROR)3, result.Result);
            Assert.False(result.Cancelled);
            Assert.True(Wait.Until(progress, p => p == "Working Directory is set to: /bin"));
        }
    }

    [Fact]
    public void WaitsForNamedApplicationsStartedByTheStep()
    {
        string marker = Path.GetTempFileName();
        // Listed by process name and by file name, the program is waited for twice; the second
        // time it has already exited.
        string waitee = Path.Combine(Path.GetDirectoryName(marker), "waitee.exe");
        // A copy of sleep under its own name, so it can be found by the two names given to
        // WaitForApplication.
        File.Copy("/bin/sleep", waitee, true);
        List<string> progress = new List<string>();
        // The shell starts waitee in the background and exits after one second. The result is
        // ERROR_SUCCESS with "done" in the marker only if the worker waited out waitee's three
        // seconds before completing.
        using (ExeWorker worker = new ExeWorker { ExePath = "/bin/sh", WaitForApplication = "waitee;waitee.exe",
            Arguments = "-c \"(" + waitee + " 3; echo done > " + marker + ") & sleep 1\"" })
        {
            CompletedEventArgs result = Run(worker, progress);
            Assert.Equal(MSIERROR.ERROR_SUCCESS, result.Result);
            Assert.True(Wait.Until(progress, p => p.StartsWith("Process end: waitee")));
            Assert.Equal("done\n", File.ReadAllText(marker));
        }
    }

    [Fact]
    public void MissingExecutableAndNoWaitFollowTheirRules()
    {
        List<string> progress = new List<string>();
        using (ExeWorker worker = new ExeWorker { ExePath = "/no/such/setup.exe" })
        {
            // A nonexistent executable ends the run with ERROR_FUNCTION_FAILED and reports the
            // path it looked for.
            Assert.Equal(MSIERROR.ERROR_FUNCTION_FAILED, Run(worker, progress).Result);
            Assert.True(Wait.Until(progress, p => p == "EXE file not found: /no/such/setup.exe"));
        }
        using (ExeWorker worker = new ExeWorker { ExePath = "/bin/sh", Arguments = "-c \"sleep 2; exit 5\"", NoWait = true })
        {
            // With NoWait the run succeeds without waiting for the script, which would exit with 5
            // after two seconds.
            Assert.Equal(MSIERROR.ERROR_SUCCESS, Run(worker, progress).Result);
        }
        ExeWorker disposed = new ExeWorker();
        disposed.Dispose();
        // Once the worker is disposed, StartAsync must throw SiaException.
        Assert.Throws<Siemens.Automation.Setup.SIALib.BaseClasses.SiaException>(() => disposed.StartAsync());
    }
}
