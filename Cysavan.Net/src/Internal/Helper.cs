/*
 * Static routines shared by the grid. They order and move items in ArrayList row lists, check that
 * row indexes match the node tree, place group panel boxes, and choose cell editors and row
 * selector looks. The list routines change the caller's ArrayList in place. They expect it to be
 * sorted by the given comparer, except for the one item that SingleNodeSort repositions, and
 * SingleNodeSort hands the actual move to DisplaceRow. The layout and editor routines read grid,
 * column and cell state. GetEditor also lets the grid's cell editor hook replace the chosen editor
 * and the editable flag.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using Cysavan.Net.Data;
using Cysavan.Net.Editors;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;
using Cysavan.Net.Internal.EditInPlace;
using Cysavan.Net.Theming;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Common routines used by the grid implementation.
	/// </summary>
	internal static class Helper
	{
		/// <summary>
		/// Gap between neighbouring column boxes on the group panel, added after each column's
		/// width when GetGroupedColumnBounds walks the grouped columns.
		/// </summary>
		internal const int spaceBetweenGroupedColumns = 9;

		#region Nodes and rows...

		/// <summary>
		/// Compares the positions of two nodes in the hierarchy. On return the nodes are moved up to the sibling level.
		/// </summary>
		public static int SelectNode( ref Node n1, ref Node n2 )
		{
			int level1 = n1.RealLevel;
			int level2 = n2.RealLevel;
			// The deeper node climbs first, one parent at a time. If it lands on the other node,
			// that node is its ancestor: -1 means n1 is an ancestor of n2, and 1 means n2 is an
			// ancestor of n1. Once the levels match, both climb together until they share a
			// parent, and 0 is returned with n1 and n2 left as siblings. Example: n1 at level 1
			// and n2 at level 3 under another level-1 node; n2 climbs twice, then 0 is returned.
			while( level1 >= -1 && level2 >= -1 && n1 != null && n2 != null )
			{
				if( level2 > level1 )
				{
					n2 = n2.Parent;
					level2--;
					if( ReferenceEquals( n1, n2 ) )
					{
						return -1;
					}
				}
				else if( level1 > level2 )
				{
					n1 = n1.Parent;
					level1--;
					if( ReferenceEquals( n1, n2 ) )
					{
						return 1;
					}
				}
				// This is not an else branch, because one climb in the same pass can make the
				// levels equal, so the sibling test runs at once.
				if( level1 == level2 )
				{
					// Two nodes that both have a null parent also count as siblings here.
					if( ReferenceEquals( n1.Parent, n2.Parent ) )
					{
						return 0;
					}
					n1 = n1.Parent;
					n2 = n2.Parent;
					level1--;
					level2--;
				}
			}
			// Reached when a node runs out of parents or a level drops below -1 before the walk
			// ends.
			throw new CysavanException( string.Empty );
		}

		/// <summary>
		/// Finds the index of the value in a sorted list.
		/// </summary>
		public static int FindIndexInSortedArray( ArrayList list, object value, IComparer comparer )
		{
			// BinarySearch finds some item that the comparer ranks equal to value, not necessarily
			// value itself. The run of comparer-equal items around it is then searched for the
			// item that value.Equals accepts.
			int index = list.BinarySearch( 0, list.Count, value, comparer );
			if( index >= 0 )
			{
				if( value.Equals( list[index] ) )
				{
					return index;
				}
				// The scan goes left first and stops at the first item ranked differently, then
				// goes right the same way. Example: [a1, a2, a3] all ranked equal, value a3, hit
				// at 1; indexes 1 and 0 fail, and 2 is returned.
				for( int i = index - 1; i >= 0; i-- )
				{
					if( comparer.Compare( list[i], value ) != 0 )
					{
						break;
					}
					if( value.Equals( list[i] ) )
					{
						return i;
					}
				}
				for( int i = index + 1; i < list.Count; i++ )
				{
					if( comparer.Compare( list[i], value ) != 0 )
					{
						break;
					}
					if( value.Equals( list[i] ) )
					{
						return i;
					}
				}
			}
			// Thrown both when no comparer-equal item exists and when no item in the equal run is
			// Equal to value.
			throw new System.ArgumentOutOfRangeException( string.Empty );
		}

		/// <summary>
		/// Moves a single item of an otherwise sorted list to its sorted position and returns the new position.
		/// </summary>
		public static int SingleNodeSort( ArrayList list, int index, IComparer comparer )
		{
			// The list must be sorted except for the item at index, and the part before index is
			// searched first. On a hit, position moves past the run of equal items, so the moved
			// item lands after items ranked equal to it and their order is kept.
			int position = list.BinarySearch( 0, index, list[index], comparer );
			if( position >= 0 )
			{
				while( position < index && comparer.Compare( list[index], list[position + 1] ) == 0 )
				{
					position++;
				}
				// Position is now the slot after the equal run. If that run reaches index - 1, the
				// item already follows it and stays put.
				position++;
				if( position >= index )
				{
					return index;
				}
			}
			else
			{
				position = ~position;
			}

			// Here the item ranks no lower than anything before it, so the part after index is
			// searched, and the item goes just before the first later item ranked equal or higher.
			// Example: [6, 3, 5, 7] with index 0; the empty prefix gives 0, the suffix search
			// gives insertion point 3, position becomes 2, and the list becomes [3, 5, 6, 7].
			if( position >= index )
			{
				position = list.BinarySearch( index + 1, list.Count - index - 1, list[index], comparer );
				if( position >= 0 )
				{
					while( position > index && comparer.Compare( list[index], list[position - 1] ) == 0 )
					{
						position--;
					}
				}
				else
				{
					position = ~position;
				}

				// An insertion point of index + 1, or a walk back onto the item itself, means the
				// item is already in place.
				if( position <= index )
				{
					return index;
				}
				// DisplaceRow takes the item out before reinserting it, so the items in between
				// shift left and the target slot is one lower.
				position--;
			}
			DisplaceRow( list, index, position );
			return position;
		}

		/// <summary>
		/// Moves an item of the list from one position to another.
		/// </summary>
		public static void DisplaceRow( ArrayList list, int from, int to )
		{
			if( from == to )
			{
				return;
			}
			// Moving forward shifts the items in between one place left, and moving back shifts
			// them one place right; then the saved item is written at to. For [a, b, c, d], 0 to 2
			// gives [b, c, a, d], and 3 to 1 gives [a, d, b, c].
			if( from < to )
			{
				object item = list[from];
				list.SetRange( from, list.GetRange( from + 1, to - from ) );
				list[to] = item;
				return;
			}
			object moved = list[from];
			list.SetRange( to + 1, list.GetRange( to, from - to ) );
			list[to] = moved;
		}

		/// <summary>
		/// Swaps two adjacent blocks of items.
		/// </summary>
		public static bool SwapRows( ArrayList list, int from, int count1, int count2, bool forward )
		{
			// Forward swaps the count1 items at from with the count2 items right after them.
			// Backward swaps them with the count2 items right before from. Blocks outside the list
			// return false and leave the list unchanged.
			if( forward )
			{
				if( from + count1 + count2 > list.Count )
				{
					return false;
				}
				// Only the smaller block is copied out, because it is the one the overlapping
				// SetRange overwrites. For [a, b, c, d] with from 0, count1 2 and count2 1, the
				// result is [c, a, b, d].
				if( count1 < count2 )
				{
					ArrayList first = new ArrayList( list.GetRange( from, count1 ) );
					list.SetRange( from, list.GetRange( from + count1, count2 ) );
					list.SetRange( from + count2, first );
				}
				else
				{
					ArrayList second = new ArrayList( list.GetRange( from + count1, count2 ) );
					list.SetRange( from + count2, list.GetRange( from, count1 ) );
					list.SetRange( from, second );
				}
			}
			else
			{
				if( from - count2 < 0 )
				{
					return false;
				}
				if( from + count1 > list.Count )
				{
					return false;
				}
				// Same scheme, mirrored: the block at from ends up at from - count2, and the
				// earlier block follows it.
				if( count1 < count2 )
				{
					ArrayList current = new ArrayList( list.GetRange( from, count1 ) );
					list.SetRange( from + count1 - count2, list.GetRange( from - count2, count2 ) );
					list.SetRange( from - count2, current );
				}
				else
				{
					ArrayList previous = new ArrayList( list.GetRange( from - count2, count2 ) );
					list.SetRange( from - count2, list.GetRange( from, count1 ) );
					list.SetRange( from + count1 - count2, previous );
				}
			}
			return true;
		}

		/// <summary>
		/// Checks that the row indexes of the context are consistent with its hierarchy.
		/// </summary>
		public static bool CheckContext( PrivateContext context )
		{
			// Nodes with a RowItem are counted in depth-first order. Each must carry its place in
			// that order as RowIndex, and the total must equal Rows.Count.
			int count = 0;
			if( !CheckContextRecurcively( ref count, context.Root ) )
			{
				return false;
			}
			return context.Rows.Count == count;
		}

		private static bool CheckContextRecurcively( ref int currentIndex, Node node )
		{
			if( node.NodeContainer != null )
			{
				foreach( Node child in node.NodeContainer )
				{
					// A node without a RowItem is skipped along with its whole subtree, so its
					// descendants are neither counted nor checked.
					if( child.RowItem != null )
					{
						int expectedIndex = currentIndex;
						currentIndex = expectedIndex + 1;
						if( expectedIndex != child.RowIndex )
						{
							return false;
						}
						if( !CheckContextRecurcively( ref currentIndex, child ) )
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		#endregion

		#region Layout...

		/// <summary>
		/// Gets the height of the header including its spacing.
		/// </summary>
		public static int GetHeaderHeight( Header header )
		{
			int height = 0;
			if( header != null )
			{
				height = header.Height;
				// A hidden header still adds its Height; only the spacing is dropped. A null
				// header gives 0.
				if( header.Visible )
				{
					height += header.Spacing.Top + header.Spacing.Bottom;
				}
			}
			return height;
		}

		/// <summary>
		/// Gets the bounds of a grouped column on the group panel.
		/// </summary>
		public static Rectangle GetGroupedColumnBounds( Grid grid, Column column, Row parentRow, Rectangle clientBounds )
		{
			Rectangle bounds = Rectangle.Empty;
			// Bounds stay empty unless the column is grouped and its header is visible, has a
			// positive group panel height and allows grouping. They also stay empty when the
			// column is not in the header's GroupedColumns.
			if( column != null && column.Grouped && column.Header != null && column.Header.Visible && column.Header.GroupPanelHeight > 0 && column.Header.GroupingEnabled )
			{
				bool rightToLeft = grid._impl.IsRightToLeft;
				Rectangle panel = Rectangle.Empty;
				panel.Y = 0;
				panel.Height = column.Header.GroupPanelHeight;
				// The panel starts after the header's hierarchical indent and spans the rest of
				// the client width. In right-to-left layout it starts at 0 with the same reduced
				// width, so the indent falls on the right.
				panel.X = PaintHelper.HierarchicalIndent( grid, column.Header.Level );
				panel.Width = clientBounds.Width;
				panel.Width -= panel.X;
				if( rightToLeft )
				{
					panel.X = 0;
				}

				// A nested header's panel sits just above the parent's first visible child row. If
				// the parent cannot show a sub-header, there is no panel.
				if( parentRow != null )
				{
					if( parentRow.node.CanShowSubHeader )
					{
						Node firstChild = parentRow.node.FirstVisibleChild;
						if( firstChild != null )
						{
							Rectangle childBounds = firstChild.Row.Bounds;
							// A child with zero height falls back to the top of the first visible
							// row, when that index is inside Rows.
							if( childBounds.Height == 0 )
							{
								int firstVisibleIndex = grid.Rows.PrivateContext.Layout.FirstVisibleIndex;
								Row firstVisibleRow = firstVisibleIndex >= 0 && firstVisibleIndex < grid.Rows.Count ? grid.Rows[firstVisibleIndex] : null;
								childBounds.Y = firstVisibleRow == null ? childBounds.Y : firstVisibleRow.Bounds.Top;
							}
							panel.Y = childBounds.Top - column.Header.Height;
						}
					}
					else
					{
						return Rectangle.Empty;
					}
				}

				// Boxes start 4 in from the panel edge, counted from the right edge in
				// right-to-left layout. Example, left to right with panel.X 0 and grouped widths
				// 100 then 80: the first box starts at 4 and the second at 4 + 100 + 9 = 113.
				int x = panel.X + 4;
				if( rightToLeft )
				{
					x = panel.Right - x;
				}
				for( int i = 0; i < column.Header.GroupedColumns.Count; i++ )
				{
					if( ReferenceEquals( column.Header.GroupedColumns[i], column ) )
					{
						bounds.Width = column.Width;
						bounds.Height = Preferences.Grid.ColumnOnGroupPanelDefaultHeight;
						bounds.Y = panel.Y;
						bounds.X = rightToLeft ? x - bounds.Width : x;
						// The box is centred vertically when the panel is at least as tall as the
						// box; otherwise it is aligned with the panel top.
						if( column.Header.GroupPanelHeight >= bounds.Height )
						{
							bounds.Y += ( column.Header.GroupPanelHeight - bounds.Height ) / 2;
						}
						break;
					}
					int offset = column.Header.GroupedColumns[i].Width + spaceBetweenGroupedColumns;
					if( rightToLeft )
					{
						offset = -offset;
					}
					x += offset;
				}
			}
			return bounds;
		}

		#endregion

		#region Editors and appearance...

		/// <summary>
		/// Gets the editor of the cell and tells whether the cell can be edited.
		/// </summary>
		public static UITypeEditor GetEditor( Cell cell, out bool editable )
		{
			// Editors are tried in this order: the column's editor, then the data field's editor.
			// After that, a non-string field gets a factory editor chosen from its current value,
			// or from the field type when the value is null. String and StringBuilder fields get
			// the shared default string editor. A null cell, or a cell with no row or grid,
			// returns null with editable false.
			UITypeEditor editor = null;
			editable = false;
			bool convertible = false;
			Grid grid = cell != null && cell.Row != null ? cell.Row.Grid : null;
			if( grid != null && cell.Column != null )
			{
				editor = cell.Column.Editor;
				IDataField dataField = cell.DataField;
				if( editor == null && dataField != null )
				{
					editor = dataField.Editor;
					if( editor == null )
					{
						if( !Equals( typeof( string ), dataField.FieldType ) && !Equals( typeof( System.Text.StringBuilder ), dataField.FieldType ) )
						{
							object value = dataField.Value;
							if( value != null )
							{
								editor = UITypeEditorFactory.GetEditor( value );
								convertible = editor is ConvertibleValueEditor;
							}
							else
							{
								editor = UITypeEditorFactory.GetEditor( dataField.FieldType );
								convertible = editor is ConvertibleValueEditor;
							}
						}
						else
						{
							editor = Grid.Impl.DefaultStringEditor;
						}
					}
				}

				// Editing needs an editable column and a data field that is not read-only.
				editable = cell.Column.Editable && dataField != null && !dataField.Readonly;
				// Convertible is only set on the factory path. For such an editor the cell text
				// must also parse, using the column's format in preference to the field's; with no
				// format the flag is left as it is.
				if( editable && convertible )
				{
					IFormat format = cell._column != null ? cell._column.Format : null;
					format = format ?? dataField.Format;
					if( format != null )
					{
						editable = format.CanParse( cell.Text, dataField );
					}
				}
				// The grid's hook has the last word and may replace both the editor and the
				// editable flag.
				editor = grid._impl.FireCellEditor( cell, editor, ref editable );
			}
			return editor;
		}

		/// <summary>
		/// Tells whether a filter can be shown for the column.
		/// </summary>
		public static bool CanShowColumnFilter( Column column )
		{
			UITypeEditor filter = column != null ? column.Filter : null;
			if( filter != null )
			{
				// Modal and drop-down filters can always be shown. A filter with no edit style can
				// be shown only when it is a UITypeEditorEx. Any other style, or no filter at all,
				// gives false.
				switch( filter.GetEditStyle() )
				{
					case UITypeEditorEditStyle.Modal:
					case UITypeEditorEditStyle.DropDown:
						return true;
					case UITypeEditorEditStyle.None:
						return filter is UITypeEditorEx;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the appearance of the row selector according to the mouse state.
		/// </summary>
		public static Appearance GetRowSelectorAppearance( Grid grid, Rectangle bounds )
		{
			// Without a grid, a new default Appearance is returned.
			Appearance appearance = grid != null ? grid.RowSelector.Appearance : new Appearance();
			IGridRenderer renderer = grid != null && grid.Theme != null && grid.Theme.Renderers != null ? grid.Theme.Renderers.GridRenderer : null;
			// The theme renderer is used only when the row selector appearance was never set
			// explicitly. It picks the normal, hover or pressed look from the cursor position,
			// converted to client coordinates, and the left button state; pressed also requires
			// hover.
			if( renderer != null && !grid.RowSelector._appearance.SetterCalled )
			{
				Point mousePosition = grid.PointToClient( System.Windows.Forms.Cursor.Position );
				appearance = renderer.Appearance.RowSelectorNormal;
				if( bounds.Contains( mousePosition ) )
				{
					appearance = renderer.Appearance.RowSelectorHover;
					if( ( System.Windows.Forms.Control.MouseButtons & System.Windows.Forms.MouseButtons.Left ) != 0 )
					{
						appearance = renderer.Appearance.RowSelectorPressed;
					}
				}
			}
			return appearance;
		}

		#endregion
	}
}
