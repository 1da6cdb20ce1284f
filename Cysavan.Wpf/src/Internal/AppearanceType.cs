/*
 * Byte-backed appearance kinds with explicit, consecutive values from 0 to 10, so each value fits
 * in one byte.
 */
namespace Cysavan.Wpf.Internal
{
    enum AppearanceType : byte
    {
        Cell = 0,
        EvenCell = 1,
        OddCell = 2,

        Grid = 3,
        ColumnCaption = 4,
        GroupPanel = 5,

        NewGroupPanel = 6,

        RowSelector = 7,

        Hierarchy = 8,

        HeaderVisibility = 9,
        TopHeaderVisibility = 10
    }
}
