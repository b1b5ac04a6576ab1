/*
 * Writes trace, info and error messages through log4net, and gift-card messages by hand to a daily
 * file. Before writing, every log4net call rebuilds the root logger under LoggerLock.
 * ConfigureWithFile drops all root appenders and attaches a fresh size-rolling file appender from
 * CreateFileAppender, whose layout GetLayOut picks by level. Trace, info and error share that one
 * root, so the file and pattern in force are whatever the current call just set. Each call must
 * reconfigure before writing, and the lock stops another thread from swapping the appender
 * mid-write.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace MobileApp.Utility
{
    public static class ErrorLogging
    {
        /// <summary>
        /// Guards reconfiguration and writing. ConfigureWithFile takes this lock again inside its
        /// callers' lock, which works because a C# lock is reentrant on the same thread.
        /// </summary>
        private static readonly object LoggerLock = new object();

        public static void LogTrace(string trace)
        {
            GenericHandler.IsTraceEnabled = true;
            if (GenericHandler.IsTraceEnabled)
            {
                lock (LoggerLock)
                {
                    ConfigureWithFile("MobileAppLog", Level.Debug);
                    ILog _log;
                    // Every method fetches the logger under this same name, and it writes through
                    // the root appender just configured.
                    _log = LogManager.GetLogger(Environment.NewLine);
                    _log.Debug(trace);
                }
            }
        }

        /// <summary>
        /// Appends a separator, the current time and the message to GiftCardOfferLog_ddMMyyyy.log
        /// in the folder named by the GiftCardOfferLog app setting, creating the file if needed. It
        /// uses neither log4net nor LoggerLock.
        /// </summary>
        public static void GiftCardOfferLog(string message)
        {
            string fileName = string.Format("{0}_{1}.log",
                                                     "GiftCardOfferLog",
                                                     DateTime.Now.ToString("ddMMyyyy"));
            string filepath = System.IO.Path.Combine(ConfigurationManager.AppSettings["GiftCardOfferLog"], fileName);

            StringBuilder LogMessage = new StringBuilder();
            LogMessage.AppendLine("----------------------------------------");
            LogMessage.AppendLine(DateTime.Now.ToString());
            LogMessage.AppendLine(message);

            using (StreamWriter sw = new StreamWriter(filepath, true))
            {
                sw.Write(LogMessage.ToString());
                sw.Flush();
            }
        }


        /// <summary>
        /// Follows the steps of LogTrace, but at Info level with the timestamp layout, into the
        /// same MobileAppLog base name.
        /// </summary>
        public static void LogInfo(string infoToLog)
        {
            GenericHandler.IsTransactionInfoLogEnabled = true;
            if (GenericHandler.IsTransactionInfoLogEnabled)
            {
                lock (LoggerLock)
                {
                    ConfigureWithFile("MobileAppLog", Level.Info);
                    ILog _log;
                    _log = LogManager.GetLogger(Environment.NewLine);
                    _log.Info(infoToLog);
                }
            }
        }

        /// <summary>
        /// Rebuilds the root for the MobileAppErrorLog file and writes one block with the exception
        /// type, message, inner message, stack trace, catching location and full ToString. Values
        /// are padded with spaces so they line up.
        /// </summary>
        public static void LogError(Exception ex)
        {
            lock (LoggerLock)
            {
            ConfigureWithFile("MobileAppErrorLog", Level.Error);
            var trace = new StackTrace(ex, true);
            // Frame 0 is where the exception was thrown and the last frame is the method that
            // caught it, so class, function, line and column describe the catching method. Line
            // and column read 0 when no symbol file is available.
            var frame = trace.GetFrame(trace.FrameCount - 1);
            var method = frame.GetMethod();
            var fun_name = method.Name;
            var exceptionClass = method.DeclaringType;
            var exceptionLineNumber = frame.GetFileLineNumber();
            var exceptionColumnNumber = frame.GetFileColumnNumber();

            string stack_trace = ex.StackTrace != null ? ex.StackTrace : "Null";
            ILog _log = LogManager.GetLogger(Environment.NewLine);
            string innerException = ex.InnerException != null ? ex.InnerException.Message : "Null";
            _log.Error("#Exception name:" + new String(' ', 49) + ex.GetType().Name + Environment.NewLine +
                      "#Message:" + new String(' ', 59) + ex.Message + Environment.NewLine +
                      "#Inner Exception:" + new String(' ', 50) + innerException + Environment.NewLine +
                         "#Stack Trace:" + new String(' ', 50) + stack_trace + Environment.NewLine +
                 "#Exception in class:" + new string(' ', 46) + exceptionClass + Environment.NewLine +
                 "#Exception in function: " + new string(' ', 41) + fun_name + Environment.NewLine +
                 "#Exception at line number and column number: " + new string(' ', 6) + "Ln" + exceptionLineNumber + ", Col" + exceptionColumnNumber + Environment.NewLine +
                 "# Full Exception:" + ex + Environment.NewLine);
            }
        }

        #region Set Logger
        /// <summary>
        /// Makes the named file the sole root output at the given level. The root level also
        /// decides which messages pass.
        /// </summary>
        public static void ConfigureWithFile(string fileName, Level level)
        {
            lock (LoggerLock)
            {
                var hierarchy = (Hierarchy)LogManager.GetRepository();

                hierarchy.Root.Level = level;
                hierarchy.Root.RemoveAllAppenders();
                hierarchy.Root.AddAppender(CreateFileAppender(fileName, level));
                hierarchy.Configured = true;
            }
        }

        private static IAppender CreateFileAppender(string fileName, Level level)
        {
            // The file name is the base name, then the day as dd-MM-yyyy, then .txt. LogFilePath
            // is joined by plain concatenation, so it must end with its own separator.
            var file = fileName + DateTime.Now.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture) + ".txt";
            var log_file = GenericHandler.LogFilePath + file;
            // A missing MaxSizeRollBackups setting converts to 0. MaximumFileSize is passed as
            // text for log4net to parse, in forms like 10MB.
            int maxSizeRollBackups = Convert.ToInt32(ConfigurationManager.AppSettings["MaxSizeRollBackups"]);
            string maxSize = Convert.ToString(ConfigurationManager.AppSettings["MaximumFileSize"]);

            var appender = new RollingFileAppender
            {
                Name = "RollingFileAppender",
                File = log_file,
                AppendToFile = true,
                RollingStyle = RollingFileAppender.RollingMode.Size,
                MaxSizeRollBackups = maxSizeRollBackups,
                MaximumFileSize = maxSize
            };

            PatternLayout layout = GetLayOut(level);

            appender.Layout = layout;
            // ActivateOptions applies the properties set above and opens the file. The appender
            // does not write until it has run.
            appender.ActivateOptions();

            BasicConfigurator.Configure(appender);

            return appender;
        }

        /// <summary>
        /// Maps the level name to a pattern from GenericHandler resources: the error label, a
        /// timestamp for INFO, and the debug label. For any other level the layout comes back with
        /// no pattern set and not activated.
        /// </summary>
        public static PatternLayout GetLayOut(Level level)
        {
            var layOut = new PatternLayout();
            switch (level.Name)
            {
                case "ERROR":
                    layOut.ConversionPattern = GenericHandler.GetResourceValue(MessageLog.LabelError);
                    layOut.ActivateOptions();
                    break;
                case "INFO":
                    layOut.ConversionPattern = GenericHandler.GetResourceValue(MessageLog.TimeStamp);
                    layOut.ActivateOptions();
                    break;
                case "DEBUG":
                    layOut.ConversionPattern = GenericHandler.GetResourceValue(MessageLog.LabelDebug);
                    layOut.ActivateOptions();
                    break;
            }
            return layOut;
        }
        #endregion
    }

}
