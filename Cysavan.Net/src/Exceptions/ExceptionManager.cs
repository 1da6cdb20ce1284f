/*
 * Maps error codes to fixed Russian message texts and throws the matching exception. Each enum
 * type has its own lookup table, filled once by the static constructor. Each Throw overload reads
 * its table and raises a framework exception, or CysavanException for ErrorExceptionType. A code
 * with no table entry makes the indexer throw KeyNotFoundException instead of the intended
 * exception.
 */
using System;
using System.Collections.Generic;

namespace Cysavan.Net.Exceptions
{
    internal static class ExceptionManager
    {
        /// <summary>
        /// These tables are filled only in the static constructor and afterwards only read by the
        /// Throw overloads, so no locking is needed when reading them.
        /// </summary>
        static readonly Dictionary<NotSupportedExceptionType, string> notSupportedStrings = 

            new Dictionary<NotSupportedExceptionType, string>();
        static readonly Dictionary<ErrorExceptionType, string> errorStrings = 

            new Dictionary<ErrorExceptionType, string>();
        static readonly Dictionary<InvalidOperationType, string> invalidOperationStrings = 

            new Dictionary<InvalidOperationType, string>();
        private static readonly Dictionary<ArgumentExceptionType, string> argumentExceptionStrings = 

            new Dictionary<ArgumentExceptionType, string>();
        private static readonly Dictionary<OutOfRangeExceptionType, string> outOfRangeExceptionStrings = 

            new Dictionary<OutOfRangeExceptionType, string>();

        /// <summary>
        /// Runs once before the class is first used. If Add meets a duplicate key it throws
        /// ArgumentException, which surfaces as TypeInitializationException and leaves every member
        /// of this class unusable.
        /// </summary>
        static ExceptionManager()
        {
            notSupportedStrings.Add(NotSupportedExceptionType.CanNotSubscribeInEventHandler, "Подпись в обработчике события не рабортает.");
            notSupportedStrings.Add(NotSupportedExceptionType. AccessorNotSupportId, "Для данного аксессора не поддерживается sstringId.");
            notSupportedStrings.Add(NotSupportedExceptionType. AccessorNotSupportIndexId, "Для данного аксессора не поддерживается indexId.");
            notSupportedStrings.Add(NotSupportedExceptionType. ReadOnlyAccessor, "ReadOnlyDataAccessor не может содержать изменяемых значений.");
            notSupportedStrings.Add(NotSupportedExceptionType. CollectionOfIList, "CollectionOfIList не поддерживает данную операцию.");
            
            argumentExceptionStrings.Add(ArgumentExceptionType.HeaderHasAlreadyBeenAdded, "HeaderProvider уже содержит добавляемый объект.");
            argumentExceptionStrings.Add(ArgumentExceptionType.CanNotFocusInvisibleRow, "Невозможно сфокусировать невидимую строку.");
            argumentExceptionStrings.Add(ArgumentExceptionType.CanNotBeOfValueType, "Данный тип параметра должен быть ссылочным. ValueType не может быть использован.");
            

            outOfRangeExceptionStrings.Add(OutOfRangeExceptionType.FocusOutOfRange, "Попытка фокусировки строки, находящейся за пределами видимости.");
            outOfRangeExceptionStrings.Add(OutOfRangeExceptionType.IndexOutOfRange, "Присутствует ссылка на элемент массива с неверно указанным индексом");


            errorStrings.Add(ErrorExceptionType.ColumnAlreadyInserted, "Колонка уже вставлена в данный грид.");
            errorStrings.Add(ErrorExceptionType.ColumnGroupIndexOutOfRange, "Колонка уже вставлена в данный грид.");
            errorStrings.Add(ErrorExceptionType.ColumnVisibleIndexOutOfRange, "VisibleIndex выходит за пределы допустимого колонки. Видимый индекс не может быть больше чем  AbsoluteVisibleIndex и меньше чем 0");;
            errorStrings.Add(ErrorExceptionType.ColumnSortIndexOutOfRange, "sortIndex выходит за пределы коллекции колонок.");
            errorStrings.Add(ErrorExceptionType.ColumnIdReinitialization, "Нереализованная возможность переинициализации идентификатора колонки.");
            errorStrings.Add(ErrorExceptionType.ColumnIdNotSet, "Присвоение колонке значения с идентификатором, но идентификатор не был задан.");
            

            invalidOperationStrings.Add(InvalidOperationType.CollectionChanged, "У списка был изменен размер коллекции или его порядок сортировки до перечисления всех его элементов.");
        }

        /// <summary>
        /// Throws with text supplied by the caller, without using any table.
        /// </summary>
        public static void NotSupportedException(string message)
        {
            throw new NotSupportedException(message);
        }

        /// <summary>
        /// Every overload throws on every path, so a call never returns normally. Callers that need
        /// a return value after the call must still write their own return or throw.
        /// </summary>
        public static void Throw(NotSupportedExceptionType message)
        {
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

        /// <summary>
        /// Error codes lead to the library's own CysavanException rather than a framework exception
        /// type.
        /// </summary>
        public static void Throw(ErrorExceptionType message)
        {
            throw new CysavanException(errorStrings[message]);
        }

        /// <summary>
        /// Used for a collection whose size or sort order changed while it was being enumerated.
        /// </summary>
        public static void Throw(InvalidOperationType message)
        {
            throw new InvalidOperationException(invalidOperationStrings[message]);
        }
    }
}
