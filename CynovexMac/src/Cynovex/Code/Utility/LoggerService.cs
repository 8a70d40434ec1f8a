/*
 * Writes log lines to a per-day text file in a Logs folder under the application path,
 * implementing a logging interface with Debug, Error, Fatal, Info and Warn entry points. Every
 * entry point builds a single string from its arguments and hands it, with a level label, to
 * AddLogMessage, which ensures the folder exists, picks the file for the current day and either
 * creates it or appends to it. One boolean field drives every IsXxxEnabled property and gates
 * writing.
 */
using System;
using Cynovex;
using System.IO;
using CynoVex.Mac;

namespace CynoVex.Code.Utility
{
    /// <summary>
    /// Logger with no constructor arguments; it keeps no open file handle between calls, so each
    /// message opens, writes and closes the day's file on its own.
    /// </summary>
    public class LoggerService : ILoggerService
    {
        /// <summary>
        /// Single on/off switch shared by all five level properties and checked in AddLogMessage;
        /// nothing in this class assigns it after initialization, so it stays true.
        /// </summary>
        bool logEnabled = true;
        public LoggerService()
        {
        }

        #region ILoggerService implementation

        /// <summary>
        /// All five IsXxxEnabled properties return the same flag, so levels cannot be enabled
        /// separately.
        /// </summary>
        public bool IsDebugEnabled
        {
            get
            {
                return logEnabled;
            }
        }

        public bool IsErrorEnabled
        {
            get
            {
                return logEnabled;
            }
        }

        public bool IsFatalEnabled
        {
            get
            {
                return logEnabled;
            }
        }

        public bool IsInfoEnabled
        {
            get
            {
                return logEnabled;
            }
        }

        public bool IsWarnEnabled
        {
            get
            {
                return logEnabled;
            }
        }



        /// <summary>
        /// Ensures the Logs directory exists before AddLogMessage builds a file path inside it;
        /// CreateDirectory also creates any missing parent folders.
        /// </summary>
        void checkLogFolder()
        {
            var filename = TIConstants.Sqlite_Name;
            var path = Foundation.NSFileManager.DefaultManager.GetUrls(Foundation.NSSearchPathDirectory.LibraryDirectory, Foundation.NSSearchPathDomain.User)[0];

            // The folder sits under AppDelegate.ApplicationPAth, not under the Library URL looked
            // up just above.
            var newpath = Path.Combine(AppDelegate.ApplicationPAth, "Cynovex/Documents/Logs");
            if (!Directory.Exists(newpath))
            {
                Directory.CreateDirectory(newpath);
            }
        }

        /// <summary>
        /// Appends one line for the given level label to today's log file, doing nothing when the
        /// flag is off.
        /// </summary>
        public void AddLogMessage(String message, String type)
        {
            if (logEnabled)
            {
                // Any exception from folder creation or file I/O is caught and discarded, so a
                // failed write loses the message silently and never reaches the caller.
                try
                {
                    checkLogFolder();
                    var path = Foundation.NSFileManager.DefaultManager.GetUrls(Foundation.NSSearchPathDirectory.LibraryDirectory, Foundation.NSSearchPathDomain.User)[0];

                    // The file name is the local date as a four-digit year, two-digit month and
                    // two-digit day plus ".txt", so a new file starts at local midnight and
                    // messages of one day share a file.
                    var newpath = Path.Combine(AppDelegate.ApplicationPAth, "Cynovex/Documents/Logs", DateTime.Now.ToString("yyyyMMdd") + ".txt");
                    // A line reads as the local timestamp in the current culture's default format,
                    // two spaces, the level label, one space, then the message.
                    var logMessage = DateTime.Now.ToString() + "  " + type + " " + message;
                    if (!File.Exists(newpath))
                    {
                        // Creating and disposing first leaves an empty file with its handle
                        // released, so the StreamWriter below can open the same path.
                        File.Create(newpath).Dispose();

                        using (TextWriter tw = new StreamWriter(newpath))
                        {
                            tw.WriteLine(logMessage);
                            tw.Close();

                        }
                    }
                    else if (File.Exists(newpath))
                    {
                        // AppendText adds to the end of the existing file, keeping earlier lines
                        // of the same day.
                        using (StreamWriter w = File.AppendText(newpath))
                        {
                            w.WriteLine(logMessage);
                            w.Close();
                        }
                    }
                }
                catch (System.Exception)
                {

                }
            }
        }



