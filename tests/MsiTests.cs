/*
 * Builds small packages with msibuild from Property rows, then checks what MsiFileInfo,
 * MsiFunctions, MsiDS and Database read from them. MsiFileInfo must sort a package into a type by
 * which release properties it has, and must widen its version into a fixed form. Further tests
 * cover property lookup across the Property and ADS_SIA_Properties tables, and the behaviour on a
 * nonexistent package.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.Msi;
using Siemens.Automation.Setup.SIALib.Msi.Interop;
using Siemens.Automation.Setup.SIALib.Msi.Schema;
using Xunit;

public class MsiPackageTests
{
    /// <summary>
    /// Tab-separated Property rows, one per line, giving every package its product code, upgrade
    /// code and name.
    /// </summary>
    const string Codes = "ProductCode\t{11111111-2222-3333-4444-555555555555}\nUpgradeCode\t{66666666-7777-8888-9999-000000000000}\nProductName\tDemo\n";

    /// <summary>
    /// Makes a package with msibuild from the Property rows given, and ADS_SIA_Properties rows
    /// when there are any.
    /// </summary>
    public static string Package(string properties, string siaProperties)
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string package = Path.Combine(dir, "package.msi");
        // The first three lines form the .idt header: column names, then column types (s72 is a
        // string of up to 72 characters, l0 an unlimited localizable string), then the table name
        // followed by its key column.
        File.WriteAllText(Path.Combine(dir, "Property.idt"), "Property\tValue\ns72\tl0\nProperty\tProperty\n" + properties);
        // msibuild creates the package and imports each table listed after -i.
        string args = package + " -i " + Path.Combine(dir, "Property.idt");
        if (siaProperties != null)
        {
            File.WriteAllText(Path.Combine(dir, "Sia.idt"), "Property\tValue\ns72\tl0\nADS_SIA_Properties\tProperty\n" + siaProperties);
            args += " -i " + Path.Combine(dir, "Sia.idt");
        }
        using (Process p = Process.Start(new ProcessStartInfo("msibuild", args) { UseShellExecute = false }))
        {
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
        }
        return package;
    }

    [Fact]
    public void ReadsPackageTypeVersionAndCodes()
    {
        MsiFileInfo info = new MsiFileInfo(Package("RELEASE\tV01.02.00.00_03.00.00.00\nTechnVersion\tV1.2\nProductVersion\t1.2.3\n" + Codes, null));
        // RELEASE together with TechnVersion makes a PlusProduct.
        Assert.Equal(MsiFileInfo.PackageType.PlusProduct, info.Type);
        Assert.Equal("V01.02.00.00_03.00.00.00", info.Version.Release);
        Assert.Equal("V1.2", info.Version.TechnVersion);
        Assert.Equal("{11111111-2222-3333-4444-555555555555}", info.ProductCode.Standard);
        Assert.Equal("{66666666-7777-8888-9999-000000000000}", info.UpgradeCode.Standard);
        Assert.Equal("Demo", info.ProductName);
    }

    [Fact]
    public void PackageTypeFollowsTheReleaseProperties()
    {
        MsiFileInfo classic = new MsiFileInfo(Package("RELEASE\tV2.0\nTECHN_VERSION\tV02.00\n" + Codes, null));
        Assert.Equal(MsiFileInfo.PackageType.ClassicProduct, classic.Type);
        Assert.Equal("V02.00", classic.Version.TechnVersion);

        MsiFileInfo component = new MsiFileInfo(Package("RELEASE\tV3.1\n" + Codes, null));
        Assert.Equal(MsiFileInfo.PackageType.ClassicComponent, component.Type);
        Assert.Equal("03.01.00.00_00.00.00.00", component.Version.Complete);

        // Without RELEASE the package is Foreign, and ProductVersion 4.5.6 is widened the same
        // way. PK drops the braces and turns dashes into underscores.
        MsiFileInfo foreign = new MsiFileInfo(Package("ProductVersion\t4.5.6\n" + Codes, null));
        Assert.Equal(MsiFileInfo.PackageType.Foreign, foreign.Type);
        Assert.Equal("04.05.06.00_00.00.00.00", foreign.Version.Complete);
        Assert.Equal("66666666_7777_8888_9999_000000000000", foreign.UpgradeCode.PK);
    }

    [Fact]
    public void GetsPropertiesFromBothTablesAndSkipsMissingOnes()
    {
        string package = Package("ProductVersion\t1.0\n" + Codes, "SetupClass\tPlus\n");
        // The absent name is left out and the repeated ProductName counted once, so four requests
        // give two entries. SetupClass is found only in ADS_SIA_Properties.
        Dictionary<string, string> props = MsiFunctions.GetMsiProperties(package, new[] { "ProductName", "SetupClass", "Missing", "ProductName" });
        Assert.Equal(2, props.Count);
        Assert.Equal("Demo", props["ProductName"]);
        Assert.Equal("Plus", props["SetupClass"]);

        MsiDS ds = new MsiDS();
        MessageSender sender = new MessageSender("test");
        using (Database db = new Database(package, OpenDatabase.ReadOnly))
        {
            ds.ReadFromDatabase(db, true, sender, null);
        }
        // The Property table holds ProductVersion plus the three rows from Codes. No Feature rows
        // were imported, so that table reads as empty.
        Assert.Equal(4, ds.Property.Rows.Count);
        Assert.Equal(0, ds.Feature.Rows.Count);
        Assert.Equal("1.0", ((MsiDS.PropertyRow[])ds.Property.Select("Property='ProductVersion'"))[0].Value);
    }

    [Fact]
    public void MissingPackageGivesNoPropertiesAndAFailedOpenThrows()
    {
        string missing = Path.Combine(Path.GetTempPath(), "no-such-package.msi");
        LogFile log = LogFile.CreateInstance();
        // A nonexistent package gives an empty dictionary and a log entry naming the file, and
        // MsiFileInfo falls back to Foreign. Opening a Database on it throws with
        // ERROR_OPEN_FAILED.
        Assert.Empty(MsiFunctions.GetMsiProperties(missing, new[] { "ProductName" }));
        Assert.Contains("no-such-package.msi", log.GetCollectedMessages());
        Assert.Equal(MsiFileInfo.PackageType.Foreign, new MsiFileInfo(missing).Type);
        SiaMsiException e = Assert.Throws<SiaMsiException>(() => new Database(missing, OpenDatabase.ReadOnly));
        Assert.Equal(MSIERROR.ERROR_OPEN_FAILED, e.MsiError);
        // A handle that fails to close is given up without an exception from Dispose.
        Database db = new Database(Package(Codes, null), OpenDatabase.ReadOnly);
        MsiH.MsiCloseHandle(db.InternalHandle);
        ((IDisposable)db).Dispose();
        log.Dispose();
    }
}
