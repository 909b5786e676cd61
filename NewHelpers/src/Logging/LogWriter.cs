using System;
using System.Diagnostics;

namespace NewHelpers.Logging
{
    /// <summary>
    /// Writes messages, warnings and exceptions to the trace listeners of the program.
    /// </summary>
    public static class LogWriter
    {
        /// <summary>
        /// In debug mode the callers turn a bad state into an exception instead of a warning.
        /// </summary>
        public static bool IsDebugMode { get; set; }

        public static void AddException(Exception ex)
        {
            AddException(ex, null, EMessageType.Error);
        }

        public static void AddException(Exception ex, EMessageType messageType)
        {
            AddException(ex, null, messageType);
        }

        public static void AddException(Exception ex, string message)
        {
            AddException(ex, message, EMessageType.Error);
        }

        public static void AddException(Exception ex, string message, EMessageType messageType)
        {
            string text = message == null ? ex.ToString() : message + ": " + ex;
            AddMessage(text, messageType);
        }

        public static void AddWarning(string message)
        {
            AddMessage(message, EMessageType.Warning);
        }

        public static void AddMessage(string message, EMessageType messageType)
        {
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}", DateTime.Now, messageType, message));
        }
    }
}
