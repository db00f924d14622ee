/*
 * Collects static Windows helpers used by the setup code: reading installed memory through
 * kernel32 or WMI, listing running processes by name, window title or module file, checking for
 * the Administrators role, converting strings to a few typed values, turning ';'-separated
 * language numbers into letter codes, starting a program, and greying the last system-menu item of
 * a window. The methods share no state and can be called in any order. Most failures are logged
 * through MessageSender and end in a default or empty result rather than an exception, but the
 * admin check and the memory methods have no catch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Management;


using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.Tools;


namespace Siemens.Automation.Setup.SIALib.Tools
{
    public class General
    {
        #region WindowsApi
        [DllImport("kernel32.dll", SetLastError=true, ExactSpelling=true)]
        private static extern bool GlobalMemoryStatusEx(
                                                        [In, Out]	ref MemoryStatusEx mse);
        /// <summary>
        /// Flags passed to EnableMenuItem and combined bitwise; MF_ENABLED is 0, so MF_BYPOSITION
        /// alone enables an item.
        /// </summary>
        private const int MF_BYPOSITION = 0x0400;
        private const int MF_ENABLED	= 0;
        private const int MF_GRAYED		= 1;
        private const int MF_DISABLED	= 2;

        /// <summary>
        /// Its fields follow the native memory status record in order; with default sequential
        /// layout it measures 4 + 4 + 7 × 8 = 64 bytes, the size written into Length.
        /// </summary>
        public struct MemoryStatusEx
        {
            public int Length;
            public int MemoryLoad;
            public long TotalPhys;
            public long AvailPhys;
            public long TotalPageFile;
            public long AvailPageFile;
            public long TotalVirtual;
            public long AvailVirtual;
            public long AvailExtendedVirtual;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hwnd, int revert);

        [DllImport("user32.dll")]
        private static extern int GetMenuItemCount(IntPtr hmenu);

        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hmenu, int uIDEnableItem, int uEnable);

        [DllImport("user32.dll")]
        private static extern int DrawMenuBar(IntPtr hwnd);
        #endregion

        /// <summary>
        /// Reads the error left by the last P/Invoke call; only GlobalMemoryStatusEx declares
        /// SetLastError, so the result means something only right after that call. ErrorCode is
        /// printed in hex with at least two digits and NativeErrorCode in decimal.
        /// </summary>
        public static string GetLastDllError()
        {
            Win32Exception ex = new Win32Exception(Marshal.GetLastWin32Error());
            return string.Format("HRESULT 0x{0} (NativeCode: {2}): {1}", ex.ErrorCode.ToString("X2"), ex.Message, ex.NativeErrorCode.ToString());
        }


        //fills a Memory variable with the complete memory data
        public static MemoryStatusEx GetPhysicalMemoryAmountApi()
        {
            MemoryStatusEx status = new MemoryStatusEx();

            // Length must hold the struct size before the call, or the native function rejects the
            // buffer.
            status.Length = Marshal.SizeOf(typeof(MemoryStatusEx));

            GlobalMemoryStatusEx(ref status);

            return status;
        }


        /// <summary>
        /// Sums the Capacity of every Win32_PhysicalMemory instance on the local namespace and
        /// skips entries whose DeviceLocator is "SYSTEM ROM". String.Format turns a missing locator
        /// into an empty string, but Capacity is unboxed straight to UInt64, so a missing value
        /// would throw out of this method, since it has no catch.
        /// </summary>
        public static UInt64 GetPhysicalMemoryAmountWmi()
        {
            ManagementScope scope = new ManagementScope(@"\root\cimv2");
            scope.Connect();
            ObjectQuery objQuery = new ObjectQuery("SELECT * FROM Win32_PhysicalMemory");
            UInt64 InstMem = 0;
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, objQuery))
            using (ManagementObjectCollection allModules = searcher.Get())                     // all physical memory items even used ones
            {
                foreach (ManagementObject obj in allModules)
                {
                    using (obj)
                    {
                        if (String.Format("{0}", obj["DeviceLocator"]) != "SYSTEM ROM") InstMem = InstMem + (UInt64)(obj["Capacity"]);
                    }
                }
            }
            return InstMem;
        }


        #region RunningProcessInfo enum and methods
        /// <summary>
        /// Bit flags so callers can combine sources; All is 1 | 2 | 4 = 7.
        /// </summary>
        [Flags()]
        public enum RunningProcessInfo
        {
            None = 0,
            ProcessName = 1,
            ModuleName = 2,
            MainWindowTitle = 4,
            All = ProcessName | ModuleName | MainWindowTitle
        }

        /// <summary>
        /// Returns module file names only, for example "explorer.exe".
        /// </summary>
        public static List<string> GetRunningProcessFiles()
        {
            return GetRunningProcessFiles(RunningProcessInfo.ModuleName);
        }

        /// <summary>
        /// Puts names, window titles and module file names into one list. An exact-case duplicate
        /// is dropped whatever its source. A process that exited since the snapshot is passed
        /// over. Title and module failures are logged per process and that entry is skipped. Any
        /// other exception stops the scan and returns what was gathered so far.
        /// </summary>
        public static List<string> GetRunningProcessFiles(RunningProcessInfo info)
        {
            List<string> ret = new List<string>();
            MessageSender ms = new MessageSender("GetRunningProcessFiles()");
            try
            {
                // Wraps the flag set so each source below is tested on its own.
                AttributesManager<RunningProcessInfo> info2Take = new AttributesManager<RunningProcessInfo>(info);
                //get all processes running on the local computer.
                Process[] localAll = Process.GetProcesses();
                // Get the process name.
                foreach (Process p in localAll)
                {
                    // The name is read afresh and throws once the process has exited.
                    string name;
                    try
                    {
                        name = p.ProcessName;
                    }
                    catch (InvalidOperationException)
                    {
                        continue;
                    }
                    // to keep also the values available already in windows process manager as process names
                    if (info2Take.IsSet(RunningProcessInfo.ProcessName))
                        if (!ret.Contains(name)) ret.Add(name);

                    // gets main window text
                    if (info2Take.IsSet(RunningProcessInfo.MainWindowTitle))
                    {
                        try
                        {
                            string mWindowTxt = p.MainWindowTitle;
                            if (!string.IsNullOrEmpty(mWindowTxt))
                                if (!ret.Contains(mWindowTxt)) ret.Add(mWindowTxt);
                        }
                        catch (Exception ex)
                        {
                            ms.RaiseLogMessage(LogMessageSeverity.Debug, "Getting of the main window title of the process: '" + name + "' failed. Details: " + ex.Message);
                        }
                    }

                    // gets module name
                    if (info2Take.IsSet(RunningProcessInfo.ModuleName))
                    {
                        // These two names are added as they are instead of reading MainModule, so
                        // their module step never calls into the process.
                        if (name == "System" || name == "Idle")
                        {
                            if (!ret.Contains(name)) ret.Add(name);
                        }
                        else
                        {
                            ProcessModule pm = null;
                            try
                            {
                                // Reading the main module can throw for protected processes or
                                // across bitness; the process is then logged and gives no module
                                // entry.
                                pm = p.MainModule;
                            }
                            catch (Exception ex)
                            {
                                ms.RaiseLogMessage(LogMessageSeverity.Debug, "Getting of the main module of the process: '" + name + "' failed. Details: " + ex.Message);
                            }
                            if (pm != null)
                            {
                                // Keeps only the file name, so two modules with the same name in
                                // different folders count once.
                                string mName = Path.GetFileName(pm.FileName);
                                if (!ret.Contains(mName)) ret.Add(mName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ms.RaiseLogMessage(LogMessageSeverity.Info2, ex);
            }
            return ret;
        }
        #endregion

        #region UserIsAdministrator()
        /// <summary>
        /// Changing the principal policy affects the whole AppDomain, not just this call, and makes
        /// Thread.CurrentPrincipal a WindowsPrincipal for the process identity, which the cast
        /// depends on.
        /// </summary>
        public static bool UserIsAdministrator()
        {
            AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
            WindowsPrincipal principal = (WindowsPrincipal)Thread.CurrentPrincipal;
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
        #endregion

        #region ConvertString<T>
        /// <summary>
        /// Same conversion with the error message thrown away, so callers cannot tell a failed
        /// conversion from a real default.
        /// </summary>
        public static T ConvertString<T>(string value, T defaultValue)
        {
            string s = null;
            return ConvertString<T>(value, defaultValue, out s);
        }

        /// <summary>
        /// Matches only enum names, ignoring case, so "lzx" gives LZX for CompressionType while a
        /// numeric string such as "1" matches nothing and returns the default. If T is not an enum,
        /// Enum.GetNames throws ArgumentException, which is logged, and the default is returned.
        /// </summary>
        public static T ParseEnumValue<T>(string val, T defaultValue)
        {
            T ret = defaultValue;
            if (!string.IsNullOrEmpty(val))
            {
                try
                {
                    string[] names = Enum.GetNames(typeof(T));
                    foreach (string s in names)
                    {
                        if (string.Compare(s, val, StringComparison.OrdinalIgnoreCase) ==  0)
                        {
                            ret = (T)Enum.Parse(typeof(T), s);
                            break;
                        }
                    }
                }
                catch (ArgumentException ex)
                {
                    MessageSender ms = new MessageSender("ParseEnumValue");
                    ms.RaiseLogMessage(LogMessageSeverity.Info2, ex);
                }
            }
            return ret;
        }
        
        /// <summary>
        /// Converts value of the string type into the specified type.
        /// </summary>
        /// <typeparam name="T">Target type.</typeparam>
        /// <param name="value">String representation.</param>
        /// <param name="defaultValue">Default value which will be set, if conversion fails.</param>
        /// <param name="errorMessage">Error message in case of failure.</param>
        /// <returns>Converted value of conversion fails default value.</returns>
        public static T ConvertString<T>(string value, T defaultValue, out string errorMessage)
        {
            // Null or empty input returns the default with an empty error message.
            object retVal = defaultValue;
            errorMessage = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (typeof(T) == typeof(string))
                        retVal = value;
                    else if (typeof(T) == typeof(int))
                    {
                        // Text such as "abc" or "9999999999" throws, and the catch below turns
                        // that into the default plus the exception message.
                        retVal = Convert.ToInt32(value);
                    }
                    else if (typeof(T) == typeof(CVersion))
                    {
                        retVal = new CVersion(value);
                    }
                    else if (typeof(T) == typeof(bool))
                    {
                        // for the boolean first we will list the possible true values
                        // and all other possible values will be treated as false
                        List<string> testPositiveValues = new List<string>(new string[] { "YES", "Y", "TRUE", "T", "ON", "1", "-1" });
                        // Upper-casing makes the match case-insensitive, so "yes" or "on" is true.
                        // Any other text, for example "2" or "no", is false with no error message
                        // set.
                        value = value.ToUpperInvariant();
                        if (testPositiveValues.Contains(value))
                        {
                            retVal = true;
                        }
                        else
                        {
                            retVal = false;
                        }
                    }
                    else
                    {
                        // Types not listed, enums included, keep the default and report the type
                        // name.
                        errorMessage = "Unknown conversion type: " + typeof(T).Name;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return (T)retVal;
        }
        #endregion

        /// <summary>
        /// Maps each ';'-separated number to one letter in input order. For example, "1031;1040"
        /// gives "AE" and "1033;1033" gives "BB". Empty entries are dropped, so ";;1036" gives "C".
        /// Unlisted numbers and entries with spaces add nothing, so "9999" gives an empty string,
        /// while only null or empty input gives "B".
        /// </summary>
        public static string ConvertToOldStyleLanguages(string languages)
        {
            string ret = string.Empty;
            if (string.IsNullOrEmpty(languages))
            {
                ret = "B";
            }
            else
            {
                string[] langNums = languages.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach(string lang in langNums)
                {
                    switch (lang)
                    {
                        case "1031":
                            ret += "A";
                            break;
                        case "1033":
                            ret += "B";
                            break;
                        case "1034":
                            ret += "D";
                            break;
                        case "1036":
                            ret += "C";
                            break;
                        case "1040":
                            ret += "E";
                            break;
                        case "2052":
                            ret += "K";
                            break;
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// Starts the program without waiting for it; errors are logged and not rethrown.
        /// </summary>
        public static void StartProgram(string fileName, string arguments)
        {
            if (string.IsNullOrEmpty(fileName)) return;

            ProcessStartInfo procInfo = new ProcessStartInfo();
            try
            {
                // A name without a backslash, such as "notepad.exe", is taken from the system
                // folder, so bare names are never searched on PATH.
                if (!fileName.Contains("\\"))
                {
                    fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), fileName);
                }
                procInfo.FileName = fileName;
                procInfo.Arguments = arguments;
                procInfo.WindowStyle = ProcessWindowStyle.Normal;

                Process.Start(procInfo);
            }
            catch (Exception ex)
            {
                MessageSender ms = new MessageSender("StartProgram");
                ms.RaiseLogMessage(LogMessageSeverity.Info2, ex);
            }
        }

        /// <summary>
        /// Enables or Disables close button.
        /// </summary>
        /// <param name="hWnd">Handle to the form.</param>
        /// <param name="enable">True to enable, False to disable.</param>
        public static void EnableFormCloseButton(IntPtr hWnd, bool enable)
        {
            if (hWnd != IntPtr.Zero)
            {
                //Get System menu
                IntPtr hMenu = GetSystemMenu(hWnd, 0);

                if (hMenu != IntPtr.Zero)
                {
                    //Get Count
                    int menuItemCount = GetMenuItemCount(hMenu);

                    if (menuItemCount > 0)
                    {
                        if (enable)
                            EnableMenuItem(hMenu, menuItemCount - 1,
                                           MF_BYPOSITION);
                        else
                            EnableMenuItem(hMenu, menuItemCount - 1,
                                           MF_GRAYED | MF_DISABLED | MF_BYPOSITION);


                        // Redraws the title bar so the changed item state shows at once.
                        DrawMenuBar(hWnd);
                    }
                }
            }
        }
    }
}
