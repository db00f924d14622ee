/*
 * Shows a readme file in a viewer process and manages that process and any temporary copy.
 * Initialize takes a semicolon-separated list whose first entry is the readme and whose other
 * entries are files that travel with it. When the readme does not pass the drive check in
 * IsPathTrusted, or a copy is forced, all files are copied into a fresh temp folder and SafePath
 * points at the copy. Show opens SafePath, Close ends the viewer, and Dispose ends the viewer and
 * deletes the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.Model.Tools
{
	public class ReadmeItem : MessageSender, IDisposable
	{
		private string m_Path;
    private Process m_Process;
    private string m_ViewerApplication;
    /// <summary>
    /// Temp folder holding copied files; null when the original is used.
    /// </summary>
    private string m_TempDirContainer;
    /// <summary>
    /// The file actually opened: the original path, or its copy in the temp folder.
    /// </summary>
    private string m_SafePath;
		private List<string> m_AdditionalFiles;

    public string ViewerApplication
    {
        get { return m_ViewerApplication; }
        set { m_ViewerApplication = value; }
    }

	  public string Path
	  {
		  get { return m_Path; }
	  }

	  public string SafePath
	  {
		  get { return m_SafePath; }
	  }

	  public bool FileExists()
	  {
		  bool exists = false;
		  if (!String.IsNullOrEmpty(m_SafePath)) exists = File.Exists(m_SafePath);
		  return exists;
	  }

		/// <summary>
		/// Compares ignoring case; when both paths are null the result is false.
		/// </summary>
		public bool IsCopy
		{
			get { return (String.Compare(m_SafePath, m_Path, true) != 0); }
		}

		/// <summary>
		/// True when no viewer was started or the started process has exited.
		/// </summary>
		public bool IsClosed
		{
			get
			{
				bool isClosed = true;
				if (m_Process != null)
				{
					isClosed = m_Process.HasExited;
				}
				return isClosed;
			}
		}

    /// <summary>
    /// Asks the viewer to close its main window, waits up to 500 ms, then kills it; any exception
    /// is swallowed, and the process reference is always cleared.
    /// </summary>
    public void Close()
    {
		if (m_Process != null)
		{
			try
			{
				if (!m_Process.HasExited) m_Process.CloseMainWindow();
				m_Process.WaitForExit(500);

				if (!m_Process.HasExited) m_Process.Kill();
			}
			catch { } // caution!
            finally
            {
                m_Process = null;
            }
		} // if (process started)
    } // Close

	/// <summary>
	/// Any viewer already open is closed first, so each item has at most one open viewer.
	/// </summary>
	public void Show()
	{
		SetContext("Show()");

		Close();

		if (this.FileExists())
		{
			try
			{
				ProcessStartInfo info = null;
				// Without a viewer the quoted file path itself is started; with one the quoted
				// path is passed as its argument.
				if (String.IsNullOrEmpty(m_ViewerApplication))
				{
					info = new ProcessStartInfo("\"" + m_SafePath + "\"");
				}
				else
				{
					info = new ProcessStartInfo(m_ViewerApplication, "\"" + m_SafePath + "\"");
				}

				info.WindowStyle = ProcessWindowStyle.Maximized;
				m_Process = Process.Start(info);
			}
			catch (Exception e)
			{
				// Start failures are only logged; m_Process keeps the null set by Close.
				this.RaiseLogMessage(LogMessageSeverity.Info1, e);
			}
		}

		this.RestoreContext();

	} // Show

	public bool Initialize(string path)
	{
		return Initialize(path, false);
	} // Initialize

	/// <summary>
	/// Dispose(false) first closes any viewer, deletes an earlier temp folder and clears the paths,
	/// so reinitializing starts clean. The return value is FileExists, so false means no usable
	/// file.
	/// </summary>
	public bool Initialize(string path, bool enforceCopy)
	{
		SetContext("Initialize()");
		RaiseLogMessage(LogMessageSeverity.Debug, "Start initializing ReadmeItem based on path: '" + path + "'");

		try
		{
			this.Dispose(false);
			if (!String.IsNullOrEmpty(path))
			{
				#region Get additional files

				List<string> coveringFiles = new List<string>();
				// For "readme.txt;style.css" the readme is "readme.txt" and "style.css" is copied
				// beside it; empty entries are dropped.
				string[] pathList = path.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					path = pathList[0];
					if (pathList.Length > 1)
					{
						for (int i = 1; i < pathList.Length; i++)
						{
							coveringFiles.Add(pathList[i]);
						}
					}
	
				#endregion

				path = System.IO.Path.GetFullPath(path);
				if (File.Exists(path))
				{
					// An extensionless path with no forced copy keeps the original without the
					// drive check.
					bool useOriginal = !enforceCopy;
					
					string extension = System.IO.Path.GetExtension(path);
					
					// Only evaluate trust if the path has an extension
					if (!String.IsNullOrEmpty(extension) && useOriginal)
					{
						useOriginal = IsPathTrusted(path);
					}
					
					string safePath = path;
					if (!useOriginal)
					{
						#region Create temp folder

						// GetTempFileName creates a uniquely named file; deleting it and creating
						// a directory with that name gives a unique temp folder.
						string tempPath = System.IO.Path.GetTempFileName();
						File.Delete(tempPath);
						m_TempDirContainer = tempPath;

						Directory.CreateDirectory(m_TempDirContainer);
						safePath = System.IO.Path.Combine(m_TempDirContainer, System.IO.Path.GetFileName(path));

						RaiseLogMessage(LogMessageSeverity.Debug, "Path is not trusted. Readme file will be copied in TEMP: " + safePath);

						// Copy Files

						File.Copy(path, safePath, true);

						foreach (string file in coveringFiles)
						{
							if (!String.IsNullOrEmpty(file))
							{
								string fullPath = System.IO.Path.GetFullPath(file);

								if (File.Exists(fullPath))
								{
									string copiedFile = System.IO.Path.Combine(m_TempDirContainer, System.IO.Path.GetFileName(fullPath));
									// Copied without overwrite, so two files with the same name
									// throw; since m_Path and m_SafePath are set only after all
									// copies, the item then reports no file.
									File.Copy(fullPath, copiedFile);
									m_AdditionalFiles.Add(copiedFile);
								}
							}
						}
						#endregion
					}
					m_Path = path;
					m_SafePath = safePath;
				}
				else // if file exists
				{
					RaiseLogMessage(LogMessageSeverity.Debug, "Readme-Path doesn't exist: " + path);
				}
			}
			else
			{
				RaiseLogMessage(LogMessageSeverity.Debug, "Trying to initialize ReadmeItem with empty path");
			} // if initialized with path
		}
		catch (Exception e)
		{
			this.RaiseLogMessage(e);
		}

		this.RestoreContext();

		return this.FileExists();

	} // Initialize
	#region IsPathTrusted 

	// Very basic. Cannot handle file of type ".lnk" or e.g. symbolic links to network drives 

	private bool IsPathTrusted(string path)
	{
		// Returns true only for a drive-letter path on a CD-ROM, fixed or removable drive. For
		// "D:\docs\r.txt" the root "D:\" is trimmed to "D" and its drive type checked; UNC paths
		// starting with two backslashes, other roots and any exception give false.
		SetContext("IsPathTrusted()");

		bool isTrusted = false;
		try
		{
			FileInfo fileInfo = new FileInfo(path);
			string root = System.IO.Path.GetPathRoot(fileInfo.FullName);

			RaiseLogMessage(LogMessageSeverity.Debug2, "Root is: '" + root + "'");
			
			if (!String.IsNullOrEmpty(root))
			{
				if (!root.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
				{
					root = root.TrimEnd('\\').TrimEnd(':');
					if (root.Length == 1 && Char.IsLetter(root[0]))
					{
						DriveInfo driveInfo = new DriveInfo(root);

						RaiseLogMessage(LogMessageSeverity.Debug2, "Drive type is: " + driveInfo.DriveType.ToString());

						isTrusted = (driveInfo.DriveType == DriveType.CDRom || driveInfo.DriveType == DriveType.Fixed || driveInfo.DriveType == DriveType.Removable);
					}
					else
					{
						RaiseLogMessage(LogMessageSeverity.Debug2, "Cannot recognize drive type."); 
					}
				}
				else
				{
					RaiseLogMessage(LogMessageSeverity.Debug2, "Assuming network path (starts with '\\\\')"); 
				} // if
			} // if
		}
		catch (Exception e)
		{
			this.RaiseLogMessage(e);
		}

		this.RestoreContext();

		return isTrusted;
	} // IsPathTrusted
	#endregion

    #region .ctor()
    /// <summary>
    /// Starts with no path and no viewer; Initialize must be called before Show.
    /// </summary>
    public ReadmeItem()
	{
		m_Path = null;
		m_SafePath = null;
		this.m_Process = null;
	}

	/// <summary>
	/// The finalizer also closes the viewer process and deletes the temp folder.
	/// </summary>
	~ReadmeItem()
	{
		this.Dispose(false);
	}

	/// <summary>
	/// Also used by Initialize to reset state, so it leaves the object reusable: fields cleared and
	/// m_AdditionalFiles replaced with an empty list.
	/// </summary>
	private void Dispose(bool disposing)
	{
    if (disposing) GC.SuppressFinalize(this);

		this.Close();

		if (!String.IsNullOrEmpty(m_TempDirContainer) && Directory.Exists(m_TempDirContainer))
		{
			try
			{
				// Deletes the folder and all copies; failures, such as a file still open, are
				// ignored.
				Directory.Delete(m_TempDirContainer, true);
			}
			catch { }
		}
		
		m_SafePath = null;
		m_Path = null;
		m_TempDirContainer = null;
		m_AdditionalFiles = new List<string>();
	}

	public void Dispose()
	{
		this.Dispose(true);
	}
    #endregion
} // Class
} // namespace
