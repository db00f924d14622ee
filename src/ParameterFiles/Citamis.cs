/*
 * Writes an append-only text log of install runs. Each run opens with a START line written by
 * Start and closes with a RESULT line plus the closing /START written by EndLog. CitamisEntry
 * collects tag/value pairs and renders them as name="value" text. Citamis maps each FormatTag to
 * its written name by the tag's position in s_Tags. GetInstance returns the most recently
 * constructed Citamis. The target file is resolved on each write in GetFullPath: the set MainPath,
 * else the directory of the LogFile instance, else a folder under common application data, with
 * StandardFileName as the default name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.ParameterFiles
{
	public class CitamisEntry
	{
		#region member
		/// <summary>
		/// Holds at most one value per tag, already converted to a string; a later AddAttribute for
		/// the same tag replaces the earlier value.
		/// </summary>
		Dictionary<Citamis.FormatTag, string> m_Attributes;
		#endregion

		#region constructor
		/// <summary>
		/// Every entry starts with Context set to "SIA" and a current Timestamp, so both appear in
		/// the output even if the caller adds nothing else.
		/// </summary>
		public CitamisEntry()
		{
			m_Attributes = new Dictionary<Citamis.FormatTag, string>();
			AddAttribute(Citamis.FormatTag.Context, "SIA");
			RefreshTimestamp();
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Formatting through "{0}" turns null into an empty string and an enum into its member
		/// name, so Repair is stored as "Repair".
		/// </summary>
		public void AddAttribute(Citamis.FormatTag tag, object value)
		{
			string stringValue = string.Format("{0}", value);
			if (m_Attributes.ContainsKey(tag))
				m_Attributes[tag] = stringValue;
			else
				m_Attributes.Add(tag, stringValue);
		}
		public void RefreshTimestamp()
		{
			// Uses local time on a 24-hour clock, with dots between the date parts.
			AddAttribute(Citamis.FormatTag.Timestamp, DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss"));
		}
		/// <summary>
		/// Returns an empty string, not null, for a tag that was never added.
		/// </summary>
		public string GetAttribute(Citamis.FormatTag tag)
		{
			string value = string.Empty;
			if (m_Attributes.ContainsKey(tag))
				value = m_Attributes[tag];
			return value;
		}
		public string GetAttributesString()
		{
			return GetAttributesString(false);
		}
		/// <summary>
		/// With true, every FormatTag is written in enum order and unset tags appear as empty ""
		/// values; with false, only the tags that were set are written, in dictionary order. Each
		/// pair ends with a space, so the result has a trailing space, for example context="SIA"
		/// time="…" .
		/// </summary>
		public string GetAttributesString(bool includeAllKnownAttributes)
		{
			StringBuilder b = new StringBuilder();
			Citamis.FormatTag tag;

			if (includeAllKnownAttributes)
			{
				foreach (object value in Enum.GetValues(typeof(Citamis.FormatTag)))
				{
					tag = (Citamis.FormatTag)value;
					AppendText(b, tag, GetAttribute(tag));
				}
			}
			else
			{

				foreach (Citamis.FormatTag key in m_Attributes.Keys)
				{
					AppendText(b, key, GetAttribute(key));
				}
			}
			return b.ToString();
		}
		private void AppendText(StringBuilder b, Citamis.FormatTag tag, object value)
		{
			b.AppendFormat("{0}=\"{1}\" ", Citamis.GetFormatTagString(tag), value);
		}
		#endregion
	}

	public class Citamis : MessageSender
	{
		public enum eInstallSzenario
		{
			Install,
			Repair,
			Change,
			Remove
		}

		#region SingletonConstructor
		/// <summary>
		/// Each constructor call overwrites this field, and GetInstance returns null until the
		/// first Citamis is created.
		/// </summary>
		private static Citamis s_CurrentInstance = null;

		public Citamis()
		{
			s_CurrentInstance = this;
		}

		public static Citamis GetInstance()
		{
			return s_CurrentInstance;
		}
		#endregion

		#region Properties
		
		public bool InstallAborted
		{
			get { return m_InstallAborted; }
			set { m_InstallAborted = value; }
		}
		public string BundleRelease
		{
			get { return m_BundleRelease; }
			set { m_BundleRelease = value; }
		}
		public string DisplayName
		{
			get { return m_DisplayName; }
			set { m_DisplayName = value; }
		}
		public string FileName
		{
			get { return m_FileName; }
			set { m_FileName = value; }
		}
		public eInstallSzenario InstallSzenario
		{
			get { return m_InstallSzenario; }
			set { m_InstallSzenario = value; }
		}
		public string MainPath
		{
			// MainPath is backed by m_LogPath, which GetFullPath fills in and keeps on the first
			// write if it is still empty.
			get { return m_LogPath; }
			set { m_LogPath = value; }
		}	
		#endregion

		#region FormatTags
		/// <summary>
		/// Indexed by the integer value of FormatTag, so the order must match the enum: Subject
		/// gives "action" and Abort gives "abort".
		/// </summary>
		private static string[] s_Tags =
			new string[]{
							"action",
							"product",
							"release",
							"version",
							"time",
							"context",
							"errors",
							"warnings",
							"abort"
						};

		public enum FormatTag
		{
			Subject,
			Product,
			Release,
			Version,
			Timestamp,
			Context,
			Errors,
			Warnings,
			Abort
		}

		/// <summary>
		/// A value outside the array, such as (FormatTag)42, gives "unknown" instead of throwing.
		/// </summary>
		public static string GetFormatTagString(FormatTag tag)
		{
			string value = "unknown";
			int index = (int)tag;
			if (index >= 0 && index < s_Tags.Length)
				value = s_Tags[index];
			return value;
		}
		#endregion

		#region Methods
		public void WriteEntryStart(CitamisEntry startEntry)
		{
			// The START element is left open on purpose; WriteEntryEnd later writes a self-closing
			// RESULT element and then the matching /START.
			string formatString = Environment.NewLine + "<START {0}>";
			WriteEntry(startEntry, formatString);
		}

		public void WriteEntryEnd(CitamisEntry endEntry)
		{
			string formatString = Environment.NewLine + "<RESULT {0}/>" + Environment.NewLine + "</START>";
			WriteEntry(endEntry, formatString);
		}

		/// <summary>
		/// Puts the entry's attribute string into the {0} slot and appends it as a line, creating
		/// the file if needed. Any exception is passed to RaiseLogMessage and not rethrown, so
		/// callers get no error from a failed write.
		/// </summary>
		private void WriteEntry(CitamisEntry entry, string formatString)
		{
			SetContext("WriteEntry()");

			try
			{
				string toWrite = string.Format(formatString, entry.GetAttributesString());
				using (StreamWriter writer = new StreamWriter(GetFullPath(), true))
				{
					writer.WriteLine(toWrite);
				}

			}
			catch (Exception ex)
			{
				RaiseLogMessage(ex);
			}
			// Runs after the try/catch so the context set above is restored whether or not the
			// write succeeded.
			RestoreContext();



		}
		public void EndLog()
		{
			LogFile log = LogFile.GetInstance();
			CitamisEntry entryEnd = new CitamisEntry();
			// The enum is passed as is; AddAttribute turns it into its member name, the same text
			// that Start produces with ToString.
			entryEnd.AddAttribute(FormatTag.Subject, m_InstallSzenario);
			entryEnd.AddAttribute(FormatTag.Product, m_DisplayName);
			entryEnd.AddAttribute(FormatTag.Release, m_BundleRelease);
			entryEnd.AddAttribute(FormatTag.Abort, m_InstallAborted ? "Yes" : "No");
			// Error and warning counts are added only when a LogFile instance exists; otherwise
			// those attributes are missing from the RESULT line.
			if (log != null)
			{
				entryEnd.AddAttribute(FormatTag.Errors, log.Errors);
				entryEnd.AddAttribute(FormatTag.Warnings, log.Warnings);
			}
			WriteEntryEnd(entryEnd);
		}
		public void Start()
		{
			CitamisEntry entryStart = new CitamisEntry();
			entryStart.AddAttribute(FormatTag.Subject, m_InstallSzenario.ToString());
			entryStart.AddAttribute(FormatTag.Product, m_DisplayName);
			entryStart.AddAttribute(FormatTag.Release, m_BundleRelease);
			WriteEntryStart(entryStart);
		}
		#endregion

		#region File
		/// <summary>
		/// Returns null if resolving the path or creating the folder throws; the exception is
		/// logged first.
		/// </summary>
		private string GetFullPath()
		{
			string fullPath = null;

			SetContext("GetFullPath()");

			try
			{
				// Once resolved, the path and file name are stored in the fields, so later writes
				// go to the same file even if the LogFile instance changes.
				if (string.IsNullOrEmpty(m_LogPath))
				{
					LogFile log = LogFile.GetInstance();
					if (log != null)
						m_LogPath = Path.GetDirectoryName(log.FullPath);

					if (string.IsNullOrEmpty(m_LogPath))
					{
						m_LogPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
						m_LogPath = Path.Combine(m_LogPath, @"Siemens\Automation\Logfiles\Setup");
					}
				}

				if (string.IsNullOrEmpty(m_FileName))
					m_FileName = StandardFileName;

				fullPath = Path.Combine(m_LogPath, m_FileName);

				// Creates the folder so that the StreamWriter in WriteEntry can create the file
				// inside it.
				if (!Directory.Exists(m_LogPath))
					Directory.CreateDirectory(m_LogPath);
			}
			catch (Exception ex)
			{
				RaiseLogMessage(ex);
			}

			RestoreContext();

			return fullPath;
		}

		public const string StandardFileName = "TalsaRen.log";
		#endregion

		#region members
		private bool m_InstallAborted;
		private string m_BundleRelease;
		private string m_DisplayName;
		private string m_FileName;
		private eInstallSzenario m_InstallSzenario;
		private string m_LogPath;
		#endregion
	}

}
