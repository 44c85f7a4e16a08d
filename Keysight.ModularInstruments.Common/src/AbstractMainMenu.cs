/*
 * Builds a set of WPF top-level menus (File, View, Configure, Utility, Tools and Help), each
 * created item tagged with an action value and wired to one shared click handler. Each Create
 * method appends its menu to the shared mMainMenu list and also returns it, so the order of the
 * calls sets the order of the menus, and a subclass can add to or trim them with RemoveMenuItem. A
 * click goes first to mCommonInstr.MenuHandler, and only when that reports the click as not
 * consumed does mGenericInstr.HandleAction receive the item's Tag. mGenericInstr.IsLiveSfp decides
 * whether File gets connection items or View gets an auto-refresh check item.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// The <c>AbstractMainMenu</c> class is common for AgilentPxi and AgilentPathWave main menus
    /// </summary>
    public abstract class AbstractMainMenu
    {
        /// <summary>
        /// These are the values passed as the elipsis argument of GetNewMenuItem; ELIPSIS makes the
        /// header end in "...".
        /// </summary>
        protected static bool ELIPSIS = true;
        protected static bool NO_ELIPSIS = false;

        /// <summary>
        /// Supplies IsLiveSfp, which decides the menu content, and receives HandleAction for every
        /// click that mCommonInstr does not consume.
        /// </summary>
        protected GenericInstrument mGenericInstr;
        /// <summary>
        /// Gets the first chance at every click, and is the binding source for the auto-refresh
        /// check state.
        /// </summary>
        protected CommonInstrument mCommonInstr;
        /// <summary>
        /// Holds the top-level menus in the order the Create methods ran; MainMenu hands out this
        /// same list, so later additions are visible to callers.
        /// </summary>
        protected List<MenuItem> mMainMenu;

        /// <summary>Constructor</summary>
        public AbstractMainMenu(GenericInstrument theGenericInstrument, CommonInstrument theCommonInstrument)
        {
            mGenericInstr = theGenericInstrument;
            mCommonInstr = theCommonInstrument;
            mMainMenu = new List<MenuItem>();
        }

        /// <summary>Create a File menu</summary>
        protected MenuItem CreateFileMenu()
        {
            MenuItem menuItem1 = new MenuItem();
            menuItem1.Header = Properties.Resources.mainMenuFile;

            // The Connect, Save Connection and Delete Connection items appear only when IsLiveSfp
            // is false; the remaining File items are always added.
            if (!mGenericInstr.IsLiveSfp)
            {
                MenuItem menuItemFileConnect = GetNewMenuItem(Properties.Resources.mainMenuFileConnect, ELIPSIS, ActionCommonItemTags.FileConnect);
                menuItem1.Items.Add(menuItemFileConnect);

                MenuItem menuItemFileSaveConnection = GetNewMenuItem(Properties.Resources.mainMenuFileSaveConnection, ELIPSIS, ActionCommonItemTags.FileSaveConnection);
                menuItem1.Items.Add(menuItemFileSaveConnection);

                MenuItem menuItemFileDeleteConnection = GetNewMenuItem(Properties.Resources.mainMenuFileDeleteConnection, ELIPSIS, ActionCommonItemTags.FileDeleteConnection);
                menuItem1.Items.Add(menuItemFileDeleteConnection);
            }

            MenuItem menuItemFileSaveAs = GetNewMenuItem(Properties.Resources.mainMenuFileSaveAs, ELIPSIS, ActionCommonItemTags.FileSaveAs);
            menuItem1.Items.Add(menuItemFileSaveAs);

            MenuItem menuItemFileLoad = GetNewMenuItem(Properties.Resources.mainMenuFileLoad, ELIPSIS, ActionCommonItemTags.FileLoad);
            menuItem1.Items.Add(menuItemFileLoad);

            // Exit runs directly, so it is the one File item without an ellipsis.
            MenuItem menuItemFileExit = GetNewMenuItem(Properties.Resources.mainMenuFileExit, NO_ELIPSIS, ActionCommonItemTags.FileExit);
            menuItem1.Items.Add(menuItemFileExit);

            mMainMenu.Add(menuItem1);
            return menuItem1;
        }

        /// <summary>Create a View menu</summary>
        protected MenuItem CreateViewMenu()
        {
            MenuItem menuItem1 = new MenuItem();
            menuItem1.Header = Properties.Resources.mainMenuView;

            MenuItem viewsPreferences = GetNewMenuItem(Properties.Resources.mainMenuViewPreferences, ELIPSIS, ActionCommonItemTags.ViewPreferences);
            menuItem1.Items.Add(viewsPreferences);

            // The auto-refresh toggle exists only in live mode, the opposite condition to the File
            // menu's connection items.
            if (mGenericInstr.IsLiveSfp)
            {
                MenuItem autoRefreshMenuItem = GetNewMenuItem(Properties.Resources.mainMenuViewAutoRefresh, NO_ELIPSIS, ActionCommonItemTags.ViewAutoRefresh);
                autoRefreshMenuItem.IsCheckable = true;
                autoRefreshMenuItem.DataContext = mCommonInstr;
                // The "IsAutoRefresh" path is resolved against the DataContext set on the line
                // above, which is mCommonInstr.
                autoRefreshMenuItem.SetBinding(MenuItem.IsCheckedProperty, "IsAutoRefresh");
                // Each time the View submenu opens, a change notification for IsAutoRefresh is
                // raised so the binding re-reads it and the check mark shows the current value.
                menuItem1.SubmenuOpened += UpdateViewsMenuProperties;
                menuItem1.Items.Add(autoRefreshMenuItem);
            }

            mMainMenu.Add(menuItem1);
            return menuItem1;
        }

        /// <summary>Create a configure menu</summary>
        protected MenuItem CreateConfigureMenu()
        {
            // The Configure menu is returned empty, so any items must be added through the
            // returned MenuItem.
            MenuItem menuItem1 = new MenuItem();
            menuItem1.Header = Properties.Resources.mainMenuConfigure;

            mMainMenu.Add(menuItem1);
            return menuItem1;
        }

        /// <summary>Create a utility menu</summary>
        protected MenuItem CreateUtilityMenu()
        {
            MenuItem menuItem1 = new MenuItem();
            menuItem1.Header = Properties.Resources.mainMenuUtility;

            MenuItem menuItemUtilityReset = GetNewMenuItem(Properties.Resources.mainMenuUtilityReset, NO_ELIPSIS, ActionCommonItemTags.UtilityReset, Properties.Resources.mainMenuUtilityResetTooltip);
            menuItem1.Items.Add(menuItemUtilityReset);

            menuItem1.Items.Add(new Separator());

            MenuItem menuItemUtilityErrors = GetNewMenuItem(Properties.Resources.mainMenuUtilityErrors, ELIPSIS, ActionCommonItemTags.UtilityErrors, Properties.Resources.mainMenuUtilityErrorsTooltip);
            menuItem1.Items.Add(menuItemUtilityErrors);

            MenuItem menuItemUtilitySelftest = GetNewMenuItem(Properties.Resources.mainMenuUtilitySelftest, ELIPSIS, ActionCommonItemTags.UtilitySelftest, Properties.Resources.mainMenuUtilitySelftestTooltip);
            menuItem1.Items.Add(menuItemUtilitySelftest);

            mMainMenu.Add(menuItem1);
            return menuItem1;
        }

        /// <summary>Create a Tools menu</summary>
        protected MenuItem CreateToolsMenu()
        {
            MenuItem menuItem1 = new MenuItem();
            menuItem1.Header = Properties.Resources.mainMenuTools;

            MenuItem menuItemTools = GetNewMenuItem(Properties.Resources.mainMenuToolsMonitor, NO_ELIPSIS, ActionCommonItemTags.ToolsMonitor, Properties.Resources.mainMenuToolsMonitorTooltip);
            menuItem1.Items.Add(menuItemTools);

            mMainMenu.Add(menuItem1);
            return menuItem1;
        }

        /// <summary>Create a Help menu</summary>
        protected MenuItem CreateHelpMenu()
        {
            MenuItem menuItem1 = new MenuItem();
            menuItem1.Header = Properties.Resources.mainMenuHelp;

            MenuItem menuItemHelpContents = GetNewMenuItem(Properties.Resources.mainMenuHelpContents, NO_ELIPSIS, ActionCommonItemTags.HelpContents);
            menuItem1.Items.Add(menuItemHelpContents);

            MenuItem menuItemHelpDriver = GetNewMenuItem(Properties.Resources.mainMenuHelpDriver, NO_ELIPSIS, ActionCommonItemTags.HelpDriver);
            menuItem1.Items.Add(menuItemHelpDriver);

            MenuItem menuItemHelpSupport = GetNewMenuItem(Properties.Resources.mainMenuHelpSupport, NO_ELIPSIS, ActionCommonItemTags.HelpSupport);
            menuItem1.Items.Add(menuItemHelpSupport);

            MenuItem menuItemHelpAbout = GetNewMenuItem(Properties.Resources.mainMenuHelpAbout, NO_ELIPSIS, ActionCommonItemTags.HelpAbout);
            menuItem1.Items.Add(menuItemHelpAbout);

            mMainMenu.Add(menuItem1);
            return menuItem1;
        }

        /// <summary>Supports GUI menu actions</summary>
        private void MenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // OriginalSource is the item actually clicked, even if the routed Click event arrives
            // by bubbling from a nested item; the cast throws if the source is not a MenuItem.
            MenuItem mi = (MenuItem)e.OriginalSource;
            // If MenuHandler returns true, the generic HandleAction step is skipped entirely.
            bool consumed = mCommonInstr.MenuHandler(mi);
            if (!consumed)
            {
                mGenericInstr.HandleAction(mi.Tag);
            }
        }

        private void UpdateViewsMenuProperties(object sender, EventArgs e)
        {
            mCommonInstr.OnPropertyChanged("IsAutoRefresh");
        }

        /// <summary>Create a new MenuItem</summary>
        protected MenuItem GetNewMenuItem(string name, bool elipsis, object tag)
        {
            MenuItem newMenuItem = new MenuItem();
            // WPF element names may hold only letters, digits and underscores, so every other
            // character of the text ("&Connect..." gives "Connect") is stripped.
            string tmpname = Regex.Replace(name, @"\W", "");
            // The text's "&" access-key mark becomes WPF's "_".
            string headerText = name.Replace("&", "_");
            // The ellipsis is appended after the name is derived, so it shows only in the header
            // and never in Name; a text that already ends in one keeps it.
            if (elipsis == true && !headerText.EndsWith("...")) headerText += "...";
            newMenuItem.Header = headerText;
            newMenuItem.Name = tmpname;
            newMenuItem.Click += new System.Windows.RoutedEventHandler(MenuItem_Click);
            // This Tag is what HandleAction receives on a click and what RemoveMenuItem compares
            // against.
            newMenuItem.Tag = tag;

            return newMenuItem;
        }

        /// <summary>Create a new MenuItem with tooltip</summary>
        protected MenuItem GetNewMenuItem(string name, bool elipsis, object tag, string tooltip)
        {
            // This overload builds the item through the three-argument overload, so naming, header
            // and click wiring stay identical, and only the tooltip is added.
            MenuItem newMenuItem = GetNewMenuItem(name, elipsis, tag);
            newMenuItem.ToolTip = tooltip;
            return newMenuItem;
        }

        /// <summary>Remove an item from the specifice menu</summary>
        protected void RemoveMenuItem(MenuItem parent, Enum tag)
        {
            MenuItem mi;
            // Only direct children are searched. Separators fail the "as MenuItem" test and are
            // skipped. Every MenuItem child must have a non-null Tag, because Equals is called on
            // it.
            foreach (object item in parent.Items)
            {
                mi = item as MenuItem;
                if (mi != null && mi.Tag.Equals(tag))
                {
                    parent.Items.Remove(mi);
                    // Only the first match is removed. Leaving the loop at once is required,
                    // because continuing to enumerate Items after Remove would throw.
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy.
        /// </summary>
        public List<MenuItem> MainMenu
        {
            get { return mMainMenu; }
        }
    }
}
