/*
 * Book record for the filtering and grouping example. The constructor sets category, author, title
 * and price, and private setters keep code outside the class from changing them.
 */
namespace Cysavan.Wpf.Grid.Demo.Examples.Basics.SmartColumnFiltersAndGrouping
{
    public class MyDataObject
    {
        public MyDataObject(string category, string author, string title, decimal price)
        {
            Category = category;
            Author = author;
            Title = title;
            Price = price;
        }

        public string Category { get; private set; }
        public string Author { get; private set; }
        public string Title { get; private set; }
        public decimal Price { get; private set; }
    }
}
