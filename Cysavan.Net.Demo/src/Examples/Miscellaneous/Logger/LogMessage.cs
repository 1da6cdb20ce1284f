/*
 * Immutable log entry whose timestamp is the local time at construction. It records when the
 * message object was created, not when it is shown.
 */
using System;
using Cysavan.Net.Diagnostics;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.Logger {
    public sealed class LogMessage {
        private readonly DateTime timestamp;
        private readonly Severity severity;
        private readonly string message;

        public LogMessage(Severity severity, string message) {
            this.severity = severity;
            this.message = message;
            timestamp   = DateTime.Now;
        }

        public DateTime Timestamp {
            get { return timestamp; }
        }

        public Severity Severity {
            get { return severity; }
        }

        public string Message {
            get { return message; }
        }
    }
}
