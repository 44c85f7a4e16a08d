/*
 * Base display box for numeric fields that never takes typing directly: text input, Delete,
 * Return, Backspace, double-click and the context-menu Edit item all call the virtual DoEdit,
 * whose override opens the editor. Paste is cancelled, navigation keys are swallowed, and the
 * caret is kept at the end after clicks. Subclasses keep the value and call SignalEditState to
 * tell EditListener subscribers when editing ends. FieldName, UnitList and Units are passed on to
 * the editor.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;


namespace Keysight.ModularInstruments.Common.Sfp.ControlsSupport
{
    public class TextBoxNumber : TextBox
    {
        public static int EDIT_BEGIN = 0;
        public static int EDIT_END = 1;


        public delegate void EditChangedEventHandler(int editState);

        /// <summary>
        /// Plain flag with no event, unlike EditorNumber.HasChanged; TextBoxDouble sets it from the
        /// dialog's result.
        /// </summary>
        protected bool hasChanged = false;
        private string name = "";
        private List<UnitMultiplier> unitList = new List<UnitMultiplier>();
        /// <summary>
        /// Current display unit; TextBoxDouble divides by its multiplier when formatting.
        /// </summary>
        protected UnitMultiplier units = new UnitMultiplier();

        public event EditChangedEventHandler EditListener;

        protected NumberEditorDialog editorDialog;

        public TextBoxNumber()
        {
            // add context menu to edit number
            ContextMenu cm = new ContextMenu();
            MenuItem mi = getNewMenuItem("Edit");
            cm.Items.Add(mi);
            this.ContextMenu = cm;

            this.AddHandler(DataObject.PastingEvent, new DataObjectPastingEventHandler(PasteEvent));
        }
        public bool HasChanged
        {
            get { return hasChanged; }
            set { hasChanged = value; }
        }


        public string FieldName
        {
            get { return name; }
            set { name = value; }
        }

        public List<UnitMultiplier> UnitList
        {
            get { return unitList; }
            set { unitList = value; }
        }


        protected UnitMultiplier Units
        {
            get { return units; }
            set { units = value; }
        }

        private MenuItem getNewMenuItem(string name)
        {
            MenuItem mi = new MenuItem();
            mi.Header = name;
            mi.Name = name;
            mi.Click += new RoutedEventHandler(MenuItem_Click);
            return mi;
        }
        void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The menu item's Name is used as the command key, so only the item built with "Edit"
            // opens the editor.
            MenuItem mi = (MenuItem)(e.OriginalSource);
            string menuName = mi.Name;
            if (menuName == "Edit")
            {
                DoEdit();
            }
        }

        protected void SignalEditState(int state)
        {
            if (EditListener != null)
            {
                // send event
                EditListener(state);
            }
        }

        private void PasteEvent(object sender, DataObjectPastingEventArgs e)
        {
            e.CancelCommand();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Delete and Return open the editor with no seed characters, Backspace passes char 8,
            // and arrow and page keys are consumed so the caret cannot move.
            if (e.Key == Key.Delete || e.Key == Key.Return)
            {
                DoEdit();
                e.Handled = true;
            }
            else if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down
                || e.Key == Key.PageUp || e.Key == Key.PageDown)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Back)
            {
                DoEdit(((char)8).ToString());
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // The typed text becomes the editor's first characters, and marking it handled keeps
            // this box's Text unchanged.
            DoEdit(e.Text);
            e.Handled = true;
            // marked handled so the control doesn't handle it
            base.OnPreviewTextInput(e);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            CaretIndex = Text.Length;

        }

        /// <summary>
        /// Passes EDIT_SELECT_ALL so the editor starts with its text selected; afterwards this
        /// box's own selection is cleared.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // select all by performing an edit
            DoEdit(EditorNumber.EDIT_SELECT_ALL);
            e.Handled = true;
            base.OnMouseDoubleClick(e);
            SelectionLength = 0;
            CaretIndex = Text.Length;
        }

        protected void DoEdit()
        {
            string firstChars = "";
            DoEdit(firstChars);
        }

        /// <summary>
        /// Does nothing here; subclasses override it to open the editor and apply its result.
        /// </summary>
        protected virtual void DoEdit(string firstChars)
        {
        }


        // Launch edit window right next to control
        // owner is window that control is on
        // width is actual width of the control
        // returns a point on the owning window
        public Point GetLocation(Window owner, double width)
        {
            GeneralTransform gt = this.TransformToAncestor(owner);
            Point newp = gt.Transform(new Point(0, 0));
            newp.X += width + owner.Left;
            newp.Y += owner.Top;
            return newp;
        }


    }
}
