/*
 * Round-trips parameter files through temporary folders. IniFile reads and writes sections and
 * keys, and OpFile copies recognised setup requests out of a section of another ini file.
 * VersionIni reads the identification section. Citamis writes a start record and a closing result
 * record to its history file.
 */
using System;
using System.IO;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.ParameterFiles;
using Xunit;

public class ParameterFilesTests
{
    /// <summary>
    /// Each call makes its own folder. With null content the path is returned but no file is
    /// written.
    /// </summary>
    static string TempFile(string name, string content)
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, name);
        if (content != null) File.WriteAllText(path, content);
        return path;
    }

    [Fact]
    public void IniFileReadsSectionsAndWritesBack()
    {
        // Lookups ignore case and values are trimmed, so "Name = Demo " reads as Demo. The second
        // Name in the section does not replace the first. Keys under the later [setup] header,
        // which differs only in case, are not found in Setup.
        string path = TempFile("setup.ini", "; comment\n[Setup]\nName = Demo \nCount=3\nSilent=yes\nName=Other\n[setup]\nLost=1\n");
        IniFile ini = new IniFile();
        Assert.True(ini.LoadFile(path));
        Assert.Equal("setup.ini", ini.Name);
        Assert.Equal("Demo", ini.ReadValue("setup", "Name"));
        Assert.Equal(3, ini.ReadInteger("SETUP", "Count", 0));
        Assert.True(ini.GetYesNoValue("Setup", "Silent"));
        Assert.Null(ini.ReadValue("Setup", "Lost"));
        Assert.Equal("fallback", ini.ReadString("Setup", "Missing", "fallback"));

        ini.WriteValue("Paths", "Target", "/opt/demo");
        // Writing the same key twice keeps the last value, and the new Paths section reaches the
        // written copy.
        ini.WriteValue("Paths", "Target", "/opt/other");
        string copy = Path.Combine(Path.GetDirectoryName(path), "copy.ini");
        Assert.True(ini.WriteFile(copy));
        IniFile reread = new IniFile();
        Assert.True(reread.LoadFile(copy));
        Assert.Equal("/opt/other", reread.ReadValue("paths", "Target"));
        Assert.Equal("Demo", reread["Setup"].GetValue<string>("Name", null));
    }

    [Fact]
    public void MissingIniFileFailsWithoutThrowing()
    {
        IniFile ini = new IniFile();
        Assert.False(ini.LoadFile(TempFile("none.ini", null)));
        // Path stays null after a failed load, and writing to an empty path returns false instead
        // of throwing.
        Assert.Null(ini.Path);
        Assert.False(ini.WriteFile(""));
    }

    [Fact]
    public void OpFileCopiesSetupRequestsAndWritesThem()
    {
        IniFile source = new IniFile();
        Assert.True(source.LoadFile(TempFile("params.ini", "[Params]\nSetuplanguage=1031\nDestinationPath=/opt/x\nUnknown=1\n")));
        OpFile op = new OpFile();
        // The section is found as "params" although the file says [Params]. Only recognised keys
        // are copied under SETUPREQUESTS, so Unknown is dropped.
        op.ReadFromSection(source, "params");
        op.WriteValue(OpFile.SectionName.DESCRIPTION.ProductTitle, "Demo");
        string path = TempFile("setup.op", null);
        Assert.True(op.WriteFile(path));
        string text = File.ReadAllText(path);
        Assert.Contains("[SETUPREQUESTS]", text);
        Assert.Contains("Setuplanguage=1031", text);
        Assert.Contains("DestinationPath=/opt/x", text);
        Assert.DoesNotContain("Unknown", text);
        Assert.Contains("ProductTitle=Demo", text);
    }

    [Fact]
    public void VersionIniGivesReleaseAndCodes()
    {
        VersionIni ini = new VersionIni();
        Assert.True(ini.LoadFile(TempFile("version.ini",
            "[IDENTIFICATION]\nName=Demo\nRelease=V01.02.00.00_01.00.00.00\nTechnVersion=V1.2\nProductCode={11111111-2222-3333-4444-555555555555}\n")));
        // Name in IDENTIFICATION becomes Title. The PK form of the product code drops the braces
        // and turns dashes into underscores.
        Assert.Equal("Demo", ini.Title);
        Assert.Equal("V01.02.00.00_01.00.00.00", ini.Release.Release);
        Assert.Equal("V1.2", ini.Release.TechnVersion);
        Assert.Equal("11111111_2222_3333_4444_555555555555", ini.ProductCode.PK);
        Assert.Equal("{00000000-0000-0000-0000-000000000000}", ini.UpgradeCode.Standard);
    }

    [Fact]
    public void CitamisWritesStartAndResultRecords()
    {
        LogFile log = LogFile.CreateInstance();
        string path = TempFile("history.log", null);
        Citamis citamis = new Citamis();
        citamis.MainPath = Path.GetDirectoryName(path);
        citamis.FileName = "history.log";
        citamis.DisplayName = "Demo";
        citamis.BundleRelease = "V1.2";
        citamis.InstallSzenario = Citamis.eInstallSzenario.Repair;
        // The error raised between Start and EndLog is counted in the result record as errors="1",
        // and setting InstallAborted before EndLog gives abort="Yes".
        citamis.Start();
        new MessageSender("Setup").RaiseLogMessage(LogMessageSeverity.Error, "broken");
        citamis.InstallAborted = true;
        citamis.EndLog();
        log.Dispose();

        string text = File.ReadAllText(path);
        // The time attribute is matched only as digits, dots, spaces and colons, because it holds
        // the current time.
        Assert.Matches("<START context=\"SIA\" time=\"[0-9. :]+\" action=\"Repair\" product=\"Demo\" release=\"V1.2\" >", text);
        Assert.Contains("abort=\"Yes\" errors=\"1\" warnings=\"0\" />", text);
        Assert.Contains("</START>", text);
        // GetInstance must return the very instance created above.
        Assert.Same(citamis, Citamis.GetInstance());
    }
}
