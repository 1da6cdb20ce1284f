/*
 * Lays out and paints one group row inside a GridControl: a row selector, an expander area sized
 * by the hierarchy indent, and a ContentPresenter that shows the node's Row through the grid's
 * group row template. Once the row sits under a grid, it subscribes to that grid's template-change
 * event and builds its three visual children. Assigning a Node sets the presented content and the
 * visible index. Foreground and Background are coerced: they take the grid's group row appearance
 * brush when it has higher precedence, and the result then goes through the grid's row brush
 * hooks.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cysavan.Wpf.Internal;

namespace Cysavan.Wpf.Controls.Primitives
{
	[DesignTimeVisible(false)]
	class GroupRowControl: BaseRowControl
	{
		#region fields
		/// <summary>
		/// Nearest GridControl ancestor, or null while the row is not under a grid; both coercion
		/// and layout read it.
		/// </summary>
		GridControl _grid;
		Node _node;
		readonly RowSelectorControl _rowSelector;
		readonly RowExpanderControl _rowExpander;
		readonly ContentPresenter _contentControl;
		/// <summary>
		/// Owns the three children so they join the visual tree; GetVisualChild and
		/// VisualChildrenCount read from it.
		/// </summary>
		readonly VisualCollection _visualChildren;

		#endregion

		#region static ctor

		/// <summary>
		/// Both brush properties get coercion callbacks, so their effective value can come from the
		/// grid instead of the row's own setting.
		/// </summary>
		static GroupRowControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof (GroupRowControl),
				new FrameworkPropertyMetadata(typeof (GroupRowControl)));

			BackgroundProperty.OverrideMetadata(typeof (GroupRowControl),
				new FrameworkPropertyMetadata(null, OnChangedBackgroundProperty, OnCoerceBackgroundProperty));

			ForegroundProperty.OverrideMetadata(typeof(GroupRowControl),
				new FrameworkPropertyMetadata(null, OnChangedForegroundProperty, OnCoerceForegroundProperty));


		}

		#endregion


		#region ctor

		public GroupRowControl()
		{
			_visualChildren = new VisualCollection(this);

			_rowSelector = new RowSelectorControl();
			_rowExpander = new RowExpanderControl();
			_contentControl = new ContentPresenter();
		}

		#endregion

		#region methods

		/// <summary>
		/// Runs whenever the row is re-parented, but it moves the template subscription and
		/// rebuilds the children only when the grid ancestor differs from the current one.
		/// </summary>
		protected override void OnVisualParentChanged(DependencyObject oldParent)
		{
			var parent = VisualTreeHelper<GridControl>.GetParent(this);

			if (parent != _grid)
			{
				if (_grid != null)
				{
					// Detaching from the old grid's event and template first stops a removed row
					// from reacting to that grid's changes.
					_grid.Internal.Templates.GroupRowTemplateChanged -= OnRefreshTemplate;
					_contentControl.ClearValue(ContentPresenter.ContentTemplateProperty);
				}

				_grid = parent;
				base.OnVisualParentChanged(oldParent);

				if (_grid != null)
				{
					_grid.Internal.Templates.GroupRowTemplateChanged += OnRefreshTemplate;
					// Coercion reads _grid, so both brushes must be coerced again once the new
					// grid is known.
					InvalidateProperty(ForegroundProperty);
					InvalidateProperty(BackgroundProperty);

					// Children are cleared and added again on every change to a non-null grid,
					// so a row can be attached to a grid more than once.
					_visualChildren.Clear();
					_visualChildren.Add(_rowSelector);
					_visualChildren.Add(_rowExpander);
					_visualChildren.Add(_contentControl);
					
					_contentControl.ContentTemplate = _grid.TemplateGroupRow;
				}
			}
			else
			{
				base.OnVisualParentChanged(oldParent);
			}
		}

		/// <summary>
		/// Follows the grid's group row template; a null template clears the local value instead of
		/// storing null.
		/// </summary>
		void OnRefreshTemplate(object sender, EventArgs e)
		{
			if (_grid.TemplateGroupRow != null)
				_contentControl.ContentTemplate = _grid.TemplateGroupRow;
			else
				_contentControl.ClearValue(ContentPresenter.ContentTemplateProperty);
		}

		/// <summary>
		/// Returns the grid's brush only when its value source ranks above the row's own in
		/// BaseValueSource order. For example, a Local grid value beats a Default row value, but a
		/// Local row value keeps the row's brush. With no grid or a null grid brush, the incoming
		/// value is returned.
		/// </summary>
		static object OnCoerceBrush(DependencyObject rowControl, object defaultValue, DependencyProperty thisControlProperty, DependencyObject gridControl, DependencyProperty elementAppearanceProperty)
		{
			Brush value = null;

			var thisValueSource = DependencyPropertyHelper.GetValueSource(rowControl, thisControlProperty);

			if (gridControl != null)
			{
				var tableValueSource = DependencyPropertyHelper.GetValueSource(gridControl, elementAppearanceProperty);

				if ((int)tableValueSource.BaseValueSource > (int)thisValueSource.BaseValueSource)
					value = (Brush)gridControl.GetValue(elementAppearanceProperty);
			}

			return value ?? defaultValue;
		}

		static void OnChangedBackgroundProperty(DependencyObject d, DependencyPropertyChangedEventArgs baseValue)
		{
		}

		static void OnChangedForegroundProperty(DependencyObject d, DependencyPropertyChangedEventArgs baseValue)
		{
		}

		/// <summary>
		/// Grid brush resolution runs first; the grid's foreground hook then has the final say, but
		/// only when both a brush and a node exist.
		/// </summary>
		static object OnCoerceForegroundProperty(DependencyObject d, object baseValue)
		{
			var rowControl = (GroupRowControl) d;

			baseValue = OnCoerceBrush(rowControl, baseValue, ForegroundProperty, rowControl._grid,
				GridControl.AppearanceGroupRowForegroundProperty);

			var grid = rowControl._grid;
			if (grid != null)
			{
				var brush = baseValue as Brush;
				if (brush != null && rowControl._node != null)
					baseValue = grid.Internal.FireRowForeground(rowControl._node.Row, false, true, brush);
			}

			return baseValue;
		}

		/// <summary>
		/// Same sequence as for foreground, using the background appearance property and hook.
		/// </summary>
		static object OnCoerceBackgroundProperty(DependencyObject d, object baseValue)
		{
			var rowControl = (GroupRowControl)d;

			baseValue = OnCoerceBrush(rowControl, baseValue, BackgroundProperty, rowControl._grid,
				GridControl.AppearanceGroupRowBackgroundProperty);

			var grid = rowControl._grid;
			if (grid != null)
			{
				var brush = baseValue as Brush;
				if (brush != null && rowControl._node != null)
					baseValue = grid.Internal.FireRowBackground(rowControl._node.Row, false, true, brush);
			}

			return baseValue;
		}

		protected override Visual GetVisualChild(int index)
		{
			return _visualChildren[index];
		}

		protected override int VisualChildrenCount
		{
			get { return _visualChildren.Count; }
		}

		/// <summary>
		/// Fills the whole row with Background, and the children are drawn above it.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);

			var background = Background;
			if (background != null)
				drawingContext.DrawRectangle(background, null, new Rect(new Point(), new Size(ActualWidth, ActualHeight)));
		}

		/// <summary>
		/// Splits the width from left to right into selector, expander indent and content. With a
		/// width of 500, a visible selector of 20 and an indent of 30, the content is measured at
		/// 450.
		/// </summary>
		protected override Size MeasureOverride(Size constraint)
		{
            using (new MeasureLayoutChecher.MeasureOverride())
            {
                double contentWidth;
                // _grid is read here without a null check, so a node should only be assigned to a
                // row that is already under a grid.
                if (Node != null && _grid.RowSelectorVisible)
                {
                    contentWidth = _grid.RowSelectorWidth;
                }
                else
                {
                    contentWidth = 0d;
                }
                contentWidth = Math.Max(0d, contentWidth);
                _rowSelector.Measure(new Size(contentWidth, constraint.Height));

                double indent;
                if (_node != null)
                {
                    indent = Helper.HierarchicalIndent(this._grid, this._node.Level);
                }
                else
                {
                    indent = 0d;
                }
                _rowExpander.Measure(new Size(indent, constraint.Height));

                // Clamped at zero so that a narrow row never gives the content a negative width.
                contentWidth = Math.Max(0d, constraint.Width - (contentWidth + indent));
                _contentControl.Measure(new Size(contentWidth, constraint.Height));

                return constraint;
            }
		}


		internal override Node Node
		{
			get { return _node; }
			// A new node updates the visible index, re-runs layout and brush coercion, and swaps
			// the presented Row; assigning the same node does nothing.
			set
			{
				if (_node != value)
				{
					_node = value;
					_visibleIndex = _node != null ? _node.RowIndex : -1;
                    
					InvalidateMeasure();
					InvalidateProperty(ForegroundProperty);
					InvalidateProperty(BackgroundProperty);

					if (_node != null)
					{
						_contentControl.Content = _node.Row;
					}
					else
					{
						_contentControl.ClearValue(ContentPresenter.ContentProperty);
					}
				}
			}
		}


		/// <summary>
		/// Clearing and then re-setting Content makes the presenter rebuild even when the Row
		/// object is unchanged, because setting an equal value raises no change.
		/// </summary>
		internal override void InvalidateRow()
		{
			var row = _contentControl.Content as Row;

			_contentControl.ClearValue(ContentPresenter.ContentProperty);

			if (row != null)
				_contentControl.Content = row;

			_contentControl.InvalidateVisual();
			_contentControl.InvalidateMeasure();

			this.InvalidateMeasure();
		}

		/// <summary>
		/// Stays -1 while no node is assigned.
		/// </summary>
		int _visibleIndex = -1;
		internal override int VisibleIndex
		{
			get { return _visibleIndex; }
		}


		/// <summary>
		/// Places the children at the widths used in measuring; the content starts at the selector
		/// width plus the indent, for example at x = 50 for 20 and 30.
		/// </summary>
		protected override Size ArrangeOverride(Size arrangeBounds)
		{
            using (new MeasureLayoutChecher.ArrangeOverride())
            {
                double contentWidth;
                if (Node != null && _grid.RowSelectorVisible)
                {
                    contentWidth = _grid.RowSelectorWidth;
                }
                else
                {
                    contentWidth = 0d;
                }
                contentWidth = Math.Max(0d, contentWidth);
                _rowSelector.Arrange(new Rect(0, 0, contentWidth, arrangeBounds.Height));

                double indent;
                if (_node != null)
                {
                    indent = Helper.HierarchicalIndent(this._grid, this._node.Level);
                }
                else
                {
                    indent = 0d;
                }
                _rowExpander.ArrangeInternal(new Rect(contentWidth, 0, indent, arrangeBounds.Height));

                var restWidth = Math.Max(0d, arrangeBounds.Width - (contentWidth + indent));
                _contentControl.Arrange(new Rect(contentWidth + indent, 0, restWidth, arrangeBounds.Height));

                return arrangeBounds;
            }
		}

		#endregion
	}
}
