namespace Cysavan.Net.Demo.Examples.Features.ColumnFilters
{
    /// <summary>
    /// Column filter editor for the rating column: the slider filter over the star counts 0 to 5.
    /// Rows rated below the chosen count are hidden; 0 hides none.
    /// </summary>
    internal class RatingFilter : SliderFilterEditor
    {
        public RatingFilter()
            : base(0, 5)
        {
        }
    }
}
