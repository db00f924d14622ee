/*
 * Reads and writes an op file, an ini file whose sections and keys are named by the nested enums.
 * ReadFromSection copies each SETUPREQUESTS key found in another ini section into this file
 * through WriteValue. WriteFile resolves the target to a full path before handing it to the base
 * writer, logging instead of throwing on failure.
 */
using System;
using System.IO;
using Siemens.Automation.Setup.SIALib.Tools;
using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.ParameterFiles
{
	/// <summary>
	/// Handling of op files
	/// </summary>
	public class OpFile: IniFile
	{
		#region Sectionnames

		public class SectionName
		{
			public SectionName()
			{
			}

			public enum DESCRIPTION
			{
				Note,
				ProductTitle,
				SetupFile,
				SetupFileParameters,
			}

			public enum RESULTS
			{
				SetupSucceeded,
				RebootRequested,
				AuthorizationDone,
				LicenseDestination,
				LicenseRequested,
				LicenseSource,
				ParamAfterReboot,
			}

			public enum SETUPREQUESTS
			{
                /// <summary>
                /// Enum.GetValues yields these in declaration order and ReadFromSection looks each
                /// up by its exact name, so a new member here is copied automatically.
                /// </summary>
                Setuplanguage, LanguagesToInstall, StartLanguage, NameOfUser, NameOfCompany, ID, SetupMode, DestinationDrive, DestinationPath, CommonDrive, AuthorizationDrive, LicenseSource, AuthorizationDestination, LicenseDestination, AuthorizationRequested, LicenseRequested, InstType, JumpOverParam, RSInstallVersion, NoOSCheck, LicenseManagerHandling
			}

			public enum StartOnEnd
			{
				StartOnEnd,
				ParaStartOnEnd,
			}
		}

		#endregion // sectionnames

		#region read from OP-File
		/// <summary>
		/// Overload
		/// Also for backwards compatibility
		/// Reads all member variables of this class from another ini file / section
		/// </summary>
		/// <param name="ini">Reference to the ini file</param>
		/// <param name="sectionName">Name of the section</param>
		public void ReadFromSection(IIniFile ini, string sectionName)
		{
			// A missing section leaves the file unchanged; keys absent from the source are
			// skipped, so existing values are not overwritten with empty strings.
			if (ini.ContainsSection(sectionName))
			{
				IIniSection section = ini[sectionName];
				string sectionMember;
				foreach (OpFile.SectionName.SETUPREQUESTS val in Enum.GetValues(typeof(OpFile.SectionName.SETUPREQUESTS)))
				{
					sectionMember = val.ToString();
					if (section.ContainsKey(sectionMember))
					{
						// Example: a source line SetupMode=1 becomes
						// WriteValue(SETUPREQUESTS.SetupMode, "1").
						WriteValue(val, section.GetValue<string>(sectionMember, String.Empty));
					}
				}
			}
		}
		#endregion

		#region write into OP File

		public override bool WriteFile(string opFilePath)
		{
			bool retval = false;
			SetContext("WriteFile()");
            // An empty or null path logs a message and returns false without writing.
            if (!String.IsNullOrEmpty(opFilePath))
            {
                try
                {
                    // A relative path resolves against the current directory; an invalid path
                    // throws here and the method returns false.
                    opFilePath = System.IO.Path.GetFullPath(opFilePath);
                    retval = base.WriteFile(opFilePath);
                }
                catch (Exception ex)
                {
                    RaiseLogMessage(LogMessageSeverity.Info1, ex);
                }
            }
            else
            {
                RaiseLogMessage(LogMessageSeverity.Info1, "Cannot write down this OP-File because the file path is empty");
            }
			RestoreContext();
			return retval;
		}
		
		public void WriteValue(SectionName.SETUPREQUESTS member, string value)
		{
			// The cast to object selects the inherited overload; without it this call would bind
			// to itself and recurse endlessly.
			WriteValue((object)member, value);
		}

		public void WriteValue(SectionName.DESCRIPTION member, string value)
		{
			WriteValue((object)member, value);
		}


		#endregion

	}

}
