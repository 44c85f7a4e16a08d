using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace Keysight.ModularInstruments.Common.Sfp.ccl
{
    ///
    /// <summary>
    /// The PlatformManager will manage what resources are appropriate for the instrument that the GUI is loaded within.
    /// </summary>
    public class PlatformManager
    {
        /// <summary>
        /// We're going to apply a singleton to the Platform manager because there really shouldn't be a need for more than one.
        /// Having more than one could cause resources not to get cleared as they might be loaded in multiple instances of the platformmanager.
        /// </summary>
        #region singleton

        /// <summary>
        /// This variable holds the singleton reference
        /// </summary>
        private static PlatformManager mInstance;

        /// <summary>
        /// Public interface for getting the instance of the PlatformManager.
        /// This will instantiate a new one of there isn't already an instance of it.
        /// </summary>
        public static PlatformManager Instance
        {
            // The first read creates the manager, and its constructor registers itself as the
            // single instance.
            get
            {
                if (mInstance == null)
                {
                    // The constructor has already stored this object in mInstance, so this
                    // assignment leaves the reference unchanged.
                    mInstance = new PlatformManager();
                    return mInstance;
                }
                else
                {
                    return mInstance;
                }
            }
        }

        #endregion singleton

        /// <summary>
        /// When true it indicates that the _platformLevel variable is locked and will not vary.  
        /// When false it indicates that the platform level is determined by the operating system version on the machine this control is running on.
        /// </summary>
        private bool _forcePlatform = false;

        /// <summary>
        /// Custom platform level resources that should be applied for the specified platform and override the internal defaults
        /// </summary>
        private Dictionary<Common.Platform, ResourceDictionary> _customPlatformDictionaries = new Dictionary<Common.Platform, ResourceDictionary>();

        /// <summary>
        /// Internally defined platform level resources specifically for the platform
        /// </summary>
        private Dictionary<Common.Platform, ResourceDictionary> _internalPlatformDictionaries = new Dictionary<Common.Platform, ResourceDictionary>();

        /// <summary>
        /// The platform level that is used when the platform has been forced
        /// </summary>
        private Common.Platform _platformLevel = Common.Platform.XP;

        /// <summary>
        /// Constructor for the PlataformManager. This should never get invoked outside the Instance property.
        /// </summary>
        public PlatformManager()
        {
            // A second direct construction throws, so callers must go through Instance rather than
            // the public constructor.
            if (mInstance == null)
            {
                mInstance = this;
            }
            else
            {
                throw new ApplicationException("The PlatformManager should be a singleton. You should not instantiate multiple versions of it");
            }

            // The virtual desktop rectangle is refreshed once, when the single manager is created.
            GuiUtils.UpdateVirtualDesktopRect();

            //Internally defined Platforms
            AddPlatformDictionary(_internalPlatformDictionaries, Common.Platform.XP, new Resources.Platforms.Accl_XP_PlatformResources());
        }

        /// <summary>
        /// Allows the setting and forcing of the platform level.
        /// This will force it to always use the specified platform
        /// This property can be enforced on application startup BUT MUST BE SET BEFORE ANY LIBRARY RESOURCES ARE LOADED.
        /// Once resources are loaded it WILL NOT WORK. A bug exists that makes it impossible to remove custom platform resources once they are loaded
        /// </summary>
        public Common.Platform PlatformLevel
        {
            get
            {
                // While the platform is forced, the operating system version is ignored
                // completely.
                if (_forcePlatform == true)
                {
                    return _platformLevel;
                }
                else
                {
                    // XP is the fallback for any platform ID the switch does not name.
                    Common.Platform retVal = Common.Platform.XP;
                    switch (Environment.OSVersion.Platform)
                    {
                        //Windows 95 or Windows 98
                        case PlatformID.Win32Windows:
                            retVal = Common.Platform.XP;
                            break;
                        case PlatformID.Win32NT:
                            // An NT major version of 5 or lower maps to XP.
                            if (Environment.OSVersion.Version.Major <= 5)
                            {
                                retVal = Common.Platform.XP;
                            }
                            //Vista Major = 6 Minor 0
                            //Windows 7 Major = 6 Minor 1
                            else if (Environment.OSVersion.Version.Major == 6)
                            {
                                //Vista
                                if (Environment.OSVersion.Version.Minor == 0)
                                {
                                    retVal = Common.Platform.Vista;
                                }
                                //Windows 7, and 8 or 8.1 (minor 2 or 3)
                                if (Environment.OSVersion.Version.Minor >= 1)
                                {
                                    retVal = Common.Platform.Windows7;
                                }
                            }
                            else if (Environment.OSVersion.Version.Major > 6)
                            {
                                Trace.WriteLine("The OS is not recognized. Since its newer than Windows 7 we'll assume it supports WPF and the Aero interface");
                                retVal = Common.Platform.Windows7;
                            }
                            break;
                    }
                    return retVal;
                }
            }

            set
            {
                // Setting the level forces it permanently, because no member turns _forcePlatform
                // back off.
                _forcePlatform = true;
                _platformLevel = value;
                // Resources are reapplied at once, so this runs against Application.Current and
                // needs a running application.
                ApplyPlatformResources();
            }
        }

        /// <summary>
        /// Call this to update the resource dictionaries. This should be called after adding/removing the custom platform dictionaries.
        /// </summary>
        public void ApplyPlatformResources()
        {
            // Internal resources are merged first and custom ones after, so custom entries take
            // precedence over the internal defaults for the same keys.
            ApplyPlatformDictionary(_internalPlatformDictionaries);
            ApplyPlatformDictionary(_customPlatformDictionaries);
        }

        /// <summary>
        /// Call this to remove any prior platform resource dictionaries prior to updating the resources.
        /// This should be called before adding/removing the custom platform dictionaries.
        /// </summary>
        public void ClearPlatformResources()
        {
            // Custom dictionaries are cleared before the internal ones, the reverse of the order
            // used to apply them.
            ClearPlatformDictionary(_customPlatformDictionaries);
            ClearPlatformDictionary(_internalPlatformDictionaries);
        }

        /// <summary>
        /// Adds a custom (outside of Visa resource dictionary) platform level resource dictionary to the platform manager
        /// </summary>
        /// <param name="platform">Platform level for the group of resources that are needed</param>
        /// <param name="platformResources">ResourceDictionary that contains all the resources needed for the platform</param>
        /// <returns>Returns True if it added the resource successfully or False if there was a failure</returns>
        public bool AddCustomPlatformDictionary(Common.Platform platform, ResourceDictionary platformResources)
        {
            // Adding a dictionary does not merge it into the application; ApplyPlatformResources
            // must be called afterwards.
            return AddPlatformDictionary(_customPlatformDictionaries, platform, platformResources);
        }

        /// <summary>
        /// Removes a custom (outside of Visa resource dictionary) platform level resource dictionary from the platform manager
        /// </summary>
        /// <param name="platform">Platform level for the group of resources that are needed</param>
        /// <returns>Returns True if it removed the resource successfully or False if there was a failure</returns>
        public bool RemoveCustomPlatformDictionary(Common.Platform platform)
        {
            // Removing a dictionary here does not unmerge it, so call ClearPlatformResources first
            // while the entry still exists.
            return RemovePlatformDictionary(_customPlatformDictionaries, platform);
        }

        /// <summary>
        /// Utility method that takes in a set of platform dependent resources and stores them internally.
        /// </summary>
        /// <param name="dictionary">The internal platform dictionary to add to (i.e. _internalPlatformDictionaries or _customPlatformDictionaries)</param>
        /// <param name="platform">Platform level for the group of resources that are needed</param>
        /// <param name="platformResources">ResourceDictionary that contains all the resources needed for the platform</param>
        /// <returns>True if it successfully added this, false if not</returns>
        internal static bool AddPlatformDictionary(Dictionary<Common.Platform, ResourceDictionary> dictionary, Common.Platform platform, ResourceDictionary platformResources)
        {
            if (dictionary == null)
            {
                Trace.WriteLine("The platform dictionaries object is null. Cannot add a new platform specific resource dictionary at this time");
                return false;
            }

            // Only one dictionary is allowed per platform, so a duplicate add returns false and
            // leaves the existing entry untouched.
            if (dictionary.ContainsKey(platform))
            {
                Trace.WriteLine("A platform specific resource dictionary for this platform already exists. You're only allowed one resource dictionary to account for all platform specific needs");
                return false;
            }

            // A null platformResources is accepted here; ApplyPlatformDictionary skips it later.
            dictionary.Add(platform, platformResources);
            return true;
        }

        /// <summary>
        /// Utility method that takes in a set of platform dependent resources and removes the resource.
        /// </summary>
        /// <param name="dictionary">The internal platform dictionary to remove from (i.e. _internalPlatformDictionaries or _customPlatformDictionaries)</param>
        /// <param name="platform">Platform level for the resource that should be removed</param>
        /// <returns>True if it successfully removed this, false if not</returns>
        internal static bool RemovePlatformDictionary(Dictionary<Common.Platform, ResourceDictionary> dictionary, Common.Platform platform)
        {
            if (dictionary == null)
            {
                Trace.WriteLine("The platform dictionaries object is null. Cannot add a new platform specific resource dictionary at this time");
                return false;
            }

            // A platform with no entry returns false and writes a trace line; it does not throw.
            if (dictionary.ContainsKey(platform))
            {
                if (dictionary.Remove(platform) == true)
                {
                    return true;
                }
                else
                {
                    Trace.WriteLine("Failed to remove the entry from the platform specific dictionary");
                    return false;
                }
            }
            else
            {
                Trace.WriteLine("The resource dictionary you are attempting to remove does not exist. Operation failed");
                return false;
            }
        }

        /// <summary>
        /// Applies the specified platform dictionary to the application resources.
        /// Any previously applied dictionaries from the same collection are removed first.
        /// </summary>
        /// <param name="dictionary">The platform dictionary to apply (i.e. _internalPlatformDictionaries or _customPlatformDictionaries)</param>
        internal void ApplyPlatformDictionary(Dictionary<Common.Platform, ResourceDictionary> dictionary)
        {
            if (dictionary == null)
            {
                return;
            }

            // Every dictionary from this collection is unmerged first, so after a platform change
            // only the current level's dictionary is left merged.
            ClearPlatformDictionary(dictionary);

            // The PlatformLevel getter is read twice here; while the platform is not forced, both
            // reads query the OS.
            if (dictionary.ContainsKey(this.PlatformLevel))
            {
                ResourceDictionary resourceDictionary = dictionary[this.PlatformLevel] as ResourceDictionary;
                if (resourceDictionary != null)
                {
                    // The dictionary is appended to the merged dictionaries, so it overrides
                    // dictionaries merged earlier.
                    Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
                }
            }
        }

        /// <summary>
        /// All the platform dependent resources are stored in a collection of rsource dictionaries along with this Enumeration
        /// We only want to know if a specific one is loaded, so we'll loop through them all and check 
        /// </summary>
        /// <param name="dictionary">The platform dictionary to remove (i.e. _internalPlatformDictionaries or _customPlatformDictionaries)</param>
        internal static void ClearPlatformDictionary(Dictionary<Common.Platform, ResourceDictionary> dictionary)
        {
            if (dictionary == null)
            {
                return;
            }

            // The loop visits every enum value, not only the current level, so resources merged
            // under an earlier level are removed too.
            foreach (Common.Platform key in Enum.GetValues(typeof(Common.Platform)))
            {
                if (dictionary.ContainsKey(key))
                {
                    ResourceDictionary resDict = dictionary[key] as ResourceDictionary;
                    // Removal happens only when this exact instance is merged; an equal copy is
                    // not matched.
                    if (resDict != null && Application.Current.Resources.MergedDictionaries.Contains(resDict))
                    {
                        Application.Current.Resources.MergedDictionaries.Remove(resDict);
                    }
                }
            }
        }
    }
}
