/*
 * Holds the result of an install step as a tree. Each node has its own result code, reboot flags,
 * log paths and message ids, plus child results. The ResultCode and RebootRequest getters fold in
 * the children's values, while the "Current" variants return only the node's own value.
 * GetRelevantLogs, GetSpfCodes and GetMessageResourceIds walk the tree depth first and drop
 * duplicates. A ResultFilter decides whether a node's own entries are included, based only on that
 * node's own code.
 */
namespace Siemens.Automation.Setup.SIALib.Model.Installation.Result
{
    using System.Collections.Generic;
    using System.Diagnostics;

    using Siemens.Automation.Setup.SIALib.BaseClasses;
    using Siemens.Automation.Setup.SIALib.Tools;

    [DebuggerDisplay("InstallResult = {SPFCode}({Title})")]
    public class InstallResultClass : MessageSender, IInstallResult
    {
        #region Constructor
        /// <summary>
        /// A null or empty title falls back to the SPF code.
        /// </summary>
        public InstallResultClass(string spfCode, ResultCodeType result, ResultActionType action, string details, string title)
        {
            m_SpfCode = spfCode;
            Title = title;
            if (string.IsNullOrEmpty(Title))
            {
                Title = spfCode;
            }
            ResultCode = result;
            Details = details;
            ActionType = action;
        }

        public InstallResultClass(string spfCode, ResultCodeType result, ResultActionType action, string details)
            : this(spfCode, result, action, details, null)
        {
        }

        public InstallResultClass(string spfCode, ResultCodeType result, ResultActionType action)
            : this(spfCode, result, action, null, null)
        {
        }

        public InstallResultClass(string spfCode, ResultCodeType result)
            : this(spfCode, result, ResultActionType.Other, null, null)
        {
        }

        /// <summary>
        /// With only a code, the result starts as Success with ResultActionType.Other.
        /// </summary>
        public InstallResultClass(string spfCode)
            : this(spfCode, ResultCodeType.Success, ResultActionType.Other, null, null)
        {
        }
        #endregion

        #region Fields

        private string m_SpfCode = null;
        private string m_Title = null;
        private string m_Details = null;
        private string m_LicenseKey = null;
        private RebootFlag m_RebootRequest = RebootFlag.NoReboot;
        private List<IInstallResult> m_ChildResults = new List<IInstallResult>();
        private ResultCodeType m_ResultCode = ResultCodeType.Success;
        private ResultActionType m_ActionType = ResultActionType.Other;
        private List<string> m_RelevantLogs = new List<string>();
        private List<int> m_MessageResourceIds = new List<int>();

        #endregion

        #region Properties

        public ResultActionType ActionType
        {
            get
            {
                return m_ActionType;
            }
            set
            {
                m_ActionType = value;
            }
        }

        public string Title
        {
            get
            {
                return m_Title;
            }
            set
            {
                m_Title = value;
            }
        }

        public List<int> MessageResourceIds
        {
            get
            {
                return m_MessageResourceIds;
            }
        }

        public List<string> RelevantLogs
        {
            get
            {
                return m_RelevantLogs;
            }
        }

        public virtual string SPFCode
        {
            get
            {
                return m_SpfCode;
            }
        }

        public virtual string Details
        {
            get
            {
                return m_Details;
            }

            set
            {
                m_Details = value;
            }
        }

        /// <summary>
        /// Returns whichever of its own and its direct children's ResultCode has the larger
        /// underlying enum value. Each child's ResultCode reflects that child's own subtree.
        /// </summary>
        private ResultCodeType GetResultCodeRecursive()
        {
            ResultCodeType ret = m_ResultCode;
            foreach (IInstallResult res in ChildResults)
            {
                ResultCodeType chCode = res.ResultCode;
                if (chCode > ret)
                {
                    ret = chCode;
                }
            }
            return ret;
        }

        public virtual ResultCodeType ResultCodeCurrent
        {
            get
            {
                return m_ResultCode;
            }
        }

        public virtual ResultCodeType ResultCode
        {
            get
            {
                return GetResultCodeRecursive();
            }

            set
            {
                m_ResultCode = value;
            }
        }

        /// <summary>
        /// ORs in the children's reboot flags, so a request anywhere below shows on this node.
        /// </summary>
        private RebootFlag GetRebootRequestRecursive()
        {
            RebootFlag ret = m_RebootRequest;
            foreach (IInstallResult res in ChildResults)
            {
                RebootFlag chCode = res.RebootRequest;
                ret |= chCode;
            }
            return ret;
        }

        public virtual RebootFlag RebootRequestCurrent
        {
            get
            {
                return m_RebootRequest;
            }
        }

        public virtual RebootFlag RebootRequest
        {
            get
            {
                return GetRebootRequestRecursive();
            }

            set
            {
                m_RebootRequest = value;
            }
        }

