/*
 * Tracks required disk space per disk. RequiredSizeList keeps one RequiredSizeItem per disk name,
 * and AddSize merges new amounts into that entry. RequiredSizeItem holds a disk's total and
 * temporary byte counts and formats them for display.
 */
namespace Siemens.Automation.Setup.SIALib.Costing
{
    using System;
    using Siemens.Automation.Setup.SIALib.Tools;
    using Siemens.Automation.Setup.SIALib.BaseClasses;


    public class RequiredSizeList : Siemens.Automation.Setup.SIALib.BaseClasses.NamedElements<RequiredSizeItem>
    {
        /// <summary>
        /// Adds permanent space only, with a temp contribution of 0.
        /// </summary>
        public void AddSize(string disk, long size)
        {
            AddSize(disk, size, 0);
        }

        /// <summary>
        /// Adds to the existing entry for the disk or creates a new one, so a disk never has two
        /// entries. Example: with C: at 100 and temp 0, AddSize("C:", 50, 20) leaves 150 and 20.
        /// </summary>
        public void AddSize(string disk, long size, long tempSize)
        {
            if (this.Contains(disk))
            {
                this[disk].Size += size;
                this[disk].TempSize += tempSize;
            }
            else
            {
                RequiredSizeItem item = new RequiredSizeItem(disk, size, tempSize);
                Add(item);
            }
        }
    }

    [System.Diagnostics.DebuggerDisplay("RequiredSizeItem={ToString()}")]
    public class RequiredSizeItem : Siemens.Automation.Setup.SIALib.BaseClasses.INamedElement
    {
        private string m_Disk;
        private long m_Size;
        private long m_TempSize;

        public RequiredSizeItem(string disk, long size)
            : this(disk, size, 0)
        {

        }

        public RequiredSizeItem(string disk, long size, long tempSize)
        {
            m_Disk = disk;
            m_Size = size;
            m_TempSize = tempSize;
        }

        /// <summary>
        /// The temp part is appended only when the temp size is not zero.
        /// </summary>
        public override string ToString()
        {
            string temp = string.Format("{0} {1}", Disk, SizeString);
            if (m_TempSize != 0)
            {
                temp += " (" + TempSizeString + " - Temp)";
            }
            return temp;
        }

        /// <summary>
        /// Each read creates a FileSizeFormatProvider and formats the byte count with its "fs1"
        /// format.
        /// </summary>
        public string SizeString
        {
            get
            {
                FileSizeFormatProvider provider = new FileSizeFormatProvider();
                return String.Format(provider, "{0:fs1}", m_Size);
            }
        }

        public string TempSizeString
        {
            get
            {
                FileSizeFormatProvider provider = new FileSizeFormatProvider();
                return String.Format(provider, "{0:fs1}", m_TempSize);
            }
        }

        /// <summary>
        /// Sizes are settable, and DiskSpaceCosting lowers TempSize in place when it merges
        /// results.
        /// </summary>
        public long Size { get { return m_Size; } set { m_Size = value; } }
        public long TempSize { get { return m_TempSize; } set { m_TempSize = value; } }
        public string Disk { get { return m_Disk; } }
        /// <summary>
        /// The name is the disk itself, so looking up by name in RequiredSizeList is looking up by
        /// disk.
        /// </summary>
        public string Name { get { return m_Disk; } }
    }
}
