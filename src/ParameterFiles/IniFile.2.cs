using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.Tools;

namespace Siemens.Automation.Setup.SIALib.ParameterFiles
{
    /// <summary>
    /// This delegate is invoked when a log report has been completed
    /// </summary>
    /// <param name="e">LogReportCompletedEventArgs</param>
    public delegate void LogReportCompletedHandler(LogReportCompletedEventArgs e);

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
