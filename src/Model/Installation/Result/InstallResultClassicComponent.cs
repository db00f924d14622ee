/*
 * Builds the result of a classic component setup from the values that setup leaves under a known
 * registry key in HKEY_LOCAL_MACHINE. Restart, SetupSucceeded, LogFile and MsiReturn are mapped to
 * reboot flags, a result code, a relevant log and warning or info text. If the key is missing or
 * SetupSucceeded cannot be parsed, the result stays Error.
 */
namespace Siemens.Automation.Setup.SIALib.Model.Installation.Result
{
    using System;
    using System.Diagnostics;

    using Siemens.Automation.Setup.SIALib.Tools;
    using Siemens.Automation.Setup.SIALib.BaseClasses;
    using Microsoft.Win32;

    [DebuggerDisplay("InstallResultClassicComponent = {SPFCode}({Title})")]
    public class InstallResultClassicComponent : InstallResultClass
    {
        private string m_LogFile = null;
        private string m_MsiReturn = null;
        private string m_WarningString = null;
        private string m_InfoString = null;

        public string Info
        {
            get
            {
                return m_InfoString;
            }
        }

        public string Warning
        {
            get
            {
                return m_WarningString;
            }
        }

        public string MsiReturn
        {
            get
            {
                return m_MsiReturn;
            }
            set
            {
                m_MsiReturn = value;
            }
        }

        public string LogFile
        {
            get
            {
                return m_LogFile;
            }
            set
            {
                m_LogFile = value;
            }
        }

        /// <summary>
        /// Only 1 maps to RebootAfterAll. Every other value gives NoReboot.
        /// </summary>
        public override void SetRebootRequest(int request)
        {
            RebootRequest = RebootFlag.NoReboot;
            switch (request)
            {
                case 1: RebootRequest = RebootFlag.RebootAfterAll; break;
            }
        }

        public override string ToString()
        {
            return base.ToString() + string.Format(" Msi Return: {0}; Log File: '{1}'", m_MsiReturn, m_LogFile);
        }

        public InstallResultClassicComponent(string spfCode)
            : base(spfCode)
        {
            string componentRegKeyName = RegistryEx.GetKnownSiemensKey(RegistryEx.KnownSiemensKeys.SharedToolsCompSetups);
            // Opened read-only. Null when the key does not exist.
            RegistryKey compKey = Registry.LocalMachine.OpenSubKey(componentRegKeyName, false);

            // Overrides the Success set by the base constructor, so only a recognised
            // SetupSucceeded value can make the result succeed.
            ResultCode = ResultCodeType.Error;
            if (compKey != null)
            {
                string strRet = null;
                int val = 0;

                // A missing value formats as an empty string, which fails TryParse, so the reboot
                // flags stay unchanged.
                strRet = string.Format("{0}", compKey.GetValue("Restart"));
                if (int.TryParse(strRet, out val))
                {
                    SetRebootRequest(val);
                }

                strRet = string.Format("{0}", compKey.GetValue("SetupSucceeded"));
                if (int.TryParse(strRet, out val))
                {
                    // 1 and 2 mean success, with 2 noted as an overinstallation. -9 and -10 give
                    // Warning. Any other number gives Error.
                    switch (val)
                    {
                        case 1: ResultCode = ResultCodeType.Success; break;
                        // overinstall
                        case 2:
                            {
                                ResultCode = ResultCodeType.Success;
                                m_InfoString = "Return Value = 2 - Overinstallation";
                                // Details starts as null here, and concatenating with null yields
                                // just the appended text.
                                Details += " SetupSucceeded Value = 2 (overinstallation)";
                            }
                            break;
                        // MSIs
                        case -9:
                            {
                                ResultCode = ResultCodeType.Warning;
                                m_WarningString = "Return Value = -9";
                                Details += " SetupSucceeded Value = -9 (WARNING)";
                            }
                            break;
                        // Setups
                        case -10:
                            {
                                ResultCode = ResultCodeType.Warning;
                                m_WarningString = "Return Value = -10";
                                Details += " SetupSucceeded Value = -10 (WARNING)";
                            }
                            break;
                        default: ResultCode = ResultCodeType.Error; break;
                    }
                }

                // A missing LogFile value becomes an empty string, which is still added to
                // RelevantLogs.
                m_LogFile = string.Format("{0}", compKey.GetValue("LogFile"));
                RelevantLogs.Add(m_LogFile);

                // this is valid for MSIs only
                m_MsiReturn = string.Format("{0}", compKey.GetValue("MsiReturn"));
                // MSI return 3010 (reboot required) requests RebootAfterAll when no reboot was
                // requested yet.
                if (0 == string.Compare(m_MsiReturn, "3010", StringComparison.OrdinalIgnoreCase) && RebootRequest == RebootFlag.NoReboot)
                {
                    RebootRequest = RebootFlag.RebootAfterAll;
                }
                compKey.Close();
            }
            else
            {
                // Without the key, the result stays Error and Details names the key that could not
                // be read.
                Details = "Cannot read registry key after installation: " + componentRegKeyName;
            }
        }
    }
}