        /// <summary>
        /// message.ToString() runs before AddLogMessage's try block, so a null message throws to
        /// the caller instead of being swallowed; the same holds for the other overloads.
        /// </summary>
        public void Debug(object message)
        {
            if (logEnabled)
            {
                AddLogMessage(message.ToString(), "Debug");
            }

        }

        /// <summary>
        /// Only exception.Message is recorded, not the stack trace or inner exceptions; unlike the
        /// one-argument Debug, this overload skips the flag check and relies on the one inside
        /// AddLogMessage.
        /// </summary>
        public void Debug(object message, Exception exception)
        {
            AddLogMessage(message.ToString() + " Exception :" + exception.Message, "Debug");
        }

        /// <summary>
        /// The format overloads do not substitute placeholders: the format text is written as
        /// given, followed by a label and each argument's ToString output.
        /// </summary>
        public void DebugFormat(string format, object arg0)
        {
            AddLogMessage(format + " arguments :" + arg0.ToString(), "Debug");
        }

        public void DebugFormat(string format, params object[] args)
        {
            AddLogMessage(format + " arguments :" + args.ToString(), "Debug");
        }

        public void DebugFormat(string format, object arg0, object arg1)
        {
            AddLogMessage(format + " argument0 :" + arg0.ToString() + " argument1 :" + arg1.ToString(), "Debug");
        }

        /// <summary>
        /// The provider is not used to format anything; its ToString text is appended after the
        /// arguments.
        /// </summary>
        public void DebugFormat(IFormatProvider provider, string format, params object[] args)
        {
            AddLogMessage(format + " argument0 :" + args.ToString() + " provider :" + provider.ToString(), "Debug");
        }

        public void DebugFormat(string format, object arg0, object arg1, object arg2)
        {
            AddLogMessage(format + " argument0 :" + arg0.ToString() + " argument1 :" + arg1.ToString() + " argument2 :" + arg2.ToString(), "Debug");
        }

        /// <summary>
        /// The Error, Fatal, Info and Warn methods mirror the Debug ones and differ only in the
        /// level label passed to AddLogMessage.
        /// </summary>
        public void Error(object message)
        {
            AddLogMessage(message.ToString(), "Error");
        }

        public void Error(object message, Exception exception)
        {
            AddLogMessage(message.ToString() + " Exception :" + exception.Message, "Error");
        }

        public void ErrorFormat(string format, object arg0)
        {
            AddLogMessage(format + " arguments :" + arg0.ToString(), "Error");
        }

        public void ErrorFormat(string format, params object[] args)
        {
            AddLogMessage(format + " arguments :" + args.ToString(), "Error");
        }

        public void ErrorFormat(string format, object arg0, object arg1)
        {
            AddLogMessage(format + " argument0 :" + arg0.ToString() + " argument1 :" + arg1.ToString(), "Error");
        }

        public void ErrorFormat(IFormatProvider provider, string format, params object[] args)
        {
            AddLogMessage(format + " argument0 :" + args.ToString() + " provider :" + provider.ToString(), "Error");
        }

        public void ErrorFormat(string format, object arg0, object arg1, object arg2)
        {
            AddLogMessage(format + " argument0 :" + arg0.ToString() + " argument1 :" + arg1.ToString() + " argument2 :" + arg2.ToString(), "Error");
        }

        /// <summary>
        /// Fatal entries go to the same daily file as every other level; only the label tells them
        /// apart.
        /// </summary>
        public void Fatal(object message)
        {
            AddLogMessage(message.ToString(), "Fatal");
        }

