using System;
using System.Text;
using System.Diagnostics;
using System.IO;

namespace Siemens.Automation.Setup.SIALib.Costing
{
    /// <summary>
    /// Result of the costing algorithm, to be used when planning the installation.
    /// </summary>
    [DebuggerDisplay("CostingResult={ToString()}")]
    public class CostingResult
    {
        private bool m_Cancelled;
        private string m_Error;
        private CostingSize m_Size;
        private ICostingItem m_Sender;

        /// <summary>
        /// Creates an instance of the CostingResult
        /// </summary>
        /// <param name="sender">Costing Item that generates the results</param>
        /// <param name="size">Size of the costing</param>
        /// <param name="cancelled">If the costing was cancelled</param>
        /// <param name="error">Error description</param>
        internal CostingResult(ICostingItem sender, CostingSize size, bool cancelled, string error)
        {
            this.m_Size = size;
            this.m_Cancelled = cancelled;
            this.m_Error = error;
            this.m_Sender = sender;
        }

        public override string ToString()
        {
            // "Item" is the fallback label when there is no sender.
            string res = "Item";
            if(this.m_Sender!=null)
                res = this.m_Sender.Name;
            // An error takes precedence over cancellation when building the label.
            if(!string.IsNullOrEmpty(this.m_Error))
            {
                res += " - ERROR: " + this.m_Error + " - ";
            }
            else if(this.m_Cancelled)
            {
                res += " - Cancelled: ";
            }
            else
            {
                res += " - OK: ";
            }
            if(this.m_Size != null)
            {
                res += this.m_Size.ToString();
            }
            else
            {
                res += "No Size";
            }
            if(this.m_Sender!=null)
            {
                res += " (TargetDir: '" + this.m_Sender.InstallDir + "')";
            }
            return res;
        }

        /// <summary>
        /// Required sizes, in Bytes per root folder
        /// </summary>
        public CostingSize Size
        {
            get { return this.m_Size; }
        }

        /// <summary>
        /// Determines whether the costing process was cancelled.
        /// Whenever this property is true, the values in the Size parameter 
        /// should not be used to perform any work.
        /// </summary>
        public bool Cancelled
        {
            get { return this.m_Cancelled; }
        }

        /// <summary>
        /// Gets a description of any error occurred during the costing process
        /// </summary>
        public string Error
        {
            get
            {
                return this.m_Error;
            }
        }
    }
    /// <summary>
    /// Costing Size
    /// </summary>
    [DebuggerDisplay("CostingSize={ToString()}")]
    public class CostingSize
    {
        private RequiredSizeList m_Sizes = new RequiredSizeList();

        internal CostingSize()
        {
        }

        /// <summary>
        /// Returns the root without a trailing backslash, for example "C:\Windows" gives "C:"; an
        /// empty or null path gives an empty string.
        /// </summary>
        private string GetRootDrive(string path)
        {
            string res = string.Empty;
            if(!string.IsNullOrEmpty(path))
            {
                res = Path.GetPathRoot(path);
                res = res.TrimEnd('\\');
            }
            return res;
        }
        internal CostingSize(long system, long program, long temp, string programDir)
        {
            // System costs are charged to the drive holding the system directory.
            string sysDisk = GetRootDrive(Environment.SystemDirectory);

            //Use the TEMP directory Root to locate the TEMP requirements
            //this should be accurate, even in case of remote session w/fixed folders
            string tempDisk = GetRootDrive(Path.GetTempPath());

            string prgDisk = sysDisk;
            if(!string.IsNullOrEmpty(programDir))
            {
                prgDisk = GetRootDrive(programDir);
                // Relative paths, or roots without a drive letter such as UNC shares, fall back to
                // the system drive.
                if(string.IsNullOrEmpty(prgDisk) || !prgDisk.Contains(":"))
                {
                    prgDisk = sysDisk;
                }
            }
            // Entries for the same drive are merged by RequiredSizeList, so with everything on C:
            // there is a single C: entry.
            this.AddSize(sysDisk, system, 0);
            this.AddSize(tempDisk, 0, temp);
            this.AddSize(prgDisk, program, 0);
        }

        private void AddSize(string disk, long size, long tempSize)
        {
            m_Sizes.AddSize(disk, size, tempSize);
        }

        /// <summary>
        /// Merges another size into this one drive by drive; null is ignored.
        /// </summary>
        public void AddSize(CostingSize size)
        {
            if(size!=null)
            {
                foreach(RequiredSizeItem item in size.RequiredSizes)
                {
                    this.AddSize(item.Disk, item.Size, item.TempSize);
                }
            }
        }

        //The cost of used storage, organized per disk in a iterator structure.
        public RequiredSizeList RequiredSizes
        {
            get
            {
                return this.m_Sizes;
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach(RequiredSizeItem item in this.m_Sizes)
            {
                sb.Append(item.ToString() + ";");
            }
            return sb.ToString();
        }
    }
}
