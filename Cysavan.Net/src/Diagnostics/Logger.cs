using System;

namespace Cysavan.Net.Diagnostics
{
    /// <summary>
    /// Sends log messages to the subscribers (e.g. <see cref="LogViewer"/>).
    /// </summary>
    /// <remarks>Events are raised on the calling thread; subscribers synchronize themselves.</remarks>
    public static class Logger
    {
        #region Events

        /// <summary>
        /// Occurs when a new message is logged
        /// </summary>
        public static event EventHandler<LogMessageEventArgs> NewMessage;

        /// <summary>
        /// Occurs when all logged messages are cleared
        /// </summary>
        public static event EventHandler ClearMessages;

        #endregion Events

        #region Methods

        /// <summary>
        /// Logs a message with <see cref="Severity.Info"/> severity
        /// </summary>
        /// <param name="message">Text of the message</param>
        public static void Info(string message)
        {
            Log(new LogMessage(Severity.Info, message, null));
        }

        private static void Log(LogMessage message)
        {
            EventHandler<LogMessageEventArgs> handler = NewMessage;
            if (handler != null)
            {
                handler(null, new LogMessageEventArgs(message));
            }
        }

        #endregion Methods
    }
}
