using System;
using System.Runtime.Serialization;

namespace Cysavan.Net.Exceptions
{
    /// <summary>The exception that is thrown when Cysavan.Net error is occurred.</summary>
    [Serializable]
    public class CysavanException : Exception
    {
        /// <summary>Initializes a new instance of the <see cref="CysavanException"/> class with a specified error message.</summary>
        /// <param name="message">The message that describes the error.</param>
        public CysavanException(string message)
            : base(message)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="CysavanException"/> class.</summary>
        public CysavanException()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="CysavanException"/> class with a specified error message a reference to the inner exception that is the cause of this exception.</summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception.
        /// If the <paramref name="innerException"/> parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.
        /// </param>
        public CysavanException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CysavanException"/> with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected CysavanException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
