/*
 * Exercises the install-result model: a composite tree whose aggregate code, reboot request, logs
 * and resource ids come from its children, and three leaf kinds that load their outcome from an op
 * file, a setup-package result file or a machine-wide registry key. Each test first prepares its
 * source, then constructs the result and checks the parsed fields. A missing or incomplete source
 * is expected to give Error instead of an exception.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Siemens.Automation.Setup.SIALib;
using Siemens.Automation.Setup.SIALib.Model.Installation.Result;
using Siemens.Automation.Setup.SIALib.Tools;
using Xunit;

public class ResultsTests
{
    /// <summary>
    /// Writes the content to a fresh temp file and returns its path; nothing here deletes these
    /// files afterwards.
    /// </summary>
    static string TempFile(string content)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, content);
        return path;
    }

    [Fact]
    public void ResultTreeCombinesCodesRebootsLogsAndIds()
    {
        InstallResultClass bundle = new InstallResultClass("BUNDLE");
        InstallResultClass ok = new InstallResultClass("OK", ResultCodeType.Success, ResultActionType.Install, "fine");
        InstallResultClass failed = new InstallResultClass("FAIL", ResultCodeType.Error);
        ok.RebootRequest = RebootFlag.RebootAfterAll;
        ok.RelevantLogs.Add("ok.log");
        failed.RelevantLogs.Add("fail.log");
        failed.MessageResourceIds.Add(7);
        bundle.ChildResults.Add(ok);
        bundle.ChildResults.Add(failed);

        Assert.Equal(ResultCodeType.Error, bundle.ResultCode);
        // ResultCode takes the failed child's Error, while ResultCodeCurrent is expected to stay
        // Success, unaffected by the children.
        Assert.Equal(ResultCodeType.Success, bundle.ResultCodeCurrent);
        Assert.False(bundle.SetupSucceeded);
        Assert.Equal(RebootFlag.RebootAfterAll, bundle.RebootRequest);
        Assert.Same(failed, bundle.FindItem("FAIL"));
        // Failed yields only the failed child's log, while Succeeded lists the bundle itself next
        // to OK even though its aggregate code is Error.
        Assert.Equal(new[] { "fail.log" }, bundle.GetRelevantLogs(ResultFilter.Failed));
        Assert.Equal(new[] { "BUNDLE", "OK" }, bundle.GetSpfCodes(ResultFilter.Succeeded));
        // Ids are gathered from the whole tree, yet the bundle's own list stays empty, so
        // gathering does not store them in the parent.
        Assert.Equal(new[] { 7 }, bundle.GetMessageResourceIds());
        Assert.Empty(bundle.MessageResourceIds);
        Assert.True(InstallResultClass.IsResultSuccessfull(ResultCodeType.Warning));
        Assert.False(InstallResultClass.IsResultSuccessfull(ResultCodeType.Cancel));
    }

    [Fact]
    public void ClassicProductReadsOpFileResults()
    {
        // SetupSucceeded=1 is expected to map to Success and RebootRequested=2 to
        // CallCurrentAfterReboot, and the numbered StartOnEnd1/ParaStartOnEnd1 pair becomes the
        // first StartOnEndList entry.
        string op = TempFile("[RESULTS]\nSetupSucceeded=1\nRebootRequested=2\nLicenseSource=KEY\nStartOnEnd1=viewer\nParaStartOnEnd1=-x\n");
        InstallResultClassicProduct result = new InstallResultClassicProduct(op, "PROD");
        Assert.Equal(ResultCodeType.Success, result.ResultCode);
        Assert.Equal(RebootFlag.CallCurrentAfterReboot, result.RebootRequest);
        Assert.Equal("KEY", result.LicenseKey);
        Assert.Equal("viewer", result.StartOnEndList[0].Programm);
        Assert.Equal("-x", result.StartOnEndList[0].Parameter);

        // A SetupSucceeded of 2 and an unreadable path both give Error.
        Assert.Equal(ResultCodeType.Error, new InstallResultClassicProduct(TempFile("[RESULTS]\nSetupSucceeded=2\n"), "P").ResultCode);
        Assert.Equal(ResultCodeType.Error, new InstallResultClassicProduct(op + ".missing", "P").ResultCode);
    }

    [Fact]
    public void SetupPackageReadsResultFileAndMessages()
    {
        // With these inputs the expected results are Warning from ADS_SIARESULT_RESULT=0,
        // RebootImmediately from REBOOT=1 and ReturnValue 0, and Message1/Type1/Critical1 form the
        // first Messages entry.
        string file = TempFile("[Results]\nADS_SIARESULT_RESULT=0\nADS_SIARESULT_REBOOT=1\n[Messages]\nMessage1=Disk is slow\nType1=2\nCritical1=1\n");
        InstallResultSetupPackage result = new InstallResultSetupPackage(file, "PKG", "Package", ResultActionType.Install);
        Assert.Equal(ResultCodeType.Warning, result.ResultCode);
        Assert.Equal(RebootFlag.RebootImmediately, result.RebootRequest);
        Assert.Equal(0, result.ReturnValue);
        Assert.Equal(InstallResultSetupPackage.SetupPackageMessage.Types.Warning, result.Messages[0].Type);
        Assert.Equal("Disk is slow", result.Messages[0].Message);

        Assert.Equal(ResultCodeType.Error, new InstallResultSetupPackage(TempFile("[Results]\n"), "PKG", "Package", ResultActionType.Install).ResultCode);
        Assert.Equal(ResultCodeType.Error, new InstallResultSetupPackage(file + ".missing", "PKG", "Package", ResultActionType.Install).ResultCode);
    }

    [Fact]
    public void ClassicComponentReadsItsRegistryResult()
    {
        // The component result reads this HKLM key, so values are written first and the subtree is
        // removed in finally; writing under HKLM normally needs elevated rights.
        string keyName = RegistryEx.GetKnownSiemensKey(RegistryEx.KnownSiemensKeys.SharedToolsCompSetups);
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyName))
        {
            key.SetValue("SetupSucceeded", "-9");
            key.SetValue("Restart", "0");
            key.SetValue("LogFile", "comp.log");
            key.SetValue("MsiReturn", "3010");
        }
        try
        {
            InstallResultClassicComponent result = new InstallResultClassicComponent("COMP");
            Assert.Equal(ResultCodeType.Warning, result.ResultCode);
            Assert.Equal("Return Value = -9", result.Warning);
            Assert.Equal(new[] { "comp.log" }, result.RelevantLogs);
            Assert.Equal(RebootFlag.RebootAfterAll, result.RebootRequest);
        }
        finally
        {
            Registry.LocalMachine.DeleteSubKeyTree(keyName);
        }
        // Once the key is gone, a new result for the same name reports Error.
        Assert.Equal(ResultCodeType.Error, new InstallResultClassicComponent("COMP").ResultCode);
    }
}
