/*
 * Static helpers for the grid's internals. They order nodes by ancestry, find and move items in
 * sorted ArrayList row lists, check that node order matches row indices, and work out group-panel
 * layout, editors, filters and row-selector looks. The list routines move items with GetRange and
 * SetRange on the same list. Apart from one constant, the class holds no state.
 */
namespace Cysavan.Net.Internal {
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Text;

	using Cysavan.Net.Constants;
	using Cysavan.Net.Data;
	using Cysavan.Net.Editors;
	using Cysavan.Net.Exceptions;
	using Cysavan.Net.Formats;
	using Cysavan.Net.Internal.EditInPlace;
	using Cysavan.Net.Theming;
	using Cysavan.Net.Ui;

	/// <summary>
	/// Provides internal helper methods.
	/// </summary>
	internal static class Helper {
		internal const int spaceBetweenGroupedColumns = 9;

		/// <summary>
		/// Climbs the deeper node until the levels match, then climbs both until they share a
		/// parent. Returns -1 if n1 is an ancestor of n2 and +1 if n2 is an ancestor of n1. Returns
		/// 0 when the refs have been moved to sibling ancestors under one parent, so the caller can
		/// order those siblings. Example: n1 at level 1, and n2 at level 3 under n1's sibling; n2
		/// climbs twice and 0 returns with n2 at level 1.
		/// </summary>
		public static int SelectNode(ref Node n1, ref Node n2) {
			int d1 = n1.RealLevel, d2 = n2.RealLevel;

			while (d1 >= -1 && d2 >= -1 && n1 != null && n2 != null) {
				if (d2 > d1) { n2 = n2.Parent; d2--; if (n1 == n2) return -1; } else
				if (d1 > d2) { n1 = n1.Parent; d1--; if (n1 == n2) return +1; }
				if (d1 == d2)
					if (n1.Parent == n2.Parent) return 0;
					else { n1 = n1.Parent; n2 = n2.Parent; d1--; d2--;
				}
			}

			throw new CysavanException("Unexpected error");
		}

		/// <summary>
		/// Finds the exact instance of value, matched by Equals, in a list sorted by comparer.
		/// BinarySearch may land on any comparer-equal element, so the run of equal neighbours is
		/// scanned left, then right. Throws when none matches.
		/// </summary>
		public static int FindIndexInSortedArray(ArrayList list, object value, IComparer comparer) {
			int i = list.BinarySearch(0, list.Count, value, comparer);
			if (i >= 0) {
				if (value.Equals(list[i])) return i;
				for (int j = i - 1; j >= 0; j--) {
					if (comparer.Compare(list[j], value) != 0) break;
					if (value.Equals(list[j])) return j;
				}
				for (int j = i + 1; j < list.Count; j++) {
					if (comparer.Compare(list[j], value) != 0) break;
					if (value.Equals(list[j])) return j;
				}
			}

			throw new ArgumentOutOfRangeException("Could not find value in sorted array");
		}

		/// <summary>
		/// Sorts the single row. The rest of rows must be sorted.
		/// </summary>
		public static int SingleNodeSort(ArrayList list, int index, IComparer comparer) {
			// try to find the place to move this node to
			int i = list.BinarySearch(0, index, list[index], comparer);
			// The ~i value is the insertion point in the prefix. For [1,4,6,3] at index 3, i
			// becomes 1 and the row moves to position 1.
			if (i < 0) i = ~i;	// invert
			else {
				// When i + 1 reaches index the row is compared with itself, so i stops at index at
				// most.
				while (i < index) {	// move to the last equal (this will itself become last)
					if (comparer.Compare(list[index], list[i + 1]) != 0) break;
					i++;
				}

				// After i++, i sits just past the last equal prefix element; at or past index the
				// row is already in place.
				i++; if (i >= index) return index;	// exit if position not changed
			}

			// Reached when the row is not less than any prefix element, so it may belong lower.
			// For [5,1,2,7] at index 0, the search over [1,2,7] gives insertion point 3.
			if (i >= index) {	// try to search in the lower positions
				i = list.BinarySearch(index + 1, list.Count - index - 1, list[index], comparer);
				if (i < 0) i = ~i;	// invert
							
				else while (i > index) {	// move to the first equal (this will itself become first)
					if (comparer.Compare(list[index], list[i - 1]) != 0) break;
					i--;
				}
				// Decrement because taking the row out of index shifts later items up by one. In
				// the example, 3 becomes 2 and the list ends as [1,2,5,7].
				if (i > index) i--; else return index;
			}

			// i - destination index, index - source index
			// do not use SetRange, IList.RemoveAt, IList.Insert methods because they generate reordering notifications
			// multiple SetRange operations are better because they are faster and generate smaller number of notifications
			DisplaceRow(list, index, i);

			return i;
		}

