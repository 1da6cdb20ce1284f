/*
 * Shows a grid fed with 1000 random car-sale rows built in memory. The constructor calls
 * InitializeComponent first so that the grid field exists. It then assigns the data and attaches
 * value converters to the "sales" and "date" columns of header level 0. Dispose does no work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Grid.Demo.Internal;

namespace Cysavan.Wpf.Grid.Demo.Examples.Basics.CustomFilters
{
	[Example("Basics", "Custom filters", "Description_CustomFiltersDemo")]
	public partial class CustomFilterDemo : UserControl, IDisposable
	{
		public CustomFilterDemo()
		{
			this.InitializeComponent();
			this.grid.ItemsSource = this.GetData();
			// Converters are looked up by column id in header level 0, so these ids must match the
			// columns declared for the grid.
			this.grid.Headers[0]["sales"].ValueConverter = new Converters.DoubleConverter(0);
			this.grid.Headers[0]["date"].ValueConverter = new Converters.StringConverter("yyyy-MM-dd");
		}

		public void Dispose()
		{
		}

		private ICollection GetData()
		{
			// Maps each maker to its list of models; the loop below picks a maker from the key
			// list, then a model from that maker's list.
			var cars = new Dictionary<string, IList<string>>();
			var rnd = new Random();

			var models = new List<string> { "Golf", "Polo", "Passat", "Touran" };
			cars.Add("Volkswagen", models);

			models = new List<string> { "X1", "X3", "X5", "M3 Sedan", "Z4 Roadster" };
			cars.Add("BMW", models);

			models = new List<string> { "A-Class", "B-Class", "SLK", "CLS" };
			cars.Add("Mercedes", models);

			models = new List<string> { "Scenic", "Duster", "Kangoo", "Clio", "Megane" };
			cars.Add("Renault", models);

			models = new List<string> { "308", "407", "5008", "iOn" };
			cars.Add("Peugeot", models);

			models = new List<string> { "Panda", "Punto", "500", "Idea" };
			cars.Add("Fiat", models);

			models = new List<string> { "Ka", "Fiesta", "Focus", "Fusion" };
			cars.Add("Ford", models);

			var makers = new List<string>(cars.Keys);
			var data = new ObservableCollection<object[]>();

			// Each row is an object array: maker, a model of that maker, an int from 1 to 49, a
			// whole-number double from 10000 to 24999, a date, a double in [0, 99) and an int from
			// 1 to 5.
			for (var i = 0; i < 1000; ++i)
			{
				var maker = makers[rnd.Next(makers.Count)];
				var description = cars[maker][rnd.Next(cars[maker].Count)];
				// The date is now minus 730 days plus 1 to 1460 days, so it falls between 729 days
				// ago and 730 days ahead.
				var row = new object[]
				{
					maker,
					description,
					rnd.Next(1, 50),
					(double) rnd.Next(10000, 25000),
					DateTime.Now - TimeSpan.FromDays(365*2) + TimeSpan.FromDays(rnd.Next(365*4) + 1),
					rnd.NextDouble() + rnd.Next(99),
					rnd.Next(1, 6)
				};
				data.Add(row);
			}

			return data;
		}
	}
}
