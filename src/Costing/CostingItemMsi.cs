/*
 * Estimates the disk space an MSI package needs, per drive, for the current installation mode,
 * without running the installation. StartCostingInternal captures the caller's synchronization
 * context in an AsyncOperation, snapshots the properties and feature lists into an MsiCostArgs,
 * and runs CostingWorker on a new STA thread. The worker opens the database read-only and opens an
 * installer session with the UI suppressed. It runs the costing actions, applies the target
 * directory and properties, and asks GetComponents for a per-component install state. It then sums
 * sizes either from key-path files on disk or from MsiEnumComponentCosts. Progress and the final
 * CostingResult are posted back through the AsyncOperation, and IsCancelled is polled between
 * steps.
 */
namespace Siemens.Automation.Setup.SIALib.Costing
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Threading;
    using Siemens.Automation.Setup.SIALib;
    using Siemens.Automation.Setup.SIALib.Msi;
    using Siemens.Automation.Setup.SIALib.Msi.Interop;
    using Siemens.Automation.Setup.SIALib.Msi.Schema;

    /// <summary>
    /// Costing Implementation for MSI File based components
    /// </summary>
    public class CostingItemMsi : CostingItemTemplate
    {
        #region fields
        /// <summary>
        /// Both delegates are assigned in StartCostingInternal before the worker thread starts,
        /// because the worker posts through them from its first step onward.
        /// </summary>
        private SendOrPostCallback m_CostingCompletedCallback;
        private SendOrPostCallback m_CostingProgressCallback;
        private string m_MsiPath;
        /// <summary>
        /// These collections are exposed by reference through the public properties below, so
        /// callers fill them before costing starts. MsiCostArgs copies them at start, so edits made
        /// while a worker runs do not reach it.
        /// </summary>
        Dictionary<string, string> m_Properties = new Dictionary<string, string>();
        List<string> m_FeaturesInstall = new List<string>();
        List<string> m_FeaturesRemove = new List<string>();
        #endregion

        /// <summary>
        /// Forwards progress notifications posted by the costing worker.
        /// </summary>
        /// <param name="arg"></param>
        private void OnCostingProgressCallback(object arg)
        {
            // The posted state arrives as object; anything other than a CostingProgressEventArgs
            // is ignored.
            if(arg is CostingProgressEventArgs)
            {
                OnCostingProgress((CostingProgressEventArgs)arg);
            }
        }

        /// <summary>
        /// Runs on the context captured by the AsyncOperation. Any argument that is not a
        /// CostingResult, including null, is dropped, and then the base class is never told that
        /// costing finished.
        /// </summary>
        private void OnCostingCompletedCallback(object arg)
        {
            if(arg is CostingResult)
            {
                OnCostingCompleted((CostingResult)arg);
            }
        }

        #region constructor
        /// <summary>
        /// Constructs the item.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="msiPath"></param>
        public CostingItemMsi(string name, string msiPath):
            base(name)
        {
            // The path is only stored here; it is first opened by CostingWorker, and a bad path
            // surfaces there as an error result.
            m_MsiPath = msiPath;
        }
        #endregion
        #region CostingItemTemplate
        /// <summary>
        /// Notifies the item that the costing will start.
        /// Creates a Asynchronus Operation that works in the SYNC context.
        /// The callbacks that are triggered will notify the channel.
        /// </summary>
        protected override void StartCostingInternal()
        {
            this.m_CostingCompletedCallback = OnCostingCompletedCallback;
            this.m_CostingProgressCallback = OnCostingProgressCallback;
            // CreateOperation captures the SynchronizationContext current on the calling thread,
            // so posts from the worker are marshalled back to it. Without a context, the default
            // one runs the posts on thread-pool threads.
            AsyncOperation op = AsyncOperationManager.CreateOperation(null);
            // The argument object is built on the calling thread, so the worker sees the install
            // directory, properties and feature lists as they were at this moment.
            MsiCostArgs args = new MsiCostArgs(op, m_MsiPath, this.InstallDir, this.m_Properties, m_FeaturesInstall, m_FeaturesRemove);
            Thread actOnWorker = new Thread(CostingWorker);
            // The apartment state must be set before Start; calling SetApartmentState afterwards
            // throws.
            actOnWorker.SetApartmentState(ApartmentState.STA);
            actOnWorker.Start(args);
        }
        #endregion

        /// <summary>
        /// Returned by reference so callers can add feature names; a name here takes priority over
        /// FeaturesToRemove in GetComponents.
        /// </summary>
        public List<string> FeaturesToInstall
        {
            get
            {
                return this.m_FeaturesInstall;
            }
        }

        public List<string> FeaturesToRemove
        {
            get
            {
                return this.m_FeaturesRemove;
            }
        }

        public Dictionary<string, string> Properties
        {
            get
            {
                return this.m_Properties;
            }
        }

        /// <summary>
        /// Chooses, for each feature, whether it ends up installed or absent, pushes those choices
        /// into the session, and then maps each component to LOCAL or ABSENT. The result always
        /// holds an empty-string key carrying the mode's overall state. It returns null as soon as
        /// cancellation is seen, which the worker treats as an empty result.
        /// </summary>
        private Dictionary<string, INSTALLSTATE> GetComponents(MsiDS ds, IntPtr msiHandle,
            List<string> featuresToInstall, List<string> featuresToRemove)
        {
            MSIERROR res;

            List<String> valuesToReInstall = new List<String>();
            List<String> valuesToRemove = new List<String>();
            Dictionary<String, INSTALLSTATE> dictionary = new Dictionary<String, INSTALLSTATE>();
            
            // With install level 200, a feature whose Level is above 200 counts as not wanted by
            // default in the fallback rule below.
            res = MsiH.MsiSetInstallLevel(msiHandle, 200);

            //Process the features
            foreach(MsiDS.FeatureRow feature in ds.Feature)
            {
                // A null result tells CostingWorker that the walk stopped early; it replaces null
                // with an empty dictionary.
                if(IsCancelled)
                    return null;

                string featureName = feature.Feature;
                INSTALLSTATE iState;
                INSTALLSTATE iAction;
                // A feature whose state query fails goes into neither list, so its components
                // never enter the result.
                res = MsiH.MsiGetFeatureState(msiHandle, featureName, out iState, out iAction);
                if(res == MSIERROR.ERROR_SUCCESS)
                {
                    // When uninstalling, only features currently installed locally are removed,
                    // and the explicit install and remove lists are not consulted.
                    if(this.Mode == InstallationMode.Uninstall)
                    {
                        if(iState == INSTALLSTATE.INSTALLSTATE_LOCAL)
                        {
                            valuesToRemove.Add(featureName);
                        }
                    }
                    else
                    {
                        // The rules are tried in order: the explicit install list, then the
                        // explicit remove list, then the current local state, then the Level. For
                        // example, a feature not installed with Level 300 is removed, and one with
                        // Level 1 is installed.
                        if(featuresToInstall.Contains(featureName))
                        {
                            valuesToReInstall.Add(featureName);
                        }
                        else if(featuresToRemove.Contains(featureName))
                        {
                            valuesToRemove.Add(featureName);
                        }
                        else
                        {
                            if(iState == INSTALLSTATE.INSTALLSTATE_LOCAL)
                            {
                                valuesToReInstall.Add(featureName);
                            }
                            else if(feature.Level > 200)
                            {
                                valuesToRemove.Add(featureName);
                            }
                            else
                            {
                                valuesToReInstall.Add(featureName);
                            }
                        }
                    }
                }
            }
            foreach(String featureName in valuesToRemove)
            {
                if(IsCancelled)
                    return null;

                // Removals are applied before installs. The return codes are overwritten on each
                // call and are not checked.
                res = MsiH.MsiSetFeatureState(msiHandle, featureName, INSTALLSTATE.INSTALLSTATE_ABSENT);
            }
            foreach(String featureName in valuesToReInstall)
            {
                if(IsCancelled)
                    return null;

                res = MsiH.MsiSetFeatureState(msiHandle, featureName, INSTALLSTATE.INSTALLSTATE_LOCAL);
            }

            // The empty-string entry stands for the product as a whole and is enumerated later
            // like any component name.
            if(this.Mode==InstallationMode.Uninstall)
                dictionary.Add(string.Empty, INSTALLSTATE.INSTALLSTATE_ABSENT);
            else
                dictionary.Add(string.Empty, INSTALLSTATE.INSTALLSTATE_LOCAL);
                                    
            if(IsCancelled)
                return null;

            // Each distinct condition text is evaluated at most once per call, however many
            // components share it.
            Dictionary<String, Boolean> conditionCache = new Dictionary<String, Boolean>();
            
            foreach(MsiDS.FeatureComponentsRow featureComp in ds.FeatureComponents)
            {
                if(IsCancelled)
                    return null;

                string compName = featureComp.Component_;
                string feature = featureComp.Feature_;
                // BROKEN marks a component whose feature is in neither list; such entries are
                // skipped and never added.
                INSTALLSTATE iAction = INSTALLSTATE.INSTALLSTATE_BROKEN;
                
                if(valuesToRemove.Contains(feature)) 
                    iAction = INSTALLSTATE.INSTALLSTATE_ABSENT;
                if(valuesToReInstall.Contains(feature))
                {
                    iAction = INSTALLSTATE.INSTALLSTATE_LOCAL;
                }

                if(iAction!= INSTALLSTATE.INSTALLSTATE_BROKEN)
                {
                    //Evaluate condition
                    bool ok = true;
                    string condition = featureComp.ComponentRow.Condition;
                    if(!string.IsNullOrEmpty(condition))
                    {
                        if(conditionCache.ContainsKey(condition))
                        {
                            ok = conditionCache[condition];
                        }
                        else
                        {
                            // MsiEvaluateCondition returns MSICONDITION values. TRUE and NONE
                            // count as satisfied, while FALSE and ERROR make the component absent.
                            int iConditionResult = MsiH.MsiEvaluateCondition(msiHandle, condition);
                            ok = (iConditionResult == 1 ||
                                iConditionResult == 2);
                            conditionCache.Add(condition, ok);
                        }
                    }
                    if(!ok)
                    {
                        iAction = INSTALLSTATE.INSTALLSTATE_ABSENT;
                    }
                    // When a component belongs to several features, LOCAL wins over ABSENT in
                    // either order. For example, if feature A is removed and feature B is
                    // installed, a shared component ends as LOCAL.
                    if(dictionary.ContainsKey(compName))
                    {
                        if(dictionary[compName] == INSTALLSTATE.INSTALLSTATE_ABSENT &&
                            iAction == INSTALLSTATE.INSTALLSTATE_LOCAL)
                            dictionary[compName] = INSTALLSTATE.INSTALLSTATE_LOCAL;
                    }
                    else
                        dictionary.Add(compName, iAction);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Worker function for costing.
        /// </summary>
        private void CostingWorker(object args)
        {
            //The generic MsiFunctions and other library functions are safe to use MultiThreaded
            //MSIAPI usage must be carefully in MultiThreaded situations
            MsiCostArgs arguments = (MsiCostArgs)args;
            // Stays null until either an error result or the final size result is built; the
            // finally block posts whatever it holds.
            CostingResult res = null;
            IntPtr hInstall = IntPtr.Zero;
            Database db = null;
            AsyncOperation op = arguments.AsyncOp;
            int progress = 0;
            // progress counts the reported steps and is incremented before each post, so the first
            // post reports 0 of progressTotal.
            int progressTotal = 8;


            // Receives the previous external UI handler from MsiSetInternalUI and is passed back
            // when the UI level is restored.
            IntPtr proc = IntPtr.Zero;
            // The previous UI level is kept so it can be restored after costing, also after an
            // exception; NOCHANGE leaves the level as it is when it was never set.
            INSTALLUILEVEL uiLevel = INSTALLUILEVEL.INSTALLUILEVEL_NOCHANGE;
            try
            {
                op.Post(this.m_CostingProgressCallback, new CostingProgressEventArgs(progress, progressTotal, "Opening database" + ": " + arguments.MsiPath));
                db = new Database(arguments.MsiPath, OpenDatabase.ReadOnly);
                // Suppresses all installer UI for this session; the previous level is returned
                // here and restored in the finally block, even after an exception.
                uiLevel = MsiH.MsiSetInternalUI(INSTALLUILEVEL.INSTALLUILEVEL_NONE, ref proc);
                // A package path starting with "#" followed by a handle value tells the installer
                // to open the session on the already open database handle rather than a file path.
                MSIERROR resErr = MsiH.MsiOpenPackageEx("#" + db.InternalHandle.ToString(), 0, out hInstall);
                if(resErr == MSIERROR.ERROR_SUCCESS)
                {
                    progress++;
                    op.Post(this.m_CostingProgressCallback, new CostingProgressEventArgs(progress, progressTotal, 
                        "Reading components" + ": " + this.Name));
                    // Each costing action runs only if cancellation was not seen before it.
                    // MsiDoAction results are stored but not checked, so a failing action does not
                    // stop costing.
                    if(!IsCancelled)
                    {
                        progress++;
                        op.Post(this.m_CostingProgressCallback, new CostingProgressEventArgs(progress, progressTotal,
                            "CostInitialize" + " - " + this.Name));
                        resErr = MsiH.MsiDoAction(hInstall, "CostInitialize");

                        if(!IsCancelled)
                        {
                            progress++;
                            op.Post(this.m_CostingProgressCallback, new CostingProgressEventArgs(progress, progressTotal,
                                "FileCost" + " -" + this.Name));
                            resErr = MsiH.MsiDoAction(hInstall, "FileCost");

                            if(!IsCancelled)
                            {
                                progress++;
                                op.Post(this.m_CostingProgressCallback, new CostingProgressEventArgs(progress, progressTotal,
                                "CostFinalize" + " - " + this.Name));
                                resErr = MsiH.MsiDoAction(hInstall, "CostFinalize");
                            }
                        }
                    }

                    if(!IsCancelled)
                    {
                        progress++;
                        op.Post(this.m_CostingProgressCallback, new CostingProgressEventArgs(progress, progressTotal,
                            "Setting properties" + " - " + this.Name));
                        // A missing trailing backslash is appended, so "C:\App" becomes "C:\App\",
                        // and the same path is set for both TARGETDIR and INSTALLDIR. This happens
                        // after CostFinalize, when target paths can be changed.
                        string installDir = arguments.InstallPath;
                        if(!string.IsNullOrEmpty(installDir))
                        {
                            if(!installDir.EndsWith("\\", StringComparison.OrdinalIgnoreCase))
                                installDir += "\\";

                            resErr = MsiH.MsiSetTargetPath(hInstall, "TARGETDIR", installDir);
                            resErr = MsiH.MsiSetTargetPath(hInstall, "INSTALLDIR", installDir);
                        }
                        //Set property
                        foreach(string prop in arguments.Properties.Keys)
                        {
                            resErr = MsiH.MsiSetProperty(hInstall, prop, arguments.Properties[prop]);
                        }
                    }

                    // If any installed product shares this package's UpgradeCode, sizes are later
                    // taken from key-path files on disk instead of from the installer's cost
                    // enumeration.
                    bool needRelated = false;
                    MsiDS ds = new MsiDS();
                    List<string> tablesToLoad = new List<string>(new string[] {
                        "Feature","Component","FeatureComponents","Property"
                    });
                    // Only these four tables are loaded; the File table is loaded separately and
                    // only when it is needed.
                    ds.ReadFromDatabase(db, false, null, tablesToLoad);

                    // Select returns DataRow[], and only the first matching row is used.
                    MsiDS.PropertyRow[] rowsUpgradeCode = (MsiDS.PropertyRow[])ds.Property.Select("Property='UpgradeCode'");
                    if(rowsUpgradeCode.Length>0)
                    {
                        string upgradeCode = String.Format("{0}", rowsUpgradeCode[0].Value);
                        List<string> relatedProds = MsiH.GetRelatedProducts(upgradeCode);
                        if(relatedProds.Count>0)
                        {
                            needRelated = true;
                        }
                    }

                    // filesDS stays null unless needRelated is true; the later file lookup is
                    // guarded by the same flag.
                    MsiDS filesDS = null;
                    if(needRelated)
                    {
                        filesDS = new MsiDS();
                        filesDS.ReadFromDatabase(db, false, null, new List<string>(new string[] {
                            "File"
                        }));
                    }                          
                    // GetComponents also sets feature states in the session, so it has to run
                    // before InstallValidate and before the component costs are enumerated.
                    Dictionary<String, INSTALLSTATE> dictionaryOfComponents = GetComponents(ds, hInstall,
                        arguments.FeaturesToInstall, arguments.FeaturesToRemove);


                    if(!IsCancelled)
                    {
                        progress++;
                        op.Post(this.m_CostingProgressCallback, new CostingProgressEventArgs(progress, progressTotal,
                            "InstallValidate" + " - " + this.Name));
                        resErr = MsiH.MsiDoAction(hInstall, "InstallValidate");
                    }


                    CostingSize size = new CostingSize();
                    progress++;
                    op.Post(this.m_CostingProgressCallback, new CostingProgressEventArgs(progress, progressTotal,
                        "Calculating components cost" + " - " + this.Name));
                    // A null result means GetComponents saw cancellation; an empty dictionary lets
                    // the enumeration loop finish at once with an empty size.
                    if(dictionaryOfComponents == null)
                        dictionaryOfComponents = new Dictionary<String, INSTALLSTATE>();

                    //Enumerate
                    foreach(string component in dictionaryOfComponents.Keys)
                    {
                        if(IsCancelled)
                        {
                            break;
                        }
                        // Each entry holds LOCAL or ABSENT; the empty-string key for the whole
                        // product passes through here too.
                        INSTALLSTATE iAction = dictionaryOfComponents[component];
                        bool processed = false;
                        //Try to find the file in the component
                        if(needRelated)
                        {
                            //Find the component
                            MsiDS.ComponentRow componentRow = ds.Component.FindByComponent(component);
                            // The key path is looked up as a File key. If it is not found, the
                            // component falls through to cost enumeration below.
                            if(componentRow!=null)
                            {
                                //Find the file
                                MsiDS.FileRow fileRow = filesDS.File.FindByFile(componentRow.KeyPath);
                                if(fileRow!=null)
                                {
                                    processed = true;
                                    // The directory is resolved by reading the session property
                                    // named by the component's Directory_ key.
                                    string fileDir = MsiFunctions.GetMsiProperty(hInstall, componentRow.Directory_);
                                    string path = fileRow.FileName;
                                    // A File table name may take the form "short|long"; when a bar
                                    // is present, the part after it is used, so
                                    // "PROGRA~1.EXE|Program.exe" yields "Program.exe".
                                    string[] longShortNames = path.Split('|');
                                    string fileName = fileRow.FileName;
                                    if(longShortNames.Length > 1)
                                        fileName = longShortNames[1];
                                    fileName = Path.Combine(Path.GetFullPath(fileDir), fileName);
                                    // The first character plus a colon is taken as the drive, so
                                    // "D:\Tools\a.dll" is counted on "D:".
                                    string root = fileName.Substring(0, 1) + ":";

                                    // Only a file whose presence differs from its target state is
                                    // counted. Removing an existing file frees its size,
                                    // installing a missing file adds it, and any other case adds
                                    // nothing. These sizes are already in bytes.
                                    bool fileExists = File.Exists(fileName);
                                    if(iAction == INSTALLSTATE.INSTALLSTATE_ABSENT && fileExists)
                                    {
                                        size.RequiredSizes.AddSize(root, -fileRow.FileSize);
                                    }
                                    else if(iAction == INSTALLSTATE.INSTALLSTATE_LOCAL && !fileExists)
                                    {
                                        size.RequiredSizes.AddSize(root, fileRow.FileSize);
                                    }
                                }
                            }
                        }
                        if(!processed)
                        {
                            bool finished = false;
                            int index = 0;
                            while(!finished && !IsCancelled)
                            {
                                // szPathBuf starts at 50 and is passed by reference. Any return
                                // code not handled below stops this component and records an error
                                // result, while later components are still enumerated.
                                int szPathBuf = 50;
                                int sizeReq = 0;
                                int sizeReqTemp = 0;
                                // The output buffer is a space-filled string; after a successful
                                // call, the trailing spaces and NULs are trimmed from the drive
                                // text.
                                string folder = new string(' ', szPathBuf);
                                resErr = MsiH.MsiEnumComponentCosts(hInstall, component, index, iAction, folder, 
                                    ref szPathBuf, ref sizeReq, ref sizeReqTemp);

                                if(resErr == MSIERROR.ERROR_SUCCESS)
                                {
                                    folder = folder.Trim(' ', '\0');
                                    // The temporary cost is made positive.
                                    if(sizeReqTemp < 0)
                                        sizeReqTemp = -sizeReqTemp;

                                    // For a removal that reports the temporary cost as the exact
                                    // negation of the required cost, the temporary part is
                                    // dropped. For example, sizeReq -10 with sizeReqTemp 10 adds
                                    // -5120 bytes and no temporary space.
                                    if(iAction == INSTALLSTATE.INSTALLSTATE_ABSENT && sizeReq == -sizeReqTemp)
                                        sizeReqTemp = 0;

                                    // Costs are reported in 512-byte units, so a sizeReq of 8 adds
                                    // 4096 bytes to that drive.
                                    size.RequiredSizes.AddSize(folder, sizeReq * 512, sizeReqTemp * 512);
                                    // Each index returns one drive entry; enumeration ends when
                                    // ERROR_NO_MORE_ITEMS is returned.
                                    index++;
                                }
                                else if(resErr == MSIERROR.ERROR_NO_MORE_ITEMS)
                                {
                                    finished = true;
                                }
                                else if(resErr == MSIERROR.ERROR_FUNCTION_FAILED)
                                {
                                    //Skip component
                                    finished = true;
                                }
                                else
                                {
                                    res = new CostingResult(this, null, IsCancelled, "Costing error: " + resErr.ToString());
                                    finished = true;
                                }
                            }
                        }
                    }

                    // An error recorded during enumeration is kept and is not replaced by a size
                    // result.
                    if(res==null)
                    {
                        res = new CostingResult(this, size, IsCancelled, null);
                    }
                }
                else
                {
                    // Failure to open the session skips every costing step and reports the
                    // installer error code with the package path.
                    res = new CostingResult(this, null, IsCancelled,
                        "Error opening MSI File (" + resErr.ToString() + "): " + arguments.MsiPath);
                }
            }
            catch(Exception e)
            {
                // Extended installer error text is appended to the exception message, with a fixed
                // placeholder when none is available.
                string info = MsiH.GetExtendedErrorInfo();
                if(string.IsNullOrEmpty(info))
                {
                    info = "No Additional Info";
                }
                res = new CostingResult(this, null, IsCancelled, e.Message + "; INFO: " + info);
            }
            finally
            {
                //Restore IUL 
                MsiH.MsiSetInternalUI(uiLevel, ref proc);
                // Cleanup runs on every path in this order: restore the UI level, close the
                // session handle, close the database, and then post completion.
                // PostOperationCompleted ends the AsyncOperation, so nothing may be posted after
                // it.
                if(hInstall != IntPtr.Zero)
                {
                    MsiH.MsiCloseHandle(hInstall);
                    hInstall = IntPtr.Zero;
                }
                if(db != null)
                {
                    db.Close();
                    db = null;
                }
                //Costing has completed
                //Now switch back to the source thread
                arguments.AsyncOp.PostOperationCompleted(this.m_CostingCompletedCallback, res);
            }
        }
        #region MsiCostArgs
        /// <summary>
        /// Snapshot handed to the worker thread. Its constructor copies the dictionary and both
        /// lists, so the worker never shares collections with the item's public properties.
        /// </summary>
        private class MsiCostArgs
        {
            private string m_MsiPath;
            private string m_InstallPath;
            private Dictionary<String, String> m_Properties;
            private List<String> m_FeaturesInst;
            private List<String> m_FeaturesRemove;
            private AsyncOperation m_AsyncOperation;

            public MsiCostArgs(AsyncOperation asyncOp, string msiPath, string installPath, 
                Dictionary<String, String> properties, List<string> featuresInst, List<string> featuresRemove)
            {
                this.m_AsyncOperation = asyncOp;
                this.m_MsiPath = msiPath;
                this.m_InstallPath = installPath;
                // The copy constructors take over the current entries; later edits to the source
                // collections do not change this snapshot.
                this.m_Properties = new Dictionary<string, string>(properties);
                this.m_FeaturesInst = new List<string>(featuresInst);
                this.m_FeaturesRemove = new List<string>(featuresRemove);
            }

            public AsyncOperation AsyncOp
            {
                get
                {
                    return this.m_AsyncOperation;
                }
            }

            public string MsiPath
            {
                get
                {
                    return this.m_MsiPath;
                }
            }

            public Dictionary<string, string> Properties
            {
                get
                {
                    return this.m_Properties;
                }
            }

            public List<string> FeaturesToRemove
            {
                get
                {
                    return this.m_FeaturesRemove;
                }
            }

            public List<string> FeaturesToInstall
            {
                get
                {
                    return this.m_FeaturesInst;
                }
            }

            public string InstallPath
            {
                get
                {
                    return this.m_InstallPath;
                }
            }
        }
        #endregion
    }
}
