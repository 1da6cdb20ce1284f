using System;
using Cysavan.Net.Data;

namespace Cysavan.Net.Diagnostics
{
    /// <summary>
    /// Represents a message sent through the <see cref="Logger"/>
    /// </summary>
    public sealed class LogMessage
    {
        #region Fields

        private readonly DateTime _dateTime;
        private readonly Severity _severity;
        private readonly string _message;
        private readonly object _dataObject;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new LogMessage stamped with the current local time.
        /// </summary>
        /// <param name="severity">Severity of the message</param>
        /// <param name="message">Text of the message</param>
        /// <param name="dataObject">Object that carries extended information, or null</param>
        public LogMessage(Severity severity, string message, object dataObject)
        {
            this._dateTime = DateTime.Now;
            this._severity = severity;
            this._message = message;
            this._dataObject = dataObject;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the time the message was created
        /// </summary>
        public DateTime DateTime
        {
            get { return this._dateTime; }
        }

        /// <summary>
        /// Gets the severity of the message
        /// </summary>
        public Severity Severity
        {
            get { return this._severity; }
        }

        /// <summary>
        /// Gets the text of the message
        /// </summary>
        public string Message
        {
            get { return this._message; }
        }

        /// <summary>
        /// Gets the object that carries extended information
        /// </summary>
        [Field("Details")]
        public object DataObject
        {
            get { return this._dataObject; }
        }

        #endregion Properties
    }
}
