using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Diagnostics;
using SC = System.Configuration;
using System.Windows;

namespace Keysight.ModularInstruments.Common.Sfp.ccl
{


    /// <summary>
    /// Process-wide registry of named colour schemes. Installing a scheme copies its listed brushes
    /// into Application.Current.Resources.
    /// </summary>
    public class ColorSchemeManager
    {
        private static ColorSchemeManager mInstance;
        public static ColorSchemeManager Instance
        {
            get
            {
                // Not thread-safe, so first access belongs on the UI thread.
                if (mInstance == null)
                {
                    mInstance = new ColorSchemeManager();
                    return mInstance;
                }
                else
                {
                    return mInstance;
                }
            }
        }
        private string _currentSchemeName;
        private Dictionary<string, ResourceDictionary> _colorSchemeResources = new Dictionary<string, ResourceDictionary>();

        /// <summary>
        /// Public, but only the first construction succeeds, and that includes an implicit one
        /// through Instance. Any later call throws. Construct once or use Instance only.
        /// </summary>
        public ColorSchemeManager()
        {
            if (mInstance == null)
            {
                mInstance = this;
            }
            else
            {
                throw (new ApplicationException("The ColorSchemeManager should be a singleton. You should not instantiate multiple versions of it"));
            }
            // The built-in scheme names are therefore always present, so custom schemes cannot
            // reuse them.
            AddInternalColorSchemes();            
        }

        public System.Collections.Generic.IEnumerable<string> ColorSchemeNames
        {
            get
            {
                return _colorSchemeResources.Keys;
            }
        }
        /// <summary>
        /// This is the element names for the color scheme Brushes that this instance has to handle.
        /// </summary>
        /// <remarks>
        /// You can add new element names here or you can commnet out elements if they are not in use by your form/app.
        /// The only requirements is that the element is declared to be of type color (this is not checked for)
        /// </remarks>
		static string[] _colorSchemeElementNames =
			{
				"AcclActiveBorderBrush",
				"AcclActiveBorderBrushColor",
				"AcclControlBrush",
				"AcclControlDarkBrush",
				"AcclControlDarkBrushColor",
				"AcclControlDarkDarkBrush",
				"AcclControlDarkDarkBrushColor",
				"AcclControlLightBrush",
				"AcclControlLightBrushColor",
				"AcclControlLightLightBrush",
				"AcclControlLightLightBrushColor",
				"AcclControlTextBrush",
				"AcclControlTextBrushColor",
				"AcclGradientActiveCaptionBrush",
				"AcclGrayTextBrush",
				"AcclGrayTextBrushColor",
				"AcclHighlightBrush",
				"AcclHighlightBrushColor",
				"AcclHotTrackBrush",
				"AcclHotTrackBrushColor",
				"AcclInactiveBorderBrush",
				"AcclInactiveBorderBrushColor",
				"AcclMenuHighlightBrush",
				"AcclScrollBarBrush",
				"AcclWindowBrush",
				"AcclWindowBrushColor0",
				"AcclWindowBrushColor1",
				"AcclWindowFrameBrush",
				"AcclAboutBoxBackgroundColor",
				"AcclAboutBoxOuterGradientColor",
				"AcclActiveBorderAeroHaloBrush",
                "AcclVerticalGradientActiveCaptionBrush",
                "AcclDisabledControlBrush",
                "AcclHorizontalControlGradientBrush",
                "AcclVerticalControlGradientBrush",
                "AcclHorizontalInverseControlGradientBrush",
                "AcclVerticalInverseControlGradientBrush",
                "AcclHorizontalControlSubtleGradientBrush",
                "AcclVerticalControlSubtleGradientBrush",
                "AcclHorizontalInverseControlSubtleGradientBrush",
                "AcclVerticalInverseControlSubtleGradientBrush",
                "AcclAlternatingRowBrush1",
                "AcclAlternatingRowBrush2",
                "AcclDragDropBorderBrush",
                "AcclActiveBorderAeroHaloBrush",
                "AcclButtonStrokeBrush",
                "AcclGradientFillBrush",
                "AcclHyperlinkForegroundBrush",
                "AcclHyperlinkMouseOverForegroundBrush",
                "AcclCustomBrush1",
                "AcclCustomBrush2",
                "AcclCustomBrush3",
                "AcclCustomBrush4",
                "AcclCustomBrush5",
                "AcclCustomBrush6",
                "AcclCustomBrush7",
                "AcclCustomBrush8",
                "AcclCustomBrush9",
                "AcclCustomBrush10",
                "AcclAlternativeRowListControlBrush",
				"RaisedTextDropShadowEffect",
				"DefaultButtonDropShadowEffect",
				"ToolbarButtonDropShadowEffect",
                "ToolbarButtonTextEffect"
			};
        // These are the Brushes we truely need for the Color scheme Test to work
        static private string s_sampleBrushResKey = "AcclGradientActiveCaptionBrush";
        /// <summary>
        /// A scheme must provide a Brush under this key and under the sample key, or the Get
        /// methods fail when they cast.
        /// </summary>
        static private string s_controlForegroundResKey = "AcclControlTextBrush";

        /// <summary>
        /// Gets or sets the name of the active color scheme.
        /// </summary>
        public string CurrentColorScheme
        {
            get { return _currentSchemeName; }
            set
            {
                // Setting the current name again does nothing, even if the scheme's brushes were
                // changed since. An unknown name throws, and null throws from ContainsKey.
                if (_currentSchemeName != value)
                {
                    if (_colorSchemeResources.ContainsKey(value))
                    {
                        InstallColorScheme(value);
                        // The name is updated only after the install succeeds.
                        _currentSchemeName = value;
                    }
                    else
                    {
                        throw new ArgumentException(string.Format("The color scheme {0} does not exist", value));
                    }
                }
            }
        }

