/*
 * Holds a grid's sort switches and the logic that turns a click on a column into a new set of
 * sorted columns. Turning sorting off clears every header's sorted columns. Turning multiple
 * sorting off trims each header to its first sorted column. UpdateSort reads the live Shift and
 * Ctrl key state. Shift removes the clicked column and every column sorted after it, Ctrl adds or
 * flips the column next to the existing ones, and a plain click makes it the only sorted column.
 * Changes to a header run between BeginSort and EndSort on its _impl.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
	// ReSharper disable SuggestBaseTypeForParameter
	partial class Grid
	{
		#region *** Nested Class ***

		/// <summary>
		/// Controls sorting settings of the grid
		/// </summary>
		[TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]
		public class GridSort
		{
			#region *** Fields ***

			readonly Grid owner;
			/// <summary>
			/// Indicates whether sorting is enabled at all
			/// </summary>
			bool sortEnabled = true;

			/// <summary>
			/// Indicates whether multiple sorting is enabled
			/// </summary>
			bool sortMultipleEnabled = true;
			#endregion
			#region *** Constructors ***
			internal GridSort(Grid owner)
			{
				this.owner = owner;
			}
			#endregion

			#region *** Public Properties ***

			/// <summary>
			/// Specifies whether sorting is enabled
			/// </summary>
			[Description("Specifies whether sorting is enabled")]
			[DefaultValue(true)]
			public bool Enabled
			{
				get { return sortEnabled; }
				set
				{
					sortEnabled = value;
					if (!value)
						Clear();
				}
			}

			
			/// <summary>
			/// Specifies whether sorting by multiple columns is enabled
			/// </summary>
			[Description("Specifies whether sorting by multiple columns is enabled")]
			[DefaultValue(true)]
			public bool MultipleEnabled
			{
				get { return sortMultipleEnabled; }
				set
				{
					sortMultipleEnabled = value;
					if (!value)
						foreach (var header in owner.Headers)
							if (header.SortedColumns.Count > 1)
							{
								// The first column's direction is read before Clear and set again
								// after it, so that column keeps its sort while the others are
								// dropped.
								header._impl.BeginSort();
								var firstColumn = header.SortedColumns[0];
								var sd = firstColumn.SortDirection;
								header.SortedColumns.Clear();
								firstColumn.SortDirection = sd;
								header._impl.EndSort();
							}
				}
			}


			/// <summary>
			/// Gets the value indicating the number of available levels in multiple sorting
			/// </summary>
			[Browsable(false)]
			public int AvailableLevels
			{
				// Comes from global Preferences, so every grid reports the same value.
				get { return Preferences.Grid.SortLevels; }
			}
			#endregion

			#region *** Public Methods ***

			/// <summary>
			/// Cancels the sort on all columns
			/// </summary>
			public void Clear()
			{
				foreach (var header in owner.Headers)
					header.SortedColumns.Clear();
			}
			#endregion

			internal static void UpdateSort(Column column)
			{
				// A null column, or one with no header, leaves the sort state unchanged.
				var h = column == null ? null : column.Header;
				if (h == null)
					return;

				h._impl.BeginSort();
				// Read once before any Clear below; every later decision uses this saved
				// direction.
				var sortDirection = column.SortDirection;
				// The high bit 0x8000 of GetKeyState means the key is down at the moment of the
				// call.
				var shiftPressed = (SafeNativeMethods.GetKeyState((int)Keys.ShiftKey) & 0x8000) != 0;
				if (shiftPressed)
				{
					var rem = new List<Column>();
					// Collects the clicked column and everything after it. Example: with sorted
					// [A, B, C], a Shift-click on B gives rem = [B, C] and A stays sorted. If the
					// column is not sorted, rem stays empty and nothing changes.
					foreach (var c in h.SortedColumns)
					{
						if (rem.Count > 0)
							rem.Add(c);
						else if (ReferenceEquals(c, column))
							rem.Add(c);
					}
					foreach (var r in rem)
						r.SortDirection = SortDirection.Undefined;
				}
				else
				{
					var ctrlPressed = (SafeNativeMethods.GetKeyState((int) Keys.ControlKey) & 0x8000) != 0;
					if (!ctrlPressed)
					{
						// A plain click on an unsorted column takes the last sorted column's
						// direction, or Ascending when none is sorted, and replaces all other
						// sorts.
						if (Equals(SortDirection.Undefined, sortDirection))
						{
							var initSortDir = h.SortedColumns.Count == 0 ? SortDirection.Ascending : h.SortedColumns[h.SortedColumns.Count - 1].SortDirection;
							h.SortedColumns.Clear();
							column.SortDirection = initSortDir;
						}
						else
						{
							// When the column is the only sorted one, Ascending turns to
							// Descending and any other direction to Undefined. When several are
							// sorted, the column keeps its direction and becomes the only one.
							var toSet = column.SortDirection;
							if (h.SortedColumns.Count <= 1)
								toSet = Equals(SortDirection.Ascending, sortDirection) ? SortDirection.Descending : SortDirection.Undefined;
							h.SortedColumns.Clear();
							column.SortDirection = toSet;
						}
					}
					else
					{
						foreach (var c in h.SortedColumns)
							c.Invalidate();

						// A Ctrl-click on an unsorted column adds it with the last sorted column's
						// direction, or Descending when none is sorted. A sorted column flips:
						// Descending becomes Ascending and any other direction becomes Descending.
						if (Equals(SortDirection.Undefined, sortDirection))
							column.SortDirection = h.SortedColumns.Count == 0 ? SortDirection.Descending : h.SortedColumns[h.SortedColumns.Count - 1].SortDirection;
						else
							column.SortDirection = Equals(SortDirection.Descending, sortDirection) ? SortDirection.Ascending : SortDirection.Descending;
					}
				}

				// The clicked column is repainted in every branch before EndSort closes the
				// change.
				column.Invalidate();
				h._impl.EndSort();
			}

			internal void CopySettingsFrom(GridSort o)
			{
				if (o != null)
				{
					// Enabled is copied before MultipleEnabled; either setter clears sort state
					// when given false.
					Enabled = o.Enabled;
					MultipleEnabled = o.MultipleEnabled;
				}
			}
		}
		#endregion
	}
}
