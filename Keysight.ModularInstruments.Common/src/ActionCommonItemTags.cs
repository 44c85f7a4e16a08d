/*
 * Numbers the common action tags as ints, grouped by their File, View, Utility, Tools and Help
 * prefixes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Keysight.ModularInstruments.Common.Sfp
{
    #region *** Structures ***

    public enum ActionCommonItemTags : int
    {
        /// <summary>
        /// Has no initializer, so it takes 0, one below FileConnect.
        /// </summary>
        Undefined,
        FileConnect = 1,
        FileLoad = 2,
        FileSave = 3,
        FileSaveAs = 4,
        FileSaveConnection = 5,
        FileDeleteConnection = 6,
        FileExit = 7,
        ViewPreferences = 8,
        ViewAutoRefresh = 9,
        ViewRefresh = 10,
        UtilityReset = 11,
        UtilityErrors = 12,
        UtilitySelftest = 13,
        UtilityCalibration = 14,
        ToolsMonitor = 15,
        HelpContents = 16,
        HelpDriver = 17,
        HelpSupport = 18,
        HelpAbout = 19,
        HelpEula = 20,
        HelpNETDriver = 21,
        /// <summary>
        /// Values from 1000 up are kept for tags outside this common set, so 22 to 999 stay unused
        /// here.
        /// </summary>
        FirstSfpSpecificTag = 1000,
    }
    #endregion *** Structures ***



}
