/*
 * Sends log messages to four named log4net loggers, "Info", "Warning", "Debug" and "Error". Each
 * level has a static field that its property fills on first use, and three overloads that accept
 * an exception, a message, or both. Which appenders receive each level depends on how log4net is
 * configured for those names.
 */
namespace Helpers
{
    using log4net;
    using System;

    public class Log4NetHelper
    {
        /// <summary>
        /// Left null until InfoLogger is first read; the same lazy pattern applies to the other
        /// three loggers.
        /// </summary>
        private static ILog _infoLog;

        private static ILog InfoLogger
        {
            get
            {
                // GetLogger is called only when the cached field is still null; after that, every
                // call reuses the stored logger.
                if (_infoLog == null)
                    _infoLog = LogManager.GetLogger("Info");

                return _infoLog;
            }
        }        

        public static void Info(Exception ex)
        {
            InfoLogger.Info(ex);
        }

        public static void Info(string msg)
        {
            InfoLogger.Info(msg);
        }

        public static void Info(string msg, Exception ex)
        {
            InfoLogger.Info(msg, ex);
        }

        private static ILog _warningLog;

        private static ILog WarningLogger
        {
            get
            {
                if (_warningLog == null)
                    _warningLog = LogManager.GetLogger("Warning");

                return _warningLog;
            }
        }

        public static void Warning(Exception ex)
        {
            WarningLogger.Warn(ex);
        }

        public static void Warning(string msg)
        {
            WarningLogger.Warn(msg);
        }

        public static void Warning(string msg, Exception ex)
        {
            WarningLogger.Warn(msg, ex);
        }

        private static ILog _debugLog;

        private static ILog DebugLogger
        {
            get
            {
                if (_debugLog == null)
                    _debugLog = LogManager.GetLogger("Debug");

                return _debugLog;
            }
        }

        public static void Debug(Exception ex)
        {
            DebugLogger.Debug(ex);
        }

        public static void Debug(string msg)
        {
            DebugLogger.Debug(msg);
        }

        public static void Debug(string msg, Exception ex)
        {
            DebugLogger.Debug(msg, ex);
        }

        private static ILog _errorLog;

        private static ILog ErrorLogger
        {
            get
            {
                if (_errorLog == null)
                    _errorLog = LogManager.GetLogger("Error");

                return _errorLog;
            }
        }

        public static void Error(Exception ex)
        {
            ErrorLogger.Error(ex);
        }

        public static void Error(string msg)
        {
            ErrorLogger.Error(msg);
        }

        public static void Error(string msg, Exception ex)
        {
            ErrorLogger.Error(msg, ex);
        }
    }
}