		/// <summary>
		/// Moves row from one location to another.
		/// </summary>
		public static void DisplaceRow(ArrayList list, int from, int to) {
			if (from == to)
				return;

			// Moving down shifts the items after from up one slot, overwriting from, then writes
			// the saved item at to.
			if (from < to) {
				object obj = list[from];
				list.SetRange(from, list.GetRange(from + 1, to - from));
				list[to] = obj;
			} else {
				// Moving up shifts [to, from) down one slot. For example, from 3 to 1 in [1,4,6,3]
				// gives [1,3,4,6].
				object obj = list[from];
				list.SetRange(to + 1, list.GetRange(to, from - to));
				list[to] = obj;
			}
		}

		/// <summary>
		/// Swaps two adjacent blocks. Forward, the count1 block at from moves after the next count2
		/// items; backward, it moves before the preceding count2 items. Returns false, with the
		/// list unchanged, when a block would fall outside the list.
		/// </summary>
		public static bool SwapRows(ArrayList list, int from, int count1, int count2, bool forward) {
			if (forward) {
				if (from + count1 + count2 > list.Count)
					 return false;

				// Only the smaller block is copied aside; the other block is shifted over it, then
				// the copy fills the gap. For example, [a,b,c,d,e] with from 0, count1 1 and
				// count2 2 gives [b,c,a,d,e].
				if (count1 < count2) {
					ArrayList s1 = new ArrayList(list.GetRange(from, count1));
					list.SetRange(from, list.GetRange(from + count1, count2));
					list.SetRange(from + count2, s1);
				} else {
					ArrayList s2 = new ArrayList(list.GetRange(from + count1, count2));
					list.SetRange(from + count2, list.GetRange(from, count1));
					list.SetRange(from, s2);
				}
			} else {
				if (from - count2 < 0)
					return false;

				if (from + count1 > list.Count)
					return false;

				if (count1 < count2) {
					ArrayList s1 = new ArrayList(list.GetRange(from, count1));
					list.SetRange(from + count1 - count2, list.GetRange(from - count2, count2));
					list.SetRange(from - count2, s1);
				} else {
					ArrayList s2 = new ArrayList(list.GetRange(from - count2, count2));
					list.SetRange(from - count2, list.GetRange(from, count1));
					list.SetRange(from + count1 - count2, s2);
				}
			}

			return true;
		}

		/// <summary>
		/// Performs check over context to ensure it consistent.
		/// </summary>
		public static bool CheckContext(PrivateContext context) {
			// Walks the tree depth-first. Each node with a RowItem must have a RowIndex equal to
			// its visit position, and the visit count must equal Rows.Count.
			int i = 0,
				total = context.Rows.Count;

			if (!CheckContextRecurcively(ref i, context.Root))
				return false;

			return total == i;
		}

