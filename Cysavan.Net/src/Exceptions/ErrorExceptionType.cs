/*
 * Internal error kinds; inserting a member mid-list shifts every later member's implicit number.
 */
namespace Cysavan.Net.Exceptions
{
    internal enum ErrorExceptionType
    {
        ColumnAlreadyInserted,
        ColumnGroupIndexOutOfRange,
        ColumnVisibleIndexOutOfRange,
        ColumnSortIndexOutOfRange,
        ColumnIdReinitialization,
        ColumnIdNotSet,
    }
}
