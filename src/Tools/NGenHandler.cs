using System;
using System.Diagnostics;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using System.IO;

namespace Siemens.Automation.Setup.SIALib.Tools
{
  /// <summary>
  /// Provides methods for handling NGen.exe.
  /// </summary>
  public class NGenHandler: MessageSender
  {
    #region Properties
    /// <summary>
    /// Gets a flag that tells you if NGen is in need to be started now.
    /// </summary>
    static public bool NeedToHandle
    {
      get
      {
        // Evaluated on every access. Non-administrators skip both queue calls, since ngen queue
        // commands need administrator rights.
        return General.UserIsAdministrator();
      }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Private constructor to prevent creation on this static-only class.
    /// </summary>
    NGenHandler()
    {
    }
    #endregion

    #region Methods
    /// <summary>
    /// Use this method to pause a queue for later ngen calling and call ResumeQueue to resume.
    /// </summary>
    static public void PauseQueue()
    {
      if (NeedToHandle)
      {
        NGenHandler ngen = new NGenHandler();
        ngen.CallNGen("queue pause");
        // Set even if ngen failed, because CallNGen catches every exception.
        s_PausedByMe = true;
      }
    }

    /// <summary>
    /// Use this method to resume a paused queue for later ngen calling.
    /// </summary>
    static public void ResumeQueue()
    {
      // Resumes only a queue this process paused, so a queue paused elsewhere stays paused. The
      // flag is static and shared by all callers.
      if (NeedToHandle && s_PausedByMe)
      {
        NGenHandler ngen = new NGenHandler();
        ngen.CallNGen("queue continue");
        s_PausedByMe = false;
      }
    }

    /// <summary>
    /// Calls ngen.exe to start NGen with the given command line arguments.
    /// </summary>
    /// <param name="arguments"></param>
    private void CallNGen(string arguments)
    {
      SetContext("CallNGen()");
      try
      {
        string ngenExe = Environment.GetFolderPath(Environment.SpecialFolder.System);
        // The parent of the System folder is the Windows folder. For example, C:\Windows\System32
        // leads to C:\Windows\Microsoft.NET\Framework\v2.0.50727\ngen.exe.
        ngenExe = Path.GetDirectoryName(ngenExe);
        ngenExe = Path.Combine(ngenExe, "Microsoft.NET\\Framework\\v2.0.50727\\ngen.exe");

        RaiseLogMessage(LogMessageSeverity.Info2, "Call " + ngenExe + " " + arguments);
        ProcessStartInfo psi = new ProcessStartInfo(ngenExe, arguments);
        psi.CreateNoWindow = true;
        psi.WindowStyle = ProcessWindowStyle.Hidden;
        psi.RedirectStandardOutput = true;
        // UseShellExecute must be false for the output redirection to work.
        psi.UseShellExecute = false;
        using (Process p = Process.Start(psi))
        {
          // The output is read before the wait, so a full pipe cannot block ngen.exe.
          string output = p.StandardOutput.ReadToEnd();
          p.WaitForExit();
          // ExitCode is valid only after WaitForExit.
          this.RaiseLogMessage("EXIT CODE of ngen.exe: " + p.ExitCode.ToString());
          this.RaiseLogMessage(output);
        }
      }
      catch (Exception ex)
      {
        // Failures are only logged and never reach PauseQueue or ResumeQueue.
        RaiseLogMessage(ex);
      }
      RestoreContext();
    }
    #endregion

    #region Private Data
    static private bool s_PausedByMe = false;
    #endregion
  }
}
