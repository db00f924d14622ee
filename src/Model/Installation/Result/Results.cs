/*
 * Reads the result files written by installed products and turns them into result objects.
 * InstallResultClassicProduct parses the RESULTS section of an OpFile: success flag, reboot code,
 * licensing values and numbered StartOnEnd program entries. InstallResultSetupPackage parses an
 * INI result file's Results and Messages sections, and any error or warning message lowers a
 * successful result to Warning. Both map their own numeric reboot codes onto RebootFlag through an
 * overridden SetRebootRequest. InstallResultEventArgs carries one finished result to event
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.ParameterFiles;

namespace Siemens.Automation.Setup.SIALib.Model.Installation.Result
{
	#region InstallResultClassicProduct

	/// <summary>
	/// Result of a classic product install, filled from the product's OpFile when it can be loaded
	/// and left as Error otherwise.
	/// </summary>
	[DebuggerDisplay("InstallResultClassicProduct = {SPFCode}({Title})")]
	public class InstallResultClassicProduct : InstallResultClass
	{
		/// <summary>
		/// A program to run when setup ends, with its command-line parameter, taken from the
		/// StartOnEndN and ParaStartOnEndN keys.
		/// </summary>
		public class StartOnEnd
		{
			private string m_Programm;
			private string m_Parameter;

			public string Parameter
			{
				get { return m_Parameter; }
				set { m_Parameter = value; }
			}

			public string Programm
			{
				get { return m_Programm; }
				set { m_Programm = value; }
			}

			public StartOnEnd()
			{ }

			public StartOnEnd(string programm, string parameter)
			{
				m_Programm = programm;
				m_Parameter = parameter;
			}

		} // class

		/// <summary>
		/// Filled by the constructor in the order the RESULTS section yields its keys; stays empty
		/// when the file has no matching keys.
		/// </summary>
		private List<InstallResultClassicProduct.StartOnEnd> m_StartOnEndList = new List<InstallResultClassicProduct.StartOnEnd>();
		private bool m_AuthorizationDone;
		private bool m_LicenseRequested;
		private string m_LicenseDestination;

		private string m_ParamAfterReboot;

		/// <summary>
		/// Maps the OpFile reboot code: 1 gives RebootAfterAll, 2 CallCurrentAfterReboot, 3
		/// CallNextAfterReboot; 0, negative and any other value leave NoReboot.
		/// </summary>
		public override void SetRebootRequest(int request)
		{
			this.RebootRequest = RebootFlag.NoReboot;

			switch (request)
			{
				case 1: this.RebootRequest = RebootFlag.RebootAfterAll;
					break;
				case 2: this.RebootRequest = RebootFlag.CallCurrentAfterReboot;
					break;
				case 3: this.RebootRequest = RebootFlag.CallNextAfterReboot;
					break;
			} // switch

		} // SetRebootRequest

		/// <summary>
		/// Appends this class's licensing and reboot values to the base description, with
		/// LicenseKey reported as the license source.
		/// </summary>
		public override string ToString()
		{
			string output = base.ToString();

			output += String.Format(" Authorization Done: {0}; ParamAfterReboot: {1}; License Requiried: {2}; License Dest: {3}; License Source: {4}", 
                                    this.m_AuthorizationDone, this.m_ParamAfterReboot, this.m_LicenseRequested, this.m_LicenseDestination, this.LicenseKey);
			
			return output;
		} // ToString

		/// <summary>
		/// ResultCode is set to Error first, so a null or empty path, a file that fails to load, or
		/// a missing RESULTS section all produce an Error result with default field values.
		/// </summary>
		public InstallResultClassicProduct(string opFilePath, string spfCode) : base(spfCode) 
		{
			this.ResultCode = ResultCodeType.Error;

			if (!String.IsNullOrEmpty(opFilePath))
			{
				OpFile opFile = new OpFile();
				
				// The section name is the simple name of the nested RESULTS type, so renaming that
				// type changes which section is looked up.
				string sectionName = typeof(OpFile.SectionName.RESULTS).Name;

				if (opFile.LoadFile(opFilePath) && opFile.ContainsSection(sectionName))
				{
					#region Laden der Werte. Achtung: Ist IMHO buggy, da ein 1 für Erfolg angenommen wird und alle anderen Werte als Fehler angesehen werden.

					this.ResultCode = ResultCodeType.Error;
					// Only the exact value 1 counts as success; a missing key reads as 0, and 0, 2
					// or any other value keep Error.
					if (1 == opFile.ReadSectionValue<int>(OpFile.SectionName.RESULTS.SetupSucceeded, 0))
						this.ResultCode = ResultCodeType.Success;

					SetRebootRequest(opFile.ReadSectionValue<int>(OpFile.SectionName.RESULTS.RebootRequested, 0));

					// Like the other flags here, true only when the stored value is exactly 1.
					m_AuthorizationDone = (1 == opFile.ReadSectionValue<int>(OpFile.SectionName.RESULTS.AuthorizationDone, 0));

					m_LicenseDestination = opFile.ReadSectionValue<string>(OpFile.SectionName.RESULTS.LicenseDestination, String.Empty);

					m_LicenseRequested = (1 == opFile.ReadSectionValue<int>(OpFile.SectionName.RESULTS.LicenseRequested, 0));

					// The LicenseSource value is stored in the inherited LicenseKey rather than in
					// a field of this class.
					this.p_LicenseKey = opFile.ReadSectionValue<string>(OpFile.SectionName.RESULTS.LicenseSource, String.Empty);

					m_ParamAfterReboot = opFile.ReadSectionValue<string>(OpFile.SectionName.RESULTS.ParamAfterReboot, String.Empty);

					#endregion

					#region Start on End 

					// Scans all keys for the StartOnEnd prefix instead of counting upward, so gaps
					// in the numbering do not stop the scan.
					IIniSection resultSection = opFile[sectionName];

					foreach (string key in resultSection.Keys)
					{
						// The prefix is matched ignoring case and must be followed by at least one
						// character; a bare "StartOnEnd" key is skipped.
						if (key.StartsWith("startonend", StringComparison.OrdinalIgnoreCase) && key.Length > 10)
						{
							int index = -1;
							// For key "StartOnEnd3" the ten-character prefix is removed, "3"
							// parses to 3, and the entry reads StartOnEnd3 and ParaStartOnEnd3; a
							// suffix that is not a number is ignored.
							if (Int32.TryParse(key.Substring(10), out index))
							{
								InstallResultClassicProduct.StartOnEnd soe = new InstallResultClassicProduct.StartOnEnd();
								soe.Programm = resultSection.GetValue<string>("StartOnEnd" + index, String.Empty);
								soe.Parameter = resultSection.GetValue<string>("ParaStartOnEnd" + index, String.Empty);

								m_StartOnEndList.Add(soe);
							} // if (parse succeeded)
						} // Suche Start On End (startonend0)
					} // foreach keys

					#endregion

				} // if (.. opFile.LoadFile() 
			}
		} // Constructor

		/// <summary>
		/// Returns the internal list itself, so changes made by callers change this result.
		/// </summary>
		public List<InstallResultClassicProduct.StartOnEnd> StartOnEndList
		{
			get { return m_StartOnEndList; }
		}

		public string ParamAfterReboot
		{
			get { return m_ParamAfterReboot; }
		}

		public string LicenseDestination
		{
			get { return m_LicenseDestination; }
		}

		public bool LicenseRequested
		{
			get { return m_LicenseRequested; }
		}

		public bool AuthorizationDone
		{
			get { return m_AuthorizationDone; }
		}
    } // class
    #endregion

	/// <summary>
	/// Event data that carries one install result; the result can be replaced after construction
	/// through the setter.
	/// </summary>
	public class InstallResultEventArgs : IInstallResultEventArgs
	{
		private IInstallResult _result;

		public IInstallResult Result
		{
			get
			{
				return _result;
			}
			set
			{
				_result = value;
			}
		}

		public InstallResultEventArgs(IInstallResult result)
		{
			_result = result;
		}
	}

	#region InstallResultSetupPackage

	/// <summary>
	/// Result of a setup package, built from the INI result file the package writes; the result
	/// starts as Success and is changed by what the file holds.
	/// </summary>
	[DebuggerDisplay("InstallResultSetupPackage = {SPFCode}({Title})")]
	public class InstallResultSetupPackage : InstallResultClass, IInstallResultSetupPackage
	{
		/// <summary>
		/// One entry of the Messages section, with its text, kind and severity.
		/// </summary>
		public class SetupPackageMessage
		{
			public enum Types
			{
				Error = 1,
				Warning = 2,
				Message = 3,
                LogInfo = 4
			}

			/// <summary>
			/// Read from the CriticalN keys; a missing key gives 0, which matches no named member.
			/// </summary>
			public enum Severities
			{
				NonCritical = 1,
				AfterInstall = 2,
				AfterBundle = 3,
			}

			private string m_Message;
			private Types m_Type;
			private Severities m_Severity;

			public Severities Severity
			{
				get { return m_Severity; }
				set { m_Severity = value; }
			}

			public Types Type
			{
				get { return m_Type; }
				set { m_Type = value; }
			}

			public string Message
			{
				get { return m_Message; }
				set { m_Message = value; }
			}

			public override string ToString()
			{
				return String.Format(
					"Setup Package Message: Type({0}); Severity({1}); Text({2})",
					m_Type.ToString(), m_Severity.ToString(), m_Message);
			} // ToString

			/// <summary>
			/// Defaults to an informational, non-critical message when only text is known.
			/// </summary>
			public SetupPackageMessage(string message)
			{
				m_Message = message;
				m_Type = Types.Message;
				m_Severity = Severities.NonCritical;
			} // Constructor

			public SetupPackageMessage(string message, Types type, Severities severity)
			{
				m_Message = message;
				m_Type = type;
				m_Severity = severity;
			} // Constructor

		} // class message


		/// <summary>
		/// Name of the property that carries the result file path; the private constants are the
		/// section and key names read in the constructor.
		/// </summary>
		public const string PROPERTY_RESULT_FILE = "ADS_SIARESULT_FILE";
		private const string SECTION_RESULT_FILE_RESULTS = "Results";
		private const string SECTION_RESULT_FILE_MESSAGES = "Messages";
		private const string KEY_RESULT_FILE_RESULT = "ADS_SIARESULT_RESULT";
		private const string KEY_RESULT_FILE_REBOOT = "ADS_SIARESULT_REBOOT";

		private int m_ReturnValue;
		private List<SetupPackageMessage> m_Messages = new List<SetupPackageMessage>();

		/// <summary>
		/// Setup package reboot codes: 1 gives RebootImmediately, 2 RebootAfterAll, anything else
		/// NoReboot.
		/// </summary>
		public override void SetRebootRequest(int request)
		{
			RebootRequest = RebootFlag.NoReboot;

			switch (request)
			{
				case 1: 
					RebootRequest = RebootFlag.RebootImmediately;
					break;
				case 2: 
					RebootRequest = RebootFlag.RebootAfterAll;
					break;
			} // switch

		} // SetRebootRequest(

		/// <summary>
		/// Counts error and warning messages at call time, so the totals follow the current
		/// Messages list.
		/// </summary>
		public override string ToString()
		{
			string output = base.ToString();

			int errors = 0;
			int warnings = 0;

			foreach (SetupPackageMessage message in m_Messages)
			{
				if (message.Type == SetupPackageMessage.Types.Error) errors++;
				if (message.Type == SetupPackageMessage.Types.Warning) warnings++;
			}
			output += String.Format(" Return Value: {0}; Errors: {1}; Warnings {2}; ", m_ReturnValue, errors, warnings);

			return output;
		} // ToString

		/// <summary>
		/// With a null or empty path no file is read, so the result keeps the Success given to the
		/// base constructor and only Details is set. A path that does not exist gives Error; a file
		/// that exists but fails to load keeps Success and is only logged.
		/// </summary>
		public InstallResultSetupPackage(string resultFile, string spfCode, string title, ResultActionType action) : base(spfCode, ResultCodeType.Success, action)
		{
			IIniFile opFile = null;

			// Paired with RestoreContext at the end; every branch below falls through to it.
			SetContext("ReadResult()");

			Title = title;

			if (!String.IsNullOrEmpty(resultFile))
			{
				resultFile = Path.GetFullPath(resultFile);

				if (File.Exists(resultFile))
				{
					#region Dump the content

					LogFile log = LogFile.GetInstance();

					// The whole file is copied into the log line by line, but only when Debug2
					// logging is enabled.
					if (log.LoggedSeverities.Contains(LogMessageSeverity.Debug2))
					{
						RaiseLogMessage(LogMessageSeverity.Header, "START CONTENT result file: " + resultFile);

						using (StreamReader reader = new StreamReader(resultFile))
						{
							while (!reader.EndOfStream) RaiseLogMessage(LogMessageSeverity.Debug2, reader.ReadLine());
						}

						RaiseLogMessage(LogMessageSeverity.Footer, "END CONTENT result file");
					}

					#endregion

					opFile = new IniFile();
					if (!opFile.LoadFile(resultFile))
					{
						RaiseLogMessage(LogMessageSeverity.Info2, "Setup Package's result file couldn't be load: " + resultFile);
						// Clearing opFile sends control to the branch that sets Details, the same
						// as when the file is missing.
						opFile = null;
					}
				}
				else
				{
					RaiseLogMessage(LogMessageSeverity.Error, "Setup Package's result file not found: " + resultFile);
					ResultCode = ResultCodeType.Error;
				}
			}

			if (opFile != null)
			{
				SetRebootRequest(opFile.ReadSectionValue<int>(SECTION_RESULT_FILE_RESULTS, KEY_RESULT_FILE_REBOOT, 0));

				#region Lese Result

				// A missing result key defaults to 1, so a file without ADS_SIARESULT_RESULT
				// yields Error.
				m_ReturnValue = opFile.ReadSectionValue<int>(SECTION_RESULT_FILE_RESULTS, KEY_RESULT_FILE_RESULT, 1);

                // Zero is the only success value; for example, a return value of 3 gives Error.
                ResultCode = (m_ReturnValue == 0) ? ResultCodeType.Success : ResultCodeType.Error;
				#endregion

				#region Lese Meldungen (Messages)

				if (opFile.ContainsSection(SECTION_RESULT_FILE_MESSAGES))
				{
					IIniSection resultSection = opFile[SECTION_RESULT_FILE_MESSAGES];

					foreach (string key in resultSection.Keys)
					{
						// For key "MESSAGE2" the seven-character prefix is removed, index 2 is
						// parsed, and the text is paired with Type2 and Critical2; keys without a
						// numeric suffix are skipped.
						if (key.StartsWith("MESSAGE", StringComparison.OrdinalIgnoreCase) && key.Length > 7)
						{
							int index = -1;
							if (Int32.TryParse(key.Substring(7), out index))
							{
								SetupPackageMessage msg = new SetupPackageMessage(resultSection.GetValue<string>(key, String.Empty));
								// The integer is cast without checks, so values outside Types,
								// including 0 for a missing key, are stored as they are.
								msg.Type = (SetupPackageMessage.Types)resultSection.GetValue<int>("Type" + index, 0);
								msg.Severity = (SetupPackageMessage.Severities)resultSection.GetValue<int>("Critical" + index, 0);
								m_Messages.Add(msg);

								// Errors and warnings lower Success to Warning but never raise an
								// Error result; every such message is also logged as a warning.
								if (msg.Type == SetupPackageMessage.Types.Error || msg.Type == SetupPackageMessage.Types.Warning)
								{
									if (ResultCode == ResultCodeType.Success)
									{
										ResultCode = ResultCodeType.Warning;
									}

									RaiseLogMessage(LogMessageSeverity.Warning, spfCode + " - " + msg.ToString());
								}
							}
						}
					} // foreach keys
				} // result file contains messages

				#endregion
			}
			else
			{
				Details = "Result file of the Plus Package not found: " + resultFile;
			}

			RestoreContext();
		} // Constructor

		/// <summary>
		/// The value read from ADS_SIARESULT_RESULT; it stays 0 when no file was loaded.
		/// </summary>
		public int ReturnValue
		{
			get { return m_ReturnValue; }
		}

		public List<SetupPackageMessage> Messages
		{
			get { return m_Messages; }
		}

    } // class
    #endregion
} // namespace
