/*
 * Base text box for the number editors: it builds the text each keystroke or paste would produce
 * and asks the subclass overrides IsValidChar and IsValidPartial, then marks HasChanged on
 * accepted input. The first false-to-true change of HasChanged raises EDIT_BEGIN through
 * EditListener, and doEndEdit runs EndEdit and raises EDIT_END. Return, or losing focus after a
 * change, ends the edit, but only when EndOnFocusLost is set. firstChar seeds the box with the
 * characters that opened the editor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Keysight.ModularInstruments.Common.Sfp.ControlsSupport
{
    class EditorNumber : TextBox
    {
        public static int EDIT_BEGIN = 0;
        public static int EDIT_END = 1;
        /// <summary>
        /// One-character carriage-return string used as a code meaning "select all" rather than
        /// text to insert.
        /// </summary>
        public static string EDIT_SELECT_ALL = '\r'.ToString();

        public delegate void EditChangedEventHandler(int editState);

        private bool hasChanged = false;
        protected bool endOnFocusLost = false;

        public event EditChangedEventHandler EditListener;

        public EditorNumber()
        {
            // Add an event that listens for a paste command
            this.AddHandler(DataObject.PastingEvent, new DataObjectPastingEventHandler(PasteEvent));
        }

        /// <summary>
        /// Returns the text as it would be with the new characters in place of the selection, so
        /// IsValidPartial judges the whole result.
        /// </summary>
        protected string GetNewText(string newChars)
        {
            // Example: Text "12.5", SelectionStart 1, SelectionLength 2 and newChars "7" give
            // "175". A null insertion counts as empty, so only the selection is removed.
            string newText = Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, newChars ?? "");
            return newText;
        }

        public virtual bool IsValidChar(char charData)
        {
            return true;
        }

        public virtual bool IsValidPartial(string numberStr)
        {
            return true;
        }

        /// <summary>
        /// EndEdit runs before the listener is told, so overrides finish their work before EDIT_END
        /// is seen.
        /// </summary>
        public void doEndEdit()
        {
            EndEdit();
            if (EditListener != null)
            {
                // send event
                EditListener(EDIT_END);
            }
        }
        public virtual void EndEdit()
        {

        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Space is swallowed here. Delete and Backspace never reach OnPreviewTextInput, so
            // they are flagged as changes here even when there is nothing to delete.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
            else if ((e.Key == Key.Delete) || (e.Key == Key.Back))
            {
                HasChanged = true;
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return ends the edit whether or not anything changed, unlike losing focus.
                if (endOnFocusLost)
                {
                    doEndEdit();
                }
            }
            base.OnKeyDown(e);
        }

        public bool EndOnFocusLost
        {
            get { return endOnFocusLost; }
            set { endOnFocusLost = value; }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            if (HasChanged)
            {
                if (endOnFocusLost)
                {
                    doEndEdit();
                }
            }
            base.OnLostFocus(e);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string newText = "";
            string newChar = e.Text;

            bool isTextValid = false;
            // Only the first character is screened by IsValidChar, but the whole resulting text
            // goes through IsValidPartial.
            if (!IsValidChar(newChar[0]))
            {
                // invalid characters are ignored
                // mark the event as handled so the control doesn't handle it
                isTextValid = false;
            }
            else
            {
                newText = GetNewText(newChar);
                isTextValid = IsValidPartial(newText);
            }

            if (!isTextValid)
            {
                // mark the event as handled so the control doesn't handle it
                e.Handled = true;
            }
            else
            {
                HasChanged = true;
            }
            base.OnPreviewTextInput(e);
        }

        private void PasteEvent(object sender, DataObjectPastingEventArgs e)
        {
            // Non-text data yields null, so the check runs on the text with the selection removed.
            string pasteText = e.DataObject.GetData(DataFormats.Text) as string;
            string newText = GetNewText(pasteText);
            bool isValid = IsValidPartial(newText);
            if (!isValid)
            {
                e.CancelCommand();
                return;
            }
            HasChanged = true;

        }

        /// <summary>
        /// A backspace code (char 8) drops the last character regardless of the caret and skips
        /// IsValidPartial. EDIT_SELECT_ALL selects everything and marks a change without altering
        /// the text. Anything else is inserted at the selection and kept only if IsValidPartial
        /// accepts it. Example: "3.14" with a backspace gives "3.1". Empty input or empty text
        /// leaves the box unchanged, and exceptions are ignored.
        /// </summary>
        public void firstChar(string fChars)
        {
            // handle first characters
            bool isTextValid = false;
            string newText = "";
            try
            {
                if (fChars.Length > 0)
                {
                    if (fChars[0] == (char)8)
                    {
                        // backspace 
                        newText = Text;
                        int newLength = newText.Length;
                        if (newLength > 0)
                        {
                            newText = newText.Substring(0, newLength - 1);
                            isTextValid = true;
                        }
                    }
                    else if (fChars == EDIT_SELECT_ALL)
                    {
                        // select all
                        CaretIndex = Text.Length;
                        SelectAll();
                        HasChanged = true;
                        isTextValid = false;
                    }
                    else
                    {
                        // add the new characters to the launchText and check validity
                        newText = GetNewText(fChars);
                        isTextValid = IsValidPartial(newText);
                    }
                }
                if (isTextValid)
                {
                    Text = newText;
                    CaretIndex = Text.Length;
                    HasChanged = true;
                }
            }
            catch { }

        }

        /// <summary>
        /// EDIT_BEGIN fires only on a false-to-true change with a listener attached; clearing the
        /// flag, as SetValue and GetValue do, raises nothing.
        /// </summary>
        public bool HasChanged
        {
            get { return hasChanged; }
            set 
            {
                bool localHasChanged = value;
                if(EditListener != null)
                {
                    if (localHasChanged && !hasChanged)
                    {
                        // signal begin edit
                        EditListener(EDIT_BEGIN);
                    }
                }
                hasChanged = localHasChanged;
            }
        }
    }
}
