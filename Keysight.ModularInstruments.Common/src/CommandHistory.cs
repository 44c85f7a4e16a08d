/*
 * Keeps a bounded text log of driver calls, property writes and property reads, each formatted as
 * a statement that starts with the instrument's cDriverPrefix. Each add method builds its entry,
 * appends it to a first-in-first-out queue under mLock, drops the oldest entry once the queue
 * exceeds the size read at construction, and then copies DispatcherTimeout to Globals.callLog and
 * calls its Update. The service variants pass through only when IsServiceLogEnabled is set, and
 * every add also needs Enabled. History reads the queue under the same lock, and failures while
 * adding or reading go to ErrorReporter rather than to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Keysight.ModularInstruments.Common.Sfp
{
    public class CommandHistory
    {
        /// <summary>
        /// Supplies the buffer limit at construction and the cDriverPrefix text placed at the start
        /// of every entry.
        /// </summary>
        private readonly CommonInstrument mInstr;
        /// <summary>
        /// Holds the oldest entry at the head, so trimming with Dequeue removes the oldest. Every
        /// read or write of it takes mLock.
        /// </summary>
        private readonly Queue<string> mBuffer;
        /// <summary>
        /// Read once in the constructor, so later changes to the instrument's MaxHistoryBufferSize
        /// have no effect here. With a limit of 0, each add enqueues and then dequeues at once, so
        /// the buffer stays empty.
        /// </summary>
        private readonly int mMaxSize;
        private readonly object mLock = new object();

        public CommandHistory(CommonInstrument theInstr)
        {
            mInstr = theInstr;
            mBuffer = new Queue<string>();
            mMaxSize = mInstr.MaxHistoryBufferSize;
            DispatcherTimeout = 86400000;
            Enabled = true;
            IsServiceLogEnabled = true;
        }

        public bool Enabled { get; set; }

        /// <summary>
        /// Has no effect here other than being copied onto Globals.callLog before each Update call.
        /// </summary>
        public int DispatcherTimeout { get; set; }

        public bool IsServiceLogEnabled { get; set; }

        /// <summary>
        /// The entry is recorded only when both IsServiceLogEnabled and Enabled are true, because
        /// AddComCall checks Enabled again.
        /// </summary>
        public void AddComServiceCall(string method, params object[] parameters)
        {
            if (IsServiceLogEnabled)
            {
                AddComCall(method, parameters);
            }
        }

        public void AddComServiceSetProperty(string property, object parameter)
        {
            if (IsServiceLogEnabled)
            {
                AddComSetProperty(property, parameter);
            }
        }

        public void AddComServiceGetProperty(string property)
        {
            if (IsServiceLogEnabled)
            {
                AddComGetProperty(property);
            }
        }

        public void AddComCall(string method, params object[] parameters)
        {
            try
            {
                if (Enabled)
                {
                    // for method calls, convert the parameters into a comma delimited string
                    // which we'll insert into the method name.
                    var paramStrs = new List<string>();
                    // A null parameters array throws here, and the catch below reports it.
                    if (parameters.Length > 0)
                    {
                        foreach (var param in parameters)
                        {
                            if (param == null)
                            {
                                paramStrs.Add("null");
                            }
                            else if (param is string)
                            {
                                paramStrs.Add($@"""{param}""");
                            }
                            else if (param.GetType().IsEnum)
                            {
                                // Enum arguments are written with their type name, for example
                                // Mode.Fast, so the entry reads like source code.
                                paramStrs.Add($@"{param.GetType().Name}.{param}");
                            }
                            else
                            {
                                paramStrs.Add(param.ToString());
                            }
                        }
                    }

                    var paramDelimited = string.Join(",", paramStrs.ToArray());
                    // For example, AddComCall("Init", "abc", 5, null) with prefix "Drv" gives
                    // Drv.Init("abc",5,null);. With no arguments it gives Drv.Init();.
                    var historyItem = mInstr.cDriverPrefix + "." + method + "(" + paramDelimited + ");";
                    lock (mLock)
                    {
                        mBuffer.Enqueue(historyItem);
                        // The trim runs after the enqueue, so the buffer keeps the newest mMaxSize
                        // entries.
                        if (mBuffer.Count > mMaxSize)
                        {
                            mBuffer.Dequeue();
                        }
                    }

                    // Runs outside the lock, so the call log is not updated while mLock is held.
                    if (Globals.callLog != null)
                    {
                        Globals.callLog.DispatcherTimeout = DispatcherTimeout;
                        Globals.callLog.Update();
                    }
                }
            }
            catch (Exception e)
            {
                ErrorReporter.ReportError("Unexpected exception: " + System.Reflection.MethodInfo.GetCurrentMethod(), e);
            }
        }

        public void AddComSetProperty(string property, object parameter)
        {
            try
            {
                if (Enabled)
                {
                    // The value is concatenated as is. Strings get no quotes, enums get no type
                    // name, and null becomes empty text, as in Drv.Freq = ;.
                    var historyItem = mInstr.cDriverPrefix + "." + property + " = " + parameter + ";";
                    lock (mLock)
                    {
                        mBuffer.Enqueue(historyItem);
                        if (mBuffer.Count > mMaxSize)
                        {
                            mBuffer.Dequeue();
                        }
                    }

                    if (Globals.callLog != null)
                    {
                        Globals.callLog.DispatcherTimeout = DispatcherTimeout;
                        Globals.callLog.Update();
                    }
                }
            }
            catch (Exception e)
            {
                ErrorReporter.ReportError("Unexpected exception: " + System.Reflection.MethodInfo.GetCurrentMethod(), e);
            }
        }

        public void AddComGetProperty(string property)
        {
            try
            {
                if (Enabled)
                {
                    // For example, property "Freq" with prefix "Drv" gives Parameter = Drv.Freq;.
                    var historyItem = "Parameter = " + mInstr.cDriverPrefix + "." + property + ";";
                    lock (mLock)
                    {
                        mBuffer.Enqueue(historyItem);
                        if (mBuffer.Count > mMaxSize)
                        {
                            mBuffer.Dequeue();
                        }
                    }

                    if (Globals.callLog != null)
                    {
                        Globals.callLog.DispatcherTimeout = DispatcherTimeout;
                        Globals.callLog.Update();
                    }
                }
            }
            catch (Exception e)
            {
                ErrorReporter.ReportError("Unexpected exception: " + System.Reflection.MethodInfo.GetCurrentMethod(), e);
            }
        }

        public string History
        {
            get
            {
                try
                {
                    var str = new StringBuilder();
                    lock (mLock)
                    {
                        // Every entry is followed by CRLF, so a non-empty result ends with a line
                        // break and an empty buffer gives "".
                        foreach (var item in mBuffer)
                        {
                            str.Append(item + "\r\n");
                        }
                    }

                    return str.ToString();
                }
                catch (Exception e)
                {
                    ErrorReporter.ReportError("Unexpected exception: " + System.Reflection.MethodInfo.GetCurrentMethod(), e);
                }

                return "";
            }
        }

        public void Clear()
        {
            // Unlike the add methods, clearing does not call Globals.callLog.Update.
            lock (mLock)
            {
                mBuffer?.Clear();
            }
        }
    }
}
