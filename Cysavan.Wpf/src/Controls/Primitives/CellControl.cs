/*
 * Displays one grid cell through a single ContentPresenter, whose content is the Cell that the
 * parent RowControl's node row holds for the assigned Column. The presenter is a visual child only
 * while the control has a RowControl parent. BuildVisualTree chooses its template from a chain of
 * selectors and templates that ends at the grid's defaults. Changes to the column, the data
 * context, the parent or the edit state all lead to BuildVisualTree and usually to
 * UpdateDataContext. Invalidate refreshes the content and starts a blink background, which a
 * DispatcherTimer clears when the grid's remaining blink time runs out.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls.Primitives
{
	[ToolboxItem (false)]
	[DesignTimeVisible (false)]
	public class CellControl : Control
	{
		static CellControl ()
		{
			DefaultStyleKeyProperty.OverrideMetadata (typeof (CellControl), new FrameworkPropertyMetadata (typeof (CellControl)));
			// Only a changed-handler is supplied, so DataContext keeps its inherited default value
			// and behaviour.
			DataContextProperty.OverrideMetadata (typeof (CellControl), new FrameworkPropertyMetadata (OnDataContextChanged));
		}

		private static object OnCoerceForegroundProperty (DependencyObject d, object basevalue)
		{
			var vs = DependencyPropertyHelper.GetValueSource (d, Control.ForegroundProperty);
			var reftype = vs.BaseValueSource;

			return basevalue;
		}

		private static void OnDataContextChanged (DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (CellControl) d;
			{
				var oldCell = e.OldValue as Cell;
				var newCell = e.NewValue as Cell;

				var oldColumn = oldCell != null ? oldCell.Column : null;
				var newColumn = newCell != null ? newCell.Column : null;

				// The template is re-chosen only when the old or the new column has a display or
				// editing selector, because a selector's choice can depend on the content; columns
				// with fixed templates skip the rebuild.
				bool rt = ((oldColumn != null && oldColumn.CellTemplateSelector != null || oldColumn != null && oldColumn.CellEditingTemplateSelector != null) ||
							(newColumn != null && newColumn.CellTemplateSelector != null || newColumn != null && newColumn.CellEditingTemplateSelector != null));

				if (rt)
				{
					control.BuildVisualTree ();
				}
			}
		}

		private Column _column;
		private RowControl _rowControl;

		/// <summary>
		/// Switches BuildVisualTree between the editing and display template chains; BeginEdit sets
		/// it, and CancelEdit and EndEdit clear it.
		/// </summary>
		private bool _editing;

		private readonly DispatcherTimer _blinkTimer = new DispatcherTimer ();

		/// <summary>
		/// Holds at most the one presenter, which is removed and re-added as the parent row
		/// changes; GetVisualChild and VisualChildrenCount expose it to WPF.
		/// </summary>
		private readonly VisualCollection _visualChildren;
		private readonly ContentPresenter _contentControl = new ContentPresenter ();

		public CellControl ()
		{
			_visualChildren = new VisualCollection (this);

			ClipToBounds = true;

			// One-shot tick: the timer stops and the local Background is dropped, so the blink
			// color gives way to the styled background.
			_blinkTimer.Tick += (sender, args) =>
			{
				_blinkTimer.Stop ();

				ClearValue (BackgroundProperty);

				InvalidateMeasure ();
			};

			// Aliased edges keep the background rectangle on whole pixels, so adjacent cells meet
			// without blurred seams.
			VisualEdgeMode = EdgeMode.Aliased;
		}

		protected override Size MeasureOverride (Size constraint)
		{
			// Every measure also requests a redraw, which is why the InvalidateMeasure calls after
			// Background changes repaint the cell.
			InvalidateVisual ();

			return base.MeasureOverride (constraint);
		}

		protected override void OnVisualParentChanged (DependencyObject oldParent)
		{
			var newparent = VisualTreeHelper<RowControl>.GetParent (this);

			// The presenter leaves the old row with its content cleared, so the old row's Cell is
			// not carried into the new one.
			if (_rowControl != null)
			{
				_contentControl.ClearValue (ContentPresenter.ContentProperty);
				_visualChildren.Remove (_contentControl);
			}

			_rowControl = newparent;

			// With a new row, the presenter is re-attached and its template re-chosen;
			// UpdateDataContext fills the content later.
			if (_rowControl != null)
			{
				_visualChildren.Add (_contentControl);

				BuildVisualTree ();
			}

			base.OnVisualParentChanged (oldParent);
		}

		internal void UpdateDataContext ()
		{
			if (_rowControl == null)
			{
				return;
			}

			// The node and column the current Cell was built for are compared with the row's
			// current node and this column to detect stale content.
			var oldCell = (Cell) _contentControl.Content;

			var drv = oldCell;
			var drvrw = drv != null ? drv._row : null;
			var node = drvrw != null ? drvrw._node : null;
			var ordr = drv != null ? drv._column : null;

			if (_column != ordr || _rowControl.Node != node)
			{
				// A node whose Header differs from the column's Header uses another column set, so
				// the cell is left empty instead of indexing the row with that column.
				if (_rowControl.Node != null && _column != null &&
					_rowControl.Node.Header != _column.Header)
				{
					_contentControl.ClearValue(ContentPresenter.ContentProperty);
					BuildVisualTree ();
					return;
				}

				// A null node or column gives null content.
				var cell = _rowControl.Node != null && _column != null ? _rowControl.Node.Row [_column] : null;
				_contentControl.Content = cell;
				BuildVisualTree ();
				return;
			}

			// Node and column still match the old Cell here; the content is cleared only if one of
			// them is null.
			if (oldCell != null && (_rowControl.Node == null || _column == null))
			{
				_contentControl.ClearValue(ContentPresenter.ContentProperty);

				BuildVisualTree ();
			}
		}

		/// <summary>
		/// Only the background is painted; the presenter draws the content.
		/// </summary>
		protected override void OnRender (DrawingContext drawingContext)
		{
			var background = Background;
			if (background != null)
			{
				drawingContext.DrawRectangle (background, null, new Rect (RenderSize));
			}
		}

		/// <summary>
		/// Returns a hit for any tested point without checking the background, so transparent areas
		/// of the cell still receive mouse input.
		/// </summary>
		protected override HitTestResult HitTestCore (PointHitTestParameters hitTestParameters)
		{
			return new PointHitTestResult (this, hitTestParameters.HitPoint);
		}

		public Column Column
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _column; }
			set
			{
				var old = _column;
				var @new = value;

				// On a real change, alignment and margin follow the new column, and a null column
				// centres the content. Any edit is cancelled, then the template, content and blink
				// state are rebuilt.
				if (old != @new)
				{
					_column = value;

					VerticalContentAlignment = _column != null ? _column.CellVerticalAlignment : VerticalAlignment.Center;
					HorizontalContentAlignment = _column != null ? _column.CellHorizontalAlignment : HorizontalAlignment.Center;

					// A margin equal to default(Thickness) clears the local value so the
					// presenter's styled margin applies.
					if (_column != null && _column.CellMargin != default (Thickness))
					{
						_contentControl.Margin = _column.CellMargin;
					}
					else
					{
						_contentControl.ClearValue (FrameworkElement.MarginProperty);
					}

					// Cancelling before the rebuild keeps the new column from starting in editing
					// mode.
					CancelEdit ();

					BuildVisualTree ();

					UpdateDataContext ();
					Invalidate ();

					InvalidateMeasure ();
				}
			}
		}

		internal void BeginEdit ()
		{
			var node = _rowControl != null ? _rowControl.Node : null;

			// Editing starts only with a row node and an editable column; only the template
			// changes, and the Cell stays the same.
			if (node != null && _column != null)
			{
				if (_column.Editable)
				{
					_editing = true;

					BuildVisualTree ();

					InvalidateMeasure ();
				}
			}
		}

		internal void CancelEdit ()
		{
			bool editing = _editing;
			if (editing)
			{
				// Unlike EndEdit, cancelling also re-reads the Cell and the blink state through
				// UpdateDataContext and Invalidate.
				_editing = false;

				BuildVisualTree ();
				UpdateDataContext ();

				Invalidate ();

				InvalidateMeasure ();
			}
		}

		internal void EndEdit ()
		{
			bool editing = _editing;
			if (editing)
			{
				_editing = false;

				// Focus moves to the cell itself before the editing template is replaced.
				Focus ();

				BuildVisualTree ();

				InvalidateMeasure ();
			}
		}

		protected override void OnRenderSizeChanged (SizeChangedInfo sizeInfo)
		{
			base.OnRenderSizeChanged (sizeInfo);

			InvalidateVisual ();
		}

		/// <summary>
		/// Asks the grid for the remaining blink time and color of this node and column. A positive
		/// time with a color sets Background locally and arms the timer for exactly that remainder;
		/// for example, 200 ms left gives a 200 ms interval. Otherwise the local Background is
		/// cleared.
		/// </summary>
		internal void BlinkIfNeeded()
		{
			var node = _rowControl != null ? _rowControl.Node : null;

			var gridControl = _column != null && _column.Header != null ? _column.Header.Grid : null;

			var remainingTime = gridControl != null ? gridControl.Internal.RemainingBlinkTime (node, _column) : TimeSpan.Zero;
			var blinkColor = remainingTime > TimeSpan.Zero && gridControl != null ? gridControl.Internal.GetBlinkColor (node, _column) : null;

			// Stopping first keeps an earlier, still-pending tick from clearing a newly set blink
			// color.
			_blinkTimer.Stop ();

			if (blinkColor != null)
			{
				Background = blinkColor;
				_blinkTimer.Interval = remainingTime;
				_blinkTimer.Start ();

				InvalidateMeasure ();
			}
			else
			{
				ClearValue (Control.BackgroundProperty);
			}
		}

		internal void Invalidate ()
		{
			BlinkIfNeeded ();

			var cell = (Cell) _contentControl.Content;

			if (cell != null)
			{
				// Clearing and then re-assigning the same Cell makes the presenter rebuild its
				// templated content, so changed values are redrawn.
				_contentControl.ClearValue (ContentPresenter.ContentProperty);
				_contentControl.Content = cell;

				VerticalContentAlignment = _column != null ? _column.CellVerticalAlignment : VerticalAlignment.Center;
				HorizontalContentAlignment = _column != null ? _column.CellHorizontalAlignment : HorizontalAlignment.Center;
			}
			else
			{
				_contentControl.ClearValue (ContentPresenter.ContentProperty);
				ClearValue (Control.VerticalContentAlignmentProperty);
				ClearValue (Control.HorizontalContentAlignmentProperty);
			}
		}

		/// <summary>
		/// Template order in edit mode: editing selector, then the column's editing template, then
		/// the grid's TemplateEditingCell. If none is found, or not editing: display selector, then
		/// CellTemplate, then the grid's TemplateCell. Selectors are skipped while the presenter
		/// has no content.
		/// </summary>
		private void BuildVisualTree ()
		{
			DataTemplate cellTemplate = null;

			if (_editing)
			{
				var column = _column;

				var editingTemplateSelector = column != null ? column.CellEditingTemplateSelector : null;
				if (editingTemplateSelector != null && _contentControl.Content != null)
				{
					cellTemplate = editingTemplateSelector.SelectTemplate (_contentControl.Content, this);
				}

				if (cellTemplate == null)
				{
					cellTemplate = _column != null ? _column.CellEditingTemplate : null;
				}

				if (cellTemplate == null)
				{
					var grid = _column != null && _column.Header != null ? _column.Header.Grid : null;
					if (grid != null)
					{
						cellTemplate = grid.TemplateEditingCell;
					}
				}
			}

			if (cellTemplate == null)
			{
				var cellTemplateSelector = _column != null ? _column.CellTemplateSelector : null;
				if (cellTemplateSelector != null && _contentControl.Content != null)
				{
					cellTemplate = cellTemplateSelector.SelectTemplate (_contentControl.Content, this);
				}
			}

			if (cellTemplate == null)
			{
				cellTemplate = _column != null ? _column.CellTemplate : null;
			}

			if (cellTemplate == null)
			{
				var grid = _column != null && _column.Header != null ? _column.Header.Grid : null;
				cellTemplate = grid != null ? grid.TemplateCell : null;
			}

			// The swap and the binding reset around it run only when the chosen template differs,
			// so repeated rebuilds with the same result do nothing.
			if (_contentControl.ContentTemplate != cellTemplate)
			{
				BindingOperations.ClearBinding (this, ContentPresenter.ContentProperty);
				_contentControl.ContentTemplate = cellTemplate;
				BindingOperations.SetBinding (this, ContentPresenter.ContentProperty, new Binding ());
			}
		}

		protected override Visual GetVisualChild (int index)
		{
			return _visualChildren [index];
		}

		protected override int VisualChildrenCount
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _visualChildren.Count; }
		}

		/// <summary>
		/// Null until UpdateDataContext has given the presenter a Cell.
		/// </summary>
		internal Cell Cell
		{
			get { return (Cell) _contentControl.Content; }
		}
	}
}
