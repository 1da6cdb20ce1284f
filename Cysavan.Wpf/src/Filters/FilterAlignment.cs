/*
 * Six alignment positions, from outside left through center to outside right, plus Stretch.
 */
namespace Cysavan.Wpf.Filters
{
    public enum FilterAlignment 
    {
        OutsideLeft,
        InsideLeft,
        Center,
        InsideRight,
        OutsideRight,
        Stretch
    }
}
