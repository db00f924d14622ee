/*
 * Runs the installer engine end to end against a small package built for each test. The
 * constructor compiles Demo.wxs with wixl, then rewrites its Component table so that the ExtraFile
 * component depends on WITH_EXTRA. Install tests drive MsiWorker through Run, which blocks on the
 * Completed event and collects progress. Costing tests drive DiskSpaceCosting the same way through
 * Cost. The results are then checked through the MsiH and MsiFunctions queries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Siemens.Automation.Setup.SIALib;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.Costing;
using Siemens.Automation.Setup.SIALib.Model.Installation.Worker;
using Siemens.Automation.Setup.SIALib.Msi;
using Siemens.Automation.Setup.SIALib.Msi.Interop;
using Xunit;

/// <summary>
/// The installer engine stand-in: the demo package (tests/msi/Demo.wxs) built with wixl, and a
/// fresh state folder for each test.
/// </summary>
public class EngineTests
{
    /// <summary>
    /// Both codes must match Demo.wxs: the tests look for ProductCode among installed products and
    /// in the exported Property table, and they query related products by UpgradeCode.
    /// </summary>
    const string ProductCode = "{6F1B2C3D-1111-4A5B-8C9D-0E1F2A3B4C5D}";
    const string UpgradeCode = "{6F1B2C3D-2222-4A5B-8C9D-0E1F2A3B4C5D}";
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own folder with its own
    /// package, log and target.
    /// </summary>
    readonly string m_Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
    readonly string m_Package;
    readonly string m_Target;

    public EngineTests()
    {
        Directory.CreateDirectory(m_Dir);
        // Environment variables are process-wide. This one is set before wixl or any engine call
        // runs, so every later call in the test sees this test's folder.
        Environment.SetEnvironmentVariable("MSISTUB_STATE", Path.Combine(m_Dir, "state"));
        m_Target = Path.Combine(m_Dir, "target");
        m_Package = Path.Combine(m_Dir, "demo.msi");
        // Climbs three folders from the test output directory to reach tests/msi, so this path
        // depends on that output layout.
        string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../msi/Demo.wxs");
        File.Copy(source, Path.Combine(m_Dir, "Demo.wxs"));
        // These zero-filled payload files are 3000, 1000 and 100 bytes, and those sizes feed the
        // log and costing assertions below.
        File.WriteAllBytes(Path.Combine(m_Dir, "main.dat"), new byte[3000]);
        File.WriteAllBytes(Path.Combine(m_Dir, "extra.dat"), new byte[1000]);
        File.WriteAllBytes(Path.Combine(m_Dir, "readme.txt"), new byte[100]);
        // Relative file names resolve in m_Dir because Tool runs there.
        Tool("wixl", "-o demo.msi Demo.wxs");
        string component = Path.Combine(m_Dir, "Component.idt");
        // In the exported tab-separated Component row, the columns after the directory are
        // Attributes (0), Condition (empty) and KeyPath (ExtraFile). The Replace fills the empty
        // Condition with WITH_EXTRA, and msibuild imports the edited table back into the package.
        File.WriteAllText(component, Tool("msiinfo", "export demo.msi Component").Replace("\tINSTALLDIR\t0\t\tExtraFile", "\tINSTALLDIR\t0\tWITH_EXTRA\tExtraFile"));
        Tool("msibuild", "demo.msi -i Component.idt");
    }

    /// <summary>
    /// Runs a command-line tool in m_Dir and returns its standard output. The output is read to the
    /// end before WaitForExit, so a full pipe cannot stall the child. A nonzero exit code fails the
    /// test at once, even when called from the constructor.
    /// </summary>
    string Tool(string name, string args)
    {
        ProcessStartInfo info = new ProcessStartInfo(name, args) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = m_Dir };
        using (Process p = Process.Start(info))
        {
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
            return output;
        }
    }

    /// <summary>
    /// Subscribes both handlers before StartAsync so no event is missed, then blocks for up to 60
    /// seconds. With cancel set, every ActionStart event calls CancelAsync, so the first started
    /// action ends the run. Progress is added under a lock because events arrive from other
    /// threads, and Wait.Until reads under that same lock. result is written by the Completed
    /// handler and read only after done is signalled.
    /// </summary>
    static CompletedEventArgs Run(MsiWorker worker, List<ProgressEventArgs> progress, bool cancel)
    {
        CompletedEventArgs result = null;
        ManualResetEvent done = new ManualResetEvent(false);
        worker.Progress += (s, e) =>
        {
            lock (progress) progress.Add(e);
            if (cancel && e.Type == ProgressEventType.ActionStart) worker.CancelAsync();
        };
        worker.Completed += (s, e) => { result = e; done.Set(); };
        worker.StartAsync();
        Assert.True(done.WaitOne(60000));
        return result;
    }

    /// <summary>
    /// Each call uses a fresh worker with a single property, so an install and a later removal are
    /// two separate runs. The caller's progress list keeps growing across calls.
    /// </summary>
    MSIERROR Install(string property, string value, List<ProgressEventArgs> progress, bool cancel)
    {
        using (MsiWorker worker = new MsiWorker { MsiFile = m_Package, MsiLogFile = Path.Combine(m_Dir, "msi.log") })
        {
            worker.AddProperty(property, value);
            return Run(worker, progress, cancel).Result;
        }
    }

    /// <summary>
    /// One progress list collects both runs. Removing a second time finds nothing installed and
    /// must return ERROR_UNKNOWN_PRODUCT rather than success.
    /// </summary>
    [Fact]
    public void MsiWorkerInstallsWithProgressAndLogThenRemoves()
    {
        List<ProgressEventArgs> progress = new List<ProgressEventArgs>();
        Assert.Equal(MSIERROR.ERROR_SUCCESS, Install("TARGETDIR", m_Target, progress, false));
        // Polled with Wait.Until because a progress event may be posted after Completed. The
        // leading space in the action name is part of the expected text.
        Assert.True(Wait.Until(progress, p => p.Type == ProgressEventType.ActionStart && p.Action == " InstallFiles"));
        Assert.True(Wait.Until(progress, p => p.Type == ProgressEventType.Tick && p.Progress == 100));
        // The log line must give the 3000-byte size of main.dat and the resolved directory, which
        // is the target path with Demo/ appended.
        Assert.Contains("File: main.dat, Directory: " + m_Target + "/Demo/, Size: 3000", File.ReadAllText(Path.Combine(m_Dir, "msi.log")));
        Assert.Contains(ProductCode, MsiH.GetInstalledProducts());

        Assert.Equal(MSIERROR.ERROR_SUCCESS, Install("REMOVE", "ALL", progress, false));
        Assert.DoesNotContain(ProductCode, MsiH.GetInstalledProducts());
        Assert.Equal(MSIERROR.ERROR_UNKNOWN_PRODUCT, Install("REMOVE", "ALL", progress, false));
    }

    /// <summary>
    /// Nothing may be listed as installed afterwards, and the progress must show a Rollback action,
    /// which may arrive after Completed.
    /// </summary>
    [Fact]
    public void CancelledInstallEndsAsUserExitAndInstallsNothing()
    {
        List<ProgressEventArgs> progress = new List<ProgressEventArgs>();
        using (MsiWorker worker = new MsiWorker { MsiFile = m_Package })
        {
            worker.AddProperty("TARGETDIR", m_Target);
            CompletedEventArgs result = Run(worker, progress, true);
            Assert.True(result.Cancelled);
            Assert.Equal(MSIERROR.ERROR_INSTALL_USEREXIT, result.Result);
        }
        Assert.Empty(MsiH.GetInstalledProducts());
        Assert.True(Wait.Until(progress, p => p.Action == " Rollback"));
    }

    /// <summary>
    /// The Property table is exported once, before the loop, so each pass replaces the original
    /// ProductCode in that same text with the next code. The first pass rewrites the code to
    /// itself. Both the installed list and the list related to the shared UpgradeCode must give the
    /// three codes once each, in install order.
    /// </summary>
    [Fact]
    public void ProductsSharingAnUpgradeCodeAreEachListedOnce()
    {
        string[] codes = { ProductCode, "{6F1B2C3D-5555-4A5B-8C9D-0E1F2A3B4C5D}", "{6F1B2C3D-6666-4A5B-8C9D-0E1F2A3B4C5D}" };
        string property = Tool("msiinfo", "export demo.msi Property");
        foreach (string code in codes)
        {
            File.WriteAllText(Path.Combine(m_Dir, "Property.idt"), property.Replace(ProductCode, code));
            Tool("msibuild", "demo.msi -i Property.idt");
            // 0u is ERROR_SUCCESS as an unsigned return value.
            Assert.Equal(0u, MsiH.MsiInstallProduct(m_Package, "TARGETDIR=" + m_Target));
        }
        Assert.Equal(codes, MsiH.GetInstalledProducts());
        Assert.Equal(codes, MsiH.GetRelatedProducts(UpgradeCode));
    }

    [Fact]
    public void ProgressMessageEndingInALabelIsParsed()
    {
        // Reaches the private ParseProgressString by name. If it is renamed, GetMethod returns
        // null and the Invoke calls throw.
        MethodInfo parse = typeof(MsiWorker).GetMethod("ParseProgressString", BindingFlags.NonPublic | BindingFlags.Instance);
        using (MsiWorker worker = new MsiWorker())
        {
            // A trailing label with no value leaves its field at 0, so "1: 2 2:" gives 2 followed
            // by three zeros. A full message fills the four fields in label order, and a
            // non-numeric value makes the whole parse return null.
            Assert.Equal(new[] { 2, 0, 0, 0 }, (int[])parse.Invoke(worker, new object[] { "1: 2 2:" }));
            Assert.Equal(new[] { 0, 4101, 0, 1 }, (int[])parse.Invoke(worker, new object[] { "1: 0 2: 4101 3: 0 4: 1" }));
            Assert.Null(parse.Invoke(worker, new object[] { "1: x 2: 5" }));
        }
    }

    [Fact]
    public void InstalledProductIsListedDescribedAndFormatted()
    {
        Assert.Equal(MSIERROR.ERROR_SUCCESS, Install("TARGETDIR", m_Target, new List<ProgressEventArgs>(), false));
        Assert.Equal(new[] { ProductCode }, MsiH.GetInstalledProducts());
        Assert.Equal(new[] { ProductCode }, MsiH.GetRelatedProducts(UpgradeCode));
        // The product code is not an upgrade code, so no product is related to it.
        Assert.Empty(MsiH.GetRelatedProducts(ProductCode));

        string value;
        Assert.Equal(MSIERROR.ERROR_SUCCESS, MsiFunctions.GetProductInfo(new MsiGuid(ProductCode), InstallProperty.InstalledProductName, out value));
        Assert.Equal("Demo Product", value);
        Assert.Equal(MSIERROR.ERROR_SUCCESS, MsiH.GetProductInfo(ProductCode, INSTALLPROPERTY.VersionString, out value));
        Assert.Equal("1.2.3", value);
        MsiFunctions.GetProductInfo(new MsiGuid(ProductCode), InstallProperty.InstallLocation, out value);
        Assert.Equal(m_Target + "/Demo/", value);

        using (Database db = new Database(m_Package, OpenDatabase.ReadOnly))
        {
            IntPtr session;
            // A package path of "#" followed by a database handle opens the session on the
            // database that is already open.
            Assert.Equal(MSIERROR.ERROR_SUCCESS, MsiH.MsiOpenPackageEx("#" + db.InternalHandle, 0, out session));
            // Moving TARGETDIR to /opt re-resolves the folders below it, so DOCDIR becomes
            // /opt/Demo/doc/ and INSTALLDIR becomes /opt/Demo/.
            MsiH.MsiSetTargetPath(session, "TARGETDIR", "/opt");
            Assert.Equal("Demo Product goes to /opt/Demo/doc/", MsiH.GetFormattedString(session, "[ProductName] goes to [DOCDIR]"));
            Assert.Equal("/opt/Demo/", MsiFunctions.GetMsiProperty(session, "INSTALLDIR"));
            // The session is closed inside the using block, before the database it came from is
            // disposed.
            MsiH.MsiCloseHandle(session);
        }
        IntPtr window = IntPtr.Zero;
        // MsiSetInternalUI returns the previous level. Setting the saved level back must return
        // BASIC, which shows the first call took effect and leaves the UI level as it was.
        INSTALLUILEVEL level = MsiH.MsiSetInternalUI(INSTALLUILEVEL.INSTALLUILEVEL_BASIC, ref window);
        Assert.Equal(INSTALLUILEVEL.INSTALLUILEVEL_BASIC, MsiH.MsiSetInternalUI(level, ref window));

        // Querying by the upgrade code instead of a product code fails with ERROR_UNKNOWN_PRODUCT,
        // and GetExtendedErrorInfo must then give the matching 1605 text.
        Assert.Equal(MSIERROR.ERROR_UNKNOWN_PRODUCT, MsiFunctions.GetProductInfo(new MsiGuid(UpgradeCode), InstallProperty.VersionString, out value));
        Assert.Equal("Error 1605: MsiGetProductInfo: product " + UpgradeCode + " is not installed", MsiH.GetExtendedErrorInfo());
        // Removes the product as cleanup; the result is not checked.
        Install("REMOVE", "ALL", new List<ProgressEventArgs>(), false);
    }

    /// <summary>
    /// Hooks progress and completion, then starts costing. When cancel is set, it cancels straight
    /// after the start. It waits up to 60 seconds for CostingCompleted and returns that event's
    /// result.
    /// </summary>
    static CostingResult Cost(DiskSpaceCosting costing, List<CostingProgressEventArgs> progress, bool cancel)
    {
        CostingResult result = null;
        ManualResetEvent done = new ManualResetEvent(false);
        costing.CostingProgress += e => { lock (progress) progress.Add(e); };
        costing.CostingCompleted += e => { result = e.Result; done.Set(); };
        costing.StartCosting();
        if (cancel) costing.Cancel();
        Assert.True(done.WaitOne(60000));
        return result;
    }

    /// <summary>
    /// Runs each posted callback at once on the posting thread.
    /// </summary>
    class InOrderContext : SynchronizationContext
    {
        /// <summary>
        /// The callback runs before Post returns, so a later post can never overtake an earlier
        /// one.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) { d(state); }
    }

    /// <summary>
    /// Adds Size over every disk entry. Uninstall costs are negative, so the total can drop below
    /// zero.
    /// </summary>
    static long Total(CostingResult result)
    {
        return result.Size.RequiredSizes.Sum(i => i.Size);
    }

    [Fact]
    public void CostsStaticAndMsiItemsPerDiskWithProgress()
    {
        DiskSpaceCosting costing = new DiskSpaceCosting();
        costing.AddCostingItem(InstallationMode.Install, "static", 1000, 2000, 500);
        ICostingItem msi = costing.AddCostingItem(InstallationMode.Install, "demo", m_Package);
        msi.InstallDir = m_Target;
        List<CostingProgressEventArgs> progress = new List<CostingProgressEventArgs>();
        // Posted in order, as on a forms thread: on the thread pool a late progress post can lose
        // the race with the completion, which unhooks the item.
        SynchronizationContext previous = SynchronizationContext.Current;
        // This context is installed only around the Cost call, then the thread's earlier context
        // is put back.
        SynchronizationContext.SetSynchronizationContext(new InOrderContext());
        CostingResult result = Cost(costing, progress, false);
        SynchronizationContext.SetSynchronizationContext(previous);

        Assert.True(string.IsNullOrEmpty(result.Error), result.Error);
        // The static item adds 3000 and the package item adds 3072, which is the 3000-byte
        // main.dat rounded up to six 512-byte units.
        Assert.Equal(3000 + 3072, Total(result));
        // The temporary sizes add up to the 500 given to the static item, so the package item adds
        // none.
        Assert.Equal(500, result.Size.RequiredSizes.Sum(i => i.TempSize));
        // With two items the scale runs to 200. An item's completion is reported at 100, and the
        // package's InstallValidate steps must fall above 100 and no higher than 200.
        Assert.True(Wait.Until(progress, p => p.Value == 100 && p.Max == 200 && p.Action == "Item completed"));
        Assert.True(Wait.Until(progress, p => p.Value > 100 && p.Value <= 200 && p.Action.StartsWith("InstallValidate")));
    }

    [Fact]
    public void MsiCostsFollowFeaturesConditionsAndMode()
    {
        DiskSpaceCosting costing = new DiskSpaceCosting();
        CostingItemMsi msi = (CostingItemMsi)costing.AddCostingItem(InstallationMode.Install, "demo", m_Package);
        msi.InstallDir = m_Target;
        msi.Properties["WITH_EXTRA"] = "1";
        msi.FeaturesToInstall.Add("Documentation");
        // The expected sum matches main.dat, extra.dat and readme.txt, each rounded up to a
        // multiple of 512: 3000 to 3072, 1000 to 1024 and 100 to 512.
        Assert.Equal(3072 + 1024 + 512, Total(Cost(costing, new List<CostingProgressEventArgs>(), false)));

        // Installing the product first gives the Repair and Uninstall runs below an installed
        // related product to cost against.
        Assert.Equal(MSIERROR.ERROR_SUCCESS, Install("TARGETDIR", m_Target, new List<ProgressEventArgs>(), false));
        // The folder is made here so that main.dat can be written into it further down.
        Directory.CreateDirectory(m_Target);
        // The same item is reused. Clearing its property and feature lists leaves Repair mode as
        // the only change, and the total becomes 3000 rather than the 3072 of a fresh install.
        msi.Properties.Clear();
        msi.FeaturesToInstall.Clear();
        msi.Mode = InstallationMode.Repair;
        Assert.Equal(3000, Total(Cost(costing, new List<CostingProgressEventArgs>(), false)));
        // With a related product installed, the key files in InstallDir decide; the stand-in installs none.
        File.WriteAllBytes(Path.Combine(m_Target, "main.dat"), new byte[3000]);
        Assert.Equal(0, Total(Cost(costing, new List<CostingProgressEventArgs>(), false)));
        msi.Mode = InstallationMode.Uninstall;
        // Uninstall reports the space it frees, so the total is -3000.
        Assert.Equal(-3000, Total(Cost(costing, new List<CostingProgressEventArgs>(), false)));
        Install("REMOVE", "ALL", new List<ProgressEventArgs>(), false);
    }

    [Fact]
    public void CancelledOrMissingPackageCostingHasNoSize()
    {
        DiskSpaceCosting costing = new DiskSpaceCosting();
        costing.AddCostingItem(InstallationMode.Install, "demo", m_Package);
        // Cancel follows StartCosting at once, so the result is marked cancelled and carries no
        // size.
        CostingResult cancelled = Cost(costing, new List<CostingProgressEventArgs>(), true);
        Assert.True(cancelled.Cancelled);
        Assert.Null(cancelled.Size);
        // A cancel while a restart is pending drops the restart; the next start still costs.
        costing.StartCosting();
        Assert.True(Cost(costing, new List<CostingProgressEventArgs>(), true).Cancelled);
        // Without a cancel, the same costing object still completes and gives the package's 3072.
        Assert.Equal(3072, Total(Cost(costing, new List<CostingProgressEventArgs>(), false)));

        // One more item naming a nonexistent file makes the whole run return no size, even though
        // the demo item alone costs fine. The error text carries the failed open.
        costing.AddCostingItem(InstallationMode.Install, "missing", Path.Combine(m_Dir, "none.msi"));
        CostingResult missing = Cost(costing, new List<CostingProgressEventArgs>(), false);
        Assert.Null(missing.Size);
        Assert.Contains("Error 110: MsiOpenDatabase: cannot open", missing.Error);
    }

    [Fact]
    public void SizesAreWrittenAsFileSizes()
    {
        // 1536 bytes is 1.5 KB in 1024-byte units, and the negative temp size keeps its sign. The
        // 2L keeps the product in long, since 2*1024*1024*1024 as int would overflow.
        Assert.Equal("/ 1.5 KB (-3.0 MB - Temp)", new RequiredSizeItem("/", 1536, -3 * 1024 * 1024).ToString());
        Assert.Equal("100 B", new RequiredSizeItem("/", 100).SizeString);
        Assert.Equal("2.0 GB", new RequiredSizeItem("/", 2L * 1024 * 1024 * 1024).SizeString);
    }
}
