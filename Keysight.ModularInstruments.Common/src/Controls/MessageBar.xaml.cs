/*
 * Shows a bar of messages that uses itself as its data context and is revealed or hidden with
 * storyboards looked up in its resources. Messages go into a static list shared by every
 * MessageBar. ShowMessage appends a message and reveals the bar, MessageBarText renders only the
 * newest entries, and CloseErrorBar empties the list and starts hiding the bar. Changes to
 * visibility and text reach bindings through PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Keysight.ModularInstruments.Common.Sfp.Controls
{
    public partial class MessageBar : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The backing field is static, so a new value applies to all bars at once, but it only
        /// appears in the text at the next MessageBarText notification.
        /// </summary>
        public static int MaxErrorsToDisplay
        {
            get { return mMaxErrorsToDisplay; }
            set
            {
                mMaxErrorsToDisplay = value;
            }
        }

        public MessageBar()
        {
            InitializeComponent();
            DataContext = this;
        }
        /// <summary>
        /// The MessageBarText setter appends rather than replaces, so earlier messages stay until
        /// CloseErrorBar. The on storyboard runs only when the bar goes from collapsed to visible,
        /// so repeated calls just add lines.
        /// </summary>
        public void ShowMessage(string error)
        {
            MessageBarText = error;

            if (MessageBarVisibility == Visibility.Collapsed)
            {
                var onAnimation = TryFindResource("MessageBarOnAnimation") as Storyboard;
                if (onAnimation != null)
                    onAnimation.Begin();

                MessageBarVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The list is shared, so clearing it empties every bar. When the bar is visible and the
        /// off storyboard exists, the method returns right after starting it and leaves visibility
        /// Visible here.
        /// </summary>
        public void CloseErrorBar()
        {
            mMessageBarList.Clear();

            if (MessageBarVisibility == Visibility.Visible)
            {
                var offAnimation = TryFindResource("MessageBarOffAnimation")
                    as Storyboard;
                if (offAnimation != null)
                {
                    offAnimation.Begin();
                    return;
                }
            }
            else
            {
                MessageBarVisibility = Visibility.Collapsed;
            }
        }

        public Visibility MessageBarVisibility
        {
            get
            {
                return mMessageBarVisibility;
            }
            set
            {
                mMessageBarVisibility = value;
                Notify("MessageBarVisibility");
            }
        }

        public string MessageBarText
        {
            get
            {
                // Renders the newest mMaxErrorsToDisplay entries, oldest first, one per line. With
                // 5 messages and a maximum of 3, startingError is 2, so the text is "...more..."
                // followed by messages 2, 3 and 4. With the default maximum of 1, only the last
                // message shows and no marker is added.
                StringBuilder error = new StringBuilder();
                int count = mMessageBarList.Count;

                // Math.Max keeps the start at 0 when there are fewer messages than the maximum.
                int startingError = Math.Max(0, count - mMaxErrorsToDisplay);

                bool needNewLine = false;

                if (startingError > 0 && mMaxErrorsToDisplay > 1)
                {
                    error.Append("...more...");
                    needNewLine = true;
                }

                while (startingError < count)
                {
                    if (needNewLine)
                    {
                        error.AppendLine();
                    }
                    error.Append(mMessageBarList[startingError]);
                    needNewLine = true;
                    startingError++;
                }

                return error.ToString();
            }
            set
            {
                mMessageBarList.Add(value);
                Notify("MessageBarText");
            }
        }

        public Icon MessageIcon
        {
            set
            {
                try
                {
                    var icon = value;
                    // Converts the GDI icon handle into a WPF image at the icon's own size. Any
                    // failure, including a null icon, is passed to Debug.PrintException, and the
                    // previous image stays.
                    var bitS = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    ErrorIcon.Source = bitS;
                }catch(Exception ex)
                {
                    Debug.PrintException(ex);
                }
            }
        }

        public  System.Windows.Input.ICommand CloseBarCommand { get
            {
                // Created once for each bar and bound to it.
                if (mCloseCommand == null) mCloseCommand = new RelayCommand(CloseErrorBar);
                return mCloseCommand;
            }
        }

        /// <summary>
        /// The messages and maximum are static, so every MessageBar instance shares them; each bar
        /// has its own visibility and close command.
        /// </summary>
        private static readonly IList<string> mMessageBarList = new List<string>();
        private RelayCommand mCloseCommand;
        private Visibility mMessageBarVisibility = Visibility.Collapsed;
        private static int mMaxErrorsToDisplay = 1;

        public event PropertyChangedEventHandler PropertyChanged;

        private void Notify(String name)
        {
            // Copying the handler first means a subscriber removed between the check and the call
            // cannot cause a null invocation.
            var temp = PropertyChanged;
            if (temp != null)
                temp(this, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Collapses the bar once the off storyboard finishes.
        /// </summary>
        private void OffAnimationCompleted(object sender, EventArgs e)
        {
            MessageBarVisibility = Visibility.Collapsed;
        }

    }
}
