using System;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.Logger
{
    /// <summary>
    /// Representa o objeto de log que está sendo trafegado.
    /// </summary>
    public sealed class LogMessage
    {
        /// <summary>
        /// Armazena o timestamp.
        /// </summary>
        private readonly DateTime timestamp;

        /// <summary>
        /// Armazena a severidade.
        /// </summary>
        private readonly Severity severity;

        /// <summary>
        /// Armazena a mensagem.
        /// </summary>
        private readonly String message;

        /// <summary>
        /// Inicializa um novo objeto de LOG.
        /// </summary>
        public LogMessage(Severity severity, String message)
        {
            this.severity = severity;
            // The message is stored as given, so it may be null or empty.
            this.message = message;
            // The timestamp is taken from the local clock at construction, not when the entry is
            // logged or displayed, so building a message early records that earlier time. Local
            // time can repeat or jump across daylight-saving changes, so ordering by it is not
            // guaranteed.
            this.timestamp = DateTime.Now;
        }

        /// <summary>
        /// Obtém o timestamp.
        /// </summary>
        public DateTime Timestamp
        {
            get
            {
                return this.timestamp;
            }
        }

        /// <summary>
        /// Obtém a severidade.
        /// </summary>
        public Severity Severity
        {
            get
            {
                return this.severity;
            }
        }

        /// <summary>
        /// Obtém a mensagem.
        /// </summary>
        public String Message
        {
            get
            {
                return this.message;
            }
        }
    }
}
