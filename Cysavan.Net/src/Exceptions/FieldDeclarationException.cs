/*
 * Defines a serializable exception derived from CysavanException. Its four standard constructors
 * each pass their arguments straight to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace Cysavan.Net.Exceptions
{
    [Serializable()]
    public class FieldDeclarationException : CysavanException
    {
        public FieldDeclarationException(string message)
            : base(message)
        { }

        public FieldDeclarationException()
        { }

        public FieldDeclarationException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Lets serialization rebuild the exception from stored data. This is expected of a class
        /// marked Serializable.
        /// </summary>
        protected FieldDeclarationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
