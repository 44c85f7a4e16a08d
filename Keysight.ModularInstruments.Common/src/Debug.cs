using System;

namespace Keysight.ModularInstruments.Common.Sfp
{
	/// <summary>
	/// Static logger that sends trace messages to a per-application log file, or to the console
	/// when file logging is off or fails. All output goes through mLock.
	/// </summary>
	public static class Debug
	{
		#region Utility Methods

		/// <summary>
		/// If the folder exists it is used as given. Otherwise it is treated as a name under
		/// CommonApplicationData\Keysight and created there. Any failure leaves the path empty.
		/// </summary>
		public static void SetLogFilePath(string folder)
		{
			try
			{
				if (System.IO.Directory.Exists(folder))
				{
					mLogFilePath = folder;
				}
				else
				{
					var commonAppData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
					var baseFolder = System.IO.Path.Combine(commonAppData, "Keysight");
					var fullPath = System.IO.Path.Combine(baseFolder, folder);
					if (!System.IO.Directory.Exists(fullPath))
					{
						System.IO.Directory.CreateDirectory(fullPath);
					}
					mLogFilePath = fullPath;
				}
			}
			catch
			{
				// With an empty path, Path.Combine returns just the assembly name, so the log goes
				// to the current working directory.
				mLogFilePath = string.Empty;
			}
		}

		/// <summary>
		/// Opens the log file in the folder that was set up using SetLogFilePath.
		/// Once a log file is open, it remains open until application exits.
		/// </summary>
		/// <returns>The file opened as log file.</returns>
		private static System.IO.StreamWriter GetLogFile()
		{
			lock (mLock)
			{
				if (mLogFile == null)
				{
					// GetEntryAssembly returns null under an unmanaged host. For an entry assembly
					// named App, the log is "<folder>\App.log".
					var executingAssembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetExecutingAssembly();
					var baseFolder = System.IO.Path.Combine(mLogFilePath, executingAssembly.GetName().Name);
					// This StreamWriter constructor overwrites an existing file, so each run
					// starts a new log.
					mLogFile = new System.IO.StreamWriter(baseFolder + ".log");
				}
				return mLogFile;
			}
		}

		/// <summary>
		/// Helper method to write a message to debug output.
		/// If logging is on, the message will be written to the log file.
		/// </summary>
		/// <param name="message">The message to write to debug console or log file.</param>
		private static void Write(string message)
		{
			if (mUseFile)
			{
				try
				{
					System.IO.StreamWriter streamWriter = GetLogFile();
					if (streamWriter != null)
					{
						streamWriter.WriteLine(message);
						// Flush after every line because the writer is never closed; this keeps
						// lines written so far on disk.
						streamWriter.Flush();
						return;
					}
				}
                catch
                {
                    //ignore exceptions
                }
			}

			// Reached when file logging is off or opening or writing the file threw.
			Console.WriteLine(message);
		}

		/// <summary>
		/// Print a message to the debug window.  The name of the calling
		/// method is printed.
		/// </summary>
		/// <param name="message">The message to write to output.</param>
		[System.Diagnostics.Conditional("TRACE")]
		public static void Print(string message)
		{
			// 1 skips this overload, so the reported caller is the method that called Print.
			Print(message, 1);
		}

		/// <summary>
		/// Print a message to the debug window.
		/// </summary>
		/// <param name="message">The message to write to output.</param>
		/// <param name="callerIndex">Call stack caller index.</param>
		[System.Diagnostics.Conditional("TRACE")]
		public static void Print(string message, int callerIndex)
		{
			if (!debugOn)
			{
				return;
			}

			// Write re-enters mLock through GetLogFile; Monitor locks are reentrant.
			lock (mLock)
			{
				string caller = "";
				try
				{
					System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
					// The +1 skips this method's own frame. A frame past the stack top yields
					// null, and the resulting exception leaves caller empty.
					caller = stackTrace.GetFrame(callerIndex + 1).GetMethod().Name;
				}
				catch
				{
                    //ignore exceptions
				}
				Write("Debug message from method " + caller + "(): " + message);
			}
		}

		/// <summary>
		/// Print an exception to the debug window.
		/// </summary>
		/// <param name="e">The exception.</param>
		[System.Diagnostics.Conditional("TRACE")]
		public static void PrintException(Exception e)
		{
			PrintException(e, "", 1);
		}

		[System.Diagnostics.Conditional("TRACE")]
		public static void PrintException(Exception e, string message)
		{
			PrintException(e, message, 1);
		}

		/// <summary>
		/// Print an exception to the debug window.
		/// </summary>
		/// <param name="e">The exception.</param>
		/// <param name="message">Optional additional exception info.</param>
		/// <param name="callerIndex">Call stack caller index.</param>
		[System.Diagnostics.Conditional("TRACE")]
		public static void PrintException(Exception e, string message, int callerIndex)
		{
			if (!debugOn)
			{
				return;
			}

			lock (mLock)
			{
				string caller = "";
				try
				{
					System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
					caller = stackTrace.GetFrame(callerIndex + 1).GetMethod().Name;
				}
				catch
				{
                    //ignore exceptions
				}
				// The exception's ToString adds the type, message and stack trace.
				if (verbose)
				{
					Write("Unexpected exception from " + caller + ": " + message + "\nException: " + e);
				}
				else
				{
					Write("Unexpected exception from " + caller + ": " + message);
				}
			}
		}
		#endregion Utility Methods

		#region Local Variables

		// Decoupled from PRODUCT "shipping" preprocessor state
		private static bool debugOn = true;

		private static bool verbose = true;

		/// <summary>
		/// This controls whether the application will dump debug info to a log file.
		/// </summary>
		private static bool mUseFile = true;

		private static System.IO.StreamWriter mLogFile;

		private static string mLogFilePath = string.Empty;

		// object with which to lock code
		private static readonly object mLock = new object();
		#endregion Local Variables

	}
}
