/*
 * Turns error names of five kinds into exceptions, each carrying a fixed message from one of five
 * dictionaries. The exception types are NotSupportedException, ArgumentException,
 * ArgumentOutOfRangeException, plain Exception and InvalidOperationException. Each Throw overload
 * looks up its message and then throws. Because every overload throws, a caller that must return a
 * value places an unreachable return after the call. A name that is missing from its dictionary
 * makes the lookup throw KeyNotFoundException instead.
 */
using System;
using System.Collections.Generic;

namespace Cysavan.Wpf.Exceptions
{
    /// <summary>
    /// Turns the library's error names into exceptions carrying their message.
    /// </summary>
    internal static class ExceptionManager
    {
        /// <summary>
        /// These messages go into NotSupportedException. The list accessor's string indexer, for
        /// example, throws AccessorNotSupportId, because that accessor addresses its fields only by
        /// position.
        /// </summary>
        private static readonly Dictionary<NotSupportedExceptionType, string> NotSupportedStrings = new Dictionary<NotSupportedExceptionType, string>
        {
            { NotSupportedExceptionType.CanNotSubscribeInEventHandler, "Subscribing inside an event handler is not supported." },
            { NotSupportedExceptionType.AccessorNotSupportId, "This accessor does not support string identifiers." },
            { NotSupportedExceptionType.AccessorNotSupportIndexId, "This accessor does not support index identifiers." },
            { NotSupportedExceptionType.ReadOnlyAccessor, "A read-only data accessor cannot hold changeable values." },
            { NotSupportedExceptionType.CollectionOfIList, "A collection of IList does not support this operation." },
        };

        /// <summary>
        /// These messages become the message of an ArgumentException, with no parameter name
        /// attached.
        /// </summary>
        private static readonly Dictionary<ArgumentExceptionType, string> ArgumentStrings = new Dictionary<ArgumentExceptionType, string>
        {
            { ArgumentExceptionType.HeaderHasAlreadyBeenAdded, "The header has already been added." },
            { ArgumentExceptionType.CanNotFocusInvisibleRow, "An invisible row cannot be focused." },
            { ArgumentExceptionType.CanNotBeOfValueType, "The argument must be of a reference type; a value type cannot be used." },
        };

        /// <summary>
        /// These messages cover focusing a row outside the visible rows and general index range
        /// errors.
        /// </summary>
        private static readonly Dictionary<OutOfRangeExceptionType, string> OutOfRangeStrings = new Dictionary<OutOfRangeExceptionType, string>
        {
            { OutOfRangeExceptionType.FocusOutOfRange, "The row to focus lies outside the visible rows." },
            { OutOfRangeExceptionType.IndexOutOfRange, "The index is out of range." },
        };

        /// <summary>
        /// These messages are thrown as System.Exception itself. To handle these column setup
        /// errors, a catch block must catch Exception.
        /// </summary>
        private static readonly Dictionary<ErrorExceptionType, string> ErrorStrings = new Dictionary<ErrorExceptionType, string>
        {
            { ErrorExceptionType.ColumnAlreadyInserted, "The column has already been inserted into this grid." },
            { ErrorExceptionType.ColumnGroupIndexOutOfRange, "The group index is out of range." },
            { ErrorExceptionType.ColumnVisibleIndexOutOfRange, "The visible index is out of range." },
            { ErrorExceptionType.ColumnSortIndexOutOfRange, "The sort index is out of range." },
            { ErrorExceptionType.ColumnIdReinitialization, "The column identifier cannot be initialized again." },
            { ErrorExceptionType.ColumnIdNotSet, "The column identifier has not been set." },
        };

        /// <summary>
        /// This message is for a collection that changed before its enumeration finished.
        /// </summary>
        private static readonly Dictionary<InvalidOperationType, string> InvalidOperationStrings = new Dictionary<InvalidOperationType, string>
        {
            { InvalidOperationType.CollectionChanged, "The collection was changed before all of its items were enumerated." },
        };

        public static void Throw(NotSupportedExceptionType message)
        {
            // Each overload follows the same pattern of a dictionary lookup followed by a throw.
            // None of them returns normally.
            throw new NotSupportedException(NotSupportedStrings[message]);
        }

        public static void Throw(ArgumentExceptionType message)
        {
            throw new ArgumentException(ArgumentStrings[message]);
        }

        public static void Throw(OutOfRangeExceptionType message)
        {
            throw new ArgumentOutOfRangeException(OutOfRangeStrings[message]);
        }

        public static void Throw(ErrorExceptionType message)
        {
            throw new Exception(ErrorStrings[message]);
        }

        public static void Throw(InvalidOperationType message)
        {
            throw new InvalidOperationException(InvalidOperationStrings[message]);
        }
    }
}
