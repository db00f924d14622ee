namespace Siemens.Automation.Setup.SIALib.ParameterFiles
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using Siemens.Automation.Setup.SIALib.BaseClasses;

	public class IniFile : IniFileClass
	{
		#region Saving
		/// <summary>
		/// Replaces any existing file. Returns true only after all lines are written, and only then
		/// does Path point at the new file.
		/// </summary>
		public override bool WriteFile(string filePath)
		{
			bool LoadOk = false;
			SetContext("WriteFile()");

			if (!string.IsNullOrEmpty(filePath))
			{

				try
				{
					if (File.Exists(filePath))
					{
						RaiseLogMessage(LogMessageSeverity.Debug, "Deleting existing INI-file: " + filePath);
						File.Delete(filePath);
					}

					RaiseLogMessage(LogMessageSeverity.Debug, "Writing the INI-file down: " + filePath);

					using (StreamWriter writer = new StreamWriter(filePath, false))
					{
						foreach (string line in this.GetContent())
						{
							writer.WriteLine(line);
						}
					}

					base.m_path = filePath;

					LoadOk = true;
				}
				catch (Exception ex)
				{
					RaiseLogMessage(LogMessageSeverity.Info1, ex);

				}
			}


			RestoreContext();

			return LoadOk;
		}
		#endregion

		#region Loading

		/// <summary>
		/// Sections are collected as read. A repeated section header is reported, and its lines are
		/// dropped up to the next header. Lines before any header are ignored with a warning. On an
		/// exception the method returns false and Name and Path are cleared, but sections already
		/// added stay.
		/// </summary>
		public override bool LoadFile(string path)
		{
			SetContext("LoadFile()");

			bool LoadOk = true;
			try
			{
				base.m_path = Path.GetFullPath(path);

				if (!File.Exists(base.m_path))
					throw new SiaException("INI-file '" + base.m_path + "' cannot be found");

				base.m_name = Path.GetFileName(base.m_path);

				RaiseLogMessage(LogMessageSeverity.Debug, "Name: " + base.m_name + "; Path: " + base.m_path, "Ini file found");

				string[] fullContent = File.ReadAllLines(base.m_path);
				// Reset so that line numbers in messages refer to this file.
				_currentLine = 0;

				IniSectionClass currentSection = null;

				IEnumerator reader = fullContent.GetEnumerator();
				string line = ReadLine(reader, null);

				while (line != null)
				{
					if (IsSectionLine(line))
					{
						// ReadLine has already trimmed the line, so the brackets are its first and
						// last characters.
						currentSection = new IniSection(this, line.Substring(1, line.Length - 2));
						if (_sections.ContainsKey(currentSection.Name))
						{
							RaiseLogMessage(LogMessageSeverity.Info1, "Section is already present in the INI-File: " + currentSection.Name, "Consistence error");
							currentSection = null;
						}
						else
							_sections.Add(currentSection.Name, currentSection);

					}
					else
					{
						if (currentSection != null)
							currentSection.AddIniFileLine(line);
						else
							RaiseLogMessage(LogMessageSeverity.Warning, "Line outside section: "
								+ _currentLine + " - " + line
								, "Line ignored");
					}

					line = ReadLine(reader, null);
				}

			}
			catch (Exception e)
			{
				RaiseLogMessage(LogMessageSeverity.Error, e.ToString(), "Ini-File reading error");
				LoadOk = false;

				m_path = null;
				m_name = null;

			}

			RestoreContext();

			return LoadOk;
		}

		private int _currentLine = 0;


		/// <summary>
		/// Returns the next non-blank, non-comment line trimmed, or null at the end. With a prefix,
		/// that line is appended to the prefix. It must exist and must not be a section header,
		/// otherwise SiaException is thrown.
		/// </summary>
		private string ReadLine(IEnumerator enumerator, string prefix)
		{
			string outValue = null;

			if (GetNextString(enumerator, out outValue))
			{
				outValue = outValue.Trim();

				if (string.IsNullOrEmpty(outValue) || IsCommentedOut(outValue, false))
				{
					outValue = ReadLine(enumerator, prefix);
				}
			}

			if (!string.IsNullOrEmpty(prefix))
			{
				if (string.IsNullOrEmpty(outValue))
					throw new SiaException(
						string.Format(
							"Multiline without continuation! Line number {0}; Text: {1}"

							, _currentLine
							, prefix
							));

				if (IsSectionLine(outValue))
					throw new SiaException(
						string.Format(
							"Multiline without continuation - new section begins! Line number {0}; Text: {1}"

							, _currentLine
							, prefix
							));

				outValue = prefix + outValue;
			}

			return outValue;
		}

		/// <summary>
		/// Counts every physical line, including skipped blank and comment lines, so _currentLine
		/// matches the line number in the file.
		/// </summary>
		private bool GetNextString(IEnumerator enumerator, out string outString)
		{
			outString = null;

			if (enumerator.MoveNext())
			{
				_currentLine++;
				outString = (string)enumerator.Current;
			}

			return (outString != null);

		}

		#endregion



	}
}
