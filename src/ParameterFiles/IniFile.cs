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
			bool WriteOk = false;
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

					WriteOk = true;
				}
				catch (Exception ex)
				{
					RaiseLogMessage(LogMessageSeverity.Info1, ex);

				}
			}


			RestoreContext();

			return WriteOk;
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
				base.m_path = System.IO.Path.GetFullPath(path);

				if (!File.Exists(base.m_path))
					throw new SiaException("INI-file '" + base.m_path + "' cannot be found");

				base.m_name = System.IO.Path.GetFileName(base.m_path);

				RaiseLogMessage(LogMessageSeverity.Debug, "Name: " + base.m_name + "; Path: " + base.m_path, "Ini file found");

				string[] fullContent = File.ReadAllLines(base.m_path);
				// Reset so that line numbers in messages refer to this file.
				_currentLine = 0;
				// A reload replaces the sections read before.
				_sections.Clear();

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

	/// <summary>
	/// Provides methods to read information from Ini-File
	/// </summary>
	public interface IIniFile : ISendLogMessages
	{
		/// <summary>
		/// The name of the Ini-File without path
		/// </summary>
		string Name { get; }

		/// <summary>
		/// The complete path to the Ini-File 
		/// </summary>
		string Path { get; }

		/// <summary>
		/// Opens an Ini-File and stores the content of the file for future use
		/// </summary>
		/// <param name="path">Complete path to Ini-File</param>
		/// <returns>Returns true if the Ini-File could be loaded successfully</returns>
		bool LoadFile(string path);

		/// <summary>
		/// Checks if the Ini-File content contains a section
		/// </summary>
		/// <param name="section">The search string</param>
		/// <returns>Returns true if section is in Ini-File content</returns>
		bool ContainsSection(string section);

		/// <summary>
		/// Provides access to a section with string keys
		/// </summary>
		/// <param name="key">Key String of Dictionary</param>
		/// <returns>Returns the content of a section </returns>
		IIniSection this[string key] { get;}

		/// <summary>
		/// Gets the value that is stored under the key and sections in parameter
		/// </summary>
		/// <param name="section">The Ini-File section of the value to search</param>
		/// <param name="key">The Ini-File key to search in the right section</param>
		/// <returns>Returns the value stored under the key and section or an empty string if not found</returns>
		string ReadValue(string section, string key);

		/// <summary>
		/// Returns the string value of enum or default value if value not found
		/// </summary>
		/// <param name="enumValue">Get value from IniFileSection[enumValue.GetType().Name][enumValue.ToString()]</param>
		/// <param name="defaultValue">Default value if nothing found</param>
		/// <returns>Returns the value of Ini_File or default-value if not found in IniFile</returns>
		T ReadSectionValue<T>(object enumValue, T defaultValue);

		/// <summary>
		/// Returns the string value of section and key or default value if value not found
		/// </summary>
		/// <param name="section">IniFile section</param>
		/// <param name="key">IniFile key</param>
		/// <param name="defaultValue">Default value if nothing found</param>
		/// <returns>Returns the value of Ini_File or default-value if not found in IniFile</returns>
		T ReadSectionValue<T>(string section, string key, T defaultValue);

		/// <summary>
		/// Gets the value that puts in charge, under the keys and sections in parameter
		/// </summary>
		/// <param name="section">The INI-File section of the value to search</param>
		/// <param name="key">The INI-File key to search in the right section</param>
		/// <returns>Returns the yes/no values as bool stored under the key and section or false if not found</returns>
		bool GetYesNoValue(string section, string key);

		/// <summary>
		/// Gets a enumerator of all stored sections
		/// </summary>
		Dictionary<string, IIniSection>.ValueCollection Sections { get;}

	}

	/// <summary>
	/// Provides methods to read information from Ini-File Section
	/// </summary>
	public interface IIniSection
	{
		/// <summary>
		/// The name of Ini-File section
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Returns the string value of section and key or default value if value not found
		/// </summary>
		/// <param name="key">IniFile key</param>
		/// <param name="defaultValue">Default value if nothing found</param>
		/// <returns>Returns the value of Ini_File or default-value if not found in IniFile</returns>
		T GetValue<T>(string key, T defaultValue);

		/// <summary>
		/// Gets the IniFile where this section belongs to
		/// </summary>
		IIniFile IniFile { get;}

		/// <summary>
		/// Determines whether the section contains a key
		/// </summary>
		bool ContainsKey(string key);

		/// <summary>
		/// Determines whether the section contains a key and is set to yes-values
		/// </summary>
		bool GetYesNoValue(string key);

		/// <summary>
		/// Gets the value associated with the specified key.
		/// </summary>
		bool TryGetValue(string key, out string value);

		/// <summary>
		/// Gets an enumerator of keys in section
		/// </summary>
		Dictionary<string, string>.KeyCollection Keys { get; }

		/// <summary>
		/// Gets an enumerator of values in section
		/// </summary>
		Dictionary<string, string>.ValueCollection Values { get; }

		/// <summary>
		/// Gets an list with all section lines
		/// to do modify ini-file et cetera
		/// </summary>
		List<string> Lines { get; }
	}
}