        /// <summary>
        /// Only Error, Cancel and Abort count as failure. Every other code, Warning included,
        /// counts as success.
        /// </summary>
        public static bool IsResultSuccessfull(ResultCodeType resultCode)
        {
            if (ResultCodeType.Error == resultCode || ResultCodeType.Cancel == resultCode || ResultCodeType.Abort == resultCode)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Based on the folded ResultCode, so one failing child makes the parent report failure.
        /// </summary>
        public virtual bool SetupSucceeded
        {
            get
            {
                return IsResultSuccessfull(ResultCode);
            }
        }

        /// <summary>
        /// Uses ChildResults.Count, which counts only direct children, and the runtime type name
        /// rather than the title.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Result of '{3}', Setup Succeeded: {0}; Reboot Required: {1}; Child Results Count: {2}; Details: {4}",
                this.SetupSucceeded, this.RebootRequest.ToString(), this.m_ChildResults.Count, this.GetType().Name, this.m_Details);
        }

        public virtual List<IInstallResult> ChildResults
        {
            get
            {
                return m_ChildResults;
            }
        }

        #endregion

        #region Custom Attributes

        /// <summary>
        /// Lets subclasses set the license key, which is read-only from outside.
        /// </summary>
        protected string p_LicenseKey
        {
            get
            {
                return m_LicenseKey;
            }
            set
            {
                m_LicenseKey = value;
            }
        }

        public virtual string LicenseKey
        {
            get
            {
                return m_LicenseKey;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Depth-first search that returns this node or the first matching descendant, otherwise
        /// null. The comparison is case-sensitive.
        /// </summary>
        public virtual IInstallResult FindItem(string spfCode)
        {
            IInstallResult ret = null;
            if (0 == string.Compare(spfCode, SPFCode))
            {
                ret = this; // me
            }
            else
            {
                // children
                foreach (IInstallResult childRes in m_ChildResults)
                {
                    ret = childRes.FindItem(spfCode);
                    if (ret != null)
                    {
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Casts the number straight to RebootFlag. InstallResultClassicComponent overrides this
        /// with its own mapping.
        /// </summary>
        public virtual void SetRebootRequest(int request)
        {
            RebootRequest = (RebootFlag)request;
        }

        /// <summary>
        /// Returns true when this node's own entries should be left out. All never excludes. Failed
        /// includes a node whose own code fails, Succeeded includes one whose own code succeeds,
        /// and a filter matching neither excludes the node. Children are judged separately.
        /// </summary>
        private bool AreMineItemsFiltered(ResultFilter filter)
        {
            bool ret = true;

            AttributesManager<ResultFilter> man = new AttributesManager<ResultFilter>(filter);
            if (filter == ResultFilter.All)
            {
                ret = false;
            }
            else
            {
                if (man.IsSet(ResultFilter.Failed) && !IsResultSuccessfull(ResultCodeCurrent))
                {
                    ret = false;
                }

                if (man.IsSet(ResultFilter.Succeeded) && IsResultSuccessfull(ResultCodeCurrent))
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Children are visited even when this node is filtered out, so their logs still appear.
        /// Each path is added only once.
        /// </summary>
        public virtual List<string> GetRelevantLogs(ResultFilter filter)
        {
            List<string> logs = new List<string>();
            if (!AreMineItemsFiltered(filter))
            {
                logs.AddRange(m_RelevantLogs);
            }

            foreach (IInstallResult childRes in m_ChildResults)
            {
                List<string> childLogs = childRes.GetRelevantLogs(filter);
                foreach (string str in childLogs)
                {
                    if (!logs.Contains(str)) logs.Add(str);
                }
            }
            return logs;
        }

        /// <summary>
        /// Not filtered: every id in the tree is returned once, with this node's ids first.
        /// </summary>
        public virtual List<int> GetMessageResourceIds()
        {
            List<int> ret = new List<int>(m_MessageResourceIds);
            
            foreach (IInstallResult childRes in m_ChildResults)
            {
                List<int> childIds = childRes.GetMessageResourceIds();
                foreach (int id in childIds)
                {
                    if (!ret.Contains(id)) ret.Add(id);
                }
            }
            return ret;
        }

        /// <summary>
        /// Same walk as GetRelevantLogs, but collecting SPF codes.
        /// </summary>
        public virtual List<string> GetSpfCodes(ResultFilter filter)
        {
            List<string> ret = new List<string>();
            if (!AreMineItemsFiltered(filter))
            {
                ret.Add(m_SpfCode);
            }

            foreach (IInstallResult childRes in m_ChildResults)
            {
                List<string> childSpfCodes = childRes.GetSpfCodes(filter);
                foreach (string str in childSpfCodes)
                {
                    if (!ret.Contains(str)) ret.Add(str);
                }
            }
            return ret;
        }

        #endregion
    }
}
