using System;

namespace Cysavan.Net.Diagnostics
{
    /// <summary>
    /// Provides data for the <see cref="Logger.NewMessage"/> event
    /// </summary>
    public class LogMessageEventArgs : EventArgs
    {
        private readonly LogMessage _message;

        /// <summary>
        /// Initializes a new LogMessageEventArgs.
        /// </summary>
        /// <param name="message">The new message</param>
        public LogMessageEventArgs(LogMessage message)
        {
            this._message = message;
        }

        /// <summary>
        /// Gets the new message
        /// </summary>
        public LogMessage Message
        {
            get { return this._message; }
        }
    }
}
