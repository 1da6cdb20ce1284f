/*
 * Provides the public face of the Grid control. It holds compare-and-swap event accessors for
 * column, sort, measuring and drag events, and settings objects such as Sort and Highlighting that
 * are built on first read. It also overrides WinForms input, paint and layout hooks, many of which
 * forward to the impl object made in the constructor. Mouse overrides pass points to
 * impl.MouseManager, and scroll, move, resize and hide notifications close any cell edit first.
 * Drag-and-drop begins in OnDragBegin, which puts the source, content and allowed effects into
 * static Grid.Impl fields for the length of a blocking DoDragDrop call and clears them afterwards.
 * ShouldSerialize methods compare current settings with defaults to decide what the designer
 * writes.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using Cysavan.Net.Internal;
using Cysavan.Net.Ui.Internal;
using System.Windows.Forms;
using Cysavan.Net.Ui.Elements;
using Cysavan.Net.Ui.Editors.Internal;
using System.Drawing.Design;
using Cysavan.Net.Internal.PrivateContext;
using Cysavan.Net.Ui.Editors;
using Cysavan.Net.Ui.Internal.Sort;
using Cysavan.Net.Ui.Finding;
using Cysavan.Net.Ui.Cad;
using Password=Cysavan.Net.Ui.Elements.Password;
using Cysavan.Net.Ui.Design;
using Cysavan.Net.Ui.Internal.Tasks;
using System.ComponentModel.Design.Serialization;
using Cysavan.Net.Ui.Xml.Serialization;
using Cysavan.Net.Ui.Xml.Serialization.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Cysavan.Net.Ui.Editors.Controls;
using Cysavan.Net.Ui.Internal.Offscreen;
using Cysavan.Net.Ui.Internal.Effects;
using System.Threading;
using System.IO.Compression;

using Cysavan.Net.Theming;
using Cysavan.Net.Native;
using Cysavan.Net.Ui.Data;
using Cysavan.Net.Threading;
using Cysavan.Net.Design;
using Cysavan.Net.Ui.Validation;

namespace Cysavan.Net.Ui
{    
	[System.ComponentModel.Description("A powerful hierarchical event-driven .Net control with ultimate performance.")]
	[System.ComponentModel.ComplexBindingProperties("DataSource", "DataMember")]
	[System.Drawing.ToolboxBitmap(typeof (Grid), "grid_component.ico")]
    [Designer(typeof(GridDesigner))]
	public partial class Grid : System.Windows.Forms.Control, ISupportInitialize
	{
        #region Column access events

        /// <summary>
        /// Handlers are kept in ce without a lock. Each accessor reads the current delegate, builds
        /// a new combined or reduced delegate, and publishes it only if ce still holds the value it
        /// read. Otherwise it retries, so concurrent subscriptions are not lost.
        /// </summary>
        public event EventHandler<GridColumnEventArgs> ColumnRemoving
        {
            // Delegate.Combine returns a new delegate and leaves the old one untouched. Example:
            // ce holds A while one thread adds B and another adds C. One exchange wins and stores
            // A+B. The other gets A+B back, fails the comparison, rebuilds A+B+C and succeeds on
            // its second pass.
            add
            {
                EventHandler<GridColumnEventArgs> columnRemovingEvent;
                EventHandler<GridColumnEventArgs> current = ce;
                do
                {
                    columnRemovingEvent = current;
                    EventHandler<GridColumnEventArgs> updated = (EventHandler<GridColumnEventArgs>)Delegate.Combine(columnRemovingEvent, value);
                    // CompareExchange writes updated only when ce still equals the snapshot, and
                    // it returns whatever ce held before the call. The loop condition uses that
                    // return value to detect a lost race.
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<GridColumnEventArgs>>(ref ce, updated, columnRemovingEvent);
                } while(current != columnRemovingEvent);                
            }
            // Uses the same retry pattern with Delegate.Remove. Removing a handler that is not
            // subscribed gives back an equal list and the exchange still succeeds. Removing the
            // only handler leaves ce null.
            remove
            {
                EventHandler<GridColumnEventArgs> columnRemovingEvent;
                EventHandler<GridColumnEventArgs> current = ce;
                do
                {
                    columnRemovingEvent = current;
                    EventHandler<GridColumnEventArgs> updated = (EventHandler<GridColumnEventArgs>)Delegate.Remove(columnRemovingEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<GridColumnEventArgs>>(ref ce, updated, columnRemovingEvent);
                } while(current != columnRemovingEvent);
            }
        }

        /// <summary>
        /// Uses the same lock-free subscription loop as ColumnRemoving, with its handlers kept in
        /// cf.
        /// </summary>
        public event EventHandler<GridColumnEventArgs> ColumnRemoved
        {
            add
            {
                EventHandler<GridColumnEventArgs> columnRemovedEvent;
                EventHandler<GridColumnEventArgs> current = cf;
                do
                {
                    columnRemovedEvent = current;
                    EventHandler<GridColumnEventArgs> updated = (EventHandler<GridColumnEventArgs>)Delegate.Combine(columnRemovedEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<GridColumnEventArgs>>(ref cf, updated, columnRemovedEvent);
                } while(current != columnRemovedEvent);
            }
            remove
            {
                EventHandler<GridColumnEventArgs> columnRemovedEvent;
                EventHandler<GridColumnEventArgs> current = cf;
                do
                {
                    columnRemovedEvent = current;
                    EventHandler<GridColumnEventArgs> updated = (EventHandler<GridColumnEventArgs>)Delegate.Remove(columnRemovedEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<GridColumnEventArgs>>(ref cf, updated, columnRemovedEvent);
                } while(current != columnRemovedEvent);
            }
        }

        /// <summary>
        /// Subscriptions go into cg through the same read, combine and compare-exchange retry loop.
        /// </summary>
        public event EventHandler<GridColumnEventArgs> ColumnAppearanceChanged
        {
            add
            {
                EventHandler<GridColumnEventArgs> columnAppearanceChangedEvent;
                EventHandler<GridColumnEventArgs> current = cg;
                do
                {
                    columnAppearanceChangedEvent = current;
                    EventHandler<GridColumnEventArgs> updated = (EventHandler<GridColumnEventArgs>)Delegate.Combine(columnAppearanceChangedEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<GridColumnEventArgs>>(ref cg, updated, columnAppearanceChangedEvent);
                } while(current != columnAppearanceChangedEvent);
            }
            remove
            {
                EventHandler<GridColumnEventArgs> columnAppearanceChangedEvent;
                EventHandler<GridColumnEventArgs> current = cg;
                do
                {
                    columnAppearanceChangedEvent = current;
                    EventHandler<GridColumnEventArgs> updated = (EventHandler<GridColumnEventArgs>)Delegate.Remove(columnAppearanceChangedEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<GridColumnEventArgs>>(ref cg, updated, columnAppearanceChangedEvent);
                } while(current != columnAppearanceChangedEvent);
            }
        }

        /// <summary>
        /// Handlers for width changes are held in ch and updated with the compare-and-swap loop
        /// used by the other column events.
        /// </summary>
        public event EventHandler<GridColumnEventArgs> ColumnWidthChanged
        {
            add
            {
                EventHandler<GridColumnEventArgs> columnWidthChangedEvent;                
                EventHandler<GridColumnEventArgs> current = ch;
                do
                {
                    columnWidthChangedEvent = current;
                    EventHandler<GridColumnEventArgs> updated = (EventHandler<GridColumnEventArgs>)Delegate.Combine(columnWidthChangedEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<GridColumnEventArgs>>(ref ch, updated, columnWidthChangedEvent);
                } while(current != columnWidthChangedEvent);
            }
            remove
            {
                EventHandler<GridColumnEventArgs> columnWidthChangedEvent;
                EventHandler<GridColumnEventArgs> current = ch;
                do
                {
                    columnWidthChangedEvent = current;
                    EventHandler<GridColumnEventArgs> updated = (EventHandler<GridColumnEventArgs>)Delegate.Remove(columnWidthChangedEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<GridColumnEventArgs>>(ref ch, updated, columnWidthChangedEvent);
                } while(current != columnWidthChangedEvent);
            }
        }

        /// <summary>
        /// Handlers are held in ci. A subscribe or unsubscribe that races with another thread
        /// retries until its exchange lands.
        /// </summary>
        public event EventHandler<GridColumnEventArgs> ColumnVisibilityChanged
        {
            add
            {
                EventHandler<GridColumnEventArgs> columnVisibilityChangedEvent;
                EventHandler<GridColumnEventArgs> current = ci;
                do
                {
                    columnVisibilityChangedEvent = current;
                    EventHandler<GridColumnEventArgs> updated = (EventHandler<GridColumnEventArgs>)Delegate.Combine(columnVisibilityChangedEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<GridColumnEventArgs>>(ref ci, updated, columnVisibilityChangedEvent);
                } while(current != columnVisibilityChangedEvent);
            }
            remove
            {
                EventHandler<GridColumnEventArgs> columnVisibilityChangedEvent;
                EventHandler<GridColumnEventArgs> current = ci;
                do
                {
                    columnVisibilityChangedEvent = current;
                    EventHandler<GridColumnEventArgs> updated = (EventHandler<GridColumnEventArgs>)Delegate.Remove(columnVisibilityChangedEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<GridColumnEventArgs>>(ref ci, updated, columnVisibilityChangedEvent);
                } while(current != columnVisibilityChangedEvent);
            }
        }

        /// <summary>
        /// Handlers are held in cj, using the same lock-free add and remove pattern.
        /// </summary>
        public event EventHandler<GridColumnEventArgs> ColumnMoving
        {
            add
            {
                EventHandler<GridColumnEventArgs> columnMovingEvent;
                EventHandler<GridColumnEventArgs> current = cj;
                do
                {
                    columnMovingEvent = current;
                    EventHandler<GridColumnEventArgs> updated = (EventHandler<GridColumnEventArgs>)Delegate.Combine(columnMovingEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<GridColumnEventArgs>>(ref cj, updated, columnMovingEvent);
                } while(current != columnMovingEvent);
            }
            remove
            {
                EventHandler<GridColumnEventArgs> columnMovingEvent;
                EventHandler<GridColumnEventArgs> current = cj;
                do
                {
                    columnMovingEvent = current;
                    EventHandler<GridColumnEventArgs> updated = (EventHandler<GridColumnEventArgs>)Delegate.Remove(columnMovingEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<GridColumnEventArgs>>(ref cj, updated, columnMovingEvent);
                } while(current != columnMovingEvent);
            }
        }

        /// <summary>
        /// Handlers are held in ck, using the same lock-free add and remove pattern.
        /// </summary>
        public event EventHandler<GridColumnEventArgs> ColumnMoved
        {
            add
            {
                EventHandler<GridColumnEventArgs> columnMovedEvent;
                EventHandler<GridColumnEventArgs> current = ck;
                do
                {
                    columnMovedEvent = current;
                    EventHandler<GridColumnEventArgs> updated = (EventHandler<GridColumnEventArgs>)Delegate.Combine(columnMovedEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<GridColumnEventArgs>>(ref ck, updated, columnMovedEvent);
                } while(current != columnMovedEvent);
            }
            remove
            {
                EventHandler<GridColumnEventArgs> columnMovedEvent;
                EventHandler<GridColumnEventArgs> current = ck;
                do
                {
                    columnMovedEvent = current;
                    EventHandler<GridColumnEventArgs> updated = (EventHandler<GridColumnEventArgs>)Delegate.Remove(columnMovedEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<GridColumnEventArgs>>(ref ck, updated, columnMovedEvent);
                } while(current != columnMovedEvent);
            }
        }
        #endregion

        /// <summary>
        /// Not a column event, but it uses the same retry loop, with plain EventArgs handlers
        /// stored in cl.
        /// </summary>
        public event EventHandler<System.EventArgs> SortChanged
        {
            add
            {
                EventHandler<System.EventArgs> sortChangedEvent;
                EventHandler<System.EventArgs> current = cl;
                do
                {
                    sortChangedEvent = current;
                    EventHandler<System.EventArgs> updated = (EventHandler<System.EventArgs>)Delegate.Combine(sortChangedEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<System.EventArgs>>(ref cl, updated, sortChangedEvent);
                } while(current != sortChangedEvent);
            }
            remove
            {
                EventHandler<System.EventArgs> sortChangedEvent;
                EventHandler<System.EventArgs> current = cl;
                do
                {
                    sortChangedEvent = current;
                    EventHandler<System.EventArgs> updated = (EventHandler<System.EventArgs>)Delegate.Remove(sortChangedEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<System.EventArgs>>(ref cl, updated, sortChangedEvent);
                } while(current != sortChangedEvent);
            }
        }        

        /// <summary>
        /// Handlers are stored in cm through the same compare-and-swap accessors, so subscribing
        /// from any thread is safe against concurrent changes to the list.
        /// </summary>
        public event EventHandler<MeasureCellWidthEventArgs> MeasureCellWidth
        {
            add
            {
                EventHandler<MeasureCellWidthEventArgs> measureCellWidthEvent;
                EventHandler<MeasureCellWidthEventArgs> current = cm;
                do
                {
                    measureCellWidthEvent = current;
                    EventHandler<MeasureCellWidthEventArgs> updated = (EventHandler<MeasureCellWidthEventArgs>)Delegate.Combine(measureCellWidthEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<MeasureCellWidthEventArgs>>(ref cm, updated, measureCellWidthEvent);
                } while(current != measureCellWidthEvent);
            }
            remove
            {
                EventHandler<MeasureCellWidthEventArgs> measureCellWidthEvent;
                EventHandler<MeasureCellWidthEventArgs> current = cm;
                do
                {
                    measureCellWidthEvent = current;
                    EventHandler<MeasureCellWidthEventArgs> updated = (EventHandler<MeasureCellWidthEventArgs>)Delegate.Remove(measureCellWidthEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<MeasureCellWidthEventArgs>>(ref cm, updated, measureCellWidthEvent);
                } while(current != measureCellWidthEvent);
            }
        }

        /// <summary>
        /// Created on first read and cached in impl.gridSort, so code and the designer always get
        /// the same GridSort instance. There is no setter; Content serialization writes the
        /// object's own properties.
        /// </summary>
        [Category("Behavior")]
        [Description("Sorting settings")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridSort Sort
        {
            get
            {
                if(impl.gridSort == null)
                {
                    impl.gridSort = new GridSort(this);
                }

                return impl.gridSort;
            }
        }

        /// <summary>
        /// Sort is written to designer code only when sorting or multiple sorting is off. Enabled
        /// true with MultipleEnabled true gives false and nothing is written; either flag false
        /// gives true. Reading Sort here also creates the instance if none exists yet.
        /// </summary>
        private bool ShouldSerializeSort()
        {
            return !Sort.Enabled || !Sort.MultipleEnabled;
        }

		/// <summary>
		/// impl is built before anything else. The Size assignment below raises OnResize, which
		/// dereferences impl and its header collection and layout.
		/// </summary>
		public Grid()
		{
		    impl = new Impl(this);

			InitializeComponent();
			// Replaces the 200 by 155 DefaultSize with 400 by 300. This assignment runs OnResize,
			// which closes edits and pushes the new client width into the headers and layout.
			Size = new Size(400, 300);
            
            // Double buffering plus painting only in WM_PAINT, together with the erase message
            // dropped in WndProc, keeps redraws from showing a blank background first.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
		}

        /// <summary>
        /// Closes any in-place edit before the move is processed, so no editor is left where the
        /// grid used to be.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            impl.StopEdit();
            base.OnLocationChanged(e);
        }

        /// <summary>
        /// Hiding a parent also closes the editor before the base notification runs.
        /// </summary>
        protected override void OnParentVisibleChanged(EventArgs e)
        {
            impl.StopEdit();
            base.OnParentVisibleChanged(e);
        }

        /// <summary>
        /// Walks up from Parent to the first ancestor that is a Form and gives it to impl. If no
        /// ancestor is a Form, for example when Parent is null, SetParentForm is not called and
        /// impl keeps the form it had before.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            Form parentForm = null;

            for (System.Windows.Forms.Control parent = Parent; parent != null; parent = parent.Parent)
            {
                parentForm = parent as Form;

                if (parentForm != null)
                {
                    impl.SetParentForm(parentForm);
                    break;
                }
            }
        }

        /// <summary>
        /// Pairs with OnParentChanged. The edit is closed first, then the link to the form is
        /// cleared before the base handler runs.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            impl.StopEdit();
            impl.SetParentForm(null);
            base.OnHandleDestroyed(e);
        }

		/// <summary>
		/// Provides scrolling management for the grid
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
		/// Provides filtering management for the grid
		/// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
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
		/// Provides custom sorting logic for the grid
		/// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICustomSort CustomSort
		{
			get
			{				
				return impl.CustomSort;
			}
			set
			{
                impl.CustomSort = value;
            }
		}

		/// <summary>
		/// Refreshes filtered out rows using the filter provided in the
		/// <see cref="Filter">Filter Property</see>
		/// </summary>
		public void FilterRefresh()
		{
            // When the dispatcher reports that synchronization is required, the refresh is queued
            // as two tasks. Otherwise both run at once on the calling thread. In both cases the
            // scrollable context is handled before the fixed one.
            if(DispatcherProvider.Dispatcher.SynchronizationRequired)
            {
                DispatcherProvider.Dispatcher.Dispatch(new FilterUpdateTask(impl.ScrollableContext));
                DispatcherProvider.Dispatcher.Dispatch(new FilterUpdateTask(impl.FixedContext));
            }
            else
            {
                FilterUpdateTask.Execute(impl.ScrollableContext);
                FilterUpdateTask.Execute(impl.FixedContext);
            }
        }
        
        /// <summary>
        /// Rows and Nodes both come from the scrollable context only; the fixed context is not
        /// reached through either property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public RowCollection Rows
		{			
			get
			{
                return impl.ScrollableContext.RowCollection;				
			}
        }

		/// <summary>
		/// Provides a collection of scrollable nodes
		/// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public NodeCollection Nodes
        {
            get
            {
                return impl.ScrollableContext.Nodes;                
            }
        }

		/// <summary>
		/// Provides a collection of headers and columns
		/// </summary>
        [Description("Headers and columns in the grid")]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Behavior")]
        [Editor("Cysavan.Net.Design.HeaderCollectionEditor,Cysavan.Net.Design,Version=9.0.8.0,Culture=neutral,PublicKeyToken=4427dced42249680", typeof(UITypeEditor))]
        public HeaderCollection Headers
		{
			get
			{				
				return impl.HeaderCollection;
			}			
		}

        /// <summary>
        /// Gets or sets a rendering engine that should be used
        /// by the grid control.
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
                // Assigning the current renderer again does nothing and raises nothing. A
                // different value must be non-null. After it is stored, the bj handlers, if any,
                // are called with this grid as sender.
                if (impl.Render != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    impl.Render = value;

                    if (bj != null)
                        bj(this, EventArgs.Empty);
                }
            }
        }		

        /// <summary>
        /// WinForms uses this size before any explicit Size is set; the constructor overrides it
        /// right away.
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
        /// Last point passed through OnMouseMove, used to drop repeated move messages at the same
        /// location. Leave, down, up and double-click reset it to Point.Empty.
        /// </summary>
        private System.Drawing.Point _lastMouseMove = System.Drawing.Point.Empty;

        /// <summary>
        /// After the pointer leaves, the mouse manager gets the cursor's current client position,
        /// now outside the grid, with a null button. The IsDisposed check keeps it from running on
        /// a disposed control.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            _lastMouseMove = System.Drawing.Point.Empty;

            if (!IsDisposed)
            {
                impl.MouseManager.DoMouseMove(PointToClient(Cursor.Position), null);
                base.OnMouseLeave(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!IsDisposed)
            {
                // object.Equals boxes both Points and compares X and Y. For example, two moves in
                // a row at (40, 12) forward only the first.
                if (!object.Equals(_lastMouseMove, e.Location))
                {
                    impl.MouseManager.DoMouseMove(e.Location, e.Button);
                }

                // Stored even when nothing was forwarded, so the next comparison is always against
                // the latest point.
                _lastMouseMove = e.Location;
                base.OnMouseMove(e);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            _lastMouseMove = System.Drawing.Point.Empty;

            if (!IsDisposed)
            {
                impl.MouseManager.DoMouseDoubleClick(e);
                base.OnMouseDoubleClick(e);
            }
        }

        /// <summary>
        /// Cell click events bracket the normal handling: FireCellClicking runs before DoMouseDown
        /// and the base handler, and FireCellClicked runs after. Both fire only when HitTest
        /// reports a cell and CellTest returns one.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            _lastMouseMove = System.Drawing.Point.Empty;

            if (!IsDisposed)
            {
                // The hit point comes from the current cursor position rather than from
                // e.Location.
                System.Drawing.Point pt = PointToClient(System.Windows.Forms.Cursor.Position);
                bool clickingEvent = (HitTest(pt) == HitTestInfo.Cell);
                Cell cell = HitTests.CellTest(pt);

                if (cell != null)
                {
                    if (clickingEvent)
                    {
                        impl.FireCellClicking(cell);
                    }
                }

                impl.MouseManager.DoMouseDown(e);
                base.OnMouseDown(e);

                if (cell != null)
                {
                    if (clickingEvent)
                    {
                        impl.FireCellClicked(cell);
                    }
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _lastMouseMove = System.Drawing.Point.Empty;

            if (!IsDisposed)
            {
                impl.MouseManager.DoMouseUp(e);
                base.OnMouseUp(e);
            }
        }        

        /// <summary>
        /// Paint is wrapped, erase is swallowed, and scroll and window-position messages first
        /// close the editor. Every case except paint and erase then reaches the base WndProc at the
        /// end.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x000F: // WM_PAINT
                    // Clip rectangles are captured before base painting and cleared afterwards, so
                    // impl.internalClipBounds is non-null only while this paint message is being
                    // handled.
                    impl.internalClipBounds = impl.GetClipRectangles();
                    base.WndProc(ref m);
                    impl.internalClipBounds = null;
                    return;

                case 0x0014: // WM_ERASEBKGND
                    // Returning without calling base leaves the background unerased. Painting
                    // covers it, so there is no visible gap between erase and paint.
                    return;

                case 0x0115: // WM_VSCROLL
                    impl.StopEdit();
                    // The scroll manager gets the message after the edit is closed, and the break
                    // still lets base.WndProc run.
                    impl.ScrollManager.OnVScrollMessage(ref m);
                    break;

                case 0x0114: // WM_HSCROLL
                    impl.StopEdit();
                    impl.ScrollManager.OnHScrollMessage(ref m);
                    break;

                // Both the changing and changed notifications close the editor, then fall through
                // to the base handler.
                case 0x0046: // WM_WINDOWPOSCHANGING
                case 0x0047: // WM_WINDOWPOSCHANGED
                    impl.StopEdit();
                    break;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// The header screen width is updated before the layout bounds, both from the new client
        /// rectangle. For example, a client area 380 wide gives ScreenWidth 380 and layout bounds
        /// starting at (0, 0) with width 380.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            impl.StopEdit();
            impl.HeaderCollection.impl.ScreenWidth = ClientRectangle.Width;
            impl.GridLayout.SetBounds(ClientRectangle);            

            base.OnResize(e);
        }

        /// <summary>
        /// Only hiding closes the editor; becoming visible changes nothing here.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if(Visible == false)
            {
                impl.StopEdit();
            }

            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// Resolved in three steps. An explicit color stored in impl.BackColor wins. Without one,
        /// the theme's grid appearance color is used. With no theme either,
        /// Preferences.Grid.BackColor applies.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                if (impl.BackColor == null)
                {
                    if (impl.Theme == null)
                    {
                        return Preferences.Grid.BackColor;
                    }

                    return impl.Theme.Renderer.GridRenderer.Appearance.BackColor;
                }

                return impl.BackColor.Value;
            }
            set
            {
                // Compares against the resolved color and repaints only when it changes and a live
                // handle exists. The value is stored in any case, so even a color equal to the
                // theme color then overrides the theme.
                if (!object.Equals(BackColor, value) && IsHandleCreated && !IsDisposed)
                {
                    Invalidate(false);
                }

                impl.BackColor = value;
            }
        }

        /// <summary>
        /// The DefaultValue attributes on this and FooterHeight tell the designer which values need
        /// no generated code. The values themselves live in impl.
        /// </summary>
        [DefaultValue(false)]
        public bool FooterEnabled
        {
            get
            {
               return impl.FooterEnabled;
            }
            set
            {
                impl.FooterEnabled = value;
            }
        }

        public Appearance FooterAppearance
        {
            get
            {
               return impl.FooterAppearance;
            }
            set
            {
                impl.FooterAppearance = value;
            }
        }

        [DefaultValue(20)]
        public int FooterHeight
        {
            get
            {
               return impl.FooterHeight;
            }
            set
            {
                impl.FooterHeight = value;
            }
        }        
        
        /// <summary>
        /// Nothing is written when no explicit color was set or when it equals
        /// Preferences.Grid.BackColor. A color that matches the theme but differs from Preferences
        /// is still written.
        /// </summary>
        internal bool ShouldSerializeBackColor()
        {
            if (impl.BackColor == null)
                return false;
            else
                return !object.Equals(impl.BackColor.Value, Preferences.Grid.BackColor);
        }
        
        /// <summary>
        /// Headers go into designer code only when at least one exists.
        /// </summary>
        private bool ShouldSerializeHeaders()
		{
			return Headers.Count > 0;
		}

        /// <summary>
        /// Built on first read and cached in impl.gridHighlighting, like Sort.
        /// </summary>
        [Category("Appearance")]
        [Description("Highlighting settings")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("Cysavan.Net.Design.HighlightingEditor,Cysavan.Net.Design,Culture=neutral,Version=9.0.8.0,PublicKeyToken=4427dced42249680", typeof (UITypeEditor))]
        public GridHighlighting Highlighting
        {
            get
            {
                if (impl.gridHighlighting == null)
                {
                    impl.gridHighlighting = new GridHighlighting(this);
                    // The timer intervals are derived only when the highlighting object is
                    // created. An Interval of 100 ms gives invalidateTimer 100 ms and
                    // invalidateCleanTimer 1000 ms, and the int casts drop fractional
                    // milliseconds.
                    impl.invalidateTimer.Interval = (int)impl.gridHighlighting.Interval.TotalMilliseconds;
                    impl.invalidateCleanTimer.Interval = (int)(10.0 * impl.gridHighlighting.Interval.TotalMilliseconds);
                }

                return impl.gridHighlighting;
            }
        }

        /// <summary>
        /// Treats a freshly built GridHighlighting as the default and compares it with the current
        /// one through object.Equals, so the result follows GridHighlighting's equality. Reading
        /// Highlighting here creates the instance and sets the timers if that has not happened yet.
        /// </summary>
        private bool ShouldSerializeHighlighting()
        {
            return !object.Equals(new GridHighlighting(this), Highlighting);
        }

		#region Focus. 
        /// <summary>
        /// Returned straight from impl.gridFocus, with no creation on first read as in Sort and
        /// Highlighting.
        /// </summary>
        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]        
        [Editor("Cysavan.Net.Design.FocusEditor,Cysavan.Net.Design,Culture=neutral,Version=9.0.8.0,PublicKeyToken=4427dced42249680", typeof(UITypeEditor))]
        [Description("Focus settings")]
        public GridFocus FocusSettings
        {
            get
            {
                return impl.gridFocus;
            }
        }
        
        /// <summary>
        /// Reads the index kept by the scrollable context. Any index outside 0 to Rows.Count - 1
        /// gives null, such as -1, or 5 when there are five rows.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Row FocusedRow
		{
			get
			{
				int row = impl.ScrollableContext.FocusedRow;

				if(row < 0 || row >= Rows.Count)
				{
					return null;
				}
				else
				{
					return Rows[row];
				}
			}
			set
			{
				if(value == null)
				{
					impl.ScrollableContext.FocusedRow = -1;
				}
				else
				{
					// A non-null row is focused through its own Focused flag rather than by
					// writing an index here. Null clears focus by storing -1.
					value.Focused = true;
				}
			}
        }

		/// <summary>
		/// Occurs when the FocusedRow is changed
		/// </summary>
        public event EventHandler<FocusedRowEventArgs> FocusedRowChanged
        {
            // Forwarded straight to impl.internalFocusedRowChanged with += and -=, without the
            // compare-and-swap loop the column events use.
            add
            {
                impl.internalFocusedRowChanged += value;
            }
            remove
            {
                impl.internalFocusedRowChanged -= value;
            }
        }

        /// <summary>
        /// Also forwarded to an impl event, so subscribers live in impl rather than in a field of
        /// this part.
        /// </summary>
        public event EventHandler<System.EventArgs> FocusModeChanged
        {
            add
            {
                impl.internalFocusModeChanged += value;
            }
            remove
            {
                impl.internalFocusModeChanged -= value;
            }
        }        

		#endregion

        /// <summary>
        /// Focus settings are written when any of three values differs from its default: the color
        /// ARGB (10, 10, 36, 106), mode Row, or PaintFocus set to true.
        /// </summary>
        private bool ShouldSerializeFocusSettings()
        {
            return 
                !object.Equals(Color.FromArgb(10, 10, 36, 106), FocusSettings.Color) ||
                !object.Equals(FocusMode.Row, FocusSettings.Mode) ||
                !FocusSettings.PaintFocus;
        }

        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Drad and drop settings")]
        public GridDragAndDrop DragAndDrop
        {
            get
            {
                return impl.DragAndDrop;
            }
        }

        /// <summary>
        /// Handlers are kept in cn through the lock-free loop. OnDragBegin calls them before the
        /// drag starts, and setting Cancel there stops the drag.
        /// </summary>
        public event EventHandler<DragContentBeginEventArgs> DragBegin
        {
            add
            {
                EventHandler<DragContentBeginEventArgs> dragBeginEvent;
                EventHandler<DragContentBeginEventArgs> current = cn;
                do
                {
                    dragBeginEvent = current;
                    EventHandler<DragContentBeginEventArgs> updated = (EventHandler<DragContentBeginEventArgs>)Delegate.Combine(dragBeginEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<DragContentBeginEventArgs>>(ref cn, updated, dragBeginEvent);
                } while(current != dragBeginEvent);
            }
            remove
            {
                EventHandler<DragContentBeginEventArgs> dragBeginEvent;
                EventHandler<DragContentBeginEventArgs> current = cn;
                do
                {
                    dragBeginEvent = current;
                    EventHandler<DragContentBeginEventArgs> updated = (EventHandler<DragContentBeginEventArgs>)Delegate.Remove(dragBeginEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<DragContentBeginEventArgs>>(ref cn, updated, dragBeginEvent);
                } while(current != dragBeginEvent);
            }
        }

        /// <summary>
        /// Handlers are kept in co and called from OnDragEnd with the effects DoDragDrop returned.
        /// </summary>
        public event EventHandler<DragContentEndEventArgs> DragEnd
        {
            add
            {
                EventHandler<DragContentEndEventArgs> dragEndEvent;
                EventHandler<DragContentEndEventArgs> current = co;
                do
                {
                    dragEndEvent = current;
                    EventHandler<DragContentEndEventArgs> updated = (EventHandler<DragContentEndEventArgs>)Delegate.Combine(dragEndEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<DragContentEndEventArgs>>(ref co, updated, dragEndEvent);
                } while(current != dragEndEvent);
            }
            remove
            {
                EventHandler<DragContentEndEventArgs> dragEndEvent;
                EventHandler<DragContentEndEventArgs> current = co;
                do
                {
                    dragEndEvent = current;
                    EventHandler<DragContentEndEventArgs> updated = (EventHandler<DragContentEndEventArgs>)Delegate.Remove(dragEndEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<DragContentEndEventArgs>>(ref co, updated, dragEndEvent);
                } while(current != dragEndEvent);
            }
        }

        /// <summary>
        /// Handlers are kept in cp and called from OnDragEnterContent.
        /// </summary>
        public event EventHandler<DragContentEventArgs> DragEnterContent
        {
            add
            {
                EventHandler<DragContentEventArgs> dragEnterContentEvent;
                EventHandler<DragContentEventArgs> current = cp;
                do
                {
                    dragEnterContentEvent = current;
                    EventHandler<DragContentEventArgs> updated = (EventHandler<DragContentEventArgs>)Delegate.Combine(dragEnterContentEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<DragContentEventArgs>>(ref cp, updated, dragEnterContentEvent);
                } while(current != dragEnterContentEvent);
            }
            remove
            {
                EventHandler<DragContentEventArgs> dragEnterContentEvent;
                EventHandler<DragContentEventArgs> current = cp;
                do
                {
                    dragEnterContentEvent = current;
                    EventHandler<DragContentEventArgs> updated = (EventHandler<DragContentEventArgs>)Delegate.Remove(dragEnterContentEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<DragContentEventArgs>>(ref cp, updated, dragEnterContentEvent);
                } while(current != dragEnterContentEvent);
            }
        }

        /// <summary>
        /// Handlers are kept in cq and called from OnDragOverContent.
        /// </summary>
        public event EventHandler<DragContentEventArgs> DragOverContent
        {
            add
            {
                EventHandler<DragContentEventArgs> dragOverContentEvent;
                EventHandler<DragContentEventArgs> current = cq;
                do
                {
                    dragOverContentEvent = current;
                    EventHandler<DragContentEventArgs> updated = (EventHandler<DragContentEventArgs>)Delegate.Combine(dragOverContentEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<DragContentEventArgs>>(ref cq, updated, dragOverContentEvent);
                } while(current != dragOverContentEvent);
            }
            remove
            {
                EventHandler<DragContentEventArgs> dragOverContentEvent;
                EventHandler<DragContentEventArgs> current = cq;
                do
                {
                    dragOverContentEvent = current;
                    EventHandler<DragContentEventArgs> updated = (EventHandler<DragContentEventArgs>)Delegate.Remove(dragOverContentEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<DragContentEventArgs>>(ref cq, updated, dragOverContentEvent);
                } while(current != dragOverContentEvent);
            }
        }

        /// <summary>
        /// Handlers are kept in cr using the same compare-and-swap subscription loop.
        /// </summary>
        public event EventHandler<DragDropContentEventArgs> DragDropContent
        {
            add
            {
                EventHandler<DragDropContentEventArgs> dragDropContentEvent;
                EventHandler<DragDropContentEventArgs> current = cr;
                do
                {
                    dragDropContentEvent = current;
                    EventHandler<DragDropContentEventArgs> updated = (EventHandler<DragDropContentEventArgs>)Delegate.Combine(dragDropContentEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<DragDropContentEventArgs>>(ref cr, updated, dragDropContentEvent);
                } while(current != dragDropContentEvent);
            }
            remove
            {
                EventHandler<DragDropContentEventArgs> dragDropContentEvent;
                EventHandler<DragDropContentEventArgs> current = cr;
                do
                {
                    dragDropContentEvent = current;
                    EventHandler<DragDropContentEventArgs> updated = (EventHandler<DragDropContentEventArgs>)Delegate.Remove(dragDropContentEvent, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler<DragDropContentEventArgs>>(ref cr, updated, dragDropContentEvent);
                } while(current != dragDropContentEvent);
            }
        }

        /// <summary>
        /// Handlers run first. If none cancels, the drag source, content and allowed effects go
        /// into static Grid.Impl fields that are shared across grid instances, and they stay there
        /// while DoDragDrop runs.
        /// </summary>
        protected virtual void OnDragBegin(DragContentBeginEventArgs e)
        {
            if (cn != null)
            {
                cn(this, e);
            }

            if (!e.Cancel)
            {
                try
                {
                    Grid.Impl.DragSource = this;
                    Grid.Impl.DragContent = e.Content;
                    Grid.Impl.DragAllowedEffects = e.AllowedEffects;
                    // A new 50 ms timer calls impl.OnExpandAndScrollTimerTick during the drag. It
                    // has to be started before DoDragDrop, because that call does not return until
                    // the drag ends.
                    impl.ExpandAndScrollTimer = new System.Windows.Forms.Timer();
                    impl.ExpandAndScrollTimer.Interval = 50;
                    impl.ExpandAndScrollTimer.Tick += new EventHandler(impl.OnExpandAndScrollTimerTick);
                    impl.ExpandAndScrollTimer.Start();
                        // A null e.Data is replaced by an empty string because DoDragDrop rejects
                        // null data. The returned effects are what the drop completed with, None
                        // when nothing accepted the drop.
                        DragDropEffects effects = DoDragDrop(e.Data ?? string.Empty, e.AllowedEffects);
                    impl.ExpandAndScrollTimer.Stop();
                    impl.ExpandAndScrollTimer.Dispose();
                    impl.ExpandAndScrollTimer = null;
                    // Once the drag is over, the timer is stopped and released, and the static
                    // last-target reference is cleared.
                    Grid.Impl.LastTargedGrid = null;
                    
                    // DragEnd is raised with the final effects before the position indicator is
                    // disposed.
                    DragContentEndEventArgs de = new DragContentEndEventArgs(this, effects);
                    OnDragEnd(de);

                    impl.DisposePositionIndicator();
                }
                finally
                {
                    // The static drag state is reset even when a handler or the drag throws, so a
                    // later drag never sees this drag's content or effects.
                    Grid.Impl.DragSource = null;
                    Grid.Impl.DragContent = null;
                    Grid.Impl.DragAllowedEffects = DragDropEffects.None;
                }
            }
        }

        /// <summary>
        /// Called from OnDragBegin after DoDragDrop returns. An override must call base for DragEnd
        /// handlers to run.
        /// </summary>
        protected virtual void OnDragEnd(DragContentEndEventArgs e)
        {
            if (co != null)
            {
                co(this, e);
            }
        }

        /// <summary>
        /// Calls the handlers stored in cp with this grid as sender. Nothing happens when none are
        /// subscribed.
        /// </summary>
        protected virtual void OnDragEnterContent(DragContentEventArgs e)
        {
            if (cp != null)
            {
                cp(this, e);
            }
        }

        /// <summary>
        /// Calls the handlers stored in cq with this grid as sender. Nothing happens when none are
        /// subscribed.
        /// </summary>
        protected virtual void OnDragOverContent(DragContentEventArgs e)
        {
            if (cq != null)
            {
                cq(this, e);
            }
        }
	}
}
