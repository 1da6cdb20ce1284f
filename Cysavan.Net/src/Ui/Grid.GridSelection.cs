using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
	partial class Grid
	{
		/// <summary>
		/// Represents the grid selection.
		/// </summary>
		[TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]
		public class GridSelection: IEnumerable<Row>
		{
			#region *** Private Fields ***

			private readonly Grid _grid;
			#endregion

			#region *** Constructors ***
			internal GridSelection(Grid grid)
			{
				_grid = grid;
			}

			#endregion

			#region *** Public Properties ***

			/// <summary>
			/// Gets the number of rows currently selected in the grid's data source.
			/// </summary>
			[Browsable(false)]
			public int Count
			{
				get { return _grid._impl.Selection.Count; }
			}

			/// <summary>
			/// Gets the Node instance at the specified index in the current selection. 
			/// </summary>
			public Row this[int index]
			{
				get
				{
					var n = (index >= 0 && index < _grid._impl.Selection.Count) ? _grid._impl.Selection[index] : null;
					if (n == null)
						return null;

					return n.Row;
				}
			}

			/// <summary>
			/// Specifies the color of selected rows. Support for alpha-channel: 255-selection is opaque, 0 - transparent
			/// </summary>
			[Description("Specifies the color of selected rows. Support for alpha-channel: 255-selection is opaque, 0 - transparent")]
			public Color Color
			{
				get { return _grid._impl.SelectionColor; }
				set { _grid._impl.SelectionColor = value; }
			}

			/// <summary>
			/// Indicates whether the selection is enabled
			/// </summary>
			[Description("Indicates whether the selection is enabled")]
			[DefaultValue(true)]
			public bool Enabled
			{
				get { return _grid._impl._selectionEnabled; }
				set
				{
					_grid._impl._selectionEnabled = value;
					if (!value)
						Clear();
				}
			}

			/// <summary>
			/// Indicates whether the multiple selection is enabled
			/// </summary>
			[DefaultValue(true)]
			[Description("Indicates whether the multiple selection is enabled")]
			public bool MultipleEnabled
			{
				get { return _grid._impl._multiSelectionEnabled; }
				set
				{
					_grid._impl._multiSelectionEnabled = value;
					if (!value && Count > 1)
						Clear();
				}
			}

			/// <summary>
			/// Indicates whether the grid should sort selected rows
			/// </summary>
			[Description("Indicates whether the grid should sort selected rows")]
			[DefaultValue(true)]
			public bool Sorted
			{
				get { return _grid._impl.SortSelection; }
				set { _grid._impl.SortSelection = value; }
			}

			/// <summary>
			/// Indicates whether the lasso selection is enabled
			/// </summary>
			[DefaultValue(true)]
			[Description("Indicates whether the lasso selection is enabled")]
			public bool LassoSelectionEnabled
			{
				get { return _lassoSelectionEnabled; }
				set
				{
					_lassoSelectionEnabled = value;
				}
			}

			/// <summary>
			/// Color of the lasso selection 
			/// </summary>
			[DefaultValue(typeof(Color), "60,255,0,0")]
			[Description("Color of the lasso selection")]
			public Color LassoSelectionColor
			{
				get { return _lassoSelectionColor; }
				set
				{
					_lassoSelectionColor = value;
				}
			}
			#endregion

			#region *** Public Methods ***

			/// <summary>
			/// Deselects all selected rows
			/// </summary>
			public void Clear()
			{
				_grid._impl.SelectionClear();
			}
			#endregion
			#region *** Private Properties ***

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
			#endregion

			#region *** Public IEnumerable part ***

			/// <summary>
			/// Returns an enumerator that iterates through the collection.
			/// </summary>
			/// <returns>
			/// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
			/// </returns>
			/// <filterpriority>1</filterpriority>
			public IEnumerator<Row> GetEnumerator()
			{
				return new Enumerator(_grid);
			}

			class Enumerator : IEnumerator<Row>
			{
				readonly IEnumerator<Internal.Node> _enumerator;
				readonly Grid _grid;
				readonly int _version;

				public Enumerator(Ui.Grid grid)
				{
					_grid = grid;
					_version = grid._impl.SelectionVersion;
					var cs = grid._impl.Selection;
					_enumerator = cs == null ? null : cs.GetEnumerator();
				}

				public void Dispose()
				{
					if (_enumerator != null)
						_enumerator.Dispose();
				}

				public bool MoveNext()
				{
					if (_version != _grid._impl.SelectionVersion)
						Exceptions.ExceptionManager.Throw(Exceptions.InvalidOperationType.CollectionChanged);

					return _enumerator != null && _enumerator.MoveNext();
				}

				public void Reset()
				{
					if (_version != _grid._impl.SelectionVersion)
						Exceptions.ExceptionManager.Throw(Exceptions.InvalidOperationType.CollectionChanged);

					if (_enumerator != null)
						_enumerator.Reset();
				}

				object IEnumerator.Current
				{
					get { return Current; }
				}

				public Row Current
				{
					get
					{
						var n = _enumerator == null ? null : _enumerator.Current;
						var c = n == null ? null : n.PrivateContext;
						if (c == null)
							return null;
						return new Row(n, c.Layout);
					}
				}
			}
			#endregion

			private bool _lassoSelectionEnabled = true;
			private Color _lassoSelectionColor = Color.FromArgb(60, Color.Red);

			internal void CopySettingsFrom(GridSelection s)
			{
				if (s != null)
				{
					Color = s.Color;
					Enabled = s.Enabled;
					MultipleEnabled = s.MultipleEnabled;
					Sorted = s.Sorted;
					LassoSelectionEnabled = s.LassoSelectionEnabled;
					LassoSelectionColor = s.LassoSelectionColor;
				}
			}

			private bool ShouldSerializeColor()
			{
				return !Equals(Preferences.Grid.SelectionColor, Color);
			}
		}
	}
}
