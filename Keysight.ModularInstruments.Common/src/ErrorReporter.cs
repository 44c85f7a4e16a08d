using System;
using ContentAlignment = System.Drawing.ContentAlignment;
using System.Windows;
using System.Windows.Controls;



namespace Keysight.ModularInstruments.Common.Sfp
{
#pragma warning disable S2291 // Monitor locks should not be synchronized on "this" or "typeof"
	// as far as I can tell, we're doing right type of locking.

    /// <summary>
    /// Since Error reporting methods can be called from any thread, this class allows us to marshal all error handling
    /// to the applicaion UI thread
    /// </summary>
    public class ErrorReporter
    {
        /// <summary>
        /// To make access thread safe
        /// </summary>
        private static readonly object mLock = new object();
       
        /// <summary>
        /// The one instance of the "singleton" Error Reporting class
        /// </summary>
        private static ErrorReporter mInstance;


      
        /// <summary>
        /// ErrorReporter constructor
        /// </summary>
        public ErrorReporter()
        {
            // Each new instance replaces the previous one, so a derived reporter takes over all
            // static reporting once it is constructed.
            lock (mLock)
            {
                mInstance = this;          
            }
        }

#region Public Static Methods

        /// <summary>
        /// Clear indicator that errors have occured
        /// </summary>
        public static void ClearErrors()
        {
            lock (mLock)
            {
                // Before any reporter exists, clearing does nothing.
                if (mInstance != null)
                    mInstance.ClearErrorsImpl();
            }
        }


        /// <summary>
        /// Report a generic error
        /// </summary>
        /// <param name="summary"></param>
        public static void ReportError(String summary)
        {
            // The lock is held through ReportErrorImpl, so reports from different threads run one
            // at a time and can't race a replacement instance.
            lock (mLock)
            {
				// With no instance yet, errors fall back to debug output.
				if (mInstance == null)
					Debug.Print(summary);
				else
					mInstance.ReportErrorImpl(summary, null);
            }

        }


        /// <summary>
        /// Report an error contained in an exception object
        /// </summary>
        /// <param name="ex"></param>
        public static void ReportError(Exception ex)
        {
            lock (mLock)
            {
				if (mInstance == null)
					Debug.PrintException(ex);
				else
					mInstance.ReportErrorImpl(null, ex);
			}
        }
 


        /// <summary>
        /// report general error, but give exception as well in case its useful more detailed information
        /// </summary>
        /// <param name="summary"></param>
        /// <param name="ex"></param>
        public static void ReportError(String summary, Exception ex)
        {
			lock (mLock)
			{
				if (mInstance == null)
				{
					Debug.Print(summary);
                    Debug.PrintException(ex);
                }
				else
					mInstance.ReportErrorImpl(summary, ex);
			}
		}

#endregion Public Static Methods

#region Protected methods

	    /// <summary>
	    /// Clear flag indicating errors have occured
	    /// </summary>
	    protected virtual void ClearErrorsImpl()
	    {
          Globals.mainWindow.ErrorStatus = false;
	    }


		/// <summary>
		/// All error reporting routes cause this method to get called.  Any derived classes can override
		/// to obtain different error report behavior
		/// </summary>
		/// <param name="summary"></param>
		/// <param name="ex"></param>
		protected virtual void ReportErrorImpl(String summary, Exception ex)
		{
            // The flag is set before the message is sent, so it is raised even if sending fails.
            Globals.mainWindow.ErrorStatus = true;

            DateTime now = DateTime.Now;
            string dateString = "[ " + now.ToString() + "] ";

			// A non-empty summary wins over the exception message. With neither, the text is
			// "unspecified error".
			if (string.IsNullOrEmpty(summary))
			{
				if (ex == null)
					Globals.mainWindow.ReportError(dateString + "unspecified error");
				else
					Globals.mainWindow.ReportError(dateString + ex.Message);
			}
			else
				Globals.mainWindow.ReportError(dateString + summary);

			// The window receives only the summary text, so exception details still go to debug
			// output.
			if (ex != null)
				Debug.PrintException(ex, summary, 2);
		}

#endregion Protected methods
	}
}
