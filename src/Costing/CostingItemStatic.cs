/*
 * Reports fixed program, system and temporary costs supplied at construction, and completes
 * synchronously inside StartCostingInternal. The mode picks the signs: Install adds all three,
 * Uninstall frees program and system space but still needs temporary space, and Repair needs only
 * temporary space.
 */
namespace Siemens.Automation.Setup.SIALib.Costing
{
    using Siemens.Automation.Setup.SIALib;

    /// <summary>
    /// Costing implementation for static values
    /// </summary>
    public class CostingItemStatic : CostingItemTemplate
    {
        #region fields
        long m_Program;
        long m_System;
        long m_Temp;
        #endregion
        #region constructor
        public CostingItemStatic(string name, long programCost, long systemCost, long tempCost):
            base(name)
        {
            m_Program = programCost;
            m_System = systemCost;
            m_Temp = tempCost;
        }
        #endregion
        #region CostingItemTemplate
        /// <summary>
        /// Notifies the item that the costing will start.
        /// </summary>
        protected override void StartCostingInternal()
        {
            CostingSize size = null;
            switch(Mode)
            {
                case InstallationMode.Install:
                    size = new CostingSize(m_System, m_Program, m_Temp, this.InstallDir);
                    break;
                case InstallationMode.Uninstall:
                    size = new CostingSize(-m_System, -m_Program, m_Temp, this.InstallDir);
                    break;
                case InstallationMode.Repair:
                    size = new CostingSize(0, 0, m_Temp, this.InstallDir);
                    break;
            }
            // Any other mode leaves size null, which produces a result with no size and an empty
            // error text.
            OnCostingCompleted(new CostingResult(this, size, false, string.Empty));
        }
        #endregion
    }
}