        /// <summary>
        /// Get the colors of a specific color scheme.
        /// </summary>
        /// <remarks>
        /// The returned 'dictionary' contains all the colors required for the standard colorscheme names required by this manager.
        /// </remarks>
        /// <param name="colorSchemeName">The name of the color scheme</param>
        /// <returns></returns>
        public ResourceDictionary GetColorSchemeResources(string colorSchemeName)
        {
            // Trace.Assert does not stop execution, so an unknown name then throws
            // KeyNotFoundException.
            Trace.Assert(_colorSchemeResources.ContainsKey(colorSchemeName), "No such color scheme: " + colorSchemeName);
            return _colorSchemeResources[colorSchemeName];
        }

        /// <summary>
        /// Sample Color scheme brush, can be used to test a color scheme
        /// </summary>
        /// <param name="colorSchemeName"></param>
        /// <returns></returns>
        public Brush GetSampleColorSchemeBrush(string colorSchemeName)
        {
            Trace.Assert(_colorSchemeResources.ContainsKey(colorSchemeName), "No such color scheme: " + colorSchemeName);
            ResourceDictionary cs = _colorSchemeResources[colorSchemeName];
            return (Brush)cs[s_sampleBrushResKey];
        }

        public Brush GetColorSchemeControlForeground(string colorSchemeName)
        {
            Trace.Assert(_colorSchemeResources.ContainsKey(colorSchemeName), "No such color scheme: " + colorSchemeName);
            ResourceDictionary cs = _colorSchemeResources[colorSchemeName];
            return (Brush)cs[s_controlForegroundResKey];
        }

        /// <summary>
        /// Add the color schemes that were written into this module
        /// </summary>
        private void AddInternalColorSchemes()
        {
			// Add the Midnight color scheme
			//
			_colorSchemeResources.Add("Midnight", new Ccl.Resources.ColorSchemes.Midnight());

			// Add the Platinum color scheme
			//
			_colorSchemeResources.Add("Platinum", new Resources.ColorSchemes.Platinum());

			// Add the Traditional color scheme
			//
			_colorSchemeResources.Add("Traditional", new Resources.ColorSchemes.OSDefaults());

        }

        /// <summary>
        /// Add a color scheme which is customized by the host application/form.
        /// The colorSchemeName cannot be one of the already registered color scheme names.
        /// </summary>
        /// <param name="colorSchemeName">The unique name of the new color scheme</param>
        /// <param name="colorSchemeResources">The ResourceDictionary containing the elements of this color scheme</param>
        public void AddCustomColorScheme(string colorSchemeName, ResourceDictionary colorSchemeResources)
        {
            // Names are case-sensitive, and a null name throws from ContainsKey.
            if (_colorSchemeResources.ContainsKey(colorSchemeName))
            {
                throw (new ArgumentException("This color scheme name already exists. Please choose a unique name"));
            }
            _colorSchemeResources.Add(colorSchemeName, colorSchemeResources);
        }


        /// <summary>
        /// Set a new value for one of the exisiting Color scheme element names.
        /// </summary>
        /// <param name="colorSchemeName">Name of one of the internal color scheme names, or a custom name. The color scheme must exists already.</param>
        /// <param name="brushName">If a valid known brush name the brush value is  substituted with the new value</param>
        /// <param name="brushValue">A valid value that is substituted for the specific brushName</param>
        public void SetBrushValue(string colorSchemeName, string brushName, Brush brushValue)
        {
            // Only keys that already exist can be replaced. Replacing one does not update the
            // application resources until the scheme is installed again.
            if (_colorSchemeResources.ContainsKey(colorSchemeName) &&
                    brushName != null &&
                    brushValue != null)
            {
                if (_colorSchemeResources[colorSchemeName].Contains(brushName))
                {
                    _colorSchemeResources[colorSchemeName].Remove(brushName);
                    _colorSchemeResources[colorSchemeName].Add(brushName, brushValue);
                }
                else
                {
                    throw (new ArgumentException(string.Format("The color scheme {0} exists but does not have a Brush named: {1}. You can only set brush values for brushes currently found in the color scheme", colorSchemeName, brushName)));
                }
            }
            else
            {
                throw(new ArgumentException(string.Format("The color scheme {0} does not exist. You can only set brush values for existing color schemes", colorSchemeName)));
            }
        }


        /// <summary>
        /// Internal method to make a specific color scheme active.
        /// </summary>
        /// <param name="colorSchemeName"></param>
        private void InstallColorScheme(string colorSchemeName)
        {
            Trace.Assert(_colorSchemeResources.ContainsKey(colorSchemeName), "No such color scheme: " + colorSchemeName);
            if (!_colorSchemeResources.ContainsKey(colorSchemeName))
            {
                throw (new ArgumentException("The color scheme {0} does not exist", colorSchemeName));
            }
            ResourceDictionary resDict = _colorSchemeResources[colorSchemeName];  // the one we need to apply
			// Every listed key is assigned, including keys the scheme lacks, which then get null.
			// One name appears twice in the list and is simply written twice.
			foreach (string name in _colorSchemeElementNames)
			{
				if (name != null)
				{
					Application.Current.Resources[name] = resDict[name];
				}
			}
        }

    }
}
