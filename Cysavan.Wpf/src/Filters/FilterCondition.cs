/*
 * Six comparison conditions: greater, less, their or-equal forms, equal and not equal.
 */
namespace Cysavan.Wpf.Filters
{
    public enum FilterCondition
    {
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual,
        Equal,
        NotEqual
    }
}
