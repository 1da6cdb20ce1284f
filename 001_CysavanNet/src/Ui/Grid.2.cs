using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.ComponentModel.Design.Serialization;
using Cysavan.Net.Threading;
using Cysavan.Net.Editors;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Grid control.
	/// </summary>
	public partial class Grid : System.Windows.Forms.Control, System.ComponentModel.ISupportInitialize
	{
		/// <summary>
		/// Processes grid's keyboard navigation. You can extend it in overloaded value.
		/// </summary>
		/// <param name="e">Keyboard event arguments</param>
		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Down:
				case Keys.Up:
				case Keys.PageDown:
				case Keys.PageUp:
				case Keys.Home:
				case Keys.End:
				case Keys.Right:
				case Keys.Left:
				case Keys.Space:
				case Keys.A:
					{
						var f = FocusedRow;
						switch (e.KeyCode)
						{
							case Keys.Down:
								this.Navigation.Down();
								break;
							case Keys.Up:
								this.Navigation.Up();
								break;
							case Keys.PageDown:
								this.Navigation.PageDown();
								break;
							case Keys.PageUp:
								this.Navigation.PageUp();
								break;
							case Keys.Home:
								this.Navigation.Home();
								break;
							case Keys.End:
								this.Navigation.End();
								break;
							case Keys.Right:
								this.Navigation.Right();
								break;
							case Keys.Left:
								this.Navigation.Left();
								break;
							case Keys.Space:
								if (e.Shift)
								{
									var row = FocusedRow;
									this.Navigation.PageUp();
									this.impl.UpdateSelection(row, FocusedRow, false);
								}
								else
								{
									var row = FocusedRow;
									this.Navigation.PageDown();
									this.impl.UpdateSelection(row, FocusedRow, false);
								}
								break;
							case Keys.A:
								if (e.Control && Selection.Enabled && Selection.MultipleEnabled)
								{
									foreach (Row row in Rows)
									{
										row.Selected = true;
									}
								}
								break;
						}
						if (e.KeyCode != Keys.Space && e.KeyCode != Keys.A && !e.Control)
						{
							this.impl.UpdateSelection(f, FocusedRow, e.Shift);
						}
						break;
					}
				case Keys.Return:
					this.Navigation.Enter();
					break;
				case Keys.Escape:
					FocusedRow = null;
					Selection.Clear();
					this.impl.MouseManager.Cancel();
					break;
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Gets or sets grid's row selector properties.
		/// </summary>
		[Browsable(true)]
		[Category("Behavior")]
		[Description("Row selector settings")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GridRowSelector RowSelector
		{
			get
			{
				if (impl.gridRowSelector == null)
				{
					impl.gridRowSelector = new GridRowSelector(this, impl);
				}
				return impl.gridRowSelector;
			}
		}

		/// <summary>
		/// Gets grid's sort engine
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Sort settings")]
		[Category("Behavior")]
		public GridSort Sort
		{
			get
			{
				if (impl.gridSort == null)
				{
					impl.gridSort = new GridSort(this);
				}
				return impl.gridSort;
			}
		}

		/// <summary>
		/// Gets grid's hierarchical properties.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Behavior")]
		[Description("Hierarchy settings")]
		public GridHierarchy Hierarchy
		{
			get
			{
				if (impl.gridHierarchy == null)
				{
					impl.gridHierarchy = new GridHierarchy(this);
				}
				return impl.gridHierarchy;
			}
		}

		/// <summary>
		/// Highlighting settings
		/// </summary>
		[Browsable(true)]
		[Description("Highlighting settings")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("Cysavan.Net.Design.HighlightingEditor,Cysavan.Net.Design,Culture=neutral,Version=2.1.0.22409,PublicKeyToken=dab4ac5e28bf033b", typeof(UITypeEditor))]
		[Category(nameof(Appearance))]
		public GridHighlighting Highlighting
		{
			get
			{
				if (impl.gridHighlighting == null)
				{
					impl.gridHighlighting = new GridHighlighting(this);
					this.impl.invalidateTimer.Interval = (int)(impl.gridHighlighting.Interval.TotalMilliseconds);
					this.impl.invalidateCleanTimer.Interval = (int)(10 * impl.gridHighlighting.Interval.TotalMilliseconds);
				}
				return impl.gridHighlighting;
			}

		}

		/// <summary>
		/// Gets grid's scrolling engine
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IScrollManager ScrollManager
		{
			get
			{
				return impl.ScrollManager;
			}
		}

		/// <summary>
		/// Gets or sets grid's filtration mechanism.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IFilter Filter
		{
			get
			{
				return impl.Filter;
			}
			set
			{
				impl.Filter = value;
			}
		}

		/// <summary>
		/// Refreshes grid's filtration manually.
		/// </summary>
		public void FilterRefresh()
		{
			if (DispatcherProvider.Dispatcher.SynchronizationRequired)
			{
				DispatcherProvider.Dispatcher.Dispatch(new PrivateContext.FilterUpdateTask(this.impl.ScrollableContext));
				DispatcherProvider.Dispatcher.Dispatch(new PrivateContext.FilterUpdateTask(this.impl.FixedContext));
			}
			else
			{
				PrivateContext.FilterUpdateTask.Execute(this.impl.ScrollableContext);
				PrivateContext.FilterUpdateTask.Execute(this.impl.FixedContext);
			}
		}

		/// <summary>
		/// Gets collection of grid's rows.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RowCollection Rows
		{
			get
			{
				return impl.ScrollableContext.RowCollection;
			}
		}

		/// <summary>
		/// Gets nodes collection (nodes don't have columns)
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public NodeCollection Nodes
		{
			get
			{
				return impl.ScrollableContext.Nodes;
			}
		}

		/// <summary>
		/// Gets headers collection.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("Cysavan.Net.Design.HeaderCollectionEditor,Cysavan.Net.Design,Version=2.1.0.22409,Culture=neutral,PublicKeyToken=dab4ac5e28bf033b", typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Behavior")]
		[Description("Headers and columns in the grid")]
		public Cysavan.Net.Ui.HeaderCollection Headers
		{
			get
			{
				return impl.HeaderCollection;
			}
		}

		/// <summary>
		/// Gets or sets grid's render object.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IRender Render
		{
			get
			{
				return impl.Render;
			}
			set
			{
				if (impl.Render != value)
				{
					if (value == null)
					{
						throw new ArgumentNullException(BabelEncrypt.DecryptString("", 61167));
					}
					else
					{
						impl.Render = value;
						if (this.kl != null)
						{
							this.kl(this, EventArgs.Empty);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets grid's default size.
		/// </summary>
		[Browsable(false)]
		protected override Size DefaultSize
		{
			get
			{
				return new Size(200, 155);
			}
		}

		/// <summary>
		/// Processes mouse leave event.
		/// </summary>
		/// <param name="e">Mouse event arguments</param>
		protected override void OnMouseLeave(System.EventArgs e)
		{
			if (!IsDisposed)
			{
				impl.MouseManager.DoMouseMove(PointToClient(Cursor.Position));
				base.OnMouseLeave(e);
			}
		}


		/// <summary>
		/// Processes mouse move event.
		/// </summary>
		/// <param name="e">Mouse event arguments</param>
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			if (!this.IsDisposed)
			{
				impl.MouseManager.DoMouseMove(e.Location);
				base.OnMouseMove(e);
			}
		}

		/// <summary>
		/// Processes mouse double-click event.
		/// </summary>
		/// <param name="e">Mouse event arguments</param>
		protected override void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs e)
		{
			if (!this.IsDisposed)
			{
				impl.MouseManager.DoMouseDoubleClick(e);
				base.OnMouseDoubleClick(e);
			}
		}

		/// <summary>
		/// Processes mouse down event.
		/// </summary>
		/// <param name="e">Mouse event arguments</param>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			if (!IsDisposed)
			{
				Point pt = PointToClient(Cursor.Position);
				Cell cell = HitTests.CellTest(pt);
				if (cell != null)
				{
					this.impl.FireCellClicking(cell);
				}
				impl.MouseManager.DoMouseDown(e);
				base.OnMouseDown(e);
				if (cell != null)
				{
					this.impl.FireCellClicked(cell);
				}
			}
		}

		/// <summary>
		/// Processes mouse up event.
		/// </summary>
		/// <param name="e">Mouse event arguments</param>
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			if (!IsDisposed)
			{
				impl.MouseManager.DoMouseUp(e);
				base.OnMouseUp(e);
			}
		}

		/// <summary>
		/// Processes windows message.
		/// </summary>
		/// <param name="m">The Windows System.Windows.Forms.Message to process.</param>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			switch (m.Msg)
			{
				case 20: //WM_ERASE_BACKGROUND
					return;
				case 15: //paint message
					impl.internalClipBounds = impl.GetClipRectangles();
					base.WndProc(ref m);
					impl.internalClipBounds = null;
					return;
				case 0x115: //wm vscroll
					this.impl.StopEdit();
					impl.ScrollManager.OnVScrollMessage(ref m);
					break;
				case 0x114: //wm_hscroll
					impl.StopEdit();
					impl.ScrollManager.OnHScrollMessage(ref m);
					break;
				case 0x46: //wm pos changing
					impl.StopEdit();
					break;
				case 0x47: //wm pos changed
					impl.StopEdit();
					break;
				default:
					break;
			}

			base.WndProc(ref m);
		}

		/// <summary>
		/// Processes grid's resize event.
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnResize(EventArgs e)
		{
			impl.StopEdit();
			this.impl.HeaderCollection.impl.ScreenWidth = this.ClientRectangle.Width;
			impl.GridLayout.SetBounds(ClientRectangle);
			base.OnResize(e);
		}


		#region PAINT EVENT RELATED

		/// <summary>
		/// Occurs when the grid region is painting.
		/// </summary>
		public event EventHandler<PaintBackgroundEventArgs> PaintBackground
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.lm += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.lm -= value;
			}
		}

		/// <summary>
		/// Occurs when grid's header is painting.
		/// </summary>
		public event EventHandler<PaintHeaderEventArgs> PaintHeader
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.ln += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.ln -= value;
			}
		}

		/// <summary>
		/// Occurs when a grid region is painting.
		/// </summary>
		public event EventHandler<PaintRectangleEventArgs> PaintRectangle
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.lo += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.lo -= value;
			}
		}

		/// <summary>
		/// Occurs when a grid's caption is painting.
		/// </summary>
		public event EventHandler<PaintColumnCaptionEventArgs> PaintColumnCaption
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.lp += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.lp -= value;
			}
		}

		/// <summary>
		/// Occurs when a grid's group panel is painting.
		/// </summary>
		public event EventHandler<PaintGroupPanelEventArgs> PaintGroupPanel
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.lq += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.lq -= value;
			}
		}

		/// <summary>
		/// Occurs when a grid's column panel is painting.
		/// </summary>
		public event EventHandler<PaintColumnPanelEventArgs> PaintColumnPanel
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.lr += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.lr -= value;
			}
		}

		/// <summary>
		/// Occurs when a grid's cell is painting.
		/// </summary>
		public event EventHandler<PaintCellEventArgs> PaintCell
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.ls += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.ls -= value;
			}
		}

		/// <summary>
		/// Occurs when a grid's row is painting.
		/// </summary>
		public event EventHandler<PaintRowEventArgs> PaintRow
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.lt += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.lt -= value;
			}
		}

		/// <summary>
		/// Occurs when a grid's hierarchy is painting.
		/// </summary>
		public event EventHandler<PaintHierarchyEventArgs> PaintHierarchy
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.lu += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.lu -= value;
			}
		}

		/// <summary>
		/// Paints grid's control. You shouldn't repaint grid's control in its overloaded method after calling of base version. Otherwise you'll have to call invalidate and refresh methods.
		/// </summary>
		/// <param name="e">Painting event arguments</param>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			if (impl.internalClipBounds != null && impl.internalClipBounds.Length > 0)
			{
				foreach (Rectangle rect in impl.internalClipBounds)
				{
					PaintRectangleEventArgs args = new PaintRectangleEventArgs(this, rect, e.Graphics);
					OnPaintRectangle(args);
				}
			}
			else
			{
				PaintRectangleEventArgs args = new PaintRectangleEventArgs(this, e.ClipRectangle, e.Graphics);
				OnPaintRectangle(args);
			}
			impl.internalClipBounds = null;
			if (!impl.startNotificationSent)
			{
				impl.startNotificationSent = true;
				if (this.DesignMode)
				{
					NotificationService.Instance.Send(Notifications.Started);
				}
			}
		}

		/// <summary>
		/// Paints grid's control backgroung. You should call base member of this method before painting your background of grid's control.
		/// </summary>
		/// <param name="args">Painting event arguments</param>
		protected override void OnPaintBackground(PaintEventArgs args)
		{
			if (null != lm)
			{
				PaintBackgroundEventArgs e = new PaintBackgroundEventArgs(
					args.ClipRectangle, this, args.Graphics,
					Render, args);
				this.lm(this, e);
				if (!e.Handled)
				{
					e.PaintAll();
				}
			}
			else
			{
				base.OnPaintBackground(args);
			}
		}

		internal void DoPaintBackground(PaintEventArgs args)
		{
			base.OnPaintBackground(args);
		}

		/// <summary>
		/// Called when a certain region of grid is painted.
		/// </summary>
		/// <param name="args">Painting event arguments</param>
		protected virtual void OnPaintRectangle(PaintRectangleEventArgs args)
		{
			if (null != this.lo)
			{
				this.lo(this, args);
			}
			if (!args.Handled)
			{
				args.PaintAll();
			}
		}

		/// <summary>
		/// Called when a group panel of the grid is painted.
		/// </summary>
		/// <param name="args">Painting event arguments</param>
		protected virtual void OnPaintGroupPanel(PaintGroupPanelEventArgs args)
		{
			if (this.lq != null)
			{
				this.lq(this, args);
			}
			if (!args.Handled)
			{
				args.PaintAll();
			}
		}

		/// <summary>
		/// Called when a column panel part of a header is painted.
		/// </summary>
		/// <param name="args">Painting event arguments</param>
		protected virtual void OnPaintColumnPanel(PaintColumnPanelEventArgs args)
		{
			if (this.lr != null)
			{
				this.lr(this, args);
			}
			if (!args.Handled)
			{
				args.PaintAll();
			}
		}

		/// <summary>
		/// Called when a side part of a header is painted.
		/// </summary>
		/// <param name="args">Painting event arguments</param>
		protected virtual void OnPaintColumnCaption(PaintColumnCaptionEventArgs args)
		{
			if (null != this.lp)
			{
				this.lp(this, args);
			}
			if (!args.Handled)
			{
				args.PaintAll();
			}
		}

		/// <summary>
		/// Called when a row is painted.
		/// </summary>
		/// <param name="args">Painting event arguments</param>
		protected virtual void OnPaintRow(PaintRowEventArgs args)
		{
			if (null != this.lt)
			{
				this.lt(this, args);
			}
			if (!args.Handled)
			{
				args.PaintAll();
			}
		}

		/// <summary>
		/// Called when a cell is painted.
		/// </summary>
		/// <param name="args">Painting event arguments</param>
		protected virtual void OnPaintCell(PaintCellEventArgs args)
		{
			if (null != this.ls)
			{
				this.ls(this, args);
			}
			if (!args.Handled)
			{
				UITypeEditorEx editor = args.Cell.Editor as UITypeEditorEx;
				if (editor != null)
				{
					if (editor.GetPaintCellSupported())
					{
						editor.PaintCell(args);
					}
				}
			}
			if (!args.Handled)
			{
				args.PaintAll();
			}
		}

		/// <summary>
		/// Called when a row/cell hierarchy is painting.
		/// </summary>
		/// <param name="args">Painting event arguments</param>
		protected virtual void OnPaintHierarchy(PaintHierarchyEventArgs args)
		{
			if (null != this.lu)
			{
				this.lu(this, args);
			}
			if (!args.Handled)
			{
				args.PaintAll();
			}
		}

		#endregion

		#region GETTING OBJECT INFORMATION

		/// <summary>
		/// Gets grid's hit tests.
		/// </summary>
		[Browsable(false)]
		public GridHitTests HitTests
		{
			get
			{
				if (impl.hitTests == null)
				{
					impl.hitTests = new GridHitTests(this);
				}
				return impl.hitTests;
			}
		}

		/// <summary>
		/// Gets contex information about specified point.
		/// </summary>
		/// <param name="pt">Point to investigate</param>
		/// <returns>Hit test information</returns>
		[Browsable(false)]
		public HitTestInfo HitTest(Point pt)
		{
			Header h = Headers.Count > 0 ? Headers[0] : null;
			if (h != null && h.Visible)
			{
				int indentWidth = PaintHelper.HierarchicalIndent(this, 0);
				if ((pt.Y >= 0) && (pt.Y < h.Height))
				{
					if ((pt.X < 0) || (pt.X >= ClientRectangle.Width))
					{
						return HitTestInfo.OutsideGrid;
					}
					else if ((pt.X >= 0) && (pt.X < indentWidth))
					{
						return HitTestInfo.HeaderSelector;
					}
					else if (pt.X >= indentWidth)
					{
						Column col = h.impl.HitTest(pt.X - indentWidth);
						if (col != null)
						{
							if ((pt.Y >= (h.GroupingEnabled ? h.GroupPanelHeight : 0)))
							{
								Header.Impl.XVector xVector = h.impl.GetVisibleXVector(col);
								if (pt.X - indentWidth >= xVector.X + xVector.Width - 4)
								{
									return HitTestInfo.ColumnSeparator;
								}
								else
								{
									return HitTestInfo.Column;
								}
							}
						}
						if ((pt.Y >= 0) && (pt.Y < (h.GroupingEnabled ? h.GroupPanelHeight : 0)))
						{
							return HitTestInfo.HeaderGroupPanel;
						}
						else
						{
							return HitTestInfo.HeaderEmptyRight;
						}
					}
				}
			}
			IContextLayout layout = impl.GridLayout.ScrollableLayout;
			if (layout.Bounds.Contains(pt))
			{
				int indentWidth = RowSelector.Visible ? RowSelector.Width : 0;
				Node n = Rows.PrivateContext.Layout.HitTest(pt.Y);
				Row row = n != null ? n.Row : null;
				if (row != null)
				{
					if (pt.Y < row.Bounds.Top)
					{
						Row parentRow = row.Parent;
						Header header = row.Header;
						if (parentRow != null && header != null)
						{
							if ((pt.X >= 0) && (pt.X < indentWidth))
							{
								return HitTestInfo.HeaderSelector;
							}
							else
							{
								if (pt.X < parentRow.Bounds.Left)
								{
									return HitTestInfo.HeaderHierarchicalIndent;
								}
								else if ((pt.Y >= row.Parent.Bounds.Bottom) && (pt.Y < row.Parent.Bounds.Bottom + (header.GroupingEnabled ? header.GroupPanelHeight : 0)))
								{
									return HitTestInfo.HeaderGroupPanel;
								}
								else
								{
									int indent = PaintHelper.HierarchicalIndent(this, row.Level);
									Column col = header.impl.HitTest(pt.X - indent);
									if (null != col)
									{
										Header.Impl.XVector xVector = header.impl.GetVisibleXVector(col);
										if (pt.X - indent >= xVector.X + xVector.Width - 4)
										{
											return HitTestInfo.ColumnSeparator;
										}
										else
										{
											return HitTestInfo.Column;
										}
									}
									else
									{
										return HitTestInfo.HeaderEmptyRight;
									}
								}
							}
						}
					}
					else
					{
						if ((pt.X >= 0) && (pt.X < indentWidth))
						{
							if ((pt.Y >= row.Bounds.Bottom - 4) && (pt.Y < row.Bounds.Bottom))
							{
								// over bottom border of indicator
								return HitTestInfo.RowSeparator;
							}
							else
							{
								// indicator
								return HitTestInfo.RowSelector;
							}
						}
						else
						{
							// beyond indicator
							Rectangle expbtnrect = row.ExpandButtonBounds;
							if (expbtnrect.Contains(pt))
							{
								return HitTestInfo.ExpansionButton;
							}
							Rectangle hierindrect = row.HierarchicalIndent;
							if (hierindrect.Contains(pt))
							{
								return HitTestInfo.RowHierarchicalIndent;
							}
							Header header = row.Header;
							if (header != null)
							{
								int indent = PaintHelper.HierarchicalIndent(this, row.Level);
								Column col = header.impl.HitTest(pt.X - indent);
								if (null != col)
								{
									return HitTestInfo.Cell;
								}
								else
								{
									return HitTestInfo.RowEmptyRight;
								}

							}
						}
					}
				}
				else
				{
					return HitTestInfo.EmptyBottom;
				}
			}
			return HitTestInfo.OutsideGrid;
		}
		#endregion
		#region appearance
		/// <summary>
		/// Gets grid's appearance.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("Specifies the grid's appearance. This appearance can be redefined in header, column, row or in cell")]
		[Category("Appearance")]
		public GridAppearance Appearance
		{
			get
			{
				return impl.gridAppearance;
			}
		}

		/// <summary>
		/// Called when grid's appearance is changed.
		/// </summary>
		protected virtual void OnAppearanceChanged()
		{
			if (null != this.lv)
			{
				this.lv(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Occurs when grid's appearance is changed.
		/// </summary>
		[Description("Occurs when the grid's appearance is changed.")]
		public event EventHandler<EventArgs> AppearanceChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.lv += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.lv -= value;
			}
		}
		#endregion



		#region focus

		/// <summary>
		/// Gets focus properties.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("Cysavan.Net.Design.FocusEditor,Cysavan.Net.Design,Culture=neutral,Version=2.1.0.22409,PublicKeyToken=dab4ac5e28bf033b", typeof(UITypeEditor))]
		[Category("Behavior")]
		[Description("Focus settings")]
		public GridFocus FocusSettings
		{
			get
			{
				return impl.gridFocus;
			}
		}

		/// <summary>
		/// Gets or sets focused row
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Row FocusedRow
		{
			get
			{
				int focusedRow = impl.ScrollableContext.FocusedRow;
				if (focusedRow < 0 || focusedRow >= this.Rows.Count)
				{
					return null;
				}
				return this.Rows[focusedRow];
			}
			set
			{
				if (value == null)
				{
					impl.ScrollableContext.FocusedRow = -1;
				}
				else
				{
					value.Focused = true;
				}
			}
		}


		/// <summary>
		/// Occurs when focused row is changed.
		/// </summary>
		public event EventHandler<FocusedRowEventArgs> FocusedRowChanged
		{
			add { impl.internalFocusedRowChanged += value; }
			remove { impl.internalFocusedRowChanged -= value; }
		}

		/// <summary>
		/// Occurs when focus mode is changed.
		/// </summary>
		public event EventHandler<EventArgs> FocusModeChanged
		{
			add { impl.internalFocusModeChanged += value; }
			remove { impl.internalFocusModeChanged -= value; }
		}
		#endregion

		#region editing
		/// <summary>
		/// Gets edit in place properties.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Behavior")]
		[Description("Edit in place settings")]
		public GridEditInPlace EditInPlace
		{
			get
			{
				if (impl.editInPlace == null)
				{
					impl.editInPlace = new GridEditInPlace(this);
				}
				return impl.editInPlace;
			}
		}
		#endregion

		#region data binding manipulation

		/// <summary>
		/// Gets or sets data source for the grid.
		/// </summary>
		[Category("Data")]
		[Description("Data source that the grid is displaying data for")]
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[AttributeProvider(typeof(IListSource))]
		public object DataSource
		{
			get
			{
				return impl.DataSource;
			}
			set
			{
				impl.DataSource = value;
			}
		}


		/// <summary>
		/// Gets or sets data member for the grid.
		/// </summary>
		[Category("Data")]
		[Description("The name of the list or table in the data source for which the grid is displaying data")]
		[DefaultValue("")]
		public string DataMember
		{
			get
			{
				return impl.DataMember;
			}
			set
			{
				impl.DataMember = value;
			}
		}

		/// <summary>
		/// Gets or sets binding context.
		/// </summary>
		public override BindingContext BindingContext
		{
			get
			{
				BindingContext bindingContext = base.BindingContext;
				if (bindingContext == null)
				{
					if (impl._internalBindingContext == null)
					{
						impl._internalBindingContext = new BindingContext();
					}
					bindingContext = impl._internalBindingContext;
				}
				return bindingContext;
			}
			set
			{
				base.BindingContext = value;
			}
		}

		/// <summary>
		/// Gets grid's data source connection.
		/// </summary>
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Data source properties")]
		public GridDataConnection DataConnection
		{
			get
			{
				return new GridDataConnection(this);
			}
		}
		#endregion

		#region ISupportInitialize Members

		/// <summary>
		/// Begins grid's initialization.
		/// </summary>
		public void BeginInit()
		{
			impl.BeginInit();
		}

		/// <summary>
		/// Ends grid's initialization.
		/// </summary>
		public void EndInit()
		{
			impl.EndInit();
		}

		#endregion

		/// <summary>
		/// Releases the unmanaged resources used by the Grid and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.impl.StopEdit();
				this.impl.CleanDataCache();
				//hide tooltips
				if (this.impl._tooltips != null)
				{
					impl._tooltips.Dispose();
					impl._tooltips = null;
				}
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing)
			{
				impl.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			// Grid
			//
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ResumeLayout(false);
		}

		#endregion

		#region SELECTION ENGINE
		/// <summary>
		/// Gets selection settings
		/// </summary>
		[Description("Selection settings")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Behavior")]
		[Editor("Cysavan.Net.Design.SelectionEditor,Cysavan.Net.Design,Culture=neutral,Version=2.1.0.22409,PublicKeyToken=dab4ac5e28bf033b", typeof(UITypeEditor))]
		public GridSelection Selection
		{
			get
			{
				return impl.gridSelection;
			}
		}
		#endregion

		#region TOOLTIPS
		/// <summary>
		/// Gets or sets tooltip form encapsulated with the grid
		/// </summary>
		[Description("Properties to display the tooltip on the appropriate cell")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Appearance")]
		public GridTooltips Tooltips
		{
			get
			{
				if (this.impl._tooltips == null)
				{
					this.impl._tooltips = new GridTooltips(this);
				}
				return this.impl._tooltips;
			}
		}

		#endregion
	}
}
