/*
 * Shows a grid whose row selection is set once and then exercised by sorting, grouping and
 * filtering. The constructor binds an in-memory list of books, selects a block of rows and sorts
 * by price. One checkbox toggles grouping on Category and hides that column while grouped. The
 * other checkbox installs or removes a filter on the Book text.
 */
namespace Cysavan.Wpf.Grid.Demo.Examples.WhyUs.PreservingSelection
{
	using System.Collections.ObjectModel;
	using System.Windows;
	using System.Windows.Controls;
	using Cysavan.Wpf.Controls;
	using Cysavan.Wpf.Grid.Demo.Internal;
	using Cysavan.Wpf.Utils;

	[Example("Why us?", "Preserving selection when filtering", "Description_WhyUsPreservingSelection")]
	public partial class PreservingSelectionDemo : UserControl
	{
		public PreservingSelectionDemo()
		{
			this.InitializeComponent();

			//
			// Create custom data source
			//

			var customDataItems = new ObservableCollection<CustomDataObject>();
			// Twenty-six items in a fixed order, so the selection loop below always starts from
			// the same items.
			customDataItems.Add(new CustomDataObject("Family", "Dave Carder", "Torn Asunder", 8.99m));
			customDataItems.Add(new CustomDataObject("Fiction", "Nina Kari", "Forbidden Fantasy", 5.99m));
			customDataItems.Add(new CustomDataObject("Fantasy", "Asher Elliot", "The Outlaw's Quest", 2.99m));
			customDataItems.Add(new CustomDataObject("Fiction", "Asher Elliot", "Keeper of the Books", 2.99m));
			customDataItems.Add(new CustomDataObject("Fantasy", "Jonathan Moeller", "Frostborn: The Knight Quests", 2.99m));
			customDataItems.Add(new CustomDataObject("Fantasy", "Jonathan Moeller", "Ghost Mimic", 1.99m));
			customDataItems.Add(new CustomDataObject("Fiction", "Jonathan Moeller", "Ghost in the Pact", 1.99m));
			customDataItems.Add(new CustomDataObject("Fiction", "Jonathan Moeller", "The Bronze Knight", 1.99m));
			// 00 is just the integer literal zero, so these two entries are priced at zero.
			customDataItems.Add(new CustomDataObject("Fiction", "Hiranya Borah", "Guilt:Gift of Winter Spring", 00));
			customDataItems.Add(new CustomDataObject("Fiction", "Hiranya Borah", "How To Become Unpopular", 00));
			customDataItems.Add(new CustomDataObject("Fiction", "Henry Moa", "La Confederacion del Crimen", 2.99m));
			customDataItems.Add(new CustomDataObject("History", "Henry Moa", "Der Aufstand des Zanj", 2.99m));
			customDataItems.Add(new CustomDataObject("History", "Henry Moa", "El Emperio de Los Esclavos Coronados", 2.99m));
			customDataItems.Add(new CustomDataObject("Adventure", "Henry Moa", "The Confederation of Crime", 2.99m));
			customDataItems.Add(new CustomDataObject("Adventure", "Julie Coulter Bellon", "On the Edge", 3.99m));
			customDataItems.Add(new CustomDataObject("Adventure", "Julie Coulter Bellon", "Ring Around the Rosie", 4.99m));
			customDataItems.Add(new CustomDataObject("Fiction", "Julie Coulter Bellon", "Falling Slowly", 4.99m));
			customDataItems.Add(new CustomDataObject("Thriller", "Julie Coulter Bellon", "The Captive", 4.99m));
			customDataItems.Add(new CustomDataObject("Thriller", "Barry Hunt", "Bad Blood", 2.99m));
			customDataItems.Add(new CustomDataObject("Thriller", "Barry Hunt", "The Maddalena Project", 2.99m));
			customDataItems.Add(new CustomDataObject("Thriller", "Barry Hunt", "The Code-breaker", 2.99m));
			customDataItems.Add(new CustomDataObject("Fiction", "Barry Hunt", "Julius and the Black Hand", 2.99m));
			customDataItems.Add(new CustomDataObject("Fiction", "Barry Hunt", "Julius and the Titanic", 2.99m));
			customDataItems.Add(new CustomDataObject("Fiction", "Richard Abshire", "Turnaround Jack", 3.99m));
			customDataItems.Add(new CustomDataObject("Fiction", "Richard Abshire", "The Dallas Deception", 3.99m));
			customDataItems.Add(new CustomDataObject("Fiction", "Richard Abshire", "Dallas Drop: A Jack Kyle Mystery", 3.99m));

			// Rows are indexed only after this assignment, so the selection loop must stay below
			// it.
			this.grid.ItemsSource = customDataItems;

			// Select default rows
			for (var i = 5; i < 15; i++)
			{
				this.grid.Rows[i].Selected = true;
			}

			// When switching filters or sorting conditions, selection of rows is preserving
			this.grid.Headers[0]["Price"].SortDirection = SortDirection.Ascending;
		}

		/// <summary>
		/// Row groups handler
		/// </summary>
		void OnGroupRowsChanged(object sender, RoutedEventArgs e)
		{
			// Comparing with true treats the indeterminate (null) state as unchecked.
			if (cbGroupRows.IsChecked == true)
			{
				// Category is hidden while grouped and shown again when ungrouped, so the two
				// toggles always change together.
				this.grid.Headers[0]["Category"].Grouped = true;
				this.grid.Headers[0]["Category"].Visible = false;
			}
			else
			{
				this.grid.Headers[0]["Category"].Grouped = false;
				this.grid.Headers[0]["Category"].Visible = true;
			}
		}

		/// <summary>
		/// Row filters handler
		/// </summary>
		void OnFilterRowsChanged(object sender, RoutedEventArgs e)
		{
			if (cbFilterRows.IsChecked == true)
			{
				this.grid.Filter = new Filter(delegate(Cysavan.Wpf.Controls.Row row) 
				{
					// Contains is ordinal and case-sensitive, so only "th" and "Th" match; "The
					// Captive" gives true, "Bad Blood" gives false, and "TH" is not matched.
					if (row["Book"].Text.Contains("th") || row["Book"].Text.Contains("Th")) return true;
					return false; 
				});
			}
			else
			{
				// Setting null removes the filter entirely.
				this.grid.Filter = null;
			}
		}
	}
}
