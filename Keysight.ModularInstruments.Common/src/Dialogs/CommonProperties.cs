/*
 * Base for view models that raise property-change notifications, moving them onto a Dispatcher's
 * thread when one is set and the caller is on a different thread. It also tracks a busy flag whose
 * changes update the cursor shown, forwards errors to subscribers of ErrorEvent, and in debug
 * builds can check that a property name exists on the object.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows.Input;
using System.IO;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs
{
    public abstract class CommonProperties : INotifyPropertyChanged
    {
        #region Public Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // A null Dispatcher means notifications are raised on the calling thread; derived
            // classes set Dispatcher to route them to its thread.
            if((Dispatcher == null) || (Dispatcher.CheckAccess()))
            {   //Safe to invoke directly since no theading problems to worry about
                // Copying to a local keeps the handler from becoming null between the check and
                // the call if the last subscriber detaches on another thread.
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            else
            {   //Thread safe call to the subscriber via Dispatcher
                GenericDelegates.NoOutputOneInput<string> invoker = new GenericDelegates.NoOutputOneInput<string>(OnPropertyChanged);
                // Invoke is synchronous: the caller blocks until the dispatcher thread reruns
                // OnPropertyChanged, which then takes the direct branch.
                Dispatcher.Invoke(invoker, propertyName);
            }
        }

        protected Dispatcher Dispatcher { get; set; }

        #endregion

        #region Windows & Cursor Display

        public Cursor ActiveCursor
        {
            get
            {
                if (!IsBusy)
                {
                    return System.Windows.Input.Cursors.Arrow;
                }
                else
                {
                    return System.Windows.Input.Cursors.Wait;
                }
            }
        }

        bool mIsBusy=false;
        public bool IsBusy
        {
            get { return mIsBusy; }
            set
            {
                mIsBusy = value;
                // ActiveCursor is computed from IsBusy, so it needs its own notification; both
                // fire even when the value is unchanged.
                OnPropertyChanged("IsBusy");
                OnPropertyChanged("ActiveCursor");
            }
        }

        #endregion

        #region Error Dialog & Popup

        public delegate void ErrorEventHandler(CommonProperties source, ErrorEventArgs args);
        public event ErrorEventHandler ErrorEvent;
        /// <summary>
        /// Raised on the calling thread, not through the Dispatcher.
        /// </summary>
        protected void OnErrorEvent(ErrorEventArgs args)
        {
            if (ErrorEvent != null)
            {
                ErrorEvent(this, args);
            }
        }

        #endregion

        #region Validate Properties

        /// <summary>
        /// Because of Conditional, calls to this method are removed from builds that do not define
        /// DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name 
            //matches a real,  
            //public, instance property 
            //on this object.

            if (System.ComponentModel.TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: "
                    + propertyName;

                if (this.ThrowOnInvalidPropertyName)
                    throw new Exception(msg);
                else
                    Debug.Print(msg);
            }
        }

        /// <summary>
        /// The private setter keeps this false unless a derived class overrides the getter, so by
        /// default an invalid name is only printed.
        /// </summary>
        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        #endregion
    }
}
