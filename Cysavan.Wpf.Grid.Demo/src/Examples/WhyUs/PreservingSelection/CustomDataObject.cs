namespace Cysavan.Wpf.Grid.Demo.Examples.WhyUs.PreservingSelection
{
	/// <summary>
	/// A book; the property names are the field ids the screen uses ("Category", "Book", "Price").
	/// </summary>
	internal class CustomDataObject
	{
		public CustomDataObject(string category, string author, string book, decimal price)
		{
			this.Category = category;
			this.Author = author;
			this.Book = book;
			this.Price = price;
		}

		public string Category { get; private set; }
		public string Author { get; private set; }
		public string Book { get; private set; }
		public decimal Price { get; private set; }
	}
}
