/*
 * Column error kinds covering reinsertion, out-of-range group, visible and sort indexes, and
 * identifier setup.
 */
namespace Cysavan.Wpf.Exceptions
{
    enum ErrorExceptionType
    {
        ColumnAlreadyInserted,
        ColumnGroupIndexOutOfRange,
        ColumnVisibleIndexOutOfRange,
        ColumnSortIndexOutOfRange,
        ColumnIdReinitialization,
        ColumnIdNotSet,
    }
}