        public void Fatal(object message, Exception exception)
        {
            AddLogMessage(message.ToString() + " Exception :" + exception.Message, "Fatal");
        }

        public void FatalFormat(string format, object arg0)
        {
            AddLogMessage(format + " arguments :" + arg0.ToString(), "Fatal");
        }

        public void FatalFormat(string format, params object[] args)
        {
            AddLogMessage(format + " arguments :" + args.ToString(), "Fatal");
        }

        public void FatalFormat(string format, object arg0, object arg1)
        {
            AddLogMessage(format + " argument0 :" + arg0.ToString() + " argument1 :" + arg1.ToString(), "Fatal");
        }

        public void FatalFormat(IFormatProvider provider, string format, params object[] args)
        {
            AddLogMessage(format + " argument0 :" + args.ToString() + " provider :" + provider.ToString(), "Fatal");
        }

        public void FatalFormat(string format, object arg0, object arg1, object arg2)
        {
            AddLogMessage(format + " argument0 :" + arg0.ToString() + " argument1 :" + arg1.ToString() + " argument2 :" + arg2.ToString(), "Fatal");
        }

        /// <summary>
        /// Info overloads follow the Debug pattern, so the same null argument behaviour applies.
        /// </summary>
        public void Info(object message)
        {
            AddLogMessage(message.ToString(), "Info");
        }

        public void Info(object message, Exception exception)
        {
            AddLogMessage(message.ToString() + " Exception :" + exception.Message, "Info");
        }

        public void InfoFormat(string format, object arg0)
        {
            AddLogMessage(format + " arguments :" + arg0.ToString(), "Info");
        }

        public void InfoFormat(string format, params object[] args)
        {
            AddLogMessage(format + " arguments :" + args.ToString(), "Info");
        }

        public void InfoFormat(string format, object arg0, object arg1)
        {
            AddLogMessage(format + " argument0 :" + arg0.ToString() + " argument1 :" + arg1.ToString(), "Info");
        }

        public void InfoFormat(IFormatProvider provider, string format, params object[] args)
        {
            AddLogMessage(format + " argument0 :" + args.ToString() + " provider :" + provider.ToString(), "Info");
        }

        public void InfoFormat(string format, object arg0, object arg1, object arg2)
        {
            AddLogMessage(format + " argument0 :" + arg0.ToString() + " argument1 :" + arg1.ToString() + " argument2 :" + arg2.ToString(), "Info");
        }

        /// <summary>
        /// Warn overloads, like the rest, write synchronously on the calling thread for every call.
        /// </summary>
        public void Warn(object message)
        {
            AddLogMessage(message.ToString(), "Warn");
        }

        public void Warn(object message, Exception exception)
        {
            AddLogMessage(message.ToString() + " Exception :" + exception.Message, "Warn");
        }

        public void WarnFormat(string format, object arg0)
        {
            AddLogMessage(format + " arguments :" + arg0.ToString(), "Warn");
        }

        public void WarnFormat(string format, params object[] args)
        {
            AddLogMessage(format + " arguments :" + args.ToString(), "Warn");
        }

        public void WarnFormat(string format, object arg0, object arg1)
        {
            AddLogMessage(format + " argument0 :" + arg0.ToString() + " argument1 :" + arg1.ToString(), "Warn");
        }

        public void WarnFormat(IFormatProvider provider, string format, params object[] args)
        {
            AddLogMessage(format + " argument0 :" + args.ToString() + " provider :" + provider.ToString(), "Warn");
        }

        /// <summary>
        /// With three arguments the line reads as the format, then " argument0 :", " argument1 :"
        /// and " argument2 :", each followed by that argument's text.
        /// </summary>
        public void WarnFormat(string format, object arg0, object arg1, object arg2)
        {
            AddLogMessage(format + " argument0 :" + arg0.ToString() + " argument1 :" + arg1.ToString() + " argument2 :" + arg2.ToString(), "Warn");
        }

        #endregion
    }
}
