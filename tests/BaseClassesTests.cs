/*
 * xUnit tests fix the public behaviour of several classes: parsing and comparing CVersion strings,
 * how LogFile buffers, filters, counts and writes messages, the duplicate and event rules of the
 * keyed and sorted collections, and the string forms MsiGuid produces. Parallel test runs are
 * turned off for the assembly. The log tests need this, because messages raised by a new
 * MessageSender reach the LogFile made by CreateInstance without any link between them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Setup.SIALib;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.Msi.Interop;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class VersionTests
{
    [Fact]
    public void ParsesFormatsAndComparesReleaseVersions()
    {
        // This string has eight parts, four before the underscore and four after, behind a leading
        // V.
        CVersion v = new CVersion("V09.06.00.03_11.00.00.00");
        Assert.Equal(8, v.PartsInitialized);
        Assert.Equal("09.06.00.03_11.00.00.00", v.Complete);
        Assert.Equal("V09.06.00.03_11.00.00.00", v.Release);
        Assert.Equal("V09.06.00.03", v.OnlyFourParts);
        Assert.Equal("09.06.0000", v.MSIVersion);
        Assert.Equal("V9.6 HF3", v.VersionString);
        Assert.Equal((ushort)11, v[VersionPart.Increment]);
        Assert.True(v > new CVersion("9.6.0.2"));
        Assert.Equal(0, CVersion.Compare(v, new CVersion("V9.6.0.3"), false));
        Assert.Equal(1, CVersion.Compare(v, new CVersion("V9.6.0.3"), true));
    }

    [Fact]
    public void OddPartCountsAndBadPartsAreTolerated()
    {
        // A fifth part is not counted.
        Assert.Equal(4, new CVersion("1.2.3.4.5").PartsInitialized);
        // The non-numeric part becomes 00, and missing parts are filled with 00 up to eight.
        Assert.Equal("01.00.03.00_00.00.00.00", new CVersion("1.x.3").Complete);
        Assert.Equal('R', new CVersion("R1.2").CodeChar);
        Assert.Equal("V1.2-tech", new CVersion("1.2", "V1.2-tech").TechnVersion);
        Assert.Throws<SiaException>(() => new CVersion(""));
        Assert.True(CVersion.IsValidVersionString("V1.2_3"));
        // An empty part between dots or a bare V is rejected, while an underscore, as in V1.2_3,
        // is accepted.
        Assert.False(CVersion.IsValidVersionString("1..2"));
        Assert.False(CVersion.IsValidVersionString("V"));
    }

    [Fact]
    public void NullSortsBelowAnyVersion()
    {
        CVersion none = null;
        // null sorts below even CVersion.Zero, both with the operators and with Compare.
        Assert.True(none < CVersion.Zero);
        Assert.True(CVersion.Zero >= none);
        Assert.Equal(-1, CVersion.Compare(null, CVersion.Zero));
        // The V prefix and trailing zero parts do not affect equality.
        Assert.True(new CVersion("1.2") == new CVersion("V1.2.0"));
    }
}

public class LogFileTests
{
    [Fact]
    public void BuffersUntilPathIsSetThenWritesLevelsIndentsAndSummary()
    {
        // The directory is new and unique, and reading the file afterwards shows that the log
        // created it.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "setup.log");
        LogFile log = LogFile.CreateInstance();
        MessageSender sender = new MessageSender("Setup");
        sender.RaiseLogMessage(LogMessageSeverity.Header, "Install step");
        sender.RaiseLogMessage(LogMessageSeverity.Warning, "disk nearly full");
        sender.RaiseLogMessage(LogMessageSeverity.Footer, "Install step done");
        sender.RaiseLogMessage(LogMessageSeverity.Debug, "not at level 1");
        Assert.Contains("disk nearly full", log.GetCollectedMessages());

        // Messages raised before the path is set are held in memory. Setting the path writes them
        // out and empties the buffer.
        log.FullPath = path;
        Assert.Equal(string.Empty, log.GetCollectedMessages());
        sender.RaiseLogMessage(LogMessageSeverity.Error, "step failed");
        log.InstallationFinished();
        log.Dispose();

        string text = File.ReadAllText(path);
        // The warning was raised between Header and Footer and appears indented, and the sender's
        // name prefixes its lines.
        Assert.Contains("START HEADER", text);
        Assert.Contains("|Setup::", text);
        Assert.Contains("|   disk nearly full", text);
        Assert.DoesNotContain("not at level 1", text);
        Assert.Contains("step failed", text);
        // The counts include the warning raised before the path was set and the error raised after
        // it.
        Assert.Matches(@"RETURN\s*\|ERRORS\s*\|1", text);
        Assert.Matches(@"RETURN\s*\|WARNINGS\s*\|1", text);
        Assert.EndsWith("END POST-PROCESSING -------- ##############################" + Environment.NewLine, text);
    }

    [Fact]
    public void LevelsFilterSeveritiesAndPickMsiLogFlags()
    {
        LogFile log = LogFile.CreateInstance();
        // The default flags include the verbose bit but not the progress bit.
        Assert.Equal("iwearmo!", log.GetMsiCommandLineFlags());
        Assert.Equal(INSTALLOGMODE.INSTALLLOGMODE_VERBOSE, log.GetMsiLogAttributes() & INSTALLOGMODE.INSTALLLOGMODE_VERBOSE);
        Assert.Equal((INSTALLOGMODE)0, log.GetMsiLogAttributes() & INSTALLOGMODE.INSTALLLOGMODE_PROGRESS);

        log.LogLevel = 0;
        Assert.DoesNotContain(LogMessageSeverity.Info2, log.LoggedSeverities);
        // At level 0 the warning is left out of the log text but is still counted.
        new MessageSender("Setup").RaiseLogMessage(LogMessageSeverity.Warning2, "filtered but counted");
        Assert.Equal(1, log.Warnings);
        Assert.DoesNotContain("filtered but counted", log.GetCollectedMessages());

        log.LogLevel = 3;
        Assert.Equal("iwearucmopv!", log.GetMsiCommandLineFlags());
        Assert.True(log.DetailedExceptions);
        // 7 is out of range and is stored as -1, and the level info then describes all kinds of
        // messages.
        log.LogLevel = 7;
        Assert.Equal(-1, log.LogLevel);
        Assert.Contains("All kinds of messages", log.GetLogLevelInfo());
        log.Dispose();
    }
}

public class CollectionTests
{
    class Item : NamedElement, ISortableItem<int, string>
    {
        public Item(string name, int index) : base(name) { Index = index; }
        public int Index { get; private set; }
        public string Key { get { return Name; } }
    }

    class Items : SortedItems<int, string, Item>
    {
        public void Put(Item item) { Add(item); }
    }

    class Node : TreeElement
    {
        public Node(string name, TreeElement parent) : base(parent) { SetName(name); }
    }

    [Fact]
    public void KeyedCollectionFollowsDuplicateRulesAndRaisesEvents()
    {
        NamedElements<NamedElement> list = new NamedElements<NamedElement>();
        List<string> added = new List<string>();
        List<string> removed = new List<string>();
        // The element's hash is recorded with the key so that the Overwrite add can be told apart
        // from the first add.
        list.ElementAdded += (key, e) => added.Add(key + "=" + e.GetHashCode());
        list.ElementRemoved += key => removed.Add(key);

        NamedElement first = new NamedElement("a");
        NamedElement second = new NamedElement("a");
        list.Add(first);
        // Preserve keeps the first element and raises no ElementAdded. Overwrite replaces it and
        // raises one more, and the default throws SiaException on a duplicate key.
        list.Add(second, DuplicateBehavior.Preserve);
        Assert.Same(first, list["a"]);
        Assert.Single(added);

        list.Add(second, DuplicateBehavior.Overwrite);
        Assert.Same(second, list["a"]);
        Assert.Equal(2, added.Count);
        Assert.Throws<SiaException>(() => list.Add(first));

        // A missing key returns null. A second Remove returns false, and ElementRemoved fires only
        // once.
        Assert.Null(list["missing"]);
        Assert.True(list.Remove("a"));
        Assert.False(list.Remove("a"));
        Assert.Equal(new[] { "a" }, removed);
        Assert.Equal(0, list.Count);
    }

    [Fact]
    public void SortedItemsKeepIndexOrderAndFindByKey()
    {
        Items items = new Items();
        items.Put(new Item("late", 20));
        items.Put(new Item("early", 10));
        // Indexes come out sorted rather than in insertion order. An unknown index returns null,
        // and a duplicate index throws ArgumentException.
        Assert.Equal(new[] { 10, 20 }, new List<int>(items.Indexes));
        Assert.Equal(20, items["late"].Index);
        Assert.Null(items.GetItemByIndex(15));
        Assert.Throws<ArgumentException>(() => items.Put(new Item("other", 10)));
    }

    [Fact]
    public void TreeElementsHoldNamedChildren()
    {
        Node root = new Node("root", null);
        Node child = new Node("child", root);
        // The child gets its parent through the constructor and is added to Children separately,
        // by name.
        root.Children.Add(child);
        Assert.Same(root, root.Children["child"].Parent);
    }
}

public class MsiGuidTests
{
    [Fact]
    public void WritesAndReadsMsiFormats()
    {
        MsiGuid guid = new MsiGuid("{6f9619ff-8b86-d011-b42d-00c04fc964ff}");
        Assert.Equal("{6F9619FF-8B86-D011-B42D-00C04FC964FF}", guid.Standard);
        // All three forms are upper case. PK uses underscores and no braces, and OnlyDigits drops
        // every separator.
        Assert.Equal("6F9619FF_8B86_D011_B42D_00C04FC964FF", guid.PK);
        Assert.Equal("6F9619FF8B86D011B42D00C04FC964FF", guid.OnlyDigits);
        // == finds the GUID parsed from PK equal, while Equals returns false for the same pair.
        Assert.True(new MsiGuid(guid.PK) == guid);
        Assert.False(guid.Equals(new MsiGuid(guid.PK)));

        MsiGuid bad;
        // On bad input TryToInitialize returns a non-null value and sets the out value to null. An
        // empty string passed to the constructor throws ArgumentNullException.
        Assert.NotNull(MsiGuid.TryToInitialize("not a guid", out bad));
        Assert.Null(bad);
        Assert.Throws<ArgumentNullException>(() => new MsiGuid(""));
    }
}
