using System.Windows;
using Keysight.ModularInstruments.Common.Sfp.Properties;
using Forms = System.Windows.Forms;

namespace Keysight.ModularInstruments.Common.Sfp
{
    #region *** Public Enumerations ***

    /// <summary>
    /// This enum is preset in the framework for cross-initializing Controller and Panel
    /// at one function call
    /// </summary>
    public enum SpecialButtons
    {
        /// <summary>
        /// Member order fixes the numeric values; add new buttons at the end.
        /// </summary>
        UpButton,
        DownButton,
        MinButton,
        MaxButton,
        ZeroButton
    }

    /// <summary>
    /// GUI Skins
    /// </summary>
    public enum Skin
    {
        /// <summary>
        /// OSDefaults is 0, the default value of a Skin field.
        /// </summary>
        OSDefaults,
        PremiumAcclNamedStyles,
        Premium
    }
    #endregion *** Public Enumerations ***

    #region *** Internal Enumerations ***

    /// <summary>
    /// Window chrome style; internal, so only this assembly depends on its values.
    /// </summary>
    internal enum Chrome
    {
        NoChrome,
        TitleBarStyle,
        NoTitleBarStyle,
        StandardStyle
    }
    #endregion *** Internal Enumerations ***
}
