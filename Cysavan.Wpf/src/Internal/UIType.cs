/*
 * Byte-backed UI element kinds; after Cell at 0, the explicit values are 1 and the odd numbers 3
 * through 13.
 */
namespace Cysavan.Wpf.Internal
{
    enum UIType : byte {
        Cell = 0,
        Column = 1,
        Header = 3,
        Grid = 5,
        Row = 7,
        ParentRow = 9,
        Context = 11,
        Preferences = 13
    }
}