		private static bool CheckContextRecurcively(ref int currentIndex, Node node) {
			if (node.NodeContainer != null) {
				foreach (Node n in node.NodeContainer) {
					// A node without a RowItem is skipped along with its descendants.
					if (n.RowItem != null) {
						if (currentIndex++ != n.RowIndex)
							return false;

						if (!CheckContextRecurcively(ref currentIndex, n))
							return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// A null header gives 0; spacing is added only while the header is visible.
		/// </summary>
		public static int GetHeaderHeight(Header header) {
			int result = 0;

			if (header != null) {
				result = header.Height;

				if (header.Visible)
					result += header.Spacing.Top + header.Spacing.Bottom;
			}

			return result;
		}



		/// <summary>
		/// Returns Rectangle.Empty unless the column is grouped, is listed in GroupedColumns, and
		/// its header is visible with grouping on and a positive panel height.
		/// </summary>
		public static Rectangle GetGroupedColumnBounds(Grid grid, Column column, Row parentRow, Rectangle clientBounds) {
			Rectangle bounds = Rectangle.Empty;

			if (column != null) {
				Header header = column.Header;

				if (header != null && header.Visible && column.Grouped && header.GroupPanelHeight > 0 && header.GroupingEnabled) {
					bool isRightToLeft = grid._impl.IsRightToLeft;
					Rectangle parentBounds = Rectangle.Empty;

					parentBounds.Y = 0;
					parentBounds.Height = header.GroupPanelHeight;
					// The panel starts after the hierarchical indent. In right-to-left layout the
					// indent only narrows it.
					parentBounds.X = PaintHelper.HierarchicalIndent(grid, header.Level);
					parentBounds.Width = clientBounds.Width;
					parentBounds.Width -= parentBounds.X;

					if (isRightToLeft)
						parentBounds.X = 0;

					// A child header's panel sits header.Height above the first visible child row;
					// if the parent can't show a sub header, the panel is empty.
					if (parentRow != null) {
						if (parentRow.node.CanShowSubHeader) {
							Node n = parentRow.node.FirstVisibleChild;
							if (n != null) {
								Rectangle nodeBounds = n.Row.Bounds;
								// row bounds may be not calculated, so we should correct them
								if (nodeBounds.Height == 0) {
									// An uncalculated child row takes its top from the layout's
									// first visible row, when that index is in range.
									Row row = (grid.Rows.PrivateContext.Layout.FirstVisibleIndex >= 0) && (grid.Rows.PrivateContext.Layout.FirstVisibleIndex < grid.Rows.Count) ? grid.Rows[grid.Rows.PrivateContext.Layout.FirstVisibleIndex] : null;
									nodeBounds.Y = row == null ? nodeBounds.Y : row.Bounds.Top;
								}

								parentBounds.Y = nodeBounds.Top - header.Height;
							}
						} else {
							parentBounds = Rectangle.Empty;
						}
					}

					// x coord of starting column
					int x = parentBounds.X + 4;

					if (isRightToLeft)
						x = parentBounds.Right - x;

					// Steps past each grouped column before the target by its width plus the gap.
					// For widths 80 and 60 with the target second, x is X + 4 + 80 + 9.
					for (int i = 0; i < header.GroupedColumns.Count; i++) {
						if (header.GroupedColumns[i] == column) {
							// column on group panel
							bounds.Width = column.Width;
							bounds.Height = Preferences.Grid.ColumnOnGroupPanelDefaultHeight;
							bounds.Y = parentBounds.Y;
							bounds.X = isRightToLeft ? x - bounds.Width : x;

							// A panel shorter than the box leaves it top-aligned; otherwise the
							// box is centred vertically.
							if (header.GroupPanelHeight < bounds.Height)
								break;

							bounds.Y += (header.GroupPanelHeight - bounds.Height) / 2;

							break;
						} else {
							int increment = header.GroupedColumns[i].Width + spaceBetweenGroupedColumns;

							if (isRightToLeft)
								x -= increment;
							else
								x += increment;
						}
					}
				}
			}

			return bounds;
		}

		/// <summary>
		/// Selects associated editor for cell and determines if it editable.
		/// </summary>
		public static UITypeEditor GetEditor(Cell cell, out bool editable) {
			UITypeEditor result = null;
			editable = false;
			bool isConvertible = false;

			Grid grid = (cell != null) && (cell.Row != null) ? cell.Row.Grid : null;
			if (grid != null && cell.Column != null) {
				result = cell.Column.Editor;

				IDataField field = cell.DataField;
				if (result == null && field != null) {
					result = field.Editor;

					if (result == null) {
						// try to get editor for data object's .NET type
						if (!Object.Equals(typeof(string), field.FieldType) && !Object.Equals(typeof(StringBuilder), field.FieldType)) {
							object value = field.Value;
							if (value != null) {
								result = UITypeEditorFactory.GetEditor(value);
								isConvertible = result is ConvertibleValueEditor;
							} else {
								// even if object is null, we still can suggest appropriate editor
								result = UITypeEditorFactory.GetEditor(field.FieldType);
								isConvertible = result is ConvertibleValueEditor;
							}
						} else
							result = Grid.Impl.DefaultStringEditor;
					}				
				}

				// A factory-chosen ConvertibleValueEditor also needs the cell text to parse with
				// the column format, or failing that the field format.
				editable = cell.Column.Editable && field != null && !field.Readonly;
				if (editable) {
					if (isConvertible) {
						IFormat format = (cell._column != null) ? cell._column.Format : null;
						if (format == null)
							format = field.Format;

						if (format != null) {
							editable = format.CanParse(cell.Text, field);
						}
					}
				}
				

				// The grid's cell-editor hook may replace both the editor and editable.
				result = grid._impl.FireCellEditor(cell, result, ref editable);
			}

			return result;
		}
        
		/// <summary>
		/// Drop-down and modal filters qualify; a filter with no edit style qualifies only if it is
		/// a UITypeEditorEx.
		/// </summary>
		public static bool CanShowColumnFilter(Column column) {
			UITypeEditor editor = column != null ? column.Filter : null;
			if (editor != null) {
				switch (editor.GetEditStyle()) {
					case UITypeEditorEditStyle.DropDown:
					case UITypeEditorEditStyle.Modal:
						return true;

					case UITypeEditorEditStyle.None:
						return editor is UITypeEditorEx;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the appearance for given Grid's RowSelector.
		/// </summary>
		public static Appearance GetRowSelectorAppearance(Grid grid, Rectangle bounds) {
			Appearance appearance = grid != null ? grid.RowSelector.Appearance : new Appearance();
			IGridRenderer renderer = grid != null && grid.Theme != null && grid.Theme.Renderers != null ? grid.Theme.Renderers.GridRenderer : null;
			if (renderer != null) {
				// if user set rowselector appearance don`t set normal appearance
				if (!grid.RowSelector._appearance.SetterCalled) {
					Point mouse = grid.PointToClient(System.Windows.Forms.Cursor.Position);
					appearance = renderer.Appearance.RowSelectorNormal;

					if (bounds.Contains(mouse)) {
						appearance = renderer.Appearance.RowSelectorHover;

						if ((System.Windows.Forms.Control.MouseButtons & System.Windows.Forms.MouseButtons.Left) == System.Windows.Forms.MouseButtons.Left) {
							appearance = renderer.Appearance.RowSelectorPressed;
						}
					}
				}
			}
			return appearance;
		}
	}
}
