/*
 * Covers the setup library's helpers against the real machine: readme copying and viewing, the
 * self-deleting cleanup batch, path-based registry access, OS description, path checks, string
 * conversion, process helpers, the native-image queue calls and accessibility for forms and tree
 * views. Several tests start real processes (a shell script, touch, sleep, tail) and poll with
 * bounded sleeps for their effects. They therefore need a Unix-like host with those tools, while
 * also touching the registry and Windows Forms.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.Model.Tools;
using Siemens.Automation.Setup.SIALib.Tools;
using Siemens.Automation.Setup.SIALib.Tools.ApiNativeFunctions;
using Xunit;

public class ReadmeTests
{
    [Fact]
    public void UntrustedReadmeIsCopiedAndShownInTheViewer()
    {
        // A unique directory per run keeps the readme, its companion picture and the viewer script
        // apart from other runs.
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string readme = Path.Combine(dir, "readme.txt");
        string picture = Path.Combine(dir, "logo.png");
        string shown = Path.Combine(dir, "shown.txt");
        string viewer = Path.Combine(dir, "viewer.sh");
        File.WriteAllText(readme, "Read me first");
        File.WriteAllText(picture, "png");
        // The viewer script copies its first argument into shown.txt, so the test can see which
        // file Show passed on.
        File.WriteAllText(viewer, "#!/bin/sh\ncat \"$1\" > " + shown + "\n");
        Process.Start("chmod", "+x " + viewer).WaitForExit();

        using (ReadmeManager manager = new ReadmeManager())
        {
            // The semicolon-separated spec names the readme and then an extra file. The item is
            // expected to be a copy with the picture placed beside SafePath, and a second request
            // for the bare readme returns the same item.
            ReadmeItem item = manager.GetOrCreateItem(readme + ";" + picture);
            Assert.True(item.FileExists());
            Assert.True(item.IsCopy);
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(item.SafePath), "logo.png")));
            Assert.Same(item, manager.GetOrCreateItem(readme));

            item.ViewerApplication = viewer;
            item.Show();
            // Show is expected to return while the viewer still runs, with the manager locked
            // meanwhile; the loop waits up to about 10 seconds (100 x 100 ms) for the lock to
            // clear.
            for (int i = 0; i < 100 && manager.IsLocked(); i++) Thread.Sleep(100);
            Assert.False(manager.IsLocked());
            Assert.Equal("Read me first", File.ReadAllText(shown));

            string copyDir = Path.GetDirectoryName(item.SafePath);
            // Calling Dispose explicitly lets the test check that the copy directory is removed
            // and SafePath reset; the using block disposes the manager once more at its end.
            manager.Dispose();
            Assert.False(Directory.Exists(copyDir));
            Assert.Null(item.SafePath);
        }
        // A path that does not exist still yields an item, which reports FileExists as false.
        Assert.False(new ReadmeManager().GetOrCreateItem(Path.Combine(dir, "none.txt")).FileExists());
    }
}

public class CleanupTests
{
    [Fact]
    public void CleanupBatchDeletesTheLibraryTheListAndItself()
    {
        CleanupManager cleanup = new CleanupManager();
        cleanup.DeleteFiles.Add("/tmp/setup/a.txt");
        cleanup.DeleteDirectories.Add("/tmp/setup/work");
        // Any exception from StartCleanup is swallowed; only the batch written to the temp
        // directory is checked.
        try { cleanup.StartCleanup(); } catch (Exception) { }

        string batch = Path.Combine(Path.GetTempPath(), "SiaCleanUp.bat");
        // The batch loops until SetupLib.dll is gone, then deletes each listed file and directory
        // in order, and finally deletes itself through its own full path.
        Assert.Equal(new[] {
            ":Repeat",
            "del /F /Q \"SetupLib.dll\"",
            "if exist \"SetupLib.dll\" goto Repeat",
            "del /F /Q \"/tmp/setup/a.txt\"",
            "rmdir /S /Q \"/tmp/setup/work\"",
            "del /F /Q \"" + batch + "\"" }, File.ReadAllLines(batch));
    }
}

public class RegistryExTests
{
    [Fact]
    public void ReadsAndChecksValuesByPath()
    {
        string keyPath = @"Software\SetupLibTests\" + Guid.NewGuid().ToString("N");
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
        {
            key.SetValue("Count", 42);
            key.SetValue("Lines", new[] { "a", "b" });
            key.SetValue("Empty", "");
        }
        // RegistryEx takes rooted paths of the form \HKEY_CURRENT_USER\key\value, with the value
        // name as the last part.
        string full = @"\HKEY_CURRENT_USER\" + keyPath;
        Assert.Same(Registry.CurrentUser, RegistryEx.GetRoot(full));
        Assert.Equal(keyPath, RegistryEx.GetRelativePath(full));
        // Value names match regardless of case (count, COUNT), multi-string values are joined with
        // Environment.NewLine, and an empty string falls back to the default.
        Assert.Equal(42, RegistryEx.GetValue<int>(full + @"\count", 0));
        Assert.Equal("a" + Environment.NewLine + "b", RegistryEx.GetValue<string>(full + @"\Lines", null));
        Assert.Equal("default", RegistryEx.GetValue<string>(full + @"\Empty", "default"));
        Assert.True(RegistryEx.ValueExists(full + @"\COUNT"));
        Assert.False(RegistryEx.ValueExists(full + @"\Missing"));
        Assert.False(RegistryEx.IsRooted(keyPath));

        RegistryEx reg = new RegistryEx();
        // Initialisation needs the rooted form; the relative path is rejected.
        Assert.False(reg.InitWithRegPathKeyValueName(keyPath + @"\Count"));
        Assert.True(reg.InitWithRegPathKeyValueName(full + @"\Count"));
        Assert.Equal(42, reg.GetIntegerValue(0));
        // Removing all values leaves the key itself in place, so it is deleted explicitly
        // afterwards.
        Assert.True(reg.RemoveAllValuesInKey());
        Assert.False(reg.ValueExists());
        Assert.True(reg.KeyExists());
        Registry.CurrentUser.DeleteSubKeyTree(keyPath);
    }
}

public class SystemToolsTests
{
    [Fact]
    public void DescribesTheOperatingSystem()
    {
        // The assertions expect this host's OS to stay unrecognised: Family and Name are
        // Undefined, while Description passes Environment.OSVersion.VersionString through
        // unchanged.
        OsVersion os = new OsVersion();
        Assert.Equal(OsFamily.Undefined, os.Family);
        Assert.Equal("Undefined", os.Name);
        Assert.Equal(Environment.OSVersion.VersionString, os.Description);
        List<string> lines = os.GetStringRepresentation();
        Assert.Equal("Family: Undefined", lines[3]);
        Assert.DoesNotContain(lines, l => l.StartsWith("SKU"));
        // The native OSVERSIONINFOEX: five DWORDs, 128 characters, three WORDs and two bytes.
        Assert.Equal(28 + 128 * Marshal.SystemDefaultCharSize, new OsNativeFunc.OSVERSIONINFOEX().OSVersionInfoSize);
    }

    [Fact]
    public void ChecksPathsAndFileNames()
    {
        string reason;
        // A trailing separator is accepted, a doubled one is rejected, and a bare root counts as
        // an empty path.
        Assert.True(PathTools.IsValidLocalPath("/opt/setup/", out reason));
        Assert.False(PathTools.IsValidLocalPath("/opt//setup", out reason));
        Assert.Equal("Contains duplicated path separator", reason);
        Assert.False(PathTools.IsValidLocalPath("/", out reason));
        Assert.Equal("Empty path", reason);
        Assert.True(PathTools.IsValidFileName("setup.exe"));
        Assert.False(PathTools.IsValidFileName("a\0b", out reason));
        Assert.Equal("Contains invalid character: 0 '\0'", reason);
        Assert.False(PathTools.IsLocalDrive(null));
        // This assumes the host has at least one local drive.
        Assert.NotEmpty(PathTools.GetLocalDriveLetters(true));
        Assert.True(PathTools.IsLocalDrive(PathTools.GetLocalDriveLetters(true)[0]));
    }

    [Fact]
    public void GeneralHelpersConvertListAndStart()
    {
        string name = Process.GetCurrentProcess().ProcessName;
        Assert.Contains(name, General.GetRunningProcessFiles(General.RunningProcessInfo.ProcessName));
        Assert.IsType<bool>(General.UserIsAdministrator());

        string message;
        // On failure ConvertString returns the fallback and explains why in message. For bool,
        // "on" gives true, and an unknown word gives false even with a true fallback. For an
        // unsupported type such as double, the fallback is returned with an "Unknown conversion
        // type" message.
        Assert.Equal(12, General.ConvertString<int>("12", 0));
        Assert.Equal(5, General.ConvertString<int>("x", 5, out message));
        Assert.NotEmpty(message);
        Assert.True(General.ConvertString<bool>("on", false));
        Assert.False(General.ConvertString<bool>("nope", true));
        Assert.Equal("V01.02.00.00_00.00.00.00", General.ConvertString<CVersion>("V1.2", null).Release);
        Assert.Equal(1.5, General.ConvertString<double>("3", 1.5, out message));
        Assert.Equal("Unknown conversion type: Double", message);
        // Enum parsing ignores case but does not accept numeric text: "5" returns the fallback
        // although 5 is Friday's value.
        Assert.Equal(DayOfWeek.Friday, General.ParseEnumValue("FRIDAY", DayOfWeek.Monday));
        Assert.Equal(DayOfWeek.Monday, General.ParseEnumValue("5", DayOfWeek.Monday));
        Assert.Equal("AK", General.ConvertToOldStyleLanguages("1031;2052;9999"));
        Assert.Equal("B", General.ConvertToOldStyleLanguages(null));

        // Set adds a flag to the held value, IsSet holds for the combination once both are set,
        // and Unset removes one flag, leaving only ModuleName.
        AttributesManager<General.RunningProcessInfo> flags = new AttributesManager<General.RunningProcessInfo>(General.RunningProcessInfo.ProcessName);
        flags.Set(General.RunningProcessInfo.ModuleName);
        Assert.True(flags.IsSet(General.RunningProcessInfo.ProcessName | General.RunningProcessInfo.ModuleName));
        flags.Unset(General.RunningProcessInfo.ProcessName);
        Assert.Equal(General.RunningProcessInfo.ModuleName, flags.Value);

        string marker = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        // StartProgram returns without waiting, so the test polls up to about 5 seconds for touch
        // to create the marker.
        General.StartProgram("/usr/bin/touch", marker);
        for (int i = 0; i < 50 && !File.Exists(marker); i++) Thread.Sleep(100);
        Assert.True(File.Exists(marker));
    }

    [Fact]
    public void ScanPassesOverProcessesThatExitMeanwhile()
    {
        List<Process> shortLived = new List<Process>();
        // Forty sleep processes that end 50 ms apart make processes exit while scans run; every
        // scan must still complete and list the long-running tail.
        for (int i = 1; i <= 40; i++)
            shortLived.Add(Process.Start(new ProcessStartInfo("sleep", (i * 0.05).ToString(System.Globalization.CultureInfo.InvariantCulture)) { UseShellExecute = false }));
        using (Process tail = Process.Start(new ProcessStartInfo("tail", "-f /dev/null") { UseShellExecute = false }))
        {
            while (shortLived.Exists(p => !p.HasExited))
                Assert.Contains("tail", General.GetRunningProcessFiles(General.RunningProcessInfo.All));
            // tail -f /dev/null never ends by itself, so it is killed and awaited before the using
            // block disposes it.
            tail.Kill();
            tail.WaitForExit();
        }
    }
}

public class NGenTests
{
    [Fact]
    public void QueueCallsLogTheMissingNgenAndResumeOnlyWhatWasPaused()
    {
        LogFile log = LogFile.CreateInstance();
        // After one pause and two resumes, the test expects two logged errors when running as
        // administrator and none otherwise.
        NGenHandler.PauseQueue();
        NGenHandler.ResumeQueue();
        NGenHandler.ResumeQueue();
        Assert.Equal(General.UserIsAdministrator() ? 2 : 0, log.Errors);
        log.Dispose();
    }
}

public class AccessibilityTests
{
    [Fact]
    public void FormsGetAccessibleDescriptionsAndTreeNodesNavigate()
    {
        using (Form form = new Form())
        {
            Button next = new Button { Text = "&Next" };
            Panel panel = new Panel();
            Label label = new Label { Text = "Choose" };
            panel.Controls.Add(label);
            form.Controls.Add(next);
            form.Controls.Add(panel);
            // Descriptions take the form Text=<text> with the mnemonic ampersand dropped, and they
            // also reach the label nested inside the panel.
            TifLib.SetAccessibleDescriptions(form);
            Assert.Equal("Text=Next", next.AccessibleDescription);
            Assert.Equal("Text=Choose", label.AccessibleDescription);

            TifTreeView tree = new TifTreeView();
            TifTreeNode root = new TifTreeNode(new TifTreeNodeAccessibleObject(), "Root") { Text = "Products" };
            TifTreeNode first = new TifTreeNode(new TifTreeNodeAccessibleObject(), "First") { Text = "Runtime" };
            TifTreeNode second = new TifTreeNode(new TifTreeNodeAccessibleObject(), "Second") { Text = "Tools" };
            root.Nodes.Add(first);
            root.Nodes.Add(second);
            tree.Nodes.Add(root);
            form.Controls.Add(tree);
            form.Show();

            AccessibleObject acc = tree.AccessibilityObject;
            // The tree exposes its nodes as one flat list of three children indexed from 0, so
            // index 2 is Second and index 3 returns null.
            Assert.Equal(3, acc.GetChildCount());
            Assert.Same(second.AccessibleObject, acc.GetChild(2));
            Assert.Null(acc.GetChild(3));
            Assert.Equal(2, ((TifTreeNodeAccessibleObject)second.AccessibleObject).GetNodeId());
            // Right moves from a parent to its first child, Down and Next move to the following
            // sibling, and Left returns to the parent.
            Assert.Same(first.AccessibleObject, root.AccessibleObject.Navigate(AccessibleNavigation.Right));
            Assert.Same(second.AccessibleObject, first.AccessibleObject.Navigate(AccessibleNavigation.Down));
            Assert.Same(root.AccessibleObject, second.AccessibleObject.Navigate(AccessibleNavigation.Left));
            Assert.Same(second.AccessibleObject, first.AccessibleObject.Navigate(AccessibleNavigation.Next));
            Assert.Equal("1", first.AccessibleObject.Value);
            Assert.Equal("Text=Tools", second.AccessibleObject.Description);
            // A collapsed parent's default action is Expand, and running it expands the node; Name
            // returns the node's name, not its Text.
            Assert.Equal("Expand", root.AccessibleObject.DefaultAction);
            root.AccessibleObject.DoDefaultAction();
            Assert.True(root.IsExpanded);
            Assert.Equal("First", first.AccessibleObject.Name);
        }
    }
}
