/*
 * Wraps an IVI Configuration Store so callers can load it, save it, browse it and edit it by name,
 * and raises PropertyChanged so bound views re-read the lists and names. Load and Save run under a
 * named mutex, and they set LastLoaded so that Refresh reloads only when the store file is newer
 * than the last load or save. A current logical name, held in mLogicalName, backs the SessionName,
 * SoftwareModuleName, HardwareAssetName and DataComponentItems members.
 * CreateOrReplaceLogicalInstrument and DeleteLogicalInstrument build or remove a logical name
 * together with its driver session and hardware asset, then save the store to its actual location.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Ivi.ConfigServer.Interop;

namespace Keysight.ModularInstruments.Common.Sfp.Ivi
{
    public class KeysightIviConfigStore : INotifyPropertyChanged
    {
        /// <summary>
        /// Used by both Load and Save; when WaitOne returns false after this many milliseconds, the
        /// caller throws instead of blocking.
        /// </summary>
        private const int IVI_CONFIG_STORE_LOCK_TIMEOUT_MS = 1000;    //!< Timeout for locking the config store
        /// <summary>
        /// The underlying store. Close swaps in a new empty instance, so never cache this reference
        /// across a Load.
        /// </summary>
        protected IviConfigStore mStore;
        /// <summary>
        /// The current selection, or null. The setters of SessionName, SoftwareModuleName and
        /// HardwareAssetName dereference it without a check, so they need a logical name to be
        /// selected first.
        /// </summary>
        protected IviLogicalName mLogicalName;
        /// <summary>
        /// A named mutex, so any process that opens the same name takes part in the same Load/Save
        /// exclusion. It is created unowned.
        /// </summary>
        private readonly Mutex mResourceLock = new Mutex(false, "{C2F098F6-B74B-4F5B-A3A1-7B9E2CCD6F35}");
        /// <summary>
        /// Used as a regular-expression pattern by LogicalNameItems. When it is empty, no filtering
        /// is done.
        /// </summary>
        protected string mRequiredSoftwareModule = string.Empty;

        #region IviConfigStore Methods

        /// <summary>
        /// LastLoaded starts at MinValue, so the first Refresh always sees a newer file time and
        /// loads.
        /// </summary>
        public KeysightIviConfigStore()
        {
            mStore = new IviConfigStoreClass();
            LastLoaded = DateTime.MinValue;
        }
        
        /// <summary>
        /// Resets to an empty, unloaded store. Clearing LogicalName and calling RefreshAll notify
        /// listeners that every list and name has changed.
        /// </summary>
        public void Close()
        {
            IsLoaded = false;
            LastLoaded = DateTime.MinValue;
            mStore = new IviConfigStoreClass();
            LogicalName = null;
            RefreshAll();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local, so a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void Refresh()
        {
            // Defaults to now, so a missing file or a failed FileInfo read still counts as newer
            // than any earlier load and forces a reload.
            DateTime lastWriteTime = DateTime.Now;
            try
            {
                var info = new FileInfo(PreferredLocation);
                if (info.Exists)
                {
                    lastWriteTime = info.LastWriteTime;
                }
            }
            catch
            {
                // Try to continue... -- not failure condition for refresh!
                lastWriteTime = DateTime.Now;
            }

            // Example: the file was written at 10:00:05 and LastLoaded is 10:00:00, so it reloads;
            // after Save, LastLoaded sits 10 ms past the write time, so nothing reloads. Refresh
            // checks PreferredLocation, but Load() reads MasterLocation.
            if (lastWriteTime > LastLoaded)
            {
                Load();
            }
        }

        public void Load()
        {
            // MasterLocation is read from the current store before Load closes it and replaces
            // mStore.
            Load(mStore.MasterLocation);
        }

        public void Load(string location)
        {
            // Waits at most one second, before the try, so a timeout releases no mutex.
            if (!mResourceLock.WaitOne(IVI_CONFIG_STORE_LOCK_TIMEOUT_MS))
            {
                // Thrown before the try block, so the finally block never releases a mutex this
                // thread does not hold.
                throw new Exception("Timeout out trying to acquire lock for IVI Configuration Store");
            }
            try
            {
                if (IsLoaded)
                {
                    // Close gives mStore a new instance, so the deserialize step fills an empty
                    // store and does not merge into the old one.
                    Close();
                }

                try
                {
                    // set the LastLoaded property *before* we deserialize so the
                    // file watcher does not prematurely refresh
                    LastLoaded = DateTime.Now;
                    mStore.Deserialize(location);
                    IsLoaded = true;
                }
                catch 
                {
                    // On failure the object is left unloaded with LastLoaded at MinValue, so the
                    // next Refresh tries again. The rethrow skips the notifications after the
                    // finally block.
                    IsLoaded = false;
                    LastLoaded = DateTime.MinValue;
                    throw;
                }
            }
            finally
            {
                mResourceLock.ReleaseMutex();
            }

            // Runs outside the lock and only after a successful deserialize. The old selection
            // belongs to the discarded store, so it is cleared.
            LogicalName = null;
            RefreshAll();
        }

        public void Save()
        {
            // Writes back to wherever the store was actually loaded from. This location may differ
            // from MasterLocation.
            Save(mStore.ActualLocation);
        }

        public void Save(string location)
        {
            if (!mResourceLock.WaitOne(IVI_CONFIG_STORE_LOCK_TIMEOUT_MS))
            {
                throw new Exception("Timeout out trying to acquire lock for IVI Configuration Store");
            }
            try
            {
                // Checked inside the try block, so the mutex is still released when this throws.
                if (string.IsNullOrEmpty(location))
                {
                    throw new Exception("Save() failed -- location is null/empty");
                }

                // Up to six attempts: attempt 0 through attempt 5. There is a 50 ms pause after
                // each of the first five failures, so at most 250 ms of waiting. The sixth failure
                // rethrows the original exception.
                for (int i = 0; ; i++)
                {
                    try
                    {
                        mStore.Serialize(location);
                        break;
                    }
                    catch
                    {
                        if (i >= 5)
                        {
                            throw;
                        }

                        Thread.Sleep(50);
                    }
                }

                try
                {
                    // LastLoaded tracks the file's own timestamp, not the clock, so Refresh
                    // compares like with like and does not reload the store it just wrote.
                    var info = new FileInfo(location);
                    if (info.Exists)
                    {
                        // the file was just written and so the last write is
                        // likely to be a matter of ms before this test -- add a
                        // minor epsilon so as to not have clock granularity effects
                        LastLoaded = info.LastWriteTime.AddMilliseconds(10);
                    }
                    else
                    {
                        LastLoaded = DateTime.Now;
                    }
                }
                catch
                {
                    // A failed file query falls back to now. A later write by anyone else then
                    // still shows up as newer.
                    LastLoaded = DateTime.Now;
                }
            }
            finally
            {
                mResourceLock.ReleaseMutex();
            }

        }

        public string RequiredSoftwareModule
        {
            get { return mRequiredSoftwareModule; }
            set { mRequiredSoftwareModule = value; }
        }

        /// <summary>
        /// A logical name is kept if no filter is set, or if it has no session, or if its session
        /// has no module name, or if the module name matches the pattern anywhere (the match is not
        /// anchored). IsSupported then has the last say.
        /// </summary>
        public List<string> LogicalNameItems
        {
            get
            {
                var items = new List<string>();

                foreach (IviLogicalName name in mStore.LogicalNames)
                {
                    if (string.IsNullOrEmpty(mRequiredSoftwareModule) ||
                        name.Session == null ||
                        string.IsNullOrEmpty(name.Session.SoftwareModuleName) ||
                        Regex.IsMatch(name.Session.SoftwareModuleName, mRequiredSoftwareModule))
                    {
                        if (IsSupported(name))
                        {
                            items.Add(name.Name);
                        }
                    }
                }

                return items;
            }
        }

        /// <summary>
        /// A hook for derived classes to hide logical names. The base accepts all of them.
        /// </summary>
        protected virtual bool IsSupported(IviLogicalName name)
        {
            return true;
        }
        
        /// <summary>
        /// Lists every session name in the store, with no filtering by RequiredSoftwareModule.
        /// </summary>
        public List<string> SessionItems
        {
            get
            {
                var items = new List<string>();

                foreach (IviSession sess in mStore.Sessions)
                {
                    items.Add(sess.Name);
                }

                return items;
            }
        }

        public List<string> DriverSessionItems
        {
            get
            {
                var items = new List<string>();

                foreach (IviDriverSession sess in mStore.DriverSessions)
                {
                    items.Add(sess.Name);
                }

                return items;
            }
        }

        /// <summary>
        /// Reads the data components of the selected logical name's session. A logical name with a
        /// session must be selected, or reading this throws.
        /// </summary>
        public List<string> DataComponentItems
        {
            get
            {
                var items = new List<string>();

                foreach (IIviDataComponent component in mLogicalName.Session.DataComponents)
                {
                    items.Add(component.Name);
                }

                return items;
            }
        }

        public List<string> HardwareAssetItems
        {
            get
            {
                var items = new List<string>();

                foreach (IviHardwareAsset item in mStore.HardwareAssets)
                {
                    items.Add(item.Name);
                }

                return items;
            }
        }

        public List<string> SoftwareModuleItems
        {
            get
            {
                var items = new List<string>();

                foreach (IviSoftwareModule item in mStore.SoftwareModules)
                {
                    items.Add(item.Name);
                }

                return items;
            }
        }

        public string SupportedInstrumentModels
        {
            get
            {
                // Refresh may reload from disk first. Any failure, such as no module matching
                // RequiredSoftwareModule, ends in the empty string below.
                try
                {
                    Refresh();
                    var module = mStore.SoftwareModules[RequiredSoftwareModule];
                    return module.SupportedInstrumentModels;
                }
                catch
                {
                }

                return string.Empty;
            }
        }

        public bool IsLoaded
        {
            get; 
            protected set;
        }

        public DateTime LastLoaded
        {
            get; 
            protected set;
        }

        public IviConfigStore ConfigStore
        {
            get
            {
                return mStore;
            }
        }

        public string MasterLocation
        {
            get { return mStore.MasterLocation; }
        }

        public string ActualLocation
        {
            get { return mStore.ActualLocation; }
        }

        public virtual string PreferredLocation
        {
            get
            {
                // Prefers the file the store was loaded from. It falls back to the master location
                // before any load, or when the actual location is blank.
                if (IsLoaded && !string.IsNullOrEmpty(mStore.ActualLocation))
                {
                    return mStore.ActualLocation;
                }

                return mStore.MasterLocation;
            }
        }

        public string LogicalName
        {
            get
            {
                if (mLogicalName != null)
                {
                    return mLogicalName.Name;
                }

                return "";
            }
            set
            {
                try
                {
                    // An empty or null value clears the selection. A name the store cannot find
                    // also clears it, through the catch, so this setter never throws on lookup.
                    mLogicalName = string.IsNullOrEmpty(value)
                                       ? null
                                       : mStore.LogicalNames[value];
                }
                catch (Exception)
                {
                    mLogicalName = null;
                }

                // Raised even when the value has not changed, because the session, asset, data
                // component and custom data properties are all derived from mLogicalName.
                OnPropertyChanged("LogicalName");
                OnPropertyChanged("SessionName");
                OnPropertyChanged("HardwareAssetName");
                OnPropertyChanged("DataComponentItems");
                OnPropertyChanged("KeysightSessionDataComponent");
            }
        }

        public string SessionName
        {
            get
            {
                if (mLogicalName != null && mLogicalName.Session != null)
                {
                    return mLogicalName.Session.Name;
                }

                return "";
            }
            set
            {
                // No guard: this throws if no logical name is selected or the session name is not
                // found.
                mLogicalName.Session = mStore.Sessions[value];
                OnPropertyChanged("SessionName");
            }
        }

        public string SoftwareModuleName
        {
            get
            {
                if (mLogicalName != null && 
                    mLogicalName.Session != null &&
                    mLogicalName.Session.SoftwareModule != null)
                {
                    return mLogicalName.Session.SoftwareModule.Name;
                }

                return "";
            }
            set
            {
                // Also needs the selected logical name to have a session already.
                mLogicalName.Session.SoftwareModule = mStore.SoftwareModules[value];
                OnPropertyChanged("SoftwareModuleName");
            }
        }

        public string HardwareAssetName
        {
            get
            {
                if (mLogicalName != null &&
                    mLogicalName.Session != null &&
                    mLogicalName.Session.HardwareAsset != null)
                {
                    return mLogicalName.Session.HardwareAsset.Name;
                }

                return "";
            }
            set
            {
                mLogicalName.Session.HardwareAsset = mStore.HardwareAssets[value];
                OnPropertyChanged("HardwareAssetName");
            }
        }

        /// <summary>
        /// Custom per-session data. The base returns an empty string and refuses writes;
        /// CreateOrReplaceLogicalInstrument catches that NotImplementedException and carries on
        /// without the data.
        /// </summary>
        public virtual object KeysightSessionDataComponent
        {
            get
            {
                return string.Empty;
            }
            set
            {
                // You method must cast to prefered value type in child.
                throw new NotImplementedException("KeysightSessionDataComponent not implemented");
            }
        }

        /// <summary>
        /// This and the Get methods below turn any failed lookup into null, which gives callers a
        /// non-throwing way to test whether a name exists.
        /// </summary>
        public IviLogicalName GetLogicalName(string name)
        {
            try
            {
                return mStore.LogicalNames[name];
            }
            catch (Exception)
            {
            }

            return null;
        }

        public IviSession GetSession(string name)
        {
            try
            {
                return mStore.Sessions[name];
            }
            catch (Exception)
            {
            }
            return null;
        }

        public IviDriverSession GetDriverSession(string name)
        {
            try
            {
                return mStore.DriverSessions[name];
            }
            catch (Exception)
            {
            }
            return null;
        }

        public IviHardwareAsset GetHardwareAsset(string name)
        {
            try
            {
                return mStore.HardwareAssets[name];
            }
            catch (Exception)
            {
            }

            return null;
        }

        public IviSoftwareModule GetSoftwareModule(string name)
        {
            try
            {
                return mStore.SoftwareModules[name];
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Notifies every collection-valued property, so bound lists rebuild after a load or close.
        /// </summary>
        private void RefreshAll()
        {
            OnPropertyChanged("ActualLocation");
            OnPropertyChanged("LogicalNameItems");
            OnPropertyChanged("SessionItems");
            OnPropertyChanged("DriverSessionItems");
            OnPropertyChanged("SoftwareModuleItems");
            OnPropertyChanged("HardwareAssetItems");
        }

        /// <summary>
        /// Works as create-or-update: an existing logical name only has its description changed.
        /// Only a newly added one raises LogicalNameItems.
        /// </summary>
        public virtual IviLogicalName CreateLogicalName(string name, string description, string sessionName)
        {
            IviLogicalName logicalName;
            try
            {
                logicalName = mStore.LogicalNames[name];
                logicalName.Description = description;
            }
            catch (Exception)
            {
                logicalName = new IviLogicalNameClass 
                    { 
                        Name = name, 
                        Description = description 
                    };
                mStore.LogicalNames.Add(logicalName);
                OnPropertyChanged("LogicalNameItems");
            }

            // Map it to a session, if one was provided.
            if (!string.IsNullOrEmpty(sessionName))
            {
                // The session lookup is not guarded, so an unknown session name throws after the
                // logical name has already been created or updated. An empty sessionName keeps any
                // existing link.
                logicalName.Session = mStore.Sessions[sessionName];
            }
            return logicalName;
        }

        public virtual void DeleteLogicalName(string name)
        {
            // Any lookup failure propagates. Nothing is removed and no notification is raised.
            var logicalName = mStore.LogicalNames[name];
            mStore.LogicalNames.Remove(logicalName);
            OnPropertyChanged("LogicalNameItems");
        }

        public virtual IviSession CreateSession(string name, string description, string hwAssetName, string swModuleName)
        {
            // Both lookups run before the session is touched, so an unknown asset or module name
            // throws without changing the store.
            var hwAsset = string.IsNullOrEmpty(hwAssetName) ? null : mStore.HardwareAssets[hwAssetName];
            var swModule = string.IsNullOrEmpty(swModuleName) ? null : mStore.SoftwareModules[swModuleName];

            IviSession session;
            try
            {
                session = mStore.Sessions[name];
                session.Description = description;
            }
            catch (Exception)
            {
                session = new IviSessionClass { Name = name, Description = description};
                mStore.Sessions.Add(session);
                OnPropertyChanged("SessionItems");
            }

            // Null (empty) arguments leave an existing session's current asset and module links in
            // place, so they are not cleared.
            if (hwAsset != null)
            {
                session.HardwareAsset = hwAsset;
            }

            if (swModule != null)
            {
                session.SoftwareModule = swModule;
            }

            return session;
        }

        public virtual void DeleteSession(string name)
        {
            var session = mStore.Sessions[name];
            mStore.Sessions.Remove(session);
            OnPropertyChanged("SessionItems");
        }

        public virtual IviDriverSession CreateDriverSession(string name, string description, string hwAssetName, string swModuleName)
        {
            // The same lookup-first rule as CreateSession: bad names fail before any change is
            // made.
            var hwAsset = string.IsNullOrEmpty(hwAssetName) ? null : mStore.HardwareAssets[hwAssetName];
            var swModule = string.IsNullOrEmpty(swModuleName) ? null : mStore.SoftwareModules[swModuleName];

            IviDriverSession session;
            try
            {
                session = mStore.DriverSessions[name];
                session.Description = description;
            }
            catch (Exception)
            {
                session = new IviDriverSessionClass { Name = name, Description = description };
                mStore.DriverSessions.Add(session);
                OnPropertyChanged("DriverSessionItems");
            }

            if (hwAsset != null)
            {
                session.HardwareAsset = hwAsset;
            }

            if (swModule != null)
            {
                session.SoftwareModule = swModule;
            }

            // These options are reset on every call, including for an existing driver session, so
            // re-creating one wipes its previous settings.
            session.Cache = false;
            session.DriverSetup = "";
            session.InterchangeCheck = false;
            session.QueryInstrStatus = false;
            session.RangeCheck = false;
            session.RecordCoercions = false;
            session.Simulate = false;

            return session;
        }

        public virtual void DeleteDriverSession(string name)
        {
            var session = mStore.DriverSessions[name];
            mStore.DriverSessions.Remove(session);
            OnPropertyChanged("DriverSessionItems");
        }

        public virtual IviHardwareAsset CreateHardwareAsset(string name, string description, string ioResourceDescriptor)
        {
            IviHardwareAsset hwAsset;
            try
            {
                hwAsset = mStore.HardwareAssets[name];
                hwAsset.Description = description;
                hwAsset.IOResourceDescriptor = ioResourceDescriptor;
            }
            catch (Exception)
            {
                hwAsset = new IviHardwareAssetClass
                            {
                                Name = name,
                                Description = description,
                                IOResourceDescriptor = ioResourceDescriptor
                            };
                mStore.HardwareAssets.Add(hwAsset);
            }
            // Raised on both the update path and the create path, unlike the other Create methods.
            OnPropertyChanged("HardwareAssetItems");

            return hwAsset;
        }

        public virtual void DeleteHardwareAsset(string name)
        {
            var hwAsset = mStore.HardwareAssets[name];
            mStore.HardwareAssets.Remove(hwAsset);
            OnPropertyChanged("HardwareAssetItems");
        }

        public virtual void CreateOrReplaceLogicalInstrument(string name, string description,
                                                             string softwareModuleName, string ioResourceDescriptor,
                                                             object data)
        {
            // Defaults to an empty driver setup and a non-simulated session.
            this.CreateOrReplaceLogicalInstrument(name,
                description,
                softwareModuleName,
                ioResourceDescriptor,
                string.Empty,
                false,
                data);
        }

        public virtual void CreateOrReplaceLogicalInstrument(string name, string description,
                                                             string softwareModuleName, string ioResourceDescriptor,
                                                             string driverSetup, bool isSimulated,
                                                             object data)
        {
            // The name passed in is used for the logical name, the driver session and the hardware
            // asset alike. This shared naming is how the later lookups by name find them again.
            var logicalName = CreateLogicalName(name, description, null);
            var session = logicalName.Session;
            if (session == null)
            {
                IviDriverSession dSession;
                try
                {
                    dSession = mStore.DriverSessions[name];
                    dSession.Description = description;
                    dSession.DriverSetup = driverSetup;
                    dSession.Simulate = isSimulated;
                }
                catch (Exception)
                {
                    // CreateDriverSession resets its flags and DriverSetup, so DriverSetup and
                    // Simulate are set again afterwards.
                    dSession = CreateDriverSession(name, description, null, null);
                    dSession.DriverSetup = driverSetup;
                    dSession.Simulate = isSimulated;
                }
                // Finds the session added just above as a driver session by looking it up by the
                // same name in Sessions; if that lookup fails, the exception propagates before any
                // link or save.
                session = mStore.Sessions[name];
                logicalName.Session = session;
            }
            else    // there was an existing session for the new logical name (it's possible)
            {
                session.Description = description;
                // Assumes a driver session exists with the logical name's own name. This lookup is
                // not guarded.
                var dSession = mStore.DriverSessions[name];
                dSession.DriverSetup = driverSetup;
                dSession.Simulate = isSimulated;
            }

            // Update the existing session's software module and hardware
            // asset pointers.  Recycle due to change in description or whatever.

            try
            {
                // An unknown module name falls into the catch and ends as null. So the session
                // never keeps a stale module after this step.
                if (string.IsNullOrEmpty(softwareModuleName))
                {
                    session.SoftwareModule = null;
                }
                else
                {
                    var softwareModule = mStore.SoftwareModules[softwareModuleName];
                    session.SoftwareModule = softwareModule;
                }
            }
            catch 
            {
                session.SoftwareModule = null;
            }

            // An existing asset is edited in place, and CreateHardwareAsset is used only when the
            // session has none. It is an upsert by name, so an asset left under this name is
            // reused.
            var hwAsset = session.HardwareAsset;
            if (hwAsset == null)
            {
                hwAsset = CreateHardwareAsset(name, description, ioResourceDescriptor);
                session.HardwareAsset = hwAsset;
            }
            else
            {
                hwAsset.Description = description;
                hwAsset.IOResourceDescriptor = ioResourceDescriptor;
            }

            // Set private data of SFP via the Keysight spec'd property
            try
            {
                // Selects the new logical name silently, with no PropertyChanged, so a derived
                // KeysightSessionDataComponent setter acts on it.
                mLogicalName = logicalName;
                this.KeysightSessionDataComponent = data;
            }
            catch (NotImplementedException)
            {
                // Nothing.  We don't need to save the data so its fine.
                // No data to save.  Just forget this.
            }

            // Save it all to disk
            Save();
        }

        public void DeleteLogicalInstrument(string name)
        {
            // Get the logical name from the store by name
            IviLogicalName logicalName;
            try
            {
                // A logical name that does not exist makes the delete a no-op, and nothing is
                // saved.
                logicalName = mStore.LogicalNames[name];
            }
            catch (Exception)
            {
                return;
            }

            // Save session
            var session = logicalName.Session;

            // Unlink the logical name from the session so we can
            // use the generic methods above to clean up everything.
            logicalName.Session = null;

            // Clean down the orphaned session
            if (session != null)
            {
                // Each cleanup step is wrapped in its own try, so a store whose links do not match
                // still gets as far as removing the logical name.
                try
                {
                    // Dump HW asset
                    var hwAsset = session.HardwareAsset;
                    session.HardwareAsset = null;
                    if (hwAsset != null)
                    {
                        // The asset is removed by its name, not by the object reference, after the
                        // session has been unlinked from it.
                        mStore.HardwareAssets.Remove(hwAsset.Name);
                    }
                }
                catch
                {
                    // Nothing in trying to cleanup the
                    // effects of an inconsistent datastore.
                }

                // Dump SW module
                session.SoftwareModule = null;

                // Dump session
                try
                {
                    // A driver session lives in DriverSessions, so it is removed from there. Any
                    // other session is removed from Sessions.
                    if (session is IviDriverSession)
                    {
                        mStore.DriverSessions.Remove(session.Name);
                    }
                    else
                    {
                        mStore.Sessions.Remove(session.Name);
                    }
                }
                catch
                {
                    // Again, nothing to do except be
                    // annoyed at the inconsistent datastore.
                }
            }

            // Remove the logical instrument at the end...so if something
            // goes wrong above, at least we can find the logical instrument again.
            mStore.LogicalNames.Remove(name);

            // Save the (hopefully) new cleaner datastore.
            Save();
        }

        #endregion

    }
}
