/*
 * Keeps one shared SkinManager that owns one ResourceDictionary per Skin, built at construction,
 * and switches the application's look by swapping which of them sits in
 * Application.Current.Resources.MergedDictionaries. Setting CurrentSkin removes every skin
 * dictionary that is currently merged and then merges the chosen one. Setting CurrentChrome
 * restyles the main window by resource key, but only while the Premium skin is active, so the skin
 * should be set before the chrome. Both setters need Application.Current, and chrome also needs
 * its MainWindow.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Diagnostics;
using System.Threading;
using Keysight.ModularInstruments.Common.Sfp.Ccl.Resources.Skins.PremiumSkin;
using Keysight.ModularInstruments.Common.Sfp.ccl.Resources.Skins.OSDefaultsSkin;
using Keysight.ModularInstruments.Common.Sfp.ccl.Resources.Skins;

namespace Keysight.ModularInstruments.Common.Sfp
{
	/// <summary>
	/// Keeps track of the skin currently in use. There may be
	/// multiple skins installed, but only one active at one time
	/// </summary>
    public class SkinManager
    {
        #region singleton/initializer stuff
        private static SkinManager mInstance;
        public static SkinManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new SkinManager();
                    return mInstance;
                }
                else
                    return mInstance;
            }
        }
        Skin _skin;
        Chrome _currentChrome;

        Dictionary<Skin, ResourceDictionary> _skinDictionaries = new Dictionary<Skin, ResourceDictionary> ();

        public SkinManager ()
		{
            // Construction and Instance share mInstance: a direct new registers itself, and any
            // second construction throws, including one after Instance has already created the
            // object.
            if (mInstance == null)
                mInstance = this;
            else
                throw new ApplicationException ("The SkinManager should be a singleton. You should not instantiate multiple versions of it");
            InitializeSkinDictionaries ();
		}
        #endregion

        #region public properties/methods
        public Skin CurrentSkin {
            get {
                return _skin;
            }

            set {
                SetSkinProperty (value);
            }
        }
        void SetSkinProperty (Skin value) {
            // _skin starts at the enum's default value, so assigning that same value first returns
            // here without installing anything.
            if (_skin == value)
                return;
            
            // Only the keys added in InitializeSkinDictionaries are accepted; any other value is
            // traced and leaves the current skin unchanged.
            if (_skinDictionaries.ContainsKey (value)) {
                InstallSkinResources (value);
                _skin = value; 
            }
            else {
                Trace.WriteLine ("Unknown skin = " + value.ToString ());
            }
        }
        void InstallSkinResources (Skin newSkin) {
            Trace.Assert (_skinDictionaries.ContainsKey (newSkin));
            // Removing first keeps at most one skin dictionary merged. Otherwise styles from two
            // skins could both resolve, with the later merged dictionary taking precedence.
            ClearPreviousSkins ();
            Application.Current.Resources.MergedDictionaries.Add (_skinDictionaries [newSkin]);
        }
        void ClearPreviousSkins () {
            foreach (Skin oldSkin in Skins) {
                // Only dictionaries actually merged are removed. Merged dictionaries not owned by
                // this manager are left in place.
                if (Application.Current.Resources.MergedDictionaries.Contains (_skinDictionaries [oldSkin])) {
                    Trace.WriteLine ("Removing oldSkin: " + oldSkin.GetType().Name + " on thread: " + Thread.CurrentThread.Name);
                    Application.Current.Resources.MergedDictionaries.Remove (_skinDictionaries [oldSkin]);
                    Trace.WriteLine ("Removed oldSkin: " + oldSkin.GetType ().Name + " on thread: " + Thread.CurrentThread.Name);
                }
            }
        }
        void InitializeSkinDictionaries () {
            // These three keys define the full set of skins. Adding the same key twice would throw
            // when the constructor runs.
            _skinDictionaries.Add (Skin.PremiumAcclNamedStyles, new PremiumSkinAcclNamedStyles());
            _skinDictionaries.Add(Skin.Premium, new PremiumSkin());
            _skinDictionaries.Add(Skin.OSDefaults, new OSDefaultsSkin());
        }

        /// <summary>
        /// The skin resource is a module resource, it can only
        /// be get and set by AccessLibrary and nothing to do with the
        /// applications.
        /// </summary>
        public IEnumerable<Skin> Skins {
            get {
                return _skinDictionaries.Keys;
            }
        }

        public ResourceDictionary GetSkinResources (Skin skin) {
            // Trace.Assert only reports the problem. An unknown skin still reaches the indexer,
            // which throws KeyNotFoundException.
            Trace.Assert (_skinDictionaries.ContainsKey (skin), "No such skin: " + skin);
            return _skinDictionaries [skin];
        }

        internal IEnumerable<string> Chromes {
            get {
                string [] names = Enum.GetNames(typeof(Chrome));
                return names;
            }
        }

        internal Chrome CurrentChrome {
            get { return _currentChrome; }
            set {
                // This rejects integers cast to Chrome that have no declared name. The throw
                // happens before ApplyChrome, so the window and _currentChrome stay unchanged.
                if (Enum.IsDefined (typeof(Chrome), value)) {
                    ApplyChrome (value);
                    _currentChrome = value;
                }
                else {
                    throw new ArgumentException ("The desired main window chrome does not exist");
                }
            }
        }
        void ApplyChrome (Chrome chromeName) {
            // Outside the Premium skin neither branch runs, so the window keeps its style while
            // _currentChrome is still updated. SetResourceReference looks the key up dynamically,
            // so the style follows later skin dictionary swaps.
            if ((chromeName == Chrome.TitleBarStyle) &&
                (Instance.CurrentSkin == Skin.Premium)) {
                    Application.Current.MainWindow.SetResourceReference (FrameworkElement.StyleProperty, "AcclDefaultMainWindowStyle");
             }
            else if ((chromeName == Chrome.NoTitleBarStyle) &&
                (Instance.CurrentSkin == Skin.Premium)) {
                Application.Current.MainWindow.SetResourceReference (FrameworkElement.StyleProperty, "AcclMainWindowNoTitleBarPremiumStyle");
            }
        }
        #endregion
    }

 }
