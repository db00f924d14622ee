/*
 * Base class for INI-file objects. It keeps sections in a dictionary keyed by upper-case section
 * name and provides typed reads, writes and text output over them; loading and saving are left to
 * subclasses such as IniFile. Section lookup ignores case because IniSectionClass upper-cases its
 * name and the lookups here upper-case their argument, while keys within a section are matched
 * exactly as stored. A read goes from ReadValue to the section's TryGetValue and then to
 * General.ConvertString; conversion messages are logged at Debug level. The enum overloads use the
 * enum's type name as the section and the member name as the key.
 */
namespace Siemens.Automation.Setup.SIALib.ParameterFiles
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using Siemens.Automation.Setup.SIALib.BaseClasses;
	using Siemens.Automation.Setup.SIALib.Tools;

	public abstract class IniFileClass : MessageSender, IIniFile, ISendLogMessages
	{
		#region Abstract
		public abstract bool LoadFile(string path);
		public abstract bool WriteFile(string path);
		#endregion

		#region Properties
		public string Name
		{
			get { return m_name; }
		}

		public Dictionary<string, IIniSection>.KeyCollection SectionNames
		{
			get { return _sections.Keys; }
		}

		public Dictionary<string, IIniSection>.ValueCollection Sections
		{
			get { return _sections.Values; }
		}

		/// <summary>
		/// Upper-cases the key so it matches the stored names. The dictionary indexer throws for an
		/// unknown section, so call ContainsSection first when the section may be missing.
		/// </summary>
		public IIniSection this[string key]
		{
			get
			{
				if (!string.IsNullOrEmpty(key))
					key = key.ToUpperInvariant();
				return _sections[key];
			}
		}

		public string Path
		{
			get { return m_path; }
		}

		#endregion
		#region Members
		protected string m_path;
		protected string m_name;
		protected Dictionary<string, IIniSection> _sections = new Dictionary<string, IIniSection>();

		#endregion

		public virtual int ReadInteger(string section, string key, int defaultValue)
		{
			return ReadSectionValue<int>(section, key, defaultValue);
		}

		/// <summary>
		/// ReadValue returns null only when the section or key is missing, so an existing empty
		/// value "" is returned as is and does not become defaultValue.
		/// </summary>
		public virtual string ReadString(string section, string key, string defaultValue)
		{
			string val = ReadValue(section, key);
			if (val == null)
				val = defaultValue;
			return val;
		}

		public virtual string ReadValue(string section, string key)
		{

			SetContext("ReadValue()");

			// Only the section name is upper-cased; the key is passed through unchanged, so it
			// must match the stored key's case exactly.
			if (!string.IsNullOrEmpty(section))
				section = section.ToUpperInvariant();

			string retVal = null;


			if (_sections.ContainsKey(section))
			{
				_sections[section].TryGetValue(key, out retVal);
			}

			RestoreContext();

			return retVal;
		}


		/// <summary>
		/// Each section becomes a [NAME] header, then one key=value line per key with its trimmed
		/// value, then a blank line. Comments, blank lines and duplicate keys from the loaded file
		/// are not reproduced.
		/// </summary>
		public List<string> GetContent()
		{


			List<string> contentLines = new List<string>();

			foreach (IIniSection section in Sections)
			{
				contentLines.Add("[" + section.Name + "]");

				foreach (string key in section.Keys)
				{
					contentLines.Add(key + "=" + section.GetValue<string>(key, string.Empty));
				}

				contentLines.Add(string.Empty);
			}

			return contentLines;
		}

		/// <summary>
		/// For a member such as MyEnum.Timeout, the section is "MYENUM" and the key is "Timeout".
		/// </summary>
		public void WriteValue(object enumMember, string value)
		{
			Type enumType = enumMember.GetType();
			string sectionName = enumType.Name.ToUpperInvariant();
			string valueName = enumMember.ToString();

			WriteValue(sectionName, valueName, value);

		}

		/// <summary>
		/// Creates the section if it is missing. Passing overwriteKeys as true makes an existing
		/// key take the new value instead of logging a duplicate. The stored value is trimmed.
		/// </summary>
		public void WriteValue(string sectionName, string valueName, string value)
		{
			IniSection section = null;

			if (ContainsSection(sectionName))
				section = this[sectionName] as IniSection;
			else
			{
				section = new IniSection(this, sectionName);
				_sections.Add(section.Name, section);
			}

			// The line is also appended to the section's Lines, so after an overwrite Lines holds
			// both the old line and the new line for that key.
			section.AddIniFileLine(valueName + "=" + value, false, true);

		}

		public T ReadSectionValue<T>(object enumValue, T defaultValue)
		{
			SetContext("ReadSectionValue()");
			T value = defaultValue;

			Type enumType = enumValue.GetType();
			string section = enumType.Name.ToUpperInvariant();
			string key = enumValue.ToString();

			string val = ReadValue(section, key);

			string message = null;

			value = General.ConvertString<T>(val, defaultValue, out message);

			if (!string.IsNullOrEmpty(message))
			{
				RaiseLogMessage(LogMessageSeverity.Debug, message, "Converting Problem");
			}

			RestoreContext();
			return value;
		}

		public T ReadSectionValue<T>(string section, string key, T defaultValue)
		{

			SetContext("ReadSectionValue()");
			T value = defaultValue;

			string val = ReadValue(section, key);

			string message = null;

			value = General.ConvertString<T>(val, defaultValue, out message);

			if (!string.IsNullOrEmpty(message))
			{
				RaiseLogMessage(LogMessageSeverity.Debug, message, "Converting Problem");
			}



			RestoreContext();
			return value;
		}

		/// <summary>
		/// A key with an empty value comes back as the bare key, and any other key as key=value; a
		/// missing section gives an empty list.
		/// </summary>
		public List<string> ReadSection(string sectionName)
		{
			List<string> ret = new List<string>();

			if (ContainsSection(sectionName))
			{
				IIniSection section = this[sectionName];

				foreach (string key in section.Keys)
				{
					string value = section.GetValue<string>(key, null);
					if (string.IsNullOrEmpty(value))
					{
						ret.Add(key);
					}
					else
					{
						ret.Add(key + "=" + value);
					}
				}
			}

			return ret;
		}


		public List<string> ReadSection(object enumValue)
		{
			// The type name is used unchanged; ContainsSection and the indexer upper-case it.
			string sectionName = enumValue.GetType().Name;

			return ReadSection(sectionName);
		}

		/// <summary>
		/// Only "Yes", in any case, counts as true; values such as "1" or "true", or a missing key,
		/// give false.
		/// </summary>
		public virtual bool GetYesNoValue(string section, string key)
		{
			bool value = false;
			string val = ReadValue(section, key);
			if (!string.IsNullOrEmpty(val))
			{
				value = string.Compare(val, "Yes", StringComparison.OrdinalIgnoreCase) == 0;
			}
			return value;
		}

		public virtual bool ContainsSection(string section)
		{
			bool contains = false;
			if (!string.IsNullOrEmpty(section))
			{
				contains = _sections.ContainsKey(section.ToUpperInvariant());
			}
			return contains;
		}

		public IniFileClass()
		{
		}
		#region static
		public static bool IsSectionLine(string line)
		{
			return IsSectionLine(line, true);
		}
		/// <summary>
		/// When notTrimmed is true the line is trimmed first, so "  [Setup] " counts as a section
		/// line; when it is false, that same untrimmed line does not.
		/// </summary>
		public static bool IsSectionLine(string line, bool notTrimmed)
		{
			bool isSection = false;
			if (line != null)
			{
				if (notTrimmed)
					line = line.Trim();

				if (line.StartsWith("[", StringComparison.OrdinalIgnoreCase) && line.EndsWith("]", StringComparison.OrdinalIgnoreCase))
				{
					isSection = true;
				}
			}

			return isSection;
		}
		public static bool IsCommentedOut(string iniFileLine)
		{
			return IsCommentedOut(iniFileLine, true);
		}
		/// <summary>
		/// Only a line that begins with ";" or "//" is a comment; a ";" after a value on the same
		/// line is kept as part of the value.
		/// </summary>
		public static bool IsCommentedOut(string iniFileLine, bool notTrimmed)
		{
			string[] patterns = new string[] { ";", "//" };
			bool isComment = false;

			if (!string.IsNullOrEmpty(iniFileLine))
			{
				if (notTrimmed)
					iniFileLine = iniFileLine.Trim();

				foreach (string pat in patterns)
				{
					if (iniFileLine.StartsWith(pat, StringComparison.OrdinalIgnoreCase))
						return true;
				}
			}

			return isComment;

		}

		#endregion
	}

}
