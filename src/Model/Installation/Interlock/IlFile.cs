/*
 * Treats a file as a lock when it exists but cannot be opened for writing. The path is built from
 * an optional directory and a file name, and that full path also serves as the default title and,
 * with a "FILE: " prefix, as the name.
 */
namespace Siemens.Automation.Setup.SIALib.Model.Installation.Interlock
{
    using System;
    using System.IO;


    using Siemens.Automation.Setup.SIALib.BaseClasses;

    public class IlFile : IlBase
    {

        #region Fields
        private string m_Path = null;
        private string m_FileName = null;

        #endregion

        #region Props
        public string FilePath
        {
            get
            {
                return m_Path;
            }
        }

        public string FileName
        {
            get
            {
                return m_FileName;
            }
        }

        /// <summary>
        /// Empty when there is no file name. Otherwise the directory, if given, is combined with
        /// the name and the result is made absolute. For example, "C:\\Apps" and "x.dll" give
        /// "C:\\Apps\\x.dll", and a bare "x.dll" resolves against the current directory.
        /// </summary>
        public string FullPath
        {
            get
            {
                string fullPath = string.Empty;
                if (!string.IsNullOrEmpty(m_FileName))
                {
                    fullPath = m_FileName;
                    if (!string.IsNullOrEmpty(m_Path))
                    {
                        fullPath = Path.Combine(m_Path, m_FileName);
                    }
                    fullPath = Path.GetFullPath(fullPath);
                }
                return fullPath;
            }
        }
        #endregion

        #region Ctor
        public IlFile(string path, string fileName, string title)
        {
            m_Path = path;
            m_FileName = fileName;
            // Without a title, the resolved full path is shown instead.
            if (string.IsNullOrEmpty(title))
            {
                Title = FullPath;
            }
            else
            {
                Title = title;
            }
            SetName("FILE: " + FullPath);
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Opening the file for write access is the probe: any exception, not only a sharing
        /// violation, counts as locked. A missing file or an empty path counts as not locked.
        /// </summary>
        public override bool IsLocked()
        {
            SetContext("IsLocked()");
            bool bRet = false;
            string fullFilePath = FullPath;
            RaiseLogMessage(LogMessageSeverity.Debug2, "Check, if file is locked: '" + fullFilePath + "'");
            if (!string.IsNullOrEmpty(fullFilePath))
            {

                if (System.IO.File.Exists(fullFilePath))
                {
                    try
                    {
                        using (System.IO.File.OpenWrite(fullFilePath))
                        {
                            RaiseLogMessage(LogMessageSeverity.Debug, "File OK, is not locked: " + fullFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        RaiseLogMessage(LogMessageSeverity.Info2, "File is locked: '" + fullFilePath + "'. Details: " + ex.Message);
                        bRet = true;
                    }
                }
                else
                {
                    RaiseLogMessage(LogMessageSeverity.Debug, "File doesn't exist: " + fullFilePath);
                }
            }
            else
            {
                RaiseLogMessage(LogMessageSeverity.Debug, "File-Interlock unexpected: file path is empty");
            }
            RestoreContext();
            return bRet;
        }
        #endregion
    }
}
