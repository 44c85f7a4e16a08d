using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Keysight.ModularInstruments.Common.Sfp.ccl;
using Keysight.ModularInstruments.Common.Sfp.Properties;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// The Preferences data: the theme and font-size choices and the current selections. A new
    /// selection is applied to the windows at once and saved in the user settings.
    /// </summary>
    public class DisplayConfig : INotifyPropertyChanged
    {
        private static readonly string[] FontSizeNames = { "Tiny", "Small", "Normal", "Large", "Huge" };
        private readonly bool mTraditionalTheme;
        private string mFontSize;

        /// <param name="fontSize">The font size in use: Tiny, Small, Normal, Large or Huge.</param>
        /// <param name="traditionalTheme">Whether the Traditional theme is offered.</param>
        public DisplayConfig(string fontSize, bool traditionalTheme)
        {
            mFontSize = fontSize;
            mTraditionalTheme = traditionalTheme;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The instrument whose panel is redrawn after a change.</summary>
        public CommonInstrument Instr { private get; set; }

        public IEnumerable<string> Themes
        {
            get { return ColorSchemeManager.Instance.ColorSchemeNames.Where(name => mTraditionalTheme || name != "Traditional").ToList(); }
        }

        public string Theme
        {
            get { return ColorSchemeManager.Instance.CurrentColorScheme; }
            set
            {
                ColorSchemeManager.Instance.CurrentColorScheme = value;
                Settings.Default.CurrentTheme = value;
                Saved("Theme");
            }
        }

        public IEnumerable<string> FontSizes
        {
            get { return FontSizeNames; }
        }

        public string FontSize
        {
            get { return mFontSize; }
            set
            {
                mFontSize = value;
                if (Globals.mainWindow != null)
                {
                    Globals.mainWindow.SetFont(value);
                }
                Settings.Default.FontSize = value;
                Saved("FontSize");
            }
        }

        private void Saved(string propertyName)
        {
            Settings.Default.Save();
            if (Instr != null)
            {
                Instr.Refresh();
            }
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
