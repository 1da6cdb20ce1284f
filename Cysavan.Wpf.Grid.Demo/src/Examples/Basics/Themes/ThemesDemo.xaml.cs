/*
 * Lets the user apply one of the grid library's built-in themes to a sample hierarchical grid. The
 * constructor finds theme names by scanning the compiled resources of the assembly that holds
 * GridControl. It sorts them, puts a no-theme entry first and binds the list to a second grid.
 * When that grid's selection changes, the chosen theme's dictionary replaces the main grid's
 * merged dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Grid.Demo.Internal;

namespace Cysavan.Wpf.Grid.Demo.Examples.Basics.Themes
{
	[Example("Basics", "Themes", "Description_ThemesDemo")]
	public partial class ThemesDemo : UserControl
	{
		#region Constructor

		public ThemesDemo()
		{
			this.InitializeComponent();

			// The ".g.resources" stream holds the assembly's compiled XAML; if it is missing,
			// stream and reader are null and the list ends up with only the no-theme entry.
			using (var stream = typeof(GridControl).Assembly.GetManifestResourceStream(
				typeof(GridControl).Assembly.GetName().Name + ".g.resources"))
			using (var rr = stream != null? new System.Resources.ResourceReader(stream): null)
			{
				if (rr != null)
				{
					foreach (var o in rr)
					{
						var entry = (System.Collections.DictionaryEntry) o;
						var key = entry.Key.ToString();
						// A key such as "themes/theme1.baml" becomes "theme1". It is kept unless
						// it names BasicTheme or Generic (compared ignoring case), and then
						// becomes "Theme1.xaml".
						if (key.StartsWith("themes/"))
						{
							key = key.Replace("themes/", "");
							key = key.Replace(".baml", "");

							if (0 != string.Compare("BasicTheme", key, System.StringComparison.InvariantCultureIgnoreCase) &&
								0 != string.Compare("Generic", key, System.StringComparison.InvariantCultureIgnoreCase))
							{
								key = key + ".xaml";

								// Subtracting 0x20 turns an ASCII lowercase letter into its
								// uppercase form; any other first character is left as it is.
								if (key[0] >= 'a' && key[0] <= 'z')
								{
									var ch = (char) (key[0] - 0x20);
									key = ch + key.Substring(1, key.Length - 1);
								}

								this._collection.Add(new Theme(key));
							}
						}
					}
				}
			}

			// Sorting is ordinal and happens before the no-theme entry is inserted, so that entry
			// stays first whatever its text.
			this._collection.Sort((x, y) => string.Compare(x.Name, y.Name, System.StringComparison.Ordinal));
			this._collection.Insert(0, new Theme(Properties.Resources.NoTheme));
			this.gridThemes.ItemsSource = this._collection;
			// This dictionary styles only the theme list grid and does not depend on the
			// selection.
			this.gridThemes.Resources.MergedDictionaries.Add(new System.Windows.ResourceDictionary { Source = new System.Uri("/Cysavan.Wpf;component/Themes/Theme1.xaml", System.UriKind.RelativeOrAbsolute) });

			this.grid.Headers[1]["IdIndex"].SortDirection = SortDirection.Ascending;            
			this.grid.Headers[1]["IdPeriod"].SortDirection = SortDirection.Descending;            

			this.PopulateDataObjects();

			// Starts with the no-theme entry at index 0 selected and focused.
			this.gridThemes.Rows[0].Selected = true;
			this.gridThemes.Rows[0].Focused = true;
		}

		#endregion

		#region Methods

		private void PopulateDataObjects()
		{
			var random = new System.Random();
			for (var i = 0; i < 8; i++)
			{
				var dataObject = new RootClass(i, random.NextDouble(), random.Next(1000, 20000), (RootClass.EnumExample)(random.Next() % 2 == 0? 0: 1));
				var rowRoot = this.grid.Rows.Add(dataObject);
				// Only roots 0 and 5 start expanded; each root still gets four children.
				rowRoot.Expanded = (i == 0 || i == 5);

				for (var j = 0; j < 4; j++)
				{
					var child = new ChildClass(
						i, j, System.DateTime.Now + new System.TimeSpan(1000000000000* (random.Next() % 1000)),
						random.Next(5), new TimeSpan(random.Next()));
					rowRoot.Add(child);
				}
			}

            for (var i = 3; i < 9; i++)
                this.grid.Rows[i].Selected = true;

            this.grid.Rows[9].Focused = true;
		}

		#endregion

		#region Events

		private void OnThemesRowSelectionChanged(object sender, GridControlRowEventArgs e)
		{
			string name = null;
			// Only the first selected row counts. With no selection, or with the no-theme entry,
			// name stays null and the grid is left without a theme.
			var row = this.gridThemes.Selection.Count > 0 ? this.gridThemes.Selection[0] : null;
			if (row != null)
			{
				name = ((Theme) row.DataObject).Name;
				if (string.Equals(name, Properties.Resources.NoTheme))
					name = null;
			}

			// Clearing before adding keeps at most one theme dictionary merged, so switching
			// themes does not stack styles.
			this.grid.Resources.MergedDictionaries.Clear();
			if (!string.IsNullOrEmpty(name))
			{
				var resDictionary = new System.Windows.ResourceDictionary();
				// A name such as "Theme1.xaml" is resolved as a component path in the Cysavan.Wpf
				// assembly.
				resDictionary.Source = new System.Uri(System.String.Format("/Cysavan.Wpf;component/Themes/{0}", name), System.UriKind.RelativeOrAbsolute);
				this.grid.Resources.MergedDictionaries.Add(resDictionary);
			}
		}

		#endregion

		#region Nested types

		/// <summary>
		/// Wraps a theme file name, which serves both as the text shown in the list and as the file
		/// part of the resource URI.
		/// </summary>
		private class Theme
		{
			public Theme(string name)
			{
				this.Name = name;
			}

			public string Name { get; private set; }
		}

		#endregion

		#region Fields

		/// <summary>
		/// Theme entries filled by the constructor and bound as the theme grid's items.
		/// </summary>
		private readonly List<Theme> _collection = new List<Theme>();

		#endregion
	}
}
