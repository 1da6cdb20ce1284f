/*
 * Lays out one row's cells side by side, with one CellControl child per column in the
 * StartColumnIndex..EndColumnIndex range of the row node header's VisibleColumns. By default that
 * range covers the columns after the fixed ones. Children are added on demand, and surplus
 * children are hidden rather than removed. MeasureOverride and ArrangeOverride share one geometry:
 * columns are scaled to fill the width in Stretch mode and shifted by the scroll offset otherwise,
 * and FirstColumnOffset trims that many pixels from the leading columns. ArrangeOverride also
 * rebuilds the column-to-cell map that the lookup and invalidation helpers read. RowScrollablePane
 * returns an empty range in Stretch mode.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls.Primitives
{
	[System.ComponentModel.DesignTimeVisible (false)]
	internal class RowBaseCellPaneControl : BasePrimitiveControl
	{
		private readonly RowControl _rowControl;
		private readonly VisualCollection _visualChildren;
		/// <summary>
		/// Rebuilt in every ArrangeOverride, so it is empty before the first arrange and otherwise
		/// reflects the last one.
		/// </summary>
		private readonly Dictionary<Column, CellControl> _controls = new Dictionary<Column, CellControl> ();
		/// <summary>
		/// Pixels cut from the leading columns; a change remeasures the pane.
		/// </summary>
		private double _firstColumnOffset;

		public RowBaseCellPaneControl (RowControl rowControl)
		{
			_rowControl = rowControl;
			_visualChildren = new VisualCollection (this);

			ClipToBounds = true;
		}

		public RowControl RowControl
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _rowControl; }
		}

		protected override int VisualChildrenCount
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _visualChildren.Count; }
		}

		protected virtual IScrollInfo ScrollInfo
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _rowControl.ScrollInfo; }
		}

		protected virtual int StartColumnIndex
		{
			get
			{
				var n = _rowControl.Node;
				if (n == null) return 0;

				var h = _rowControl.Node != null ? _rowControl.Node.Header : null;
				if (h == null) return 0;

				// Min keeps the start inside VisibleColumns; for example, 3 fixed but 2 visible
				// columns gives a start of 2 and an empty range.
				return Math.Min (h.FixedColumns.Count, h.VisibleColumns.Count);
			}
		}

		protected virtual int EndColumnIndex
		{
			get
			{
				var n = _rowControl.Node;
				// With no node or header, both bounds are 0 and no cells are laid out.
				if (n == null) return 0;

				var h = _rowControl.Node != null ? _rowControl.Node.Header : null;
				if (h == null) return 0;

				return h.VisibleColumns.Count;
			}
		}

		public double FirstColumnOffset
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _firstColumnOffset; }
			set
			{
				var old = _firstColumnOffset;

				if (old != value)
				{
					_firstColumnOffset = value;

					InvalidateMeasure ();
				}
			}
		}

		protected override HitTestResult HitTestCore (PointHitTestParameters hitTestParameters)
		{
			return new PointHitTestResult (this, hitTestParameters.HitPoint);
		}

		/// <summary>
		/// Only mapped cells are refreshed; hidden surplus cells are not in the map.
		/// </summary>
		internal void InvalidateCells ()
		{
			foreach (var item in _controls)
			{
				item.Value.Invalidate ();
			}
		}

		internal void InvalidateCell (Column column)
		{
			if (column != null)
			{
				CellControl c;
				if (_controls.TryGetValue (column, out c))
				{
					c.Invalidate ();
				}
			}
		}

		/// <summary>
		/// Returns null for a null Cell or for a column that this pane has not laid out.
		/// </summary>
		internal CellControl GetCellControl (Cell cell)
		{
			if (cell != null)
			{
				CellControl c;
				if (_controls.TryGetValue (cell.Column, out c))
				{
					return c;
				}
			}
			return null;
		}

		/// <summary>
		/// Each mapped cell re-reads its Cell from the row node.
		/// </summary>
		internal void UpdateCellTextAndValue ()
		{
			foreach (var item in _controls)
			{
				if (item.Value != null)
				{
					item.Value.UpdateDataContext ();
				}
			}
		}

		protected override System.Windows.Media.Visual GetVisualChild (int index)
		{
			return _visualChildren [index];
		}

		/// <summary>
		/// Measures each cell at its final width; children are neither created nor hidden here.
		/// Infinite dimensions of the constraint are returned as 0.
		/// </summary>
		protected override Size MeasureOverride (Size constraint)
		{
			using (new MeasureLayoutChecher.MeasureOverride ())
			{
				do
				{
					double totalColumnOffset = 0;
					do
					{
						double firstColumnOffset = _firstColumnOffset;

						// Group nodes get no cells: h stays null and the range collapses to 0..0.
						var h = _rowControl.Node != null && !_rowControl.Node.IsGroup && _rowControl.Node.Header != null ? _rowControl.Node.Header : null;

						int startIndex = h != null ? StartColumnIndex : 0;

						int endIndex = h != null ? EndColumnIndex : 0;

						double stretchOffset = 0;
						// In Stretch mode, the indent for the node's Level is added to both sides
						// of the scale ratio.
						if (h != null && h.ScrollType == ColumnScrollType.Stretch)
						{
							var nd = _rowControl.Node;
							stretchOffset = Helper.HierarchicalIndent (_rowControl.Grid, nd.Level);
						}

						// Only columns that already have a child are summed; a new column counts
						// once ArrangeOverride has created its cell.
						for (int i = 0; i < this._visualChildren.Count; i++)
						{
							var visual = this._visualChildren [i];
							var cell = visual as CellControl;
							if (cell != null && i < (endIndex - startIndex))
							{
								var c = h != null ? h.VisibleColumns [i + startIndex] : null;

								totalColumnOffset += c != null ? c.Width : 0;
							}
						}

						// Cells are sized only when the summed width exceeds the trimmed offset.
						if (h != null && h.Internal.Grid != null && totalColumnOffset - _firstColumnOffset > 0)
						{
							double pos = 0;
							double horizontalScale = 1;

							if (ColumnScrollType.Stretch.Equals (h.ScrollType))
							{
								// Example: width 500, columns 100+200+100, offset 0, indent 20
								// gives a scale of 520/420 ≈ 1.238, so each column grows by about
								// 24%.
								horizontalScale = (constraint.Width + stretchOffset) / (totalColumnOffset - _firstColumnOffset + stretchOffset);
							}
							else
							{
								var scrollInfo = ScrollInfo;
								if (scrollInfo != null)
								{
									if (ColumnScrollType.Standard.Equals (h.ScrollType))
									{
										pos = -scrollInfo.HorizontalOffset;
									}
									else
									{
										// Other modes clamp the shift to the overflow: 400 px of
										// columns in a 300 px pane with offset 250 shift by only
										// 100, so the last column ends at the right edge.
										pos -= Math.Min (Math.Max (0, totalColumnOffset - _firstColumnOffset - constraint.Width), scrollInfo.HorizontalOffset);
									}
								}
							}

							for (int index = startIndex; index < endIndex; index++)
							{
								var column = h.VisibleColumns [index];
								// Columns with no child yet are skipped.
								var visual = (index - startIndex) < _visualChildren.Count ? _visualChildren [index - startIndex] : null;
								var cell = visual as CellControl;

								if (cell != null && column != null)
								{
									// The remaining offset is trimmed from this column, and the
									// rest carries on. With offset 150 and columns 100 and 200,
									// the first column gets width 0 and the second 150, and the
									// offset ends at 0.
									double firstWidth = Math.Max (0, horizontalScale * column.Width - firstColumnOffset);

									firstColumnOffset = Math.Max (0, firstColumnOffset - horizontalScale * column.Width);

									// A cell is measured only with a finite size.
									if (!double.IsInfinity (firstWidth) && !double.IsInfinity (constraint.Height))
									{
										cell.Measure (new Size (firstWidth, constraint.Height));
									}

									pos += firstWidth;
								}
							}
						}

						InvalidateVisual ();
					} while (false);
				}
				while (false);

				constraint = new Size (double.IsInfinity (constraint.Width) ? 0 : constraint.Width, double.IsInfinity (constraint.Height) ? 0 : constraint.Height);
				return constraint;
			}
		}

		/// <summary>
		/// Syncs the children to the column range, then arranges them with MeasureOverride's
		/// geometry. Newly added or re-shown cells have not been measured for their column, so a
		/// remeasure is queued.
		/// </summary>
		protected override Size ArrangeOverride (Size arrangeBounds)
		{
			using (var checker = new MeasureLayoutChecher.ArrangeOverride ())
			{
				bool invalidate = false;
				do
				{
					double totalColumnOffset = 0;

					do
					{
						_controls.Clear ();

						double firstColumnOffset = _firstColumnOffset;

						var h = _rowControl.Node != null && !_rowControl.Node.IsGroup && _rowControl.Node.Header != null ? _rowControl.Node.Header : null;

						int startIndex = h != null ? StartColumnIndex : 0;

						int endIndex = h != null ? EndColumnIndex : 0;

						double stretchOffset = 0;
						if (h != null && h.ScrollType == ColumnScrollType.Stretch)
						{
							var nd = _rowControl.Node;
							stretchOffset = Helper.HierarchicalIndent (_rowControl.Grid, nd.Level);
						}

						if (h != null)
						{
							// The collection only grows; children beyond the range stay and are
							// hidden below, so later wider ranges reuse them.
							for (int i = this._visualChildren.Count; i < endIndex - startIndex; i++)
							{
								var cell = new CellControl ();
								cell.Visibility = Visibility.Visible;

								_visualChildren.Add (cell);
								invalidate = true;
							}
						}

						for (int i = 0; i < this._visualChildren.Count; i++)
						{
							var visual = this._visualChildren [i];
							var cell = visual as CellControl;
							if (cell != null)
							{
								if (i >= (endIndex - startIndex))
								{
									// Removing the column cancels any edit and empties the cell's
									// content through the Column setter.
									cell.Visibility = Visibility.Hidden;
									cell.Column = null;
								}
								else
								{
									var c = h != null ? h.VisibleColumns [i + startIndex] : null;

									totalColumnOffset += c != null ? c.Width : 0;

									var visible = Visibility.Visible.Equals (cell.Visibility);

									cell.Visibility = c != null ? Visibility.Visible : Visibility.Hidden;

									var visible2 = Visibility.Visible.Equals (cell.Visibility);
									cell.Column = c;

									if (c != null)
									{
										_controls.Add (c, cell);
									}

									// A cell that went from hidden to visible needs a measure with
									// its new column.
									invalidate |= (!visible && visible2);
								}
							}
						}

						if (h != null && h.Internal.Grid != null && totalColumnOffset - _firstColumnOffset > 0)
						{
							double pos = 0;
							double horizontalScale = 1;

							if (ColumnScrollType.Stretch.Equals (h.ScrollType))
							{
								horizontalScale = (arrangeBounds.Width + stretchOffset) / (totalColumnOffset - _firstColumnOffset + stretchOffset);
							}
							else
							{
								var scrollInfo = ScrollInfo;
								if (scrollInfo != null)
								{
									if (ColumnScrollType.Standard.Equals (h.ScrollType))
									{
										pos = -scrollInfo.HorizontalOffset;
									}
									else
									{
										pos -= Math.Min (Math.Max (0, totalColumnOffset - _firstColumnOffset - arrangeBounds.Width), scrollInfo.HorizontalOffset);
									}
								}
							}

							for (int index = startIndex; index < endIndex; index++)
							{
								var column = h.VisibleColumns [index];
								var visual = _visualChildren [index - startIndex] as CellControl;

								if (visual != null && column != null)
								{
									double firstWidth = Math.Max (0, horizontalScale * column.Width - firstColumnOffset);

									firstColumnOffset = Math.Max (0, firstColumnOffset - horizontalScale * column.Width);

									// Each cell gets its scaled, trimmed width at pos and the full
									// row height.
									visual.Arrange (new Rect (pos, 0, firstWidth, arrangeBounds.Height));

									pos += firstWidth;
								}
							}
						}

						// Blink state is re-checked after each arrange, so reused cells show their
						// new column's blink.
						foreach (var item in _controls)
						{
							item.Value.BlinkIfNeeded ();
						}

						if (invalidate)
						{
							// BeginInvoke runs the remeasure after the current layout pass instead
							// of inside it.
							Dispatcher.BeginInvoke (new Action (this.InvalidateMeasure));
						}

					} while (false);
				}
				while (false);

				return arrangeBounds;
			}
		}
	}

	[System.ComponentModel.DesignTimeVisible (false)]
	internal class RowScrollablePane : RowBaseCellPaneControl
	{
		public RowScrollablePane (RowControl rowControl)
			: base (rowControl)
		{ }

		protected override int StartColumnIndex
		{
			get
			{
				var n = RowControl.Node;
				if (n == null) return 0;

				var h = RowControl.Node != null ? RowControl.Node.Header : null;
				if (h == null) return 0;

				if (h.ScrollType == ColumnScrollType.Stretch) return 0;

				return base.StartColumnIndex;
			}
		}

		protected override int EndColumnIndex
		{
			get
			{
				var n = RowControl.Node;
				if (n == null) return 0;

				var h = RowControl.Node != null ? RowControl.Node.Header : null;
				if (h == null) return 0;

				if (h.ScrollType == ColumnScrollType.Stretch) return 0;

				return base.EndColumnIndex;
			}
		}
	}
}
