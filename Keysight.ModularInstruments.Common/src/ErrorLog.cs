using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using ContentAlignment = System.Drawing.ContentAlignment;


namespace Keysight.ModularInstruments.Common.Sfp
{
	/// <summary>
	/// Summary description for ErrorLog.
	/// </summary>
	public class ErrorLog
	{
        /// <summary>
        /// Data for the history buffer
        /// </summary>
        private Queue<string> mBuffer;

        /// <summary>
        /// Maximum size of history buffer
        /// </summary>
        private int mMaxQueueSize = 100;

        /// <summary>
        /// To make access thread safe
        /// </summary>
#pragma warning disable S2291 // Monitor locks should not be synchronized on "this" or "typeof"
        private readonly object mLock = new object();
#pragma warning restore S2291 // Monitor locks should not be synchronized on "this" or "typeof"

        /// <summary>
        /// Constructor
        /// </summary>
        public ErrorLog()
		{
            mBuffer = new Queue<string>();
		}


        /// <summary>
        /// Log an error and prepend date and time string
        /// </summary>
        /// <param name="errorStr">text to log</param>
		public void LogErrorTime(string errorStr)
		{
            // Local time, formatted in the current culture.
            var fullErrorStr = DateTime.Now.ToString() + ": " + errorStr;
			LogError(fullErrorStr);
		}


        /// <summary>
        /// Log an error
        /// </summary>
        /// <param name="errorStr">text to log</param>
		public void LogError(string errorStr)
		{
            try
            {
                lock (mLock)
                {
                    mBuffer.Enqueue(errorStr);

                    // Enqueue first, then drop the oldest entry once over the limit. Only one
                    // entry is dropped per call, so after MaxQueueSize is lowered the buffer
                    // shrinks by one per logged error.
                    if (mBuffer.Count > mMaxQueueSize)
                        mBuffer.Dequeue();
                }
			}
			catch (Exception ex)
			{
				// A logging failure goes to debug output only; callers never see an exception from
				// here.
				Debug.PrintException(ex);
			}
		}


        /// <summary>
        /// clear out log
        /// </summary>
        public void Clear()
        {
            lock (mLock)
            {
                if (mBuffer != null)
                    mBuffer.Clear();
            }
        }

 
        /// <summary>
        /// The error history
        /// </summary>
        public string History
        {
            get
            {
				try
				{
                    StringBuilder sb = new StringBuilder();

	                lock (mLock)
	                {
	                    // The header appears as soon as the count reaches the limit, e.g. at 100
	                    // entries with the default size.
	                    if (mBuffer.Count >= mMaxQueueSize)
	                        sb.Append("(History includes most recent " + mMaxQueueSize + " errors)\r\n");

	                    // The queue enumerates oldest first, and each entry ends with CRLF.
	                    foreach (string line in mBuffer)
	                        sb.Append(line + "\r\n");
					}

                    return sb.ToString();
				}

				catch (Exception ex)
				{
					Debug.PrintException(ex);
					return "";
				}
            }
        }

		/// <summary>
		/// Size of history buffer
		/// </summary>
		public int MaxQueueSize
		{
			get		{ return mMaxQueueSize; 		}
			set	
            {
                // With a value of 0 the buffer stays empty, because each entry is dequeued right
                // after it is added.
                lock (mLock)
			        mMaxQueueSize = value;              
            }

        }
	}
}
