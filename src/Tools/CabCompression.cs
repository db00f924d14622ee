/*
 * Packs a list of files into one cabinet by writing a makecab directive (.ddf) file next to the
 * target path and running makecab.exe from the system folder on it. Setting the cabinet path
 * derives the cabinet name, extension, directory and directive-file path that the other members
 * then read. CreateCabinet first writes the directive file from the file list and compression
 * type, then runs the tool in the cabinet directory. Disposing removes the directive file and the
 * .inf and .rpt side files the tool writes beside the cabinet, but leaves the cabinet itself in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Siemens.Automation.Setup.SIALib.Tools;
using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.Tools
{
    #region CabCompression class
    public class CabCompression : MessageSender, IDisposable
    {
        /// <summary>
        /// Its ToString text is written as the CompressionType directive, so the member names must
        /// stay exactly as makecab expects them; an unset CompType is MSZIP, the value 0.
        /// </summary>
        public enum CompressionType
        {
            MSZIP,
            LZX
        }
        private List<string> m_Files;
        private string m_CabExt, m_CabName, m_CabFileName, m_CabDirectory, m_CabFullPath, m_DefinitionFile;
        private CompressionType m_CompType;
        public CompressionType CompType
        {
            get { return m_CompType; }
            set { m_CompType = value; }
        }

        /// <summary>
        /// True only when makecab.exe exists in the system folder, which is the same check
        /// CreateCabinet makes before it writes anything.
        /// </summary>
        public static bool CanUseCabCompression()
        {
            return !string.IsNullOrEmpty(GetMakeCabExePath());
        }

        /// <summary>
        /// Looks only in the system folder and not on PATH, and returns the full path or null.
        /// </summary>
        public static string GetMakeCabExePath()
        {
            string p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "makecab.exe");
            if (File.Exists(p))
            {
                return Path.GetFullPath(p);
            }
            return null;
        }

        /// <summary>
        /// Every derived field comes from this path, so setting it again moves the directive file
        /// and side files too. For example, "C:\out\data.sia" gives the name "data", the extension
        /// ".sia", the directory "C:\out" and the directive file "C:\out\data.ddf". A null or empty
        /// path leaves the directive path null, so CreateDdfFile logs and returns false.
        /// </summary>
        public string CabFullPath
        {
            get { return m_CabFullPath; }
            set
            {
                m_CabDirectory = null;
                m_DefinitionFile = null;
                m_CabName = null;
                m_CabFullPath = value;

                if (!string.IsNullOrEmpty(m_CabFullPath))
                {
                    m_CabExt = Path.GetExtension(m_CabFullPath);
                    m_CabName = Path.GetFileNameWithoutExtension(m_CabFullPath);
                    m_CabFileName = Path.GetFileName(m_CabFullPath);
                    m_CabDirectory = Path.GetDirectoryName(m_CabFullPath);
                    m_DefinitionFile = Path.Combine(m_CabDirectory, m_CabName + ".ddf");
                }
            }
        }

        /// <summary>
        /// Compares the whole strings ordinally and ignores case, with no path normalisation, so
        /// "c:\a\x.txt" and "C:\A\X.TXT" match but a relative and an absolute form of the same file
        /// do not. Null or empty input returns false.
        /// </summary>
        public bool FileIsAlreadyInList(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                foreach (string f in m_Files)
                {
                    if (string.Compare(f, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// The setter keeps the caller's list instance itself, so later changes the caller makes to
        /// it are seen by CreateDdfFile; null is replaced by a new empty list so the list is never
        /// null.
        /// </summary>
        public List<string> Files
        {
            get { return m_Files; }
            set
            {
                if (value == null)
                {
                    m_Files = new List<string>();
                }
                else
                {
                    m_Files = value;
                }
            }
        }

        public CabCompression(string cabFullPath)
        {
            m_Files = new List<string>();
            // Without a path, the cabinet takes a new temp file name with the extension switched
            // to .sia; the empty .tmp file that reserved the name is deleted again.
            if (string.IsNullOrEmpty(cabFullPath))
            {
                string tempFile = Path.GetTempFileName();
                File.Delete(tempFile);
                CabFullPath = Path.ChangeExtension(tempFile, ".sia");
            }
            else
            {
                CabFullPath = cabFullPath;
            }
        }

        /// <summary>
        /// Writes the makecab directives and then one line per existing file; missing files are
        /// logged and skipped. Returns true once the file is written, even with no entries, so an
        /// empty cabinet can still be made. Any exception is logged and gives false, and the
        /// context is restored in both cases.
        /// </summary>
        private bool CreateDdfFile()
        {
            bool ret = false;
            SetContext("CreateDdfFile()");
            try
            {
                if (!string.IsNullOrEmpty(m_DefinitionFile))
                {
                    using (StreamWriter sw = new StreamWriter(m_DefinitionFile, false, Encoding.Default))
                    {
                        // The * in the template is the tool's disk-number placeholder;
                        // CabinetName1 pins the first cabinet to the exact requested name, so
                        // output that fits in one cabinet lands at CabFullPath.
                        sw.WriteLine(".Set CabinetNameTemplate={0}*{1}", m_CabName, m_CabExt);
                        sw.WriteLine(".Set CabinetName1={0}{1}", m_CabName, m_CabExt);
                        sw.WriteLine(".Set ReservePerCabinetSize=8");
                        sw.WriteLine(".Set MaxDiskSize=CDROM");
                        sw.WriteLine(".Set CompressionType={0}", m_CompType.ToString());
                        sw.WriteLine(".Set InfFileLineFormat=(*disk#*) *file#*: *file* = *Size*");
                        // These .INF and .RPT names are the side files Dispose deletes; they must
                        // stay name plus .inf or .rpt for that cleanup to find them.
                        sw.WriteLine(".Set InfFileName={0}.INF", m_CabName);
                        sw.WriteLine(".Set RptFileName={0}.RPT", m_CabName);
                        sw.WriteLine(".Set InfHeader=");
                        sw.WriteLine(".Set InfFooter=");
                        // "." puts the output in the working directory, which CreateCabinet sets
                        // to the cabinet directory.
                        sw.WriteLine(".Set DiskDirectoryTemplate=.");
                        sw.WriteLine(".Set Compress=ON");
                        sw.WriteLine(".Set Cabinet=ON");
                        sw.WriteLine();
                        sw.WriteLine("; List Of Files");
                        if (m_Files != null && m_Files.Count > 0)
                        {
                            int num = 0;
                            foreach (string f in m_Files)
                            {
                                if (File.Exists(f))
                                {
                                    string name = Path.GetFileNameWithoutExtension(f);
                                    string extension = Path.GetExtension(f);
                                    // Characters other than word characters, dots and hyphens
                                    // become underscores so the stored name is plain, and the
                                    // counter added below keeps names unique even when two sources
                                    // share a file name. For example, the first existing file
                                    // "C:\in\my file.txt" is stored as "my_file_000.txt".
                                    name = Regex.Replace(name, @"[^\w\.-]", "_");
                                    extension = Regex.Replace(extension, @"[^\w\.-]", "_");
                                    sw.WriteLine("'{0}' {2}_{1}{3}", f, num.ToString("000"), name, extension);
                                    // Counts only files that were written, so numbering has no
                                    // gaps for skipped files.
                                    num++;
                                }
                                else
                                {
                                    RaiseLogMessage(LogMessageSeverity.Info2, "File won't be added to the list. File doesn't exist: " + f);
                                }
                            }
                        }
                        else
                        {
                            RaiseLogMessage(LogMessageSeverity.Info2, "Creating DDF file for the empty CAB. File list is empty. CabFullPath: " + CabFullPath);
                        }
                        ret = true;
                    }
                }
                else
                {
                    RaiseLogMessage(LogMessageSeverity.Info2, "Cannot create DDF file, because the DDF file path is empty. Cab full path: " + CabFullPath);
                }
            }
            catch (Exception ex)
            {
                RaiseLogMessage(ex);
            }
            RestoreContext();
            return ret;
        }

        /// <summary>
        /// Returns CabFullPath when makecab exits with 0, and null when the tool is missing, the
        /// directive file fails, the exit code is nonzero or an exception is thrown. Each failure
        /// is logged.
        /// </summary>
        public string CreateCabinet()
        {
            string result = null;
            SetContext("CreateCabinet()");
            string makeCabPath = GetMakeCabExePath();
            if (!string.IsNullOrEmpty(makeCabPath))
            {
                try
                {
                    if (CreateDdfFile())
                    {
                        Process p = new Process();
                        p.StartInfo.FileName = makeCabPath;
                        // /F names the directive file and /V makes the output verbose; the quotes
                        // keep paths with spaces as one argument.
                        p.StartInfo.Arguments = " /V /F \"" + m_DefinitionFile + "\"";
                        p.StartInfo.WorkingDirectory = m_CabDirectory;
                        p.StartInfo.RedirectStandardOutput = true;
                        p.StartInfo.CreateNoWindow = true;
                        p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        p.StartInfo.UseShellExecute = false;
                        p.Start();
                        // Output is read to the end before WaitForExit, because a full redirected
                        // pipe would otherwise block the child while this thread waits on it.
                        string output = p.StandardOutput.ReadToEnd();
                        p.WaitForExit();
                        if (p.ExitCode != 0)
                        {
                            RaiseLogMessage(LogMessageSeverity.Info2, "Executing of the MakeCab.exe returned error code: " + p.ExitCode.ToString());
                            RaiseLogMessage(LogMessageSeverity.Debug2, output);
                        }
                        else
                        {
                            result = m_CabFullPath;
                        }
                        ReplaceContext("MakeCab.exe()");
                    }
                }
                catch (Exception ex)
                {
                    RaiseLogMessage(LogMessageSeverity.Info2, "Executing of the MakeCab.exe has thrown an exception: " + ex.Message);
                }
            }
            else
            {
                RaiseLogMessage(LogMessageSeverity.Info2, "MakeCab.exe is not found on the computer. CAB file won't be created.");
            }
            RestoreContext();
            return result;
        }

        #region IDisposable Members
        /// <summary>
        /// The finalizer runs the same file cleanup, including the logging calls, just without
        /// suppressing finalization.
        /// </summary>
        ~CabCompression()
        {
            Dispose(false);
        }

        /// <summary>
        /// Deletes only the directive, .inf and .rpt files derived from the current CabFullPath, so
        /// changing the path before disposing leaves the earlier side files behind. Errors are
        /// logged at Debug level and never rethrown.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing) GC.SuppressFinalize(this);
            SetContext("Dispose()");
            try {
                if (!string.IsNullOrEmpty(m_DefinitionFile))
                    if (File.Exists(m_DefinitionFile)) File.Delete(m_DefinitionFile);
                if (!string.IsNullOrEmpty(m_CabDirectory))
                {
                    string f = Path.Combine(m_CabDirectory, m_CabName + ".inf");
                    if (!string.IsNullOrEmpty(f)) if (File.Exists(f)) File.Delete(f);
                    f = Path.Combine(m_CabDirectory, m_CabName + ".rpt");
                    if (!string.IsNullOrEmpty(f)) if (File.Exists(f)) File.Delete(f);
                }
            } catch (Exception ex) {
                RaiseLogMessage(LogMessageSeverity.Debug, ex);
            }
            RestoreContext();
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
    #endregion
}
