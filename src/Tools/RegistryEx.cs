/*
 * Reads registry keys and values from full path strings such as "HKEY_LOCAL_MACHINE\SOFTWARE\...".
 * GetRoot finds the hive from the path's prefix, GetRelativePath removes that prefix, and
 * DivideInPathAndValue treats the last segment as the value name. The static readers open keys
 * read-only through GetKey, close them, log exceptions through a short-lived MessageSender, and
 * return the default, false or null when something fails. An instance stores a root, key path and
 * value name, set through the Init methods or the properties, and passes them to the static
 * methods. RemoveAllValuesInKey is the only method that writes.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.Tools
{
	public class RegistryEx : MessageSender
	{
		#region FieldVariables

		string m_KeyPath;
		RegistryKey m_RootKey;
		string m_ValueName;

		#endregion FieldVariables

		#region StaticVariables

		/// <summary>
		/// GetKnownSiemensKey indexes this array by the enum's number, so the entries must stay in
		/// the same order as KnownSiemensKeys.
		/// </summary>
		static String[] KnownSiemensKeyArray = {	"Software\\Siemens\\Shared Components", 
													"Software\\Siemens\\Shared Tools",
													"Software\\Siemens\\Shared Tools\\CompSetup",
													"SOFTWARE\\Siemens\\AUTSW\\Global"};

		public enum KnownSiemensKeys
		{
			SharedComponents,
			SharedTools,
			SharedToolsCompSetups,
			AUTSWGlobal
		}

		#endregion StaticVariables

		#region StaticFunctions

		/// <summary>
		/// Returns the path relative to a hive, with no hive prefix.
		/// </summary>
		public static string GetKnownSiemensKey(KnownSiemensKeys knownKey)
		{
			return KnownSiemensKeyArray[(int)knownKey];
		}

		/// <summary>
		/// Leading backslashes are ignored, and the path is compared without regard to case against
		/// each hive's full name, such as "HKEY_CURRENT_USER". Short forms like "HKLM" do not
		/// match, and a null or empty path gives null.
		/// </summary>
		public static RegistryKey GetRoot(string registryPath)
		{
			RegistryKey RootFound = null;

			if (!String.IsNullOrEmpty(registryPath))
			{
				registryPath = registryPath.TrimStart('\\');

				RegistryKey[] keyArray =
				{	Registry.ClassesRoot, 
					Registry.CurrentUser,
					Registry.LocalMachine,
					Registry.Users};

				foreach (RegistryKey rootKey in keyArray)
				{
					string sSearchKey = rootKey.Name;

					if (registryPath.StartsWith(sSearchKey, StringComparison.OrdinalIgnoreCase))
					{
						RootFound = rootKey;

						break;
					}
				}
			}

			return RootFound;
		}

		public static bool IsRooted(string registryPath)
		{
			return (GetRoot(registryPath) != null);
		}

		/// <summary>
		/// For example, "\HKEY_LOCAL_MACHINE\SOFTWARE\X" becomes "SOFTWARE\X". A path with no known
		/// hive comes back unchanged, including any leading backslashes.
		/// </summary>
		public static string GetRelativePath(string registryPath)
		{
			string result = registryPath;
			RegistryKey rootKey = GetRoot(registryPath);

			if (rootKey != null)
			{
				result = result.TrimStart('\\');
				result = result.Substring(rootKey.Name.Length);
				result = result.TrimStart('\\');
			}
			return result;
		}

		public static bool ValueExists(string registryPath)
		{
			RegistryKey rootKey = GetRoot(registryPath);
			string keyValuePath = GetRelativePath(registryPath);

			// With no known hive the root is null, so the result is false.
			return ValueExists(rootKey, keyValuePath);
		}

		public static bool ValueExists(RegistryKey rootKey, string keyValuePath)
		{
			string keyPath;
			string valueName;

			DivideInPathAndValue(keyValuePath, out keyPath, out valueName);

			return ValueExists(rootKey, keyPath, valueName);
		}

		/// <summary>
		/// False when the root, key path or value name is null or empty. Value names are compared
		/// without regard to case, and the opened key is closed.
		/// </summary>
		public static bool ValueExists(RegistryKey rootKey, string keyPath, string valueName)
		{
			bool found = false;

			if (rootKey != null && !String.IsNullOrEmpty(keyPath) && !String.IsNullOrEmpty(valueName))
			{
				MessageSender ms = new MessageSender("RegistryEx");
				ms.SetContext("ValueExists()");

				try
				{
					RegistryKey key = GetKey(rootKey, keyPath);
					
					if (key != null)
					{
						string[] valueNames = key.GetValueNames();

						foreach (string sActValueName in valueNames)
						{
							if (String.Compare(sActValueName, valueName, StringComparison.OrdinalIgnoreCase) == 0)
							{
								found = true;
								break;
							}
						}
						key.Close();
					}
				}
				catch (Exception exc)
				{
					ms.RaiseLogMessage(exc);
				}

				ms = null;
			}

			return found;
		}

		/// <summary>
		/// When a value name matches (without regard to case), a multi-string value is joined with
		/// newlines and any other value is formatted as text, then converted to T by
		/// General.ConvertString. A missing key or value, a null or empty value, or an exception
		/// keeps defaultValue.
		/// </summary>
		public static T GetValue<T>(RegistryKey rootKey, string keyPath, string valueName, T defaultValue)
		{
			T result = defaultValue;
			MessageSender ms = new MessageSender("RegistryEx");
			ms.SetContext("GetValue()");

			try
			{
				if (rootKey != null && !String.IsNullOrEmpty(keyPath) && !String.IsNullOrEmpty(valueName))
				{
					RegistryKey key = GetKey(rootKey, keyPath);
					
					if (key != null)
					{
						string[] valueNames = key.GetValueNames();

						foreach (string sActValueName in valueNames)
						{
							if (String.Compare(sActValueName, valueName, StringComparison.OrdinalIgnoreCase) == 0)
							{
								object regValue = key.GetValue(sActValueName);
								string sValue = null;

								if (regValue != null)
								{
									Type regType = regValue.GetType ();

									if (regType == typeof(System.String [])) {
										string[] valueArray = (string[])regValue;
										sValue = String.Join(Environment.NewLine, valueArray);
									}
									else {
										sValue = String.Format("{0}", regValue);
									}
								}

								// An empty string never reaches the conversion, so an empty stored
								// value gives the default even when T is string.
								if (!String.IsNullOrEmpty(sValue))
								{
									result = General.ConvertString<T>(sValue, defaultValue);
								}
								break;
							}
						}
						key.Close();
					}
				}
			}
			catch (Exception exc)
			{
				ms.RaiseLogMessage(exc);
			}
			ms = null;

			return result;
		}

		public static T GetValue<T>(RegistryKey rootKey, string keyValuePath, T defaultValue)
		{
			string keyPath;
			string valueName;

			DivideInPathAndValue(keyValuePath, out keyPath, out valueName);

			return GetValue<T>(rootKey, keyPath, valueName, defaultValue);
		}

		public static T GetValue<T>(string registryPath, T defaultValue)
		{
			RegistryKey rootKey = GetRoot(registryPath);
			string keyValuePath = GetRelativePath(registryPath);

			return GetValue<T>(rootKey, keyValuePath, defaultValue);
		}

		public static RegistryKey GetKey(string registryPath)
		{
			RegistryKey key = null;
			RegistryKey rootKey = GetRoot(registryPath);
			string keyValuePath = GetRelativePath(registryPath);

			key = GetKey(rootKey, keyValuePath);

			return key;
		}

		/// <summary>
		/// Opens the subkey for reading only, so a key that the user may read but not write is
		/// found as well. Null when it is missing or cannot be opened; the exception is logged.
		/// </summary>
		public static RegistryKey GetKey(RegistryKey rootKey, string keyName)
		{
			RegistryKey rck = null;
			MessageSender ms = new MessageSender("RegistryEx");
			ms.SetContext("GetKey()");

			try
			{
				if (rootKey != null && !String.IsNullOrEmpty(keyName))
				{
					// false opens the key read-only; callers must close the returned key.
					rck = rootKey.OpenSubKey(keyName, false);
				}
			}
			catch (Exception exc2)
			{
				ms.RaiseLogMessage(exc2);
			}

			ms = null;

			return rck;
		}

		public static bool KeyExists(string registryPath)
		{
			// Disposing the key here closes it at once, because only whether it exists matters.
			using (RegistryKey key = GetKey(registryPath))
				return (key != null);
		}

		public static bool KeyExists(RegistryKey rootKey, string keyName)
		{
			using (RegistryKey key = GetKey(rootKey, keyName))
				return (key != null);
		}

		/// <summary>
		/// For example, "SOFTWARE\A\B" gives path "SOFTWARE\A\" and value "B". Empty segments are
		/// dropped, so doubled or trailing backslashes are ignored. A single segment gives an empty
		/// path, which the readers treat as not found. Null, empty or backslash-only input gives
		/// false with both outputs empty.
		/// </summary>
		static bool DivideInPathAndValue (string fullPath, out string path, out string value)
		{
			bool result = false;
			path = String.Empty;
			value = String.Empty;

			if (!String.IsNullOrEmpty(fullPath))
			{
				string[] values = fullPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

				if (values.Length > 0)
				{
					value = values[values.Length - 1];
					for (int i=0; i<values.Length-1; i++)
					{
						path += values[i] + "\\";
					}

					result = true;
				}
			}

			return result;
		}

		#endregion StaticFunctions

		#region Properties

		public string KeyPath
		{
			get 
			{
				return m_KeyPath; 
			}
			set 
			{
				m_KeyPath = value; 
			}
		}

		public RegistryKey RootKey
		{
			get 
			{
				return m_RootKey; 
			}
			set 
			{
				m_RootKey = value; 
			}
		}

		public string ValueName
		{
			get 
			{
				return m_ValueName; 
			}
			set 
			{
				m_ValueName = value; 
			}
		}

		#endregion Properties

		#region PublicFunctions (TemplateMethods)

		/// <summary>
		/// These instance readers use whatever root, key path and value name are stored at the time
		/// of the call.
		/// </summary>
		public T GetValue<T> (T defaultValue)
		{
			return GetValue<T>(m_RootKey, m_KeyPath, m_ValueName, defaultValue);
		}
	
		public int GetIntegerValue(int defaultValue)
		{
			return GetValue<int>(m_RootKey, m_KeyPath, m_ValueName, defaultValue);
		}

		public string GetStringValue()
		{
			return GetValue<string>(m_RootKey, m_KeyPath, m_ValueName, String.Empty);
		}

		public string GetStringValue(string defaultValue)
		{
			return GetValue<string>(m_RootKey, m_KeyPath, m_ValueName, defaultValue);
		}

		/// <summary>
		/// A rooted path replaces the stored root. An unrooted path is taken as relative to a root
		/// already stored. With neither, false is returned and the fields stay as they were.
		/// </summary>
		public bool InitWithRegPathKey(string value)
		{
			bool isOK = false;

			RegistryKey rootKey = GetRoot(value);
			if (rootKey != null)
			{
				m_RootKey = rootKey;
				m_KeyPath = GetRelativePath(value);
				isOK = true;
			}
			else
			{
				if (m_RootKey != null)
				{
					m_KeyPath = GetRelativePath(value);
					isOK = true;
				}
			}

			return isOK;
		}

		/// <summary>
		/// Works like InitWithRegPathKey, but the last segment becomes the value name. Key path and
		/// value name are reset even when the split fails.
		/// </summary>
		public bool InitWithRegPathKeyValueName(string value)
		{
			bool bOK = false;

			RegistryKey rootKey = GetRoot (value);
			if (rootKey != null)
			{
				m_RootKey = rootKey;
				string path = GetRelativePath(value);
				bOK = DivideInPathAndValue(path);
			}
			else
			{
				if (m_RootKey != null)
				{
					string path = GetRelativePath(value);
					bOK = DivideInPathAndValue(path);
				}
			}

			return bOK;
		}	

		public bool KeyExists()
		{
			return KeyExists(m_RootKey, m_KeyPath);
		}

		public bool ValueExists()
		{
			return ValueExists(m_RootKey, m_KeyPath, m_ValueName);
		}

		/// <summary>
		/// Opens the key writable and deletes each of its values; subkeys are not touched. A
		/// missing key still counts as success. A null root or a failed delete is logged and
		/// returns false. RestoreContext runs on both paths, so SetContext and RestoreContext stay
		/// paired.
		/// </summary>
		public bool RemoveAllValuesInKey()
		{
			bool bRes = false;

			SetContext ("RemoveAllValuesInKey()");

			try
			{
				using (RegistryKey rkMain = m_RootKey.OpenSubKey(KeyPath, true))
				{
					if (rkMain != null)
					{
						string [] ValueNames = rkMain.GetValueNames();
						foreach (string sValueName in ValueNames)
						{
							rkMain.DeleteValue (sValueName);
						}
					}
				}

				bRes = true;
			}
			catch (Exception exc2)
			{
				RaiseLogMessage (exc2);
			}

			RestoreContext ();
			
			return bRes;
		}

		/// <summary>
		/// Writes straight into the key path and value name fields through the out parameters.
		/// </summary>
		bool DivideInPathAndValue(string value)
		{
			return DivideInPathAndValue(value, out m_KeyPath, out m_ValueName);
		}

		#endregion PublicFunctions (TemplateMethods)

		#region Constructor

		/// <summary>
		/// Root, key path and value name stay null until the properties or an Init method set them.
		/// </summary>
		public RegistryEx()
		{

		}

		#endregion Constructor
	}
}
