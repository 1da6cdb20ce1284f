/*
 * Centralizes exception messages. The static constructor fills one dictionary per enum family with
 * English text, and each Throw overload looks up its enum value and throws the matching exception
 * type: standard framework exceptions for most families, CysavanException for ErrorExceptionType.
 * Every method here always throws even though it is declared void, and the compiler does not know
 * this. Callers may therefore still need a return or throw after the call to satisfy flow
 * analysis. The tables are built once before the class is first used and are only read afterwards.
 */
using System;
using System.Collections.Generic;

namespace Cysavan.Net.Exceptions
{
    internal static class ExceptionManager
    {
        /// <summary>
        /// One table per enum family. An enum value with no entry makes its Throw overload fail
        /// with KeyNotFoundException instead of the exception type that overload names.
        /// </summary>
        private static readonly Dictionary<NotSupportedExceptionType, string> notSupportedStrings;
        private static readonly Dictionary<ErrorExceptionType, string> errorStrings;
        private static readonly Dictionary<InvalidOperationType, string> invalidOperationStrings;
        private static readonly Dictionary<ArgumentExceptionType, string> argumentExceptionStrings;
        private static readonly Dictionary<OutOfRangeExceptionType, string> outOfRangeExceptionStrings;

        /// <summary>
        /// Dictionary.Add rejects duplicate keys. Registering the same enum value twice would make
        /// this constructor throw, and every later use of the class would then fail with
        /// TypeInitializationException.
        /// </summary>
        static ExceptionManager()
        {
            notSupportedStrings = new Dictionary<NotSupportedExceptionType, string>();
            errorStrings = new Dictionary<ErrorExceptionType, string>();
            invalidOperationStrings = new Dictionary<InvalidOperationType, string>();
            argumentExceptionStrings = new Dictionary<ArgumentExceptionType, string>();
            outOfRangeExceptionStrings = new Dictionary<OutOfRangeExceptionType, string>();

            // The ReadOnlyAccessor text here is the same string that UnboundNodeField passes
            // literally to NotSupportedException(string).
            notSupportedStrings.Add(NotSupportedExceptionType.CanNotSubscribeInEventHandler, "Can not subscribe to temporary object in the event handler");
            notSupportedStrings.Add(NotSupportedExceptionType.AccessorNotSupportId, "IDataAccessor does not support string identifiers. Try to index the collection to get the IDataField");
            notSupportedStrings.Add(NotSupportedExceptionType.AccessorNotSupportIndexId, "IDataAccessor does not support indexing. Access to IDataField is provided only by string identifiers");
            notSupportedStrings.Add(NotSupportedExceptionType.ReadOnlyAccessor, "Attempt to set a value to the read-only data accessor");
            notSupportedStrings.Add(NotSupportedExceptionType.CollectionOfIList, 
                "Data source is a collection of IList objects (DataSet for ex.) Try to set a DataTable instead");

            // Three argument messages, two out-of-range messages, six error messages and one
            // invalid-operation message follow; only these keys can be looked up.
            argumentExceptionStrings.Add(ArgumentExceptionType.HeaderHasAlreadyBeenAdded, "This header has already been added to the collection");
            argumentExceptionStrings.Add(ArgumentExceptionType.CanNotFocusInvisibleRow, "Can not focus an invisible row");
            argumentExceptionStrings.Add(ArgumentExceptionType.CanNotBeOfValueType, "It is forbidden to use this value type");

            outOfRangeExceptionStrings.Add(OutOfRangeExceptionType.FocusOutOfRange, "The focus index is out of range [-1, Grid.Rows.Count - 1].");
            outOfRangeExceptionStrings.Add(OutOfRangeExceptionType.IndexOutOfRange, "The index is out of range.");

            errorStrings.Add(ErrorExceptionType.ColumnAlreadyInserted, "A column with the same id has already been inserted to the header");
            errorStrings.Add(ErrorExceptionType.ColumnGroupIndexOutOfRange, "Group index of a column is out of range");
            errorStrings.Add(ErrorExceptionType.ColumnVisibleIndexOutOfRange, "Visible index of a column is out of range");
            errorStrings.Add(ErrorExceptionType.ColumnSortIndexOutOfRange, "Sorting index of a column is out of range");
            errorStrings.Add(ErrorExceptionType.ColumnIdReinitialization, "Column id has already been set");
            errorStrings.Add(ErrorExceptionType.ColumnIdNotSet, "Column id has not been set");

            invalidOperationStrings.Add(InvalidOperationType.CollectionChanged, "The collection has been changed");
        }

        /// <summary>
        /// Takes free text rather than an enum key, for messages that are not in the tables; it
        /// still always throws.
        /// </summary>
        public static void NotSupportedException(string message)
        {
            throw new NotSupportedException(message);
        }

        public static void Throw(NotSupportedExceptionType message)
        {
            // Example: Throw(NotSupportedExceptionType.ReadOnlyAccessor) throws a
            // NotSupportedException whose message is the read-only data accessor text registered
            // above.
            throw new NotSupportedException(notSupportedStrings[message]);
        }

        public static void Throw(ArgumentExceptionType message)
        {
            throw new ArgumentException(argumentExceptionStrings[message]);
        }

        public static void Throw(OutOfRangeExceptionType message)
        {
            throw new ArgumentOutOfRangeException(outOfRangeExceptionStrings[message]);
        }

        public static void Throw(ErrorExceptionType message)
        {
            // ErrorExceptionType is the only family mapped to the library's own CysavanException
            // type.
            throw new CysavanException(errorStrings[message]);
        }

        public static void Throw(InvalidOperationType message)
        {
            throw new InvalidOperationException(invalidOperationStrings[message]);
        }
    }
}
