/*
 * Packs every file in the log file's folder, plus caller-listed extra files, into a cabinet
 * archive in a Reports subfolder beside it. Create builds on the calling thread and then raises
 * LogReportCompleted; CreateAsync runs the same CreateInternal on a BackgroundWorker and raises
 * the event from its completion handler. Before each build an existing report is renamed with its
 * timestamp, and the oldest renamed reports beyond MaxReportsCount are deleted. Errors during
 * rotation and archive building are caught and logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.Tools;
using System.IO;
using System.ComponentModel;

namespace Siemens.Automation.Setup.SIALib.ParameterFiles
{
	/// <summary>
	/// This delegate is invoked when a log report has been completed
	/// </summary>
	/// <param name="e">LogReportCompletedEventArgs</param>
	public delegate void LogReportCompletedHandler(LogReportCompletedEventArgs e);

	public class LogReport : MessageSender
	{
		/// <summary>
		/// The current report is Reports\Setup_report.cab; rotated copies are named
		/// Setup_report_OLD_&lt;timestamp&gt;.cab, and at most MaxReportsCount of those are kept.
		/// </summary>
		public const string ReportDirName = "Reports";
		public const string ReportFileName = "Setup_report";
		public const string ReportFileExt = "cab";
		public const int MaxReportsCount = 5;

	    /// <summary>
	    /// Replaced on every CreateAsync call, so IsBusy reflects only the most recently started
	    /// worker.
	    /// </summary>
	    private BackgroundWorker m_Worker;

		/// <summary>
		/// CreateInternal copies this list under a lock on the list itself and works on the copy,
		/// so code changing it while a worker runs must lock the same object.
		/// </summary>
		private List<String> m_AdditionalFiles = new List<String>();
		/// <summary>
		/// Assigned only when CreateCabinet returns without throwing, so it is null before the
		/// first build and keeps the earlier path if a later build throws.
		/// </summary>
		private string m_ReportFile;

		public event LogReportCompletedHandler LogReportCompleted;

		/// <summary>
		/// Handlers get whatever m_ReportFile holds at this moment, which may be null or from an
		/// earlier run when creation failed.
		/// </summary>
		private void OnLogReportCompleted()
		{
			if (LogReportCompleted != null)
			{
				LogReportCompletedEventArgs e = new LogReportCompletedEventArgs(m_ReportFile);
				LogReportCompleted(e);
			}
		}

		public string ReportFile
		{
			get { return m_ReportFile; }
		}

        /// <summary>
        /// Determines if a report creation is in progress
        /// </summary>
	    public bool IsBusy
	    {
	        get
	        {
                bool retval = false;
                if (m_Worker != null)
                {
                    retval = m_Worker.IsBusy;
                }
				return retval;
	        }
	    }

        /// <summary>
        /// The list of additional files
        /// </summary>
		public List<string> AdditionalFiles
		{
			get { return m_AdditionalFiles; }
		}

        /// <summary>
        /// Creates report file
        /// </summary>
		public void Create()
		{
		    CreateInternal();
			OnLogReportCompleted();
		}

        /// <summary>
        /// Creates report file asynchronously
        /// </summary>
		public void CreateAsync()
		{
            m_Worker = new BackgroundWorker();
            m_Worker.DoWork += new DoWorkEventHandler(m_Worker_DoWork);
            m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_Worker_RunWorkerCompleted);
            m_Worker.WorkerReportsProgress = false;
            m_Worker.WorkerSupportsCancellation = false;
            m_Worker.RunWorkerAsync();
		}

        /// <summary>
        /// BackgroundWorker.RunWorkerCompleted 
        /// </summary>
		private void m_Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Raised once the worker finishes, whatever the outcome of CreateInternal.
			OnLogReportCompleted();
		}

		private void m_Worker_DoWork(object sender, DoWorkEventArgs e)
		{
		    CreateInternal();
		}

		public static string GetReportsDir()
		{
			// For a log file at X\setup.log this returns X\Reports.
			LogFile log = LogFile.GetInstance();
			string logFileDir = Path.GetDirectoryName(log.FullPath);
			return Path.Combine(logFileDir, ReportDirName);
		}

		private void CreateInternal()
		{
			SetContext("CreateInternal()");
			// Without cabinet support nothing is rotated or built; only a message is logged.
			if (CabCompression.CanUseCabCompression())
			{
			    List<string> additionalFilesList = new List<string>();
				lock (m_AdditionalFiles)
				{
                    additionalFilesList.AddRange(m_AdditionalFiles);
				}

				LogFile log = LogFile.GetInstance();

				string logFileDir = Path.GetDirectoryName(log.FullPath);
				// Listed before the Reports folder is touched; GetFiles is not recursive, so files
				// inside Reports are not packed.
				string[] logFiles = Directory.GetFiles(logFileDir);

				string reportsDir = GetReportsDir();
				string reportFile = Path.Combine(reportsDir, ReportFileName + "." + ReportFileExt);
				try
				{
					if (!Directory.Exists(reportsDir))
					{
						Directory.CreateDirectory(reportsDir);
					}
					if (File.Exists(reportFile))
					{
						FileInfo fi = new FileInfo(reportFile);
						// Example: a report last written at 09:05:00 becomes
						// Setup_report_OLD_<date>_09-05-00.cab; the year-first format makes name
						// order match age order.
						string newFileName = ReportFileName + "_OLD_" + fi.LastWriteTime.ToString("yyyy-MM-dd_HH-mm-ss") + "." + ReportFileExt;
						newFileName = Path.Combine(reportsDir, newFileName);
						if (File.Exists(newFileName))
						{
							// File.Move fails if the target exists, so a rotated copy with the
							// same timestamp is removed first.
							File.Delete(newFileName);
						}
						File.Move(reportFile, newFileName);
					}
					string[] oldReports = Directory.GetFiles(reportsDir, ReportFileName + "_OLD_*." + ReportFileExt);
					// Example: with 7 rotated reports the sorted names put the oldest first; the
					// loop deletes two (count 7, 6, then 5) and breaks when 5 remain.
					if (oldReports.Length > MaxReportsCount)
					{
						// sorting
						SortedList<string, string> sortedList = new SortedList<string, string>();
						foreach (string fileName in oldReports)
						{
							sortedList.Add(Path.GetFileName(fileName), fileName);
						}
						// Deletion of the oldest files until MaxReportsCount is reached
						int filesCount = sortedList.Count;
						foreach (string fileName in sortedList.Values)
						{
							if (filesCount > MaxReportsCount)
								File.Delete(fileName);
							else
								break;
							filesCount--;
						}
					}
				}
				catch (Exception ex)
				{
					RaiseLogMessage(LogMessageSeverity.Info2, ex);
				}

				CabCompression cab = new CabCompression(reportFile);
                string result = null;
				cab.CompType = CabCompression.CompressionType.LZX;
				try
				{
					foreach (string fn in logFiles)
					{
						// Skips log-folder files whose path contains "Setup_report" and ends in
						// ".cab", so report archives there are not packed again.
						if (!(fn.Contains(Path.GetFileNameWithoutExtension(reportFile)) && fn.EndsWith(Path.GetExtension(reportFile), StringComparison.OrdinalIgnoreCase)))
						{
							cab.Files.Add(fn);
						}
					}
					foreach (string fn in additionalFilesList)
					{
						if (!string.IsNullOrEmpty(fn))
						{
							// Relative paths resolve against the current directory; missing files
							// are only logged, and paths already in the archive list are not added
							// twice.
							string fileName = Path.GetFullPath(fn);
							if (File.Exists(fileName))
							{
								if (!cab.FileIsAlreadyInList(fileName))
								{
									cab.Files.Add(fileName);
								}
							}
							else
							{
								RaiseLogMessage(LogMessageSeverity.Debug, "Additional log file doesn't exist: " + fn);
							}
						}
					}
				    result = cab.CreateCabinet();
                    m_ReportFile = result;
				}
				catch (Exception ex)
				{
					RaiseLogMessage(LogMessageSeverity.Debug, ex);
				}
				finally
				{
					// Runs in finally so the compressor is released even when adding files or
					// building throws.
					cab.Dispose();
				}
                if (string.IsNullOrEmpty(result))
				{
					RaiseLogMessage(LogMessageSeverity.Info2, "Log report creation failed.");
				}
			}
			else
			{
				RaiseLogMessage(LogMessageSeverity.Info2, "Possibility to create log report will be disabled, because the MakeCab.exe is not found.");
			}
			RestoreContext();
		}

	}
}
