/*
 * Deletes files and directories after the program ends by writing a batch script to the temp
 * folder and starting it hidden. The script first retries deleting the executing assembly's file
 * until it is gone, then removes each listed file and directory, and finally deletes the script
 * itself. Callers fill DeleteFiles and DeleteDirectories before calling StartCleanup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.Model.Tools
{
	public class CleanupManager
	{
		/// <summary>
		/// Paths may be relative; they are resolved when the script is written.
		/// </summary>
		private List<string> m_DeleteFiles = new List<string>();
		private List<string> m_DeleteDirectories = new List<string>();
	                                                                  
        public List<string> DeleteFiles
        {
            get { return m_DeleteFiles; }
        }

		public List<string> DeleteDirectories
		{
			get { return m_DeleteDirectories; }
		}

		public void StartCleanup()
		{
			// The fixed name means each call overwrites any earlier script of the same name in the
			// temp folder.
			string cleanupBatchName = "SiaCleanUp.bat";
			string self = Assembly.GetExecutingAssembly().Location;
			string selfDir = Path.GetDirectoryName(self);
			string selfFile = Path.GetFileName(self);
			string tempPath = Path.GetTempPath();
            string tempFullPath = Path.Combine(tempPath, cleanupBatchName);

			using (StreamWriter streamWriter = new StreamWriter(tempFullPath, false))
			{
				// The loop keeps retrying until the assembly file can be deleted, which happens
				// only once the running process releases it.
				streamWriter.WriteLine(":Repeat");
				// Only the file name is written; it resolves against the working directory set to
				// the assembly's folder below.
				streamWriter.WriteLine(String.Format("del /F /Q \"{0}\"", selfFile));
				streamWriter.WriteLine(String.Format("if exist \"{0}\" goto Repeat", selfFile));

				string fullPath;
				foreach (string deleteFile in m_DeleteFiles)
				{
					// Resolved against this process's current directory at write time, not against
					// the script's working directory.
					fullPath = Path.GetFullPath(deleteFile);
					streamWriter.WriteLine(String.Format("del /F /Q \"{0}\"", fullPath));
				}

				foreach (string deleteDirectory in m_DeleteDirectories)
				{
					fullPath = Path.GetFullPath(deleteDirectory);
					streamWriter.WriteLine(String.Format("rmdir /S /Q \"{0}\"", fullPath));
				}

				// Written last so the script removes itself after all other deletions.
				streamWriter.WriteLine(String.Format("del /F /Q \"{0}\"", tempFullPath));
			}

			ProcessStartInfo psi = new ProcessStartInfo(tempFullPath);
			psi.CreateNoWindow = true;
            psi.WindowStyle = ProcessWindowStyle.Hidden;
			psi.WorkingDirectory = selfDir;
			Process cleanupProc = Process.Start(psi);
			// The process is started before its priority is changed, so it runs briefly at normal
			// priority.
			cleanupProc.PriorityClass = ProcessPriorityClass.BelowNormal;
		} // StartCleanup 
	} // class
} // namespace
