/*
 * Holds one INI section. It parses key=value lines into a dictionary of trimmed keys and values
 * and keeps each accepted raw line in Lines. The name is upper-cased in the constructor so that
 * IniFileClass can look sections up without regard to case, while key lookup is exact. Typed reads
 * go through GetValue, which converts the stored string with General.ConvertString and logs any
 * conversion message at Debug level.
 */
namespace Siemens.Automation.Setup.SIALib.ParameterFiles
{
	using System;
	using System.Collections.Generic;
	using Siemens.Automation.Setup.SIALib.BaseClasses;
	using Siemens.Automation.Setup.SIALib.Tools;

	public abstract class IniSectionClass : MessageSender, IIniSection
	{
		#region Members

		protected IIniFile m_ini;

		protected Dictionary<string, string> _keyValuePairs = new Dictionary<string, string>();
		protected bool m_initialized = false;
		protected string m_name;
		private List<string> m_Lines;
		#endregion

		public List<string> Lines
		{
			get { return m_Lines; }
		}

		#region Interface IniSection

		public string Name
		{
			get { return m_name; }
		}

		public IIniFile IniFile
		{
			get { return m_ini; }
		}

		public virtual void AddIniFileLine(string fullLine)
		{
			AddIniFileLine(fullLine, false, false);
		}
		public virtual void AddIniFileLine(string fullLine, bool checkCommentedOut)
		{
			AddIniFileLine(fullLine, checkCommentedOut, false);
		}

		/// <summary>
		/// Splits at the first '=' only, so "Path=a=b" gives key "Path" and value "a=b", and a line
		/// with no '=' gives a key with an empty value. A line with an empty key is logged and
		/// skipped, and it is not added to Lines. Without overwriteKeys, a duplicate key keeps its
		/// first value and logs a warning, but its line is still added to Lines.
		/// </summary>
		public virtual void AddIniFileLine(string fullLine, bool checkCommentedOut, bool overwriteKeys)
		{
			if (checkCommentedOut && IniFileClass.IsCommentedOut(fullLine))
				return;

			string[] keyValuePair = fullLine.Split(new char[] { '=' }, 2);


			string key = keyValuePair[0];

			if (string.IsNullOrEmpty(key.Trim()))
			{
				RaiseLogMessage(LogMessageSeverity.Warning, fullLine, "Key part is empty");
			}
			else
			{

				m_Lines.Add(fullLine);

				key = key.Trim();

				if (overwriteKeys && _keyValuePairs.ContainsKey(key))
					_keyValuePairs.Remove(key);

				if (_keyValuePairs.ContainsKey(key))
				{
					RaiseLogMessage(LogMessageSeverity.Warning, "Section: " + m_name + "; Key: " + key, "Duplicative Key");
				}
				else
				{

					string value = string.Empty;
					if (keyValuePair.Length > 1)
						value = keyValuePair[1];
					if (!string.IsNullOrEmpty(value))
						value = value.Trim();

					_keyValuePairs.Add(key, value);
				}
			}
		}
		#endregion



		#region Constructors
		/// <summary>
		/// The name is stored before it is checked; a null ini or an empty name throws
		/// ArgumentNullException.
		/// </summary>
		public IniSectionClass(IIniFile ini, string name)
		{
			if (!string.IsNullOrEmpty(name))
				name = name.ToUpperInvariant();

			m_name = name;
			m_ini = ini;
			if (ini == null)
			{
				throw new ArgumentNullException("ini-file");
			}
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("section name");
			}

			m_Lines = new List<string>();
		}
		#endregion

		protected virtual bool Initialize()
		{
			m_initialized = true;
			return m_initialized;
		}

		public virtual bool GetYesNoValue(string key)
		{
			bool value = false;
			string val = GetValue<string>(key, null);
			if (!string.IsNullOrEmpty(val))
			{
				value = string.Compare(val, "Yes", StringComparison.OrdinalIgnoreCase) == 0;
			}
			return value;
		}

		/// <summary>
		/// Returns defaultValue when the key is missing; otherwise General.ConvertString decides
		/// the result, with defaultValue passed as its fallback.
		/// </summary>
		public virtual T GetValue<T>(string key, T defaultValue)
		{
			T value = defaultValue;
			SetContext("GetValue()");

			string val = null;
			if (TryGetValue(key, out val))
			{

				string message = null;
				value = General.ConvertString<T>(val, defaultValue, out message);

				if (!string.IsNullOrEmpty(message))
				{
					RaiseLogMessage(LogMessageSeverity.Debug, message, "Converting Problem");
				}

			}
			RestoreContext();
			return value;
		}

		public virtual bool ContainsKey(string key)
		{
			return _keyValuePairs.ContainsKey(key);
		}

		public virtual bool TryGetValue(string key, out string value)
		{
			return _keyValuePairs.TryGetValue(key, out value);
		}

		public virtual Dictionary<string, string>.KeyCollection Keys
		{
			get { return _keyValuePairs.Keys; }
		}

		public virtual Dictionary<string, string>.ValueCollection Values
		{
			get { return _keyValuePairs.Values; }
		}

	}
}
