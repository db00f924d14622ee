/*
 * Checks helpers that talk to the host. LogReport must pack the log folder and extra files into a
 * cabinet under Reports and rotate old reports. A MapiMailMessage that is sent must turn up as one
 * file in the folder named by MAPISTUB_OUTBOX. General must read physical memory and toggle a
 * form's close button. The cabinet is listed with gcab, memory is compared with /proc/meminfo, and
 * menu state is read back through libwin32stub.so.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.ParameterFiles;
using Siemens.Automation.Setup.SIALib.Tools;
using Xunit;

public class LogReportTests
{
    static string NewDir(string parent, string name)
    {
        string dir = Path.Combine(parent, name);
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// Lists the cabinet with gcab -t, one name per line, sorted so the assertions can index the
    /// entries by name.
    /// </summary>
    static string[] CabinetEntries(string cabinet)
    {
        ProcessStartInfo info = new ProcessStartInfo("gcab", "-t \"" + cabinet + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
        using (Process p = Process.Start(info))
        {
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).OrderBy(n => n).ToArray();
        }
    }

    [Fact]
    public void ReportCabinetHoldsTheLogFolderAndKeepsFiveOldReports()
    {
        string dir = NewDir(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        string logs = NewDir(dir, "logs");
        LogFile log = LogFile.CreateInstance();
        log.FullPath = Path.Combine(logs, "setup.log");
        File.WriteAllText(Path.Combine(logs, "msi install.log"), "msi");
        string extra = Path.Combine(dir, "extra.txt");
        File.WriteAllText(extra, "extra");
        string cwd = Environment.CurrentDirectory;
        // The test output folder is made current for Create. The next test makes an empty folder
        // current instead and gets no cabinet, only a MakeCab.exe-not-found message.
        Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        try
        {
            LogReport report = new LogReport();
            report.AdditionalFiles.Add(extra);
            report.AdditionalFiles.Add(Path.Combine(dir, "missing.txt"));
            // The nonexistent additional file is skipped. The cabinet holds extra.txt and the two
            // files of the log folder, each with spaces turned into underscores and a numbered
            // suffix added.
            report.Create();
            string cabinet = Path.Combine(logs, "Reports", "Setup_report.cab");
            Assert.Equal(cabinet, report.ReportFile);
            string[] entries = CabinetEntries(cabinet);
            Assert.Equal(3, entries.Length);
            Assert.Matches(@"^extra_00\d\.txt$", entries[0]);
            Assert.Matches(@"^msi_install_00\d\.log$", entries[1]);
            Assert.Matches(@"^setup_00\d\.log$", entries[2]);

            // Six old reports are seeded, and CreateAsync turns the existing Setup_report.cab into
            // a seventh. Only five are kept, so the two earliest seeded names go, the third sorts
            // first, and the newly renamed report, stamped with the current year, sorts last.
            for (int day = 1; day <= 6; day++)
                File.WriteAllText(Path.Combine(logs, "Reports", "Setup_report_OLD_2020-01-0" + day + "_00-00-00.cab"), "old");
            string completed = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // Subscribed before CreateAsync so the completion cannot be missed.
            report.LogReportCompleted += e => { completed = e.LogReportFile; done.Set(); };
            report.CreateAsync();
            Assert.True(done.WaitOne(60000));
            Assert.Equal(cabinet, completed);
            string[] old = Directory.GetFiles(Path.Combine(logs, "Reports"), "Setup_report_OLD_*.cab").Select(Path.GetFileName).OrderBy(n => n).ToArray();
            Assert.Equal(5, old.Length);
            Assert.Equal("Setup_report_OLD_2020-01-03_00-00-00.cab", old[0]);
            Assert.StartsWith("Setup_report_OLD_" + DateTime.Now.Year, old[4]);
        }
        finally
        {
            // Restored in finally because the current directory is process-wide and shared with
            // every other test.
            Environment.CurrentDirectory = cwd;
            log.Dispose();
        }
    }

    [Fact]
    public void WithoutMakecabNoCabinetIsMade()
    {
        string dir = NewDir(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        LogFile log = LogFile.CreateInstance();
        log.FullPath = Path.Combine(dir, "setup.log");
        string cwd = Environment.CurrentDirectory;
        Environment.CurrentDirectory = dir;
        try
        {
            LogReport report = new LogReport();
            report.Create();
            Assert.Null(report.ReportFile);
            Assert.False(Directory.Exists(Path.Combine(dir, "Reports")));
        }
        finally
        {
            Environment.CurrentDirectory = cwd;
            log.Dispose();
        }
        // Read only after the log was disposed in the finally block.
        Assert.Contains("MakeCab.exe is not found", File.ReadAllText(Path.Combine(dir, "setup.log")));
    }
}

public class MailTests
{
    /// <summary>
    /// Points MAPISTUB_OUTBOX at a fresh path that is not created here. The variable is
    /// process-wide, so each test sets its own before sending.
    /// </summary>
    static string Outbox()
    {
        string outbox = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("MAPISTUB_OUTBOX", outbox);
        return outbox;
    }

    [Fact]
    public void MailWithRecipientsAndAttachmentsReachesTheOutbox()
    {
        string outbox = Outbox();
        string first = Path.GetTempFileName(), second = Path.GetTempFileName();
        File.WriteAllText(first, "abc");
        MapiMailMessage mail = new MapiMailMessage("Setup report", "See the attached logs.");
        mail.Recipients.Add("support@example.com", "Support", MapiMailMessage.RecipientType.To);
        mail.Recipients.Add("admin@example.com", MapiMailMessage.RecipientType.CC);
        mail.Recipients.Add(new Recipient("audit@example.com", "Audit", MapiMailMessage.RecipientType.BCC));
        mail.Files.Add(first);
        mail.Files.Add(second);
        // The mail may appear after ShowDialog returns, so this polls up to 100 times at 100 ms,
        // about 10 seconds.
        mail.ShowDialog();
        for (int i = 0; i < 100 && !(Directory.Exists(outbox) && Directory.GetFiles(outbox).Length > 0); i++) Thread.Sleep(100);

        // The expected layout is one header line per recipient type, with the display name added
        // when one was given, then the subject. Each attachment gets a line with its name, full
        // path and byte count: 3 for "abc", 0 for the untouched temp file. A blank line and the
        // body close the text.
        string text = File.ReadAllText(Directory.GetFiles(outbox).Single());
        Assert.Equal(
            "To: Support <support@example.com>\nCC: admin@example.com\nBCC: Audit <audit@example.com>\nSubject: Setup report\n" +
            "Attachment: " + Path.GetFileName(first) + " (" + first + ", 3 bytes)\n" +
            "Attachment: " + Path.GetFileName(second) + " (" + second + ", 0 bytes)\n\nSee the attached logs.\n", text);
        Assert.Equal(MapiMailMessage.MapiMailError.SUCCESS_SUCCESS, mail.LastError);
    }

    [Fact]
    public void MissingAttachmentSetsLastErrorAndIsLogged()
    {
        string outbox = Outbox();
        LogFile log = LogFile.CreateInstance();
        MapiMailMessage mail = new MapiMailMessage("Setup report");
        mail.Recipients.Add("support@example.com");
        mail.Files.Add(Path.Combine(outbox, "missing.log"));
        mail.ShowDialog();
        // Waits for the log message the same way, then expects the error code, the logged text,
        // and no outbox folder at all.
        for (int i = 0; i < 100 && !log.GetCollectedMessages().Contains("MAPI Attachment not found."); i++) Thread.Sleep(100);
        Assert.Equal(MapiMailMessage.MapiMailError.MAPI_E_ATTACHMENT_NOT_FOUND, mail.LastError);
        Assert.Contains("Error sending MAPI Email. Error: MAPI Attachment not found. (code = MAPI_E_ATTACHMENT_NOT_FOUND).", log.GetCollectedMessages());
        Assert.False(Directory.Exists(outbox));
        log.Dispose();
    }
}

public class WindowsHostTests
{
    [DllImport("libwin32stub.so")]
    static extern IntPtr GetSystemMenu(IntPtr window, int revert);
    [DllImport("libwin32stub.so")]
    static extern int GetMenuItemCount(IntPtr menu);
    [DllImport("libwin32stub.so")]
    static extern int EnableMenuItem(IntPtr menu, int item, int flags);

    [Fact]
    public void PhysicalMemoryComesFromTheKernel()
    {
        General.MemoryStatusEx memory = General.GetPhysicalMemoryAmountApi();
        string total = File.ReadAllLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));
        // MemTotal is given in kB, so a line reading "MemTotal: 2048 kB" must yield a TotalPhys of
        // 2048 × 1024 = 2097152 bytes.
        Assert.Equal(long.Parse(Regex.Match(total, @"\d+").Value) * 1024, memory.TotalPhys);
        Assert.InRange(memory.AvailPhys, 1, memory.TotalPhys);
        // MemoryLoad is a percentage, hence the range 0 to 100.
        Assert.InRange(memory.MemoryLoad, 0, 100);
        Assert.True(memory.TotalPageFile >= memory.TotalPhys);
    }

    [Fact]
    public void CloseButtonIsDisabledAndEnabledAgain()
    {
        using (Form form = new Form())
        {
            // Show creates the window handle that the helper and the menu calls need.
            form.Show();
            General.EnableFormCloseButton(form.Handle, false);
            IntPtr menu = GetSystemMenu(form.Handle, 0);
            Assert.Equal(7, GetMenuItemCount(menu));
            // EnableMenuItem returns the item's state from before the call. Each call therefore
            // reads what EnableFormCloseButton left at position 6, the last of the seven items: 3
            // after disabling and 0 after enabling. Position 5 must read 0 as well.
            Assert.Equal(3, EnableMenuItem(menu, 6, 0x403));
            General.EnableFormCloseButton(form.Handle, true);
            Assert.Equal(0, EnableMenuItem(menu, 6, 0x400));
            Assert.Equal(0, EnableMenuItem(menu, 5, 0x400));
        }
    }
}
