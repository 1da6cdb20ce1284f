/*
 * Attaches tooltip settings to arbitrary WinForms controls and shows them in one shared
 * borderless, topmost, non-activating popup form, which can be balloon-shaped and resized by the
 * user. The indexer creates one TooltipInfo per control; it listens to that control's MouseMove,
 * makes itself the active entry, pushes its text or custom control into the shared TooltipControl
 * and calls Show. Show only records the target region, anchor and orientation and arms the
 * initial-delay timer; the timer ticks, the parent's events and a thread-level mouse hook then
 * decide when the popup appears, follows the cursor or hides. Before each display the Popup event
 * lets handlers change content, size, colours and placement, or cancel, and every hide first
 * raises HideTip so a handler can keep the popup open. Holder lays out the title strip, content
 * area and resize bar, and turns edge drags into bounds that TooltipControl applies through
 * per-side offsets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Text;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.EditInPlace;

namespace Cysavan.Net.Ui
{
   /// <summary>
   /// Component that owns exactly one TooltipControl popup, shared by every registered control,
   /// plus a dictionary from control to TooltipInfo. Only the entry held in activeParent drives the
   /// popup at a given moment; the others wait until the pointer moves over their control while the
   /// popup is hidden.
   /// </summary>
   [ToolboxBitmap(typeof(ToolTip), "tooltip_component.ico")]
   [Description("A small rectangular pop-up window that can contain any .Net control to display a brief description or to perform some action with a control when the user moves the cursor over the control")]
   public class ToolTip : Component
   {
      #region TooltipInfo
      /// <summary>
      /// Per-control tooltip settings. Every setter stores the value and then calls Update, so a
      /// change made while this entry is the active one is shown (or hidden) at once instead of
      /// waiting for the next mouse move.
      /// </summary>
      public class TooltipInfo
      {
         private readonly ToolTip component;
         private Control customControl;
         private Point location;
         private Rectangle region;
         private string text;

         /// <summary>
         /// Instances are made only through the component's indexer. The MouseMove subscription
         /// made here stays in place until Remove detaches it.
         /// </summary>
         internal TooltipInfo(ToolTip component, Control parent)
         {
            this.component = component;
            associatedControl = parent;
            parent.MouseMove += OnMouseMove;
         }
                  
         public Control CustomControl
         {
            get
            {
               return customControl;
            }
            set
            {
               customControl = value;
               Update();
            }
         }

         /// <summary>
         /// Area inside the associated control's client coordinates where the tip applies. A region
         /// of width 0 and height 0 stands for the whole ClientRectangle; that substitution is done
         /// in OnMouseMove, Update and ToolTip.Orientation. A region with only one zero side is
         /// passed as it is, and IsPointInParentRegion then never reports the cursor inside it.
         /// </summary>
         public Rectangle Region
         {
            get
            {
               return region;
            }
            set
            {
               region = value;
               Update();
            }
         }

         /// <summary>
         /// New entries start enabled; CanShow refuses a disabled entry even when it has text.
         /// </summary>
         bool enabled = true;

         public bool Enabled
         {
            get
            {
               return enabled;
            }
            set
            {
               enabled = value;
               Update();
            }
         }
         
         private readonly  Control associatedControl;
         public Control AssociatedControl
         {
            get
            {
               return associatedControl;
            }
         }

         /// <summary>
         /// Start point of the tip in the associated control's client coordinates. Point.Empty
         /// (0,0) means "follow the cursor" in GetStartLocation, so an anchor exactly at the
         /// control's origin cannot be expressed.
         /// </summary>
         public Point Location
         {
            get
            {
               return location;
            }
            set
            {
               location = value;
               Update();
            }
         }

         public string Text
         {
            get
            {
               return text;
            }
            set
            {
               text = value;
               Update();
            }
         }

         /// <summary>
         /// Detaches this entry. If it is the active one, the component forgets it and the popup
         /// falls back to its default label so the custom control leaves the popup. It then drops
         /// the MouseMove handler and the dictionary entry, so the next indexer access for the same
         /// control builds a fresh entry with default values.
         /// </summary>
         public void Remove()
         {
            var tooltipInfo = component.ActiveTooltip;
            if (tooltipInfo != null && tooltipInfo == this)
            {
               component.activeParent = null;
               component.tooltipControl.SetNewControl(null);
            }            
            associatedControl.MouseMove -= OnMouseMove;
            
            component.tooltips.Remove(associatedControl);
            component.UnSubscribeForControl(associatedControl);
         }

         /// <summary>
         /// Runs on every mouse move over the associated control. The active entry is switched only
         /// while the popup is hidden, so a visible tip for another control is not replaced in the
         /// middle of its display. When the component is inactive the entry still becomes active,
         /// but no content is pushed.
         /// </summary>
         private void OnMouseMove(object sender, MouseEventArgs e)
         {
            if (!ReferenceEquals(component.activeParent, this) && !component.tooltipControl.Visible)
            {
               if (component.active)
               {
                  component.tooltipControl.ContentText = text;
                  component.tooltipControl.SetNewParent(associatedControl);
                  component.tooltipControl.SetNewControl(customControl);
               }
               component.activeParent = this;
            }

            // Show does not display anything by itself; it records where and how to show and arms
            // the initial-delay timer, whose tick performs the display.
            if (component.CanShow(this))
            {
               // Zero-sized region falls back to the whole client area, as documented on Region.
               Rectangle parentRegion = region;
               if (parentRegion.Width == 0 && parentRegion.Height == 0)
               {
                  parentRegion = associatedControl.ClientRectangle;
               }

               Point startLocation = component.GetStartLocation();               
               // Setting TooltipLocation first makes the location comparison inside Show always
               // equal, so Show re-arms the timer only when the region or orientation changed or
               // the popup is hidden. The stored lastLocation still tracks the cursor, which the
               // reshow tick uses when MoveVisibleTooltip is on.
               component.tooltipControl.TooltipLocation = startLocation;
               component.tooltipControl.Show(parentRegion, startLocation, component.orientation);
            }
         }

         /// <summary>
         /// Refresh after a property change. It acts only for the active entry of an active
         /// component: if CanShow still holds, it pushes the new content and re-arms Show;
         /// otherwise it asks the popup to hide, which HideTip handlers can still veto.
         /// </summary>
         private void Update()
         {
            TooltipInfo tooltipInfo = component.ActiveTooltip;
            if (tooltipInfo != null && (tooltipInfo == this) && component.active)
            {
               if (component.CanShow(this))
               {
                  component.tooltipControl.ContentText = text;
                  component.tooltipControl.SetNewControl(CustomControl);
                  Rectangle parentRegion = region;
                  if (parentRegion.Width == 0 && parentRegion.Height == 0)
                  {
                     parentRegion = associatedControl.ClientRectangle;
                  }

                  Point startLocation = component.GetStartLocation();
                  // Region is stored before Show, so for Show only a changed start location, a
                  // changed orientation or a hidden popup re-arms the timer.
                  component.tooltipControl.TooltipRegion = parentRegion;
                  component.tooltipControl.Show(parentRegion, startLocation, component.orientation);
               }
               else
               {
                  component.tooltipControl.HideTooltip();
               }
            }
         }
      }
      #endregion

      #region TooltipControl
      /// <summary>
      /// The popup window. It hosts a Holder inset from its edges, keeps the last target region,
      /// anchor and orientation given to Show, and drives display with three timers:
      /// initialDelayTimer shows after a pause, autoPopTimer hides after a period, and
      /// reshowDelayTimer polls while the tip is visible to move it, hide it, or reopen it at once
      /// when the pointer moves back into the region.
      /// </summary>
      private class TooltipControl : Form
      {
         #region Holder
         /// <summary>
         /// Inner panel of the popup. It holds a title strip docked to the top, a content panel
         /// placed by UpdateTitle below it, and an optional resize bar painted along the bottom. It
         /// also does the edge and corner hit testing and drag tracking for user resizing, passing
         /// each new rectangle to the owner's UserResize.
         /// </summary>
         public class Holder : Panel
         {
            /// <summary>
            /// Edge flags combine into corners: gripBottomLeft is resizeBottom|resizeLeft
            /// (0x01|0x04), gripBottomRight is resizeBottom|resizeRight (0x01|0x02), and gripTop is
            /// resizeRight|resizeTop (0x02|0x08). OnMouseMove tests each edge bit on its own, so a
            /// corner state changes both of its edges.
            /// </summary>
            [Flags]
            private enum MouseState
            {
               none = 0x00,
               resizeBottom = 0x01,
               resizeRight = 0x02,
               resizeLeft = 0x04,
               resizeTop = 0x08,
               gripBottomLeft = 0x05,
               gripBottomRight = 0x03,
               gripTop = 0x0A
            }

            private const bool hasGripLeft = false;
            private const bool hasGripRight = true;
        
            /// <summary>
            /// Time of the last applied resize step; drag moves closer than 10 ms to it are
            /// dropped.
            /// </summary>
            private DateTime lastStamp;
            private readonly TooltipControl owner;
            private readonly Control panel;
            private readonly Control titlePanel;
            private Control _control;
            private readonly Label _defaultControl = new Label();

            private bool closeButton;
            /// <summary>
            /// Window rectangle (owner.VirtualSize) and screen point captured at mouse-down. Each
            /// drag step computes the new size from these originals rather than from the previous
            /// step, so clamping in one step does not build up over later steps.
            /// </summary>
            private Rectangle dragBaseRect;
            private Point dragStart;
            private bool resizable;
            /// <summary>
            /// When true the grip and the separator move to the top edge, and top-edge resizing
            /// replaces bottom-edge resizing in MoveTypeFromPoint.
            /// </summary>
            private bool resizeUp;
            private Bitmap sizeGripGlyph;
            private Bitmap sizeLeftGripGlyph;
            private MouseState state = MouseState.none;
            private Image titleIcon;
            private string titleText;
            private string tooltipText;

            /// <summary>
            /// The content panel uses Dock None because UpdateTitle positions it under the title
            /// strip and above the resize bar. The default label fills it, and its mouse moves are
            /// forwarded to the owner so that hovering the content counts as hovering the tooltip.
            /// </summary>
            public Holder(TooltipControl owner)
            {
               this.owner = owner;

               SuspendLayout();

               SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

               panel = new CustomPanel();
               Controls.Add(panel);
               panel.Dock = DockStyle.None;

               _control = _defaultControl;
               _control.Dock = DockStyle.Fill;
               panel.Controls.Add( _control);
               
               _control.MouseMove += OnChildControlMouseMove;
               
               titlePanel = new CustomPanel();
               Controls.Add(titlePanel);
               titlePanel.Dock = DockStyle.Top;
               // Title content is painted by hand rather than with child controls, so the close
               // button is a drawn image whose click is hit-tested in OnTitlePanelClick.
               titlePanel.Paint += OnTitlePanelPaint;
               titlePanel.MouseClick += OnTitlePanelClick;

               ResumeLayout(false);
               PerformLayout();
            }

            public Image TitleIcon
            {
               get
               {
                  return titleIcon;
               }
               set
               {
                  titleIcon = value;
                  UpdateTitle();
               }
            }

            public Font TitleFont
            {
               get
               {
                  return titlePanel.Font;
               }
               set
               {
                  titlePanel.Font = value;
                  UpdateTitle();
               }
            }

            public Font ContentFont
            {
               get
               {
                  return panel.Font;
               }
               set
               {
                  panel.Font = value;
               }
            }           

            public string TitleText
            {
               get
               {
                  return titleText;
               }
               set
               {
                  titleText = value;
                  UpdateTitle();
               }
            }

            /// <summary>
            /// The raw value is kept, even when null, for ContentText reads and for
            /// InternalShowTooltip's measuring. The default label gets an empty string instead of
            /// null. A hosted custom control is not touched.
            /// </summary>
            public string ContentText
            {
               get
               {
                  return tooltipText;
               }
               set
               {
                  tooltipText = value;
                  _defaultControl.Text = value ?? string.Empty;
               }
            }

            public bool CloseButton
            {
               get
               {
                  return closeButton;
               }
               set
               {
                  closeButton = value;
                  UpdateTitle();
               }
            }

            /// <summary>
            /// Only stores the flag and forces a layout pass. The bar height is taken into account
            /// the next time UpdateTitle or InternalShowTooltip runs.
            /// </summary>
            public bool Resizable
            {
               get
               {
                  return resizable;
               }
               set
               {
                  SuspendLayout();
                  resizable = value;
                  ResumeLayout(false);
                  PerformLayout();
               }
            }

            public Control TitlePanel
            {
               get
               {
                  return titlePanel;
               }
            }

            public Control Control
            {
               get
               {
                  return _control;
               }
            }
            
            public Label DefaultControl
            {
               get
               {
                  return _defaultControl;
               }
            }

            /// <summary>
            /// Frees the grip bitmaps that the Get*Glyph methods create lazily and cache.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
               if (disposing)
               {
                  if (sizeGripGlyph != null)
                  {
                     sizeGripGlyph.Dispose();
                     sizeGripGlyph = null;
                  }

                  if (sizeLeftGripGlyph != null)
                  {
                     sizeLeftGripGlyph.Dispose();
                     sizeLeftGripGlyph = null;
                  }
                  
               }
               base.Dispose(disposing);
            }

            /// <summary>
            /// Title height depends on the width it wraps into, and the close image is drawn
            /// relative to the right edge, so both are recomputed and repainted after every size
            /// change.
            /// </summary>
            protected override void OnResize(EventArgs e)
            {
               base.OnResize(e);
               UpdateTitle();
               titlePanel.Invalidate(false);                              
            }

            /// <summary>
            /// Two modes. With no drag active, or without the left button held, it only sets the
            /// cursor shape for the hit-tested edge. During a drag it computes a new owner
            /// rectangle. Example: dragStart.Y 500, base height 120, cursor at 530 gives height
            /// 150. The bottom edge is clamped to MinDropDownSize.Height, while the top, left and
            /// right edges skip the change entirely unless the result stays strictly above the
            /// minimum.
            /// </summary>
            protected override void OnMouseMove(MouseEventArgs e)
            {
               if (Equals(MouseState.none, state) || (e.Button & MouseButtons.Left) == 0)
               {
                  switch (MoveTypeFromPoint(e.Location))
                  {
                     case MouseState.resizeBottom:
                     case MouseState.resizeTop:
                        Cursor = Cursors.SizeNS;
                        break;

                     case MouseState.gripBottomRight:
                        Cursor = Cursors.SizeNWSE;
                        break;
                     
                     case MouseState.gripBottomLeft:
                        Cursor = Cursors.SizeNESW;                        
                        break;
                        
                     case MouseState.gripTop:
                        Cursor = Cursors.SizeNWSE;
                        break;
                     
                     case MouseState.resizeLeft:
                     case MouseState.resizeRight:
                        Cursor = Cursors.SizeWE;
                        break;

                     default:
                        Cursor = null;
                        break;                     
                  }                  
               }
               else
               {
                  // Limits resize work to at most one step per 10 ms of mouse movement, which
                  // keeps the layout and region rebuild in UserResize from running on every mouse
                  // message.
                  if (DateTime.UtcNow - lastStamp >TimeSpan.FromMilliseconds(10))
                  {                  
                     lastStamp = DateTime.UtcNow;
                     var coords = PointToScreen(e.Location);
                     // Starting from the current rectangle keeps any axis not being dragged at its
                     // present value.
                     var baseRect = owner.VirtualSize;
                        
                     if ((state & MouseState.resizeBottom) != 0)
                     {
                        baseRect.Height = Math.Max(MinDropDownSize.Height, dragBaseRect.Height + (coords.Y - dragStart.Y));
                     }

                     // Dragging the top edge moves Y by the pointer delta and shrinks the height
                     // by the same amount, so the bottom edge stays where it is.
                     if ((MouseState.resizeTop & state) != 0)
                     {
                        var dv = coords.Y - dragStart.Y;
                        if (dragBaseRect.Height - dv > MinDropDownSize.Height)
                        {
                           baseRect.Y = dragBaseRect.Top + dv;
                           baseRect.Height = dragBaseRect.Height - dv;
                        }
                     }

                     if ((MouseState.resizeRight & state) != 0)
                     {
                        var dh = coords.X - dragStart.X;
                        if (dragBaseRect.Width + dh > MinDropDownSize.Width)
                        {
                           baseRect.Width = dragBaseRect.Width + dh;                        
                        }
                     }

                     // Left edge works like the top edge on the horizontal axis: X moves with the
                     // pointer and the width shrinks to keep the right edge fixed.
                     if ((MouseState.resizeLeft & state) != 0)
                     {
                        var dh = coords.X - dragStart.X;
                        if (dragBaseRect.Width - dh > MinDropDownSize.Width)
                        {
                           baseRect.X = dragBaseRect.Left + dh;
                           baseRect.Width = dragBaseRect.Width - dh;
                        }
                     }
                  
                     // UserResize runs only when the rectangle actually changed. Layout is
                     // suspended on the holder and both panels so that the bounds, balloon inset
                     // and panel sizes change together without intermediate layouts.
                     if (baseRect != owner.VirtualSize)
                     {                  
                        SuspendLayout();
                        panel.SuspendLayout();
                        titlePanel.SuspendLayout();
                        owner.UserResize(baseRect);
                        titlePanel.ResumeLayout();
                        panel.ResumeLayout();                     
                        ResumeLayout();
                     }
                     Invalidate();                     
                  }                  
               }
         
               base.OnMove(e);
            }

            /// <summary>
            /// Hit test in holder client coordinates, checked in this order: bottom-right grip
            /// square, bottom-left square (reported as none, so no resize there), top grip
            /// (resizeUp only), bottom band, top band, right band, left band. Example with a
            /// 17-pixel scroll bar height: grip 17, bar 18, border band 9, so y = Height-5 gives
            /// resizeBottom and x from Width-9 to Width-1 gives resizeRight.
            /// </summary>
            private MouseState MoveTypeFromPoint(Point pt)
            {
               var sizeGripRect = new Rectangle(Width-ResizeGripSize, Height -  ResizeGripSize, ResizeGripSize, ResizeGripSize);
               var sizeLeftGripRect = new Rectangle(0, Height -  ResizeGripSize, ResizeGripSize, ResizeGripSize);     
               var sizeTopGripRect  = new Rectangle(0, 0, ResizeGripSize, ResizeGripSize);     

               if (!resizeUp && sizeGripRect.Contains(pt.X, pt.Y))
               {
                  return MouseState.gripBottomRight;
               }

               if (!resizeUp && sizeLeftGripRect.Contains(pt.X, pt.Y))
               {
                  return MouseState.none;
               }

               if (resizeUp && sizeTopGripRect.Contains(pt.X, pt.Y))
               {
                  return MouseState.gripTop;
               }
                           
               if (!resizeUp && Math.Abs(Height - pt.Y) < ResizeBorderSize)
               {
                  return MouseState.resizeBottom;
               }

               if (resizeUp && Math.Abs(pt.Y) < ResizeBorderSize)
               {
                  return MouseState.resizeTop;
               }

               if (Math.Abs(pt.X) < Width && Math.Abs(pt.X) >= Width - ResizeBorderSize)
               {
                  return MouseState.resizeRight;
               }

               if (Math.Abs(pt.X) <= ResizeBorderSize)
               {
                  return MouseState.resizeLeft;
               }

               return MouseState.none;
            }

            /// <summary>
            /// Left press on a hit-tested edge starts a drag. The start point is stored in screen
            /// coordinates because the window moves under the cursor during a drag, and Capture
            /// keeps mouse moves arriving when the pointer leaves the holder.
            /// </summary>
            protected override void OnMouseDown(MouseEventArgs e)
            {
               if (e.Button == MouseButtons.Left)
               {
                  lastStamp = DateTime.UtcNow;
                  state = MoveTypeFromPoint(e.Location);
                  if (!Equals(MouseState.none, state))
                  {
                     dragStart = PointToScreen(new Point(e.X, e.Y));
                     dragBaseRect = owner.VirtualSize;
                     Capture = true;
                  }                  
               }
               base.OnMouseDown(e);
            }

            protected override void OnMouseLeave(EventArgs e)
            {
               Cursor = null;
               base.OnMouseLeave(e);
            }

            /// <summary>
            /// Ends any drag with the left button and releases the mouse capture; other buttons
            /// leave a drag in progress.
            /// </summary>
            protected override void OnMouseUp(MouseEventArgs e)
            {
               base.OnMouseUp(e);
               if (e.Button == MouseButtons.Left)
               {
                  state = MouseState.none;
                  dragStart = Point.Empty;
                  dragBaseRect = Rectangle.Empty;
                  Capture = false;
               }
            }

            /// <summary>
            /// Draws the size grip in the bottom-right corner (top-right when resizeUp) and a
            /// one-pixel separator at the inner edge of the resize bar, y = Height - ResizeBarSize.
            /// Nothing extra is painted when not resizable.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
               base.OnPaint(e);
               if (resizable)
               {
                  using (var borderPen = new Pen(SystemColors.ControlDark, 1f))
                  {                     
                     var gripRect = new Rectangle(Width - ResizeGripSize, resizeUp ? 0 : Height - ResizeGripSize,
                                                  ResizeGripSize, ResizeGripSize);
                     e.Graphics.DrawImage(GetSizeGripGlyph(e.Graphics), gripRect);

                     var y = resizeUp ? ResizeBarSize - 1 : Height - ResizeBarSize;
                     borderPen.DashStyle = DashStyle.Solid;                     
                     e.Graphics.DrawLine(borderPen, 0, y, Width, y);
                  }
               }
            }

            /// <summary>
            /// Same glyph mirrored horizontally (and vertically when resizeUp) by a scale of -1
            /// after translating by ResizeGripSize-2. It is built once, then the BackColor pixels
            /// are made transparent.
            /// </summary>
            private Bitmap GetLeftSizeGripGlyph(Graphics g)
            {
               if (sizeLeftGripGlyph == null)
               {
                  sizeLeftGripGlyph = new Bitmap(ResizeGripSize, ResizeGripSize, g);
                  using (var graphics = Graphics.FromImage(sizeLeftGripGlyph))
                  {
                     var matrix = new Matrix();

                     matrix.Translate(ResizeGripSize - 2, resizeUp ? ResizeGripSize - 2: 0);
                     matrix.Scale(-1, resizeUp ? -1 : 1);

                     graphics.Transform = matrix;
                     ControlPaint.DrawSizeGrip(graphics, BackColor, 0, 0, ResizeGripSize, ResizeGripSize);
                     graphics.ResetTransform();
                  }
                  sizeLeftGripGlyph.MakeTransparent(BackColor);
               }
               return sizeLeftGripGlyph;
            }

            /// <summary>
            /// Built on first paint from the current BackColor and cached; the cache is not rebuilt
            /// if BackColor changes later.
            /// </summary>
            private Bitmap GetSizeGripGlyph(Graphics g)
            {
               if (sizeGripGlyph == null)
               {
                  sizeGripGlyph = new Bitmap(ResizeGripSize, ResizeGripSize, g);
                  using (var graphics = Graphics.FromImage(sizeGripGlyph))
                  {
                     ControlPaint.DrawSizeGrip(graphics, BackColor, 0, 0, ResizeGripSize, ResizeGripSize);
                  }
                  sizeGripGlyph.MakeTransparent(BackColor);
               }
               return sizeGripGlyph;
            }

            /// <summary>
            /// Swaps the hosted content control; null means the default label. Nothing happens when
            /// the same control is passed, or when null is passed while the label is already
            /// hosted. The outgoing control is unsubscribed and removed from the panel but not
            /// disposed, so its lifetime stays with whoever created it. The incoming one is docked
            /// to fill and forwards its mouse moves.
            /// </summary>
            public void SetNewControl(Control control)
            {
               if (!ReferenceEquals(_control, control))
               {
                  if (control != null || !ReferenceEquals(_control, _defaultControl))
                  {
                     if (_control != null)
                     {
                        _control.MouseMove -= OnChildControlMouseMove;
                        panel.Controls.Remove(_control);
                     }

                     if (control == null)
                     {
                        control = _defaultControl;
                     }
                     _control = control;
                     if(_control != null)
                     {
                        _control.Dock = DockStyle.Fill;
                        panel.Controls.Add(_control);
                        _control.MouseMove += OnChildControlMouseMove;
                     }
                  }
               }
            }

            /// <summary>
            /// Sets the title strip height for the current width, then places the content panel
            /// below it to fill the rest minus the resize bar. Example: client 200x100, title 20,
            /// resizable with an 18-pixel bar gives the panel Top 20 and size 200x62.
            /// </summary>
            public void UpdateTitle()
            {
               var titleHeight = ComputeTitlePanelHeight(titlePanel.Width);
               if (titlePanel.Height != titleHeight)
               {
                  titlePanel.Height = titleHeight;
               }
               panel.Top = titlePanel.Height;
               panel.Width = ClientRectangle.Width;
               panel.Height = ClientRectangle.Height  - (resizable ? ResizeBarSize : 0) - titlePanel.Height;
            }

            /// <summary>
            /// Height is the largest of icon height, close-image height and the title text height
            /// when wrapped to width minus icon, close and 4 pixels, plus 4 pixels of padding. With
            /// no icon, no close button and no title text it returns 0, so the strip collapses.
            /// Example: icon 16, text measured 13.6 (truncated to 13) gives 16 + 4 = 20.
            /// </summary>
            public int ComputeTitlePanelHeight(int width)
            {
               var height = 0;
               var iconWidth = 0;
               var closeWidth = 0;
               if (titleIcon != null)
               {                  
                  height = titleIcon.Height;
                  iconWidth = titleIcon.Width + 2;
               }
               
               if (closeButton)
               {
                  var close = Resources.icon_delete;
                  height = Math.Max(height, close.Height);
                  closeWidth = close.Width + 2;
               }
   
               if (!string.IsNullOrEmpty(titleText) && TitleFont != null)
               {
                  using (var format = new StringFormat())
                  {
                     using (var graphics = titlePanel.CreateGraphics())
                     {
                        var size = graphics.MeasureString(titleText,
                                                            TitleFont,
                                                            width - (iconWidth + closeWidth + 4),
                                                            format);                     
                        height = Math.Max(height, (int) size.Height);
                     }
                  }
               }
               height = height > 0 ? height + 4 : 0;
               return height;
            }

            /// <summary>
            /// Icon at the left, vertically centred; close image at the top right; title text in
            /// the space between, vertically centred. The +2 gaps match the widths reserved in
            /// ComputeTitlePanelHeight so the measured and drawn wrapping agree.
            /// </summary>
            private void OnTitlePanelPaint(object sender, PaintEventArgs e)
            {                           
               var iconWidth = 0;
               var closeWidth = 0;

               if (titleIcon != null)
               {
                  iconWidth = titleIcon.Width + 2;
                  var r = new Rectangle(0, (titlePanel.Height - titleIcon.Height)/2, titleIcon.Width, titleIcon.Height);
                  e.Graphics.DrawImage(titleIcon, r);
               }

               if (closeButton)
               {
                  var close = Resources.icon_delete;
                  var rect = new Rectangle(titlePanel.Width - close.Width, 0, close.Width  , close.Height);
                  e.Graphics.DrawImage(close, rect);
                  closeWidth = close.Width + 2;
               }
               


               if (!string.IsNullOrEmpty(titleText) && TitleFont != null)
               {
                  using (var format = new StringFormat())
                  {
                     using (var brush = new SolidBrush(titlePanel.ForeColor))
                     {
                        var rect = titlePanel.ClientRectangle;
                        rect.X += iconWidth;
                        rect.Width -= iconWidth + closeWidth;
                        format.LineAlignment = StringAlignment.Center;
                        e.Graphics.DrawString(titleText,
                                              TitleFont,
                                              brush,
                                              rect,
                                              format);
                     }
                  }
               }
            }

            /// <summary>
            /// Uses the same rectangle as the paint code, so the clickable area matches the drawn
            /// close image. Hiding goes through HideTooltip and can still be vetoed by HideTip
            /// handlers.
            /// </summary>
            private void OnTitlePanelClick(object sender, MouseEventArgs e)
            {
               if (closeButton)
               {
                  var close = Resources.icon_delete;
                  var rect = new Rectangle(titlePanel.Width - close.Width, 0, close.Width  , close.Height);
                  if (rect.Contains(e.Location))
                  {
                     owner.HideTooltip();
                  }
               }                
            }
            
            /// <summary>
            /// Movement over the hosted content keeps the tooltip's hover timing alive, as movement
            /// over the popup itself does.
            /// </summary>
            private void OnChildControlMouseMove(object sender, MouseEventArgs e)
            {
               owner.InternalMouseMoveCheck();               
            }
         }
         #endregion

         #region private fiedls and constructors
         #region CustomPanel
         /// <summary>
         /// Double-buffered borderless child used for the title strip and the content area.
         /// </summary>
         private sealed class CustomPanel : Control
         {
            public CustomPanel()
            {
               this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            }

            protected override CreateParams CreateParams
            {
               get
               {
                  CreateParams createParams = base.CreateParams;
                  createParams.Style &= ~0x00C00000; // Turn off WS_CAPTION
                  createParams.ExStyle |= 0x08000000; // WS_EX_NOACTIVATE
                  createParams.ExStyle |= 0x00000008; // WS_EX_TOPMOST
                  return createParams;
               }
            }
         }
         #endregion
         /// <summary>
         /// When true and no custom control is hosted, InternalShowTooltip sizes the popup from the
         /// measured text instead of the stored size.
         /// </summary>
         private bool autoResizable = true;
         private bool isBalloon;         
         /// <summary>
         /// Target area and anchor in the parent's client coordinates, as last given to Show (or
         /// set through TooltipRegion and TooltipLocation). The area decides whether the cursor
         /// counts as inside; the anchor is where placement starts and where the balloon tail
         /// points.
         /// </summary>
         private Rectangle lastParentRegion = Rectangle.Empty;
         private Point lastLocation = Point.Empty;
         private readonly Timer initialDelayTimer = new Timer();
         private readonly Timer autoPopTimer = new Timer();
         private readonly Timer reshowDelayTimer = new Timer();
         private bool moveVisibleTooltip;
         private bool keepVisibleOverTooltip = false;
         /// <summary>
         /// UTC time of the last display, refreshed while the pointer moves over the tip. The
         /// reshow tick compares the elapsed milliseconds against the auto-pop and reshow
         /// intervals.
         /// </summary>
         private DateTime lastOpenTime;
         
         
         /// <summary>
         /// lastCursorPoint is the screen position at the last display, hide or move over the tip;
         /// Show ignores calls while the cursor is within 1 pixel of it. openCursorPoint is the
         /// position at the previous reshow tick and is used to tell moving from resting between
         /// ticks.
         /// </summary>
         private Point lastCursorPoint = Point.Empty;
         private Point openCursorPoint = Point.Empty;
         /// <summary>
         /// Control whose Click and MouseMove are currently subscribed; placement and region tests
         /// are made relative to it.
         /// </summary>
         private Control _parent;
         /// <summary>
         /// Sets up a borderless, non-taskbar form that hosts a Holder, and installs the thread
         /// mouse hook right away, so the hook is active from construction until Dispose or handle
         /// destruction. The Info and InfoText colours match the defaults that ToolTip's
         /// ShouldSerialize methods compare against.
         /// </summary>
         public TooltipControl()
         {
            SuspendLayout();
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            DockPadding.All = 0;
            ShowInTaskbar = false;
            ControlBox = false;
            MinimizeBox = false;
            MaximizeBox = false;
            FormBorderStyle = FormBorderStyle.None;
            AutoScaleMode = AutoScaleMode.None;

            balloonPanel = new Holder(this);
            Controls.Add(balloonPanel);
            HookMouseToParent();
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;

            ResumeLayout(false);
            PerformLayout();
            
            // One-shot delay: on its first tick it shows the tip only if the tip is still hidden,
            // the cursor is still inside the target region and not over the popup, then stops
            // either way. Another Show call is needed to arm it again.
            initialDelayTimer.Interval = 500;
            initialDelayTimer.Tick += (e, a) =>
               {
                  if (!IsDisposed && !Visible && IsPointInParentRegion && !IsPointInTooltipControl)
                  {                     
                     InternalShowTooltip();                  
                  }
                  initialDelayTimer.Stop();
               };

            // Hides when the pointer is not over the popup and no HideTip handler objects.
            // Otherwise it keeps ticking, so it retries once per AutoPopDelay until hiding
            // succeeds.
            autoPopTimer.Interval = 5000;
            autoPopTimer.Tick += (e, a) =>
               {
                  if (!IsPointInTooltipControl && CanHide())
                  {
                     Hide();
                     autoPopTimer.Stop();
                  }
               };
            
            // Poll that runs while the tip is shown. keepState is true when the cursor moved 2 or
            // more pixels on either axis since the previous tick. While visible: over the popup,
            // hide once shown longer than AutoPopDelay unless KeepVisibleOverTooltip; inside the
            // region and moving, follow the anchor when MoveVisibleTooltip; inside and resting,
            // hide after AutoPopDelay; elsewhere, hide once shown longer than ReshowDelay. While
            // hidden and inside the region, any movement shows the tip at once without the initial
            // delay.
            reshowDelayTimer.Interval = 100;                        
            reshowDelayTimer.Tick += (e, a) =>
               {
                  Point newPoint = Cursor.Position;
                  var keepState = Math.Abs(openCursorPoint.X - newPoint.X) >= 2 ||
                                               !(Math.Abs(openCursorPoint.Y - newPoint.Y) < 2);
                  openCursorPoint = newPoint;
                  
                  if (Visible && !IsDisposed)
                  {
                     var visibleMs = (int)(DateTime.UtcNow - lastOpenTime).TotalMilliseconds;
                     if (IsPointInTooltipControl)
                     {
                        if (!keepVisibleOverTooltip)
                        {
                           if (visibleMs > autoPopTimer.Interval && CanHide())
                           {
                              Hide();
                           }
                        }
                     } 
                     else if (IsPointInParentRegion)
                     {
                        if (keepState)
                        {                           
                           if (visibleMs > reshowDelayTimer.Interval)
                           {                              
                              if (moveVisibleTooltip )
                              {
                                 // lastLocation is refreshed by TooltipInfo on each mouse move
                                 // when no fixed Location is set, so with a cursor-based anchor
                                 // the popup follows the pointer in steps of one poll interval.
                                 var location = _parent.PointToScreen(AdjustLocation(lastLocation, Size, lastOrientation));
                                 Location = location;
                              }
                           }
                        }
                        else
                        {
                           if (visibleMs > autoPopTimer.Interval && CanHide())
                           {
                              Hide();
                           }                           
                        }                           
                     }
                     else
                     {
                        if (visibleMs > reshowDelayTimer.Interval && CanHide())
                        {
                           Hide();
                        }
                     }
                  }
                  else if (!IsDisposed && IsPointInParentRegion)
                  {
                     if (keepState)
                     {
                        InternalShowTooltip();                        
                     }
                  }
               };
            // Sizes the empty title strip and installs the default label so the popup is usable
            // before any content is assigned.
            balloonPanel.UpdateTitle();
            balloonPanel.SetNewControl(null);
         }

         public bool MoveVisibleTooltip
         {
            get
            {
               return moveVisibleTooltip;
            }
            set
            {
               moveVisibleTooltip = value;
            }
         }

         public bool KeepVisibleOverTooltip
         {
            get
            {
               return keepVisibleOverTooltip;
            }
            set
            {
               keepVisibleOverTooltip = value;
            }
         }

         public Image TitleIcon
         {
            get
            {
               return balloonPanel.TitleIcon;
            }
            set
            {
               balloonPanel.TitleIcon = value;
            }
         }

         public string TitleText
         {
            get
            {
               return balloonPanel.TitleText;
            }
            set
            {
               balloonPanel.TitleText = value;
            }
         }

         public Point TooltipLocation
         {
            get
            {
               return lastLocation;
            }
            set
            {
               lastLocation = value;
            }
         }

         public Rectangle TooltipRegion
         {
            get
            {
               return lastParentRegion;
            }
            set
            {
               lastParentRegion = value;
            }
         }

         public Font TitleFont
         {
            get
            {
               return balloonPanel.TitleFont;
            }
            set
            {
               balloonPanel.TitleFont = value;
               balloonPanel.UpdateTitle();
            }
         }

         public string ContentText
         {
            get
            {
               return balloonPanel.ContentText;
            }
            set
            {
               balloonPanel.ContentText = value;
            }
         }
                  
         public Font ContentFont
         {
            get
            {
               return balloonPanel.ContentFont;
            }
            set
            {
               balloonPanel.ContentFont = value;
            }
         }

         public bool CloseButton
         {
            get
            {
               return balloonPanel.CloseButton;
            }
            set
            {
               balloonPanel.CloseButton = value;
            }
         }

         public int InitialDelay
         {
            get
            {
               return initialDelayTimer.Interval;
            }
            set
            {
               initialDelayTimer.Interval = value;
            }
         }

         public int AutoPopDelay
         {
            get
            {
               return autoPopTimer.Interval;
            }
            set
            {
               autoPopTimer.Interval = value;
            }
         }

         public int ReshowDelay
         {
            get
            {
               return reshowDelayTimer.Interval;
            }
            set
            {
               reshowDelayTimer.Interval = value;
            }
         }
                  
         public bool AutoResizable
         {
            get
            {
               return autoResizable;
            }
            set
            {
               autoResizable = value;
            }
         }
         
         public bool IsBalloon
         {
            get
            {
               return isBalloon;
            }
            set
            {
               isBalloon = value;
            }
         }

         public bool Resizable
         {
            get
            {
               return balloonPanel.Resizable;
            }
            set
            {
               balloonPanel.Resizable = value;
            }
         }

         /// <summary>
         /// Called with null when an entry is removed, which restores the default label.
         /// </summary>
         public void SetNewControl(Control newControl)
         {
            
            balloonPanel.SetNewControl(newControl);
         }

         /// <summary>
         /// Moves the Click and MouseMove subscriptions to the new parent. A click on the parent
         /// cancels a pending show and hides the tip; a move on it re-runs the hover checks.
         /// </summary>
         public void SetNewParent(Control newParent)
         {
            if (!ReferenceEquals(_parent, newParent))
            {
               if (_parent != null)
               {
                  _parent.Click -= OnParentClick;
                  _parent.MouseMove -= OnParentMouseMove;
               }
               
               _parent = newParent;

               if (_parent != null)
               {
                  _parent.MouseMove += OnParentMouseMove;
                  _parent.Click += OnParentClick;
               }
            }
         }

         /// <summary>
         /// Performs the actual display. It restores the size, computes the content size (measured
         /// from the text in auto-size text mode), raises Popup, then applies the returned values:
         /// hosted control, colours, title and client size. It places the window with
         /// AdjustLocation, shows it and restarts the timers. A cancelled or empty result hides
         /// instead. Without a parent it does nothing.
         /// </summary>
         private void InternalShowTooltip()
         {
            if (_parent != null)
            {
               // Read before the offsets are zeroed, so this is the size of the balloon body
               // alone; the window is shrunk back to it, and a size the user dragged carries over
               // to the next display.
               var startSize = VirtualSize.Size;
               resizing_bottom_offset = 0;
               resizing_top_offset = 0;
               resizing_left_offset = 0;
               resizing_right_offset = 0;
               ClientSize = startSize;               
               UpdateBalloon();
               UpdatePath();

               // null marks text mode (the default label is hosted); the same value is passed to
               // Popup as the custom control.
               var control = !ReferenceEquals(balloonPanel.Control, balloonPanel.DefaultControl) ? balloonPanel.Control : null;
               var contentSize = ClientSize;
               
               // Without auto-sizing, the content area is what remains of the current client size
               // after the title strip and the resize bar.
               contentSize.Height -= balloonPanel.ComputeTitlePanelHeight(contentSize.Width);
               if (balloonPanel.Resizable)
               {
                  contentSize.Height -= ResizeBarSize;
               }
               
               // maxWidth bounds how wide the text may wrap. Right orientations get the room from
               // the anchor to the virtual screen's right edge, centred ones twice that room, and
               // left ones the full screen width. Example: screen width 1920 and anchor at screen
               // X 1500 give 420 for TopRight and 840 for TopCenter. minTipWidth reserves icon and
               // close widths plus 40 pixels when a title exists.
               if (control == null && autoResizable)
               {
                  var virtualScreem = SystemInformation.VirtualScreen.Size;

                  var minTipWidth = (balloonPanel.TitleIcon != null ? balloonPanel.TitleIcon.Width + 2 : 0)
                                           + (balloonPanel.CloseButton
                                                 ? Resources.icon_delete.Width + 2
                                                 : 0);

                  if (!string.IsNullOrEmpty(TitleText))
                  {
                     minTipWidth += 40;
                  }
                  
                  var maxWidth = virtualScreem.Width;
                  switch (lastOrientation)
                  {                        
                     case ContentAlignment.TopRight:
                     case ContentAlignment.MiddleRight:
                     case ContentAlignment.BottomRight:
                        maxWidth -= _parent.PointToScreen(lastLocation).X;
                        break;
                     case ContentAlignment.TopCenter:
                     case ContentAlignment.MiddleCenter:
                     case ContentAlignment.BottomCenter:
                        maxWidth = 2*(maxWidth - _parent.PointToScreen(lastLocation).X);
                        break;
                  }
                  maxWidth = Math.Max(maxWidth, minTipWidth);
                  if (!string.IsNullOrEmpty(TitleText)
                      && TitleFont != null)
                  {
                     using (var sf = new StringFormat())
                     {
                        using (var titleMeasureGraphics = balloonPanel.TitlePanel.CreateGraphics())
                        {
                           // Title width gets 5 pixels of padding plus the icon and close widths,
                           // and is capped at 300 before it can raise minTipWidth, so a long title
                           // wraps inside a narrower tip unless the body text is wider.
                           var titleWidth = (int)titleMeasureGraphics.MeasureString(TitleText, TitleFont, maxWidth, sf).Width + 5;
                           titleWidth += (balloonPanel.TitleIcon != null ? balloonPanel.TitleIcon.Width + 2 : 0)
                                   + (balloonPanel.CloseButton ? Resources.icon_delete.Width + 2 : 0);
                           minTipWidth = Math.Max(minTipWidth, Math.Min(300, titleWidth));
                        }                        
                     }
                  }

                  using (var sf = new StringFormat())
                  {
                     using (var textMeasureGraphics = balloonPanel.DefaultControl.CreateGraphics())
                     {
                        // Content is measured wrapped at maxWidth; the width is the larger of the
                        // minimum and the text width plus 4, and the height is the text height
                        // plus 1.
                        var maxSize = textMeasureGraphics.MeasureString(balloonPanel.ContentText, ContentFont, maxWidth, sf);
                        contentSize.Width = Math.Max(minTipWidth, (int)(maxSize.Width + 4));
                        contentSize.Height = (int)(maxSize.Height + 1);
                     }
                  }
               }
               
               
               // Handlers receive the computed values and may change any of them, or set Cancel.
               // The arguments carry the parent, not the component.
               var e = new TooltipPopupEventArgs(_parent, 
                  control, 
                  lastLocation, 
                  lastOrientation,
                  contentSize, 
                  balloonPanel.ContentText,
                  balloonPanel.TitleText, 
                  BackColor, 
                  ForeColor);
               if (Popup != null)
               {
                  Popup(this, e);
               }

               if (!e.Cancel)
               {
                  // Even when not cancelled, a handler that leaves both Text and CustomControl
                  // empty suppresses the tip just as Cancel does, by falling through to the hide
                  // path.
                  if (e.CustomControl != null || !string.IsNullOrEmpty(e.Text))
                  {
                     control = e.CustomControl ?? balloonPanel.DefaultControl;

                     // Text from the arguments is applied only to the default label; a custom
                     // control is hosted as it is.
                     if (ReferenceEquals(control, balloonPanel.DefaultControl))
                     {
                        balloonPanel.DefaultControl.Text = e.Text ?? string.Empty;
                     }

                     balloonPanel.SetNewControl(control);                     
                     BackColor = e.BackColor;
                     ForeColor = e.ForeColor;
                     balloonPanel.TitleText = e.TitleText;


                     // Total height is the title strip (wrapped at the requested width) plus the
                     // resize bar plus the content height, at least 16. In balloon text mode 20
                     // more pixels make room for the 16-pixel tail strip and the 2-pixel top and
                     // bottom inset, and the width grows by 2. Example: content 150x30, title 20,
                     // not resizable, balloon gives 152x70.
                     var height = balloonPanel.ComputeTitlePanelHeight(e.TooltipSize.Width);
                     height += balloonPanel.Resizable ? ResizeBarSize : 0;
                     height += e.TooltipSize.Height;
                     height = Math.Max(16, height);
                     var width = e.TooltipSize.Width;
                     if (isBalloon && e.CustomControl == null)
                     {
                        height += 20;
                        width += 2;
                     }

                     ClientSize = new Size(width, height);
                     balloonPanel.UpdateTitle();
                     
                     // Placement uses the full window size, so the body and the tail area together
                     // sit on the requested side of the anchor and stay within the virtual screen.
                     Point location = _parent.PointToScreen(AdjustLocation(e.Location, Size, e.Orientation));

                     // The client size is saved before SetWindowPos and assigned again afterwards,
                     // so the client area ends at the value computed above whatever the native
                     // call did to it.
                     Size s = ClientSize;
                                 
                     SafeNativeMethods.SetWindowPos(Handle, IntPtr.Zero, location.X, location.Y, Size.Width, Size.Height, 0x0050);
                     ClientSize = s;
                     Location = location;
                     Show();

                     // Auto-pop and polling restart from zero for this display, and the
                     // initial-delay timer stops so it cannot fire a second show. The cursor
                     // position and open time become the reference points for the later Show and
                     // tick checks. The path is rebuilt because size and position just changed.
                     lastCursorPoint = Cursor.Position;
                     autoPopTimer.Stop();
                     autoPopTimer.Start();
                     reshowDelayTimer.Stop();
                     reshowDelayTimer.Start();
                     initialDelayTimer.Stop();
                     lastOpenTime = DateTime.UtcNow;
                     UpdatePath();
                                          
                     return;
                  }
               }

               // Reached when Popup cancelled or left no content; hiding still respects HideTip.
               if (CanHide())
               {
                  Hide();
               }
            }
         }

         /// <summary>
         /// Clearing isBalloon before UpdatePath makes it drop the window Region and dispose the
         /// current path and region. The hook and timers are then released before the form itself
         /// is disposed.
         /// </summary>
         protected override void Dispose(bool disposing)
         {
            if (disposing)
            {               
               isBalloon = false;
               UpdatePath();
               UnhookMouseFromParent();
               initialDelayTimer.Dispose();               
               autoPopTimer.Dispose();
               reshowDelayTimer.Dispose();
            }
            base.Dispose(disposing);
         }

         /// <summary>
         /// A click on the parent cancels a pending delayed show as well as hiding a visible tip.
         /// </summary>
         private void OnParentClick(object sender, EventArgs e)
         {
            initialDelayTimer.Stop();           
            if (CanHide())
            {
               Hide();
            }
         }

         private void OnParentMouseMove(object sender, MouseEventArgs e)
         {
            InternalMouseMoveCheck();
         }
         
         /// <summary>
         /// When the popup hides, the cursor position is recorded so Show ignores calls until the
         /// pointer moves 2 or more pixels, and polling stops. Polling is restarted only by
         /// InternalMouseMoveCheck while the tip is visible, or by InternalShowTooltip.
         /// </summary>
         protected override void OnVisibleChanged(EventArgs e)
         {         
            if (!Visible)
            {               
               lastCursorPoint = Cursor.Position;               
               reshowDelayTimer.Stop();
            }
            base.OnVisibleChanged(e);
         }

         protected override CreateParams CreateParams
         {
            get
            {
               CreateParams createParams = base.CreateParams;
               // Clearing with OR then XOR removes the bit whether or not it was set: with the bit
               // set, OR keeps it and XOR clears it; with it clear, OR sets it and XOR clears it
               // again.
               createParams.Style = (createParams.Style | 0x800000) ^ 0x800000; // Turn off WS_BORDER
               createParams.Style = (createParams.Style | 0x400000) ^ 0x400000; // Turn off WS_DLGFRAME
               createParams.ExStyle |= 0x08000000; // WS_EX_NOACTIVATE
               createParams.ExStyle |= 0x00000008; // WS_EX_TOPMOST
               if (OSFeature.IsPresent(SystemParameter.DropShadow))
               {
                  createParams.ClassStyle |= 0x00020000; /* CS_DROPSHADOW
                                                        * This class style enables the drawing of a shadow around
                                                        * the window. The shadow is drawn using a system-defined color 
                                                        * that maps to the COLOR_3DSHADOW entry in the current logical 
                                                        * palette. The drop shadow effect indicates that a window is a 
                                                        * temporary window and it does not appear when the application's 
                                                        * thread is not the foreground thread. 
                                                        */
               }
               return createParams;
            }
         }

         private void OnChildControlMouseMove(object sender, MouseEventArgs e)
         {
            InternalMouseMoveCheck();
         }

         /// <summary>
         /// Records the target and arms the delayed show; nothing becomes visible here. Calls while
         /// the cursor is within 1 pixel of lastCursorPoint are ignored, so a resting pointer does
         /// not re-arm the tip right after it was shown or hidden. The timer is armed when the
         /// region, anchor or orientation changed, or when the tip is hidden.
         /// </summary>
         public void Show(Rectangle parentRegion, Point location, ContentAlignment orientation)
         {
            Point newPoint = Cursor.Position;
            if (Math.Abs(lastCursorPoint.X - newPoint.X) < 2 && Math.Abs(lastCursorPoint.Y - newPoint.Y) < 2)
            {
               return;
            }
                                    
            if (!Equals(lastParentRegion, parentRegion) || 
               !Equals(lastLocation, location)  || 
               !Equals(lastOrientation, orientation) ||
               !Visible)
            {
               lastParentRegion = parentRegion;
               lastLocation = location;
               lastOrientation = orientation;
               initialDelayTimer.Start();
            }
         }

         /// <summary>
         /// True only when the cursor, in parent client coordinates, lies inside a region with
         /// positive width and height, and the window directly under the cursor is either the
         /// parent itself or not a WinForms control. A child control or another form covering the
         /// region therefore counts as outside.
         /// </summary>
         private bool IsPointInParentRegion
         {
            get
            {
               bool result = false;
               if (_parent != null && !_parent.IsDisposed)
               {
                  Point point = _parent.PointToClient(Cursor.Position);
                  if (lastParentRegion.Width > 0 && lastParentRegion.Height > 0 && lastParentRegion.Contains(point))
                  {                    
                     //1 check special win32 case 
                     point = Cursor.Position;                     
                     // WindowFromPoint reports the window directly under the screen point, which
                     // is what rules out covered parts of the region.
                     var hndl = SafeNativeMethods.WindowFromPoint(new SafeNativeMethods.POINT(point.X,point.Y));
                     var checkedControl = Control.FromHandle(hndl);
                     result =  checkedControl == null || hndl == _parent.Handle;
                  }
               }               

               return result;
            }
         }

         /// <summary>
         /// Reports false while the popup is hidden. While visible it is true when the cursor is
         /// inside the window bounds, when the left button is down, when the form cannot take
         /// focus, or when the window under the cursor belongs to a DropDownHolder chain. These
         /// cases keep the timers from hiding the tip.
         /// </summary>
         private bool IsPointInTooltipControl
         {
            get
            {
               bool result = false;

               if (Visible)
               {
                  Point p = Cursor.Position;
                  result = Bounds.Contains(p);

                  //check, if a left button is pressed potentially user can resize the tooltip window
                  if (!result)
                  {
                     result =  (SafeNativeMethods.GetKeyState(1) & 0x8000) != 0;
                  }

                  // A visible form that cannot take focus is treated as hovered as well.
                  if (!CanFocus)
                  {
                     result = true;
                  }

                  if (!result)
                  {
                     var hndl = SafeNativeMethods.WindowFromPoint(new SafeNativeMethods.POINT(p.X, p.Y));
                     Control checkedControl = hndl.ToInt32() != 0 ? Control.FromHandle(hndl) : null;
                     result =  IsDropdownHolder(checkedControl);
                  }
                  
               }
               return result;
            }
         }
         
         /// <summary>
         /// Stops all three timers and hides only when no HideTip handler objects; with a veto the
         /// timers keep running and the tip stays.
         /// </summary>
         public void HideTooltip()
         {
            if(CanHide())
            {
               initialDelayTimer.Stop();
               autoPopTimer.Stop();
               reshowDelayTimer.Stop();
               if (Visible)
               {
                  Hide();
               }                              
            }            
         }

         /// <summary>
         /// Movement over the popup's own surface feeds the same hover checks as the hook and the
         /// parent.
         /// </summary>
         protected override void OnMouseMove(MouseEventArgs e)
         {
            InternalMouseMoveCheck();
            base.OnMove(e);
         }
         
         /// <summary>
         /// Area occupied by the balloon body: the window Bounds minus the per-side offsets by
         /// which UserResize stretched the window toward the anchor. Example: Bounds
         /// (100,100,200,150) with a bottom offset of 30 gives (100,100,200,120).
         /// </summary>
         private Rectangle VirtualSize
         {
            get
            {
               var result = Bounds;
               if (resizing_top_offset > 0)
               {
                  result.Y += resizing_top_offset;
                  result.Height -= resizing_top_offset;
               }
               if (resizing_right_offset > 0)               
               {                  
                  result.Width -= resizing_right_offset;                  
               }
               if (resizing_bottom_offset > 0)
               {
                  result.Height -= resizing_bottom_offset;
               }
               if (resizing_left_offset > 0)               
               {
                  result.Width -= resizing_left_offset;
                  result.X += resizing_left_offset;
               }
               return result;
            }
         }
         
         /// <summary>
         /// Takes the desired body rectangle in screen coordinates. In balloon mode each offset is
         /// the gap between the body and the anchor on the tail's side, so the window grows to keep
         /// the tail point inside it. Example: TopRight with anchor screen Y 400 and body bottom
         /// 360 gives a bottom offset of 40. Middle orientations leave the vertical offsets
         /// unchanged; outside balloon mode all offsets stay as they are.
         /// </summary>
         public void UserResize(Rectangle bounds)
         {
            
            SuspendLayout();
            if (isBalloon)
            {
               switch (lastOrientation)
               {
                  case ContentAlignment.TopLeft:
                  case ContentAlignment.TopCenter:
                  case ContentAlignment.TopRight:
                     resizing_bottom_offset = Math.Max(_parent.PointToScreen(lastLocation).Y - bounds.Bottom, 0);
                     resizing_top_offset = 0;
                     break;
                  case ContentAlignment.BottomLeft:
                  case ContentAlignment.BottomCenter:
                  case ContentAlignment.BottomRight:
                     resizing_top_offset = Math.Max(bounds.Top - _parent.PointToScreen(lastLocation).Y, 0);
                     resizing_bottom_offset = 0;
                     break;
               }

               switch (lastOrientation)
               {
                  case ContentAlignment.TopLeft:
                  case ContentAlignment.MiddleLeft:
                  case ContentAlignment.BottomLeft:
                     resizing_right_offset = Math.Max(_parent.PointToScreen(lastLocation).X - bounds.Right, 0);
                     resizing_left_offset = 0;
                     break;
                  case ContentAlignment.TopRight:
                  case ContentAlignment.MiddleRight:
                  case ContentAlignment.BottomRight:
                     resizing_left_offset = Math.Max(bounds.Left - _parent.PointToScreen(lastLocation).X, 0);
                     resizing_right_offset = 0;
                     break;
               }               
            }
            if (resizing_top_offset > 0)
            {
               bounds.Y -= resizing_top_offset;
               bounds.Height += resizing_top_offset;
            }
            if (resizing_right_offset > 0)            
            {                
               bounds.Width += resizing_right_offset;
            }
            if (resizing_bottom_offset > 0)
            {
               bounds.Height += resizing_bottom_offset;
            }
            if (resizing_left_offset > 0)
            {
               bounds.Width += resizing_left_offset;
               bounds.X -= resizing_left_offset;
            }
            // The window itself takes the stretched bounds; UpdateBalloon and UpdatePath then
            // inset the body by the offsets again.
            Bounds = bounds;           
            UpdateBalloon();
            UpdatePath();            
            Invalidate(false);
            ResumeLayout(); 
         }

         /// <summary>
         /// Places the Holder inside the client area: balloon mode insets by 2 and reserves a
         /// 16-pixel tail strip at the bottom for Top* orientations (tip above the anchor) or at
         /// the top for Bottom*. The plain form insets by 1 for its border line. Resize offsets are
         /// then removed. Example: client 200x100, balloon, TopRight gives a Holder at (2,2) sized
         /// 196x80.
         /// </summary>
         private void UpdateBalloon()
         {
            Rectangle r = ClientRectangle;
            if (isBalloon)
            {
               r.Inflate(-2, -2);
               switch (lastOrientation)
               {
                  case ContentAlignment.TopLeft:
                  case ContentAlignment.TopCenter:
                  case ContentAlignment.TopRight:
                     r.Height -= 16;
                     break;
                  case ContentAlignment.BottomLeft:
                  case ContentAlignment.BottomCenter:
                  case ContentAlignment.BottomRight:
                     r.Y += 16;
                     r.Height -= 16;
                     break;
               }
            }
            else
            {
               r.Inflate(-1, -1);
            }

            r.Y += resizing_top_offset;
            r.Height -= resizing_top_offset;
            r.X += resizing_left_offset;
            r.Width -= resizing_left_offset;
            r.Height -= resizing_bottom_offset;
            r.Width -= resizing_right_offset;

            balloonPanel.Location = r.Location;
            balloonPanel.Size = r.Size;
         }
         
         protected override void OnResize(EventArgs e)
         {
            base.OnResize(e);
            UpdateBalloon();
            UpdatePath();
         }

         /// <summary>
         /// Draws the balloon outline when a path exists, otherwise a one-pixel rectangle shrunk by
         /// 1 so its right and bottom edges fall inside the client area. The caller's smoothing
         /// mode is restored afterwards.
         /// </summary>
         protected override void OnPaintBackground(PaintEventArgs e)
         {
            SmoothingMode saved = e.Graphics.SmoothingMode;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            base.OnPaintBackground(e);

            if (currentPath != null)
            {
               e.Graphics.DrawPath(Pens.Black, currentPath);
            }
            else
            {
               Rectangle r = ClientRectangle;
               r.Width -= 1;
               r.Height -= 1;
               e.Graphics.DrawRectangle(Pens.Black, r);
            }

            e.Graphics.SmoothingMode = saved;
         }

         /// <summary>
         /// Once the handle is gone the hook, the parent subscriptions and any hosted custom
         /// control are released, so nothing stays attached to a form that no longer has a window.
         /// </summary>
         protected override void OnHandleDestroyed(EventArgs e)
         {
            UnhookMouseFromParent();
            SetNewParent(null);            
            balloonPanel.SetNewControl(null);
            base.OnHandleDestroyed(e);
         }

         #endregion

         #region Global mouse hook
         /// <summary>
         /// WH_MOUSE scoped to the current thread with no module handle sees mouse messages for
         /// every window of this UI thread, not just the popup. The delegate is held by a GCHandle
         /// so the garbage collector cannot collect it while native code still calls it.
         /// </summary>
         private void HookMouseToParent()
         {
            SafeNativeMethods.HookProc hookProc = ParentHookWinproc;
            mouseGCHookHandle = System.Runtime.InteropServices.GCHandle.Alloc(hookProc);            
            mouseHookHandle = SafeNativeMethods.SetWindowsHookEx(WH_MOUSE,
                                                             hookProc,
                                                             IntPtr.Zero,
                                                             SafeNativeMethods.GetCurrentThreadId());                        
         }

         /// <summary>
         /// The zero check makes repeated calls harmless; the GCHandle is freed only after the hook
         /// is removed, so the delegate outlives its registration.
         /// </summary>
         private void UnhookMouseFromParent()
         {            
            if (mouseHookHandle != IntPtr.Zero)
            {               
               SafeNativeMethods.UnhookWindowsHookEx(new System.Runtime.InteropServices.HandleRef(this, mouseHookHandle));                                            
               mouseHookHandle = IntPtr.Zero;
               mouseGCHookHandle.Free();            
            }
         }

         /// <summary>
         /// Only HC_ACTION messages are inspected. Moves feed the hover checks, while any button
         /// press or release (client or non-client) and WM_ACTIVATEAPP run the click check, which
         /// hides the tip unless the pointer is over it. The message is passed on with
         /// CallNextHookEx in every case so other hooks still receive it.
         /// </summary>
         public IntPtr ParentHookWinproc(int nCode, IntPtr wParam, IntPtr lParam)
         {            
            if(nCode == HC_ACTION)
            {
               // Only the null check uses the marshalled structure; the message kind comes from
               // wParam.
               var myMouseData = (SafeNativeMethods.MOUSEHOOKSTRUCT) System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof (SafeNativeMethods.MOUSEHOOKSTRUCT));
               if (myMouseData != null)
               {
                  switch ((Int32)wParam)
                  {
                     case WM_MOUSEMOVE:
                        InternalMouseMoveCheck();
                        break;
                     case WM_ACTIVATEAPP:
                        InternalMouseClickCheck();
                        break;
                     case WM_LBUTTONDOWN:
                     case WM_MBUTTONDOWN:
                     case WM_RBUTTONDOWN:
                        InternalMouseClickCheck();
                        break;
                     case WM_NCLBUTTONDOWN:
                     case WM_NCLBUTTONUP:
                     case WM_NCLBUTTONDBLCLK:
                     case WM_NCRBUTTONDOWN:
                     case WM_NCRBUTTONUP:
                     case WM_NCRBUTTONDBLCLK:
                     case WM_NCMBUTTONDOWN:
                     case WM_NCMBUTTONUP:
                     case WM_NCMBUTTONDBLCLK:
                        InternalMouseClickCheck();
                        break;
                        
                     case WM_LBUTTONUP:
                     case WM_MBUTTONUP:
                     case WM_RBUTTONUP:
                        InternalMouseClickCheck();
                        break;
                  }
               }
            }

            return SafeNativeMethods.CallNextHookEx(new System.Runtime.InteropServices.HandleRef(this, mouseHookHandle), nCode, wParam, lParam);
         }

         /// <summary>
         /// A click anywhere on this thread outside the popup dismisses it, subject to the HideTip
         /// veto.
         /// </summary>
         private void InternalMouseClickCheck()
         {         
            if (!IsPointInTooltipControl && CanHide())
            {
               Hide();               
            }
         }

         /// <summary>
         /// Acts only while visible. With the pointer in the region but off the popup, it starts
         /// the polling timer, which then moves or hides the tip. With the pointer on the popup, a
         /// move of 2 or more pixels resets lastOpenTime, so the auto-pop countdown in the poll
         /// starts over. Showing a hidden tip is left to Show and the timers.
         /// </summary>
         private void InternalMouseMoveCheck()
         {
            if (Visible)
            {              
               if (IsPointInParentRegion && !IsPointInTooltipControl)
               {                  
                  reshowDelayTimer.Start();
               }
               else if (IsPointInTooltipControl)
               {
                  Point newPoint = Cursor.Position;
                  var keepState = Math.Abs(lastCursorPoint.X - newPoint.X) >= 2 ||
                                               !(Math.Abs(lastCursorPoint.Y - newPoint.Y) < 2);
                  if (keepState)
                  {
                     lastCursorPoint = newPoint;
                     lastOpenTime = DateTime.UtcNow;
                  }
               }
            }
         }

         /// <summary>
         /// Walks up the Parent chain looking for an exact DropDownHolder type (subclasses do not
         /// match because GetType is compared), so a pointer over such a window counts as over the
         /// tooltip.
         /// </summary>
         private static bool IsDropdownHolder(Control control)
         {
            if (control != null)
            {
               if(control.GetType() == typeof (DropDownHolder))
               {
                  return true;
               }
               return IsDropdownHolder(control.Parent);
            }
            return false;
         }

         /// <summary>
         /// Helper method to compute coordinates of the left upper corner of the tooltip window
         /// </summary>
         private Point AdjustLocation(Point initialLocation, Size tooltipSize, ContentAlignment orientation)
         {
            // Orientation says where the tip lies relative to the anchor: Top* above (Y minus
            // height), Middle* vertically centred, Bottom* below (unchanged); Left* to the left,
            // Center* centred, Right* to the right (unchanged). Example: anchor at screen
            // (500,300), size 200x100, TopRight gives (500,200). The result is returned in parent
            // client coordinates; without a parent the input comes back unchanged.
            if (_parent != null)
            {
               initialLocation = _parent.PointToScreen(initialLocation);
               switch (orientation)
               {
                   case ContentAlignment.TopLeft:
                   case ContentAlignment.TopCenter:
                   case ContentAlignment.TopRight:
                       initialLocation.Y -= tooltipSize.Height;
                       break;
                   case ContentAlignment.MiddleLeft:
                   case ContentAlignment.MiddleCenter:
                   case ContentAlignment.MiddleRight:
                       initialLocation.Y -= tooltipSize.Height / 2;
                       break;                  
               }
               switch (orientation)
               {
                   case ContentAlignment.TopLeft:
                   case ContentAlignment.MiddleLeft:
                   case ContentAlignment.BottomLeft:
                       initialLocation.X -= tooltipSize.Width;
                       break;
                   case ContentAlignment.TopCenter:
                   case ContentAlignment.MiddleCenter:
                   case ContentAlignment.BottomCenter:
                       initialLocation.X -= tooltipSize.Width / 2;
                       break;                  
               }
               
               // Top and left are clamped before bottom and right, so a tip larger than the
               // virtual screen ends up aligned to the bottom or right edge.
               Rectangle maxSize =  SystemInformation.VirtualScreen;
               
               if (initialLocation.Y < maxSize.Top)
               {
                   initialLocation.Y = maxSize.Top;
               }

               if (initialLocation.X < maxSize.Left)
               {
                   initialLocation.X = maxSize.Left;
               }

               if (initialLocation.Y + tooltipSize.Height > maxSize.Bottom)
               {
                   initialLocation.Y = maxSize.Bottom - tooltipSize.Height;
               }

               if (initialLocation.X + tooltipSize.Width > maxSize.Right)
               {
                   initialLocation.X = maxSize.Right - tooltipSize.Width;
               }

               initialLocation = _parent.PointToClient(initialLocation);
            }
            return initialLocation;
         }
        
         #endregion
        
         #region Events      
         /// <summary>
         /// HideTip is raised only while the popup is visible; any handler setting KeepVisible
         /// blocks the hide. A hidden popup or one with no handlers can always be hidden.
         /// </summary>
         private bool CanHide()
         {
            if (HideTip != null && Visible)
            {
               var args = new TooltipHideEventArgs();
               HideTip(this, args);
               if (args.KeepVisible)
               {
                  return false;
               }
            }
            return true;
         }
                  
         /// <summary>
         /// Both events are re-raised by the owning ToolTip with itself as sender.
         /// </summary>
         public event EventHandler<TooltipPopupEventArgs> Popup;
         public event EventHandler<TooltipHideEventArgs> HideTip;
         #endregion
        
         #region Path
         /// <summary>
         /// Builds the balloon outline and the window region from the body rectangle (VirtualSize
         /// in client coordinates, with the same tail strip removed as in UpdateBalloon) and the
         /// anchor in client coordinates. The drawn path is one pixel smaller so its stroke stays
         /// inside, and the clipping region is shifted by half a pixel to line up with the
         /// antialiased outline. Old objects are disposed only after their replacements are
         /// assigned. Without balloon mode or a parent, the window becomes rectangular.
         /// </summary>
         private void UpdatePath()
         {
            var oldPath = currentPath;
            var oldRegion = curRegion;                        

            if (isBalloon && _parent != null)
            {
               var clntRect = VirtualSize;
               
               Rectangle rect = new Rectangle(PointToClient(clntRect.Location), clntRect.Size);
               switch (lastOrientation)
               {
                  case ContentAlignment.TopLeft:
                  case ContentAlignment.TopCenter:
                  case ContentAlignment.TopRight:
                     rect.Height -= 16;
                     break;
                  case ContentAlignment.BottomLeft:
                  case ContentAlignment.BottomCenter:
                  case ContentAlignment.BottomRight:
                     rect.Y += 16;
                     rect.Height -= 16;
                     break;
               }

               var pt =  PointToClient(_parent.PointToScreen(lastLocation));
               
               currentPath = CreatePath(pt,
                                        new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1),
                                        7, false);

               curRegion = new Region(CreatePath(pt, rect, 7, true));
               var m = new Matrix();
               m.Translate(-0.5f, -0.5f);
               curRegion.Transform(m);
               Region = curRegion;               
            }
            else
            {               
               Region = null;
               currentPath = null;
               curRegion = null;
            }



            if (oldRegion != null)
            {
               oldPath.Dispose();
               oldRegion.Dispose();
            }
         }

         /// <summary>
         /// Narrows the tail base to 16 pixels at whichever end (p1 or p2) is closer to the anchor
         /// coordinate p, moving the other end next to it. Example: p 30, p1 106, p2 294: 76 is
         /// less than 264, so p2 becomes 106+16 = 122 and the base runs from 106 to 122.
         /// </summary>
         private static void ComputeTail(ref int p, ref int p1, ref int p2, int tailDist)
         {
            if (Math.Abs(p - p1) < Math.Abs(p - p2))
            {
               p2 = p1 + (p1 < p2 ? +16 : -16);                              
            }
            else
            {
               p1 = p2 - (p2 > p1 ? +16 : -16);               
            }
         }
         
         /// <summary>
         /// Traces a rounded rectangle clockwise from the top-left arc with corner radius 7 (arcs
         /// of 14-pixel diameter). On at most one side, checked top, right, bottom, left in that
         /// order, an anchor lying more than 8 pixels beyond that side replaces the straight edge
         /// with two lines meeting at the anchor, the tail. The tail base starts 6 pixels in from
         /// the corners.
         /// </summary>
         private GraphicsPath CreatePath(Point pt, Rectangle rect, int radius, bool outer)
         {
            int x2 = rect.X + rect.Width;
            int y2 = rect.Y + rect.Height;
            int x2r = x2 - radius;
            int y2r = y2 - radius;
            int x1r = rect.X + radius;
            int y1r = rect.Y + radius;
            int rd = radius*2;
            int xrd = x2 - rd;
            int yrd = y2 - rd;
            bool flag = false;
            var result = new GraphicsPath();
            result.StartFigure();
            result.AddArc(rect.X, rect.Y, rd, rd, 180, 90);            
            if (pt.Y + 8 < rect.Y)
            {
                flag = true;
                int y = pt.Y;
                int x = pt.X;
                int x1 = rect.X + 6;
                int x3 = rect.Right - 6;
                ComputeTail(ref x, ref x1, ref x3, rect.Top - pt.Y);
                result.AddLine(x1, rect.Top, x, y);
                result.AddLine(x, y, x3, rect.Top);
            }
            else
            {
                result.AddLine(x1r, rect.Y, x2r, rect.Y);
            }            
            result.AddArc(xrd, rect.Y, rd, rd, 270, 90);
            if (!flag && pt.X > rect.Right + 8)
            {
                flag = true;
                // Here x carries the anchor's Y coordinate, while y and y3 are the ends of the
                // tail base on the right edge.
                int x = pt.Y;
                int y = rect.Y + 6;
                int y3 = rect.Bottom - 6;            
                ComputeTail(ref x, ref y, ref y3, pt.X - rect.Right);
                result.AddLine(rect.Right, y, pt.X, x);
                result.AddLine(pt.X, x, rect.Right, y3);            
            }
            else
            {
                result.AddLine(x2, y1r, x2, y2r);
            }            
            result.AddArc(xrd, yrd, rd, rd, 0, 90);
            if (!flag && pt.Y > rect.Bottom + 8)            
            {
                flag = true;
                int x = pt.X;
                // In the region variant the bottom tail tip extends one pixel further than in the
                // drawn outline.
                int y = pt.Y + (outer ? 1 : 0);
                int x3 = rect.Right - 6;
                int x1 = rect.Left + 6;
                ComputeTail(ref x, ref x3, ref x1, pt.Y - rect.Bottom);
                result.AddLine(x3, rect.Bottom, x, y);
                result.AddLine(x, y, x1, rect.Bottom);                
            }
            else
            {
               result.AddLine(x2r, y2, x1r, y2);
            }
            result.AddArc(rect.X, yrd, rd, rd, 90, 90);
            // The left side is the last one checked, so it needs no flag update of its own.
            if (!flag && pt.X < rect.Left - 8)
            {
                int y = pt.Y;
                int y3 = rect.Bottom - 6;
                int y1 = rect.Top + 6;
                ComputeTail(ref y, ref y3, ref y1, rect.Left - pt.X);
                result.AddLine(rect.Left, y3, pt.X, y);
                result.AddLine(pt.X, y, rect.Left, y1);
            }
            else
            {
                result.AddLine(rect.X, y2r, rect.X, y1r);
            }            
            result.CloseFigure();
            return result;
         }

        
         #endregion
        
         #region Internal state fields
         private readonly Holder balloonPanel;
        
         private ContentAlignment lastOrientation;        
         private GraphicsPath currentPath;
         private Region curRegion;
         #endregion

         #region Resizing fields
         /// <summary>
         /// Minimum body size while dragging is four scroll-bar widths by four scroll-bar heights.
         /// The grip is one scroll-bar height square, the bar one pixel taller, and the edge hit
         /// band half the bar in integer pixels; with a 17-pixel scroll bar that is 17, 18 and 9.
         /// </summary>
         private static readonly Size MinDropDownSize = new Size(SystemInformation.VerticalScrollBarWidth * 4, SystemInformation.HorizontalScrollBarHeight * 4);
         private static readonly int ResizeGripSize = SystemInformation.HorizontalScrollBarHeight;
         private static readonly int ResizeBarSize = ResizeGripSize + 1;
         private static readonly int ResizeBorderSize = ResizeBarSize/2;
         /// <summary>
         /// Pixels by which the window extends past the balloon body on each side; set by
         /// UserResize in balloon mode and reset to zero on every display.
         /// </summary>
         private int resizing_bottom_offset = 0;
         private int resizing_top_offset = 0;
         private int resizing_left_offset = 0;
         private int resizing_right_offset = 0;
         #endregion

         #region Hook
         private const int WH_MOUSE = 7;
         private const int HC_ACTION = 0;
         private const int WM_ACTIVATEAPP = 0x001C;
         private const int WM_NCLBUTTONDOWN = 0x00A1;
         private const int WM_NCLBUTTONUP = 0x00A2;
         private const int WM_NCLBUTTONDBLCLK = 0x00A3;
         private const int WM_NCRBUTTONDOWN = 0x00A4;
         private const int WM_NCRBUTTONUP = 0x00A5;
         private const int WM_NCRBUTTONDBLCLK = 0x00A6;
         private const int WM_NCMBUTTONDOWN = 0x00A7;
         private const int WM_NCMBUTTONUP = 0x00A8;
         private const int WM_NCMBUTTONDBLCLK = 0x00A9;
         private const int WM_MOUSEMOVE = 0x0200;
         private const int WM_LBUTTONDOWN = 0x0201;
         private const int WM_LBUTTONUP = 0x0202;
         private const int WM_RBUTTONDOWN = 0x0204;
         private const int WM_RBUTTONUP = 0x0205;
         private const int WM_MBUTTONDOWN = 0x0207;
         private const int WM_MBUTTONUP = 0x0208;

         /// <summary>
         /// Pin for the hook delegate and the native hook handle; a zero handle means no hook is
         /// installed.
         /// </summary>
         private System.Runtime.InteropServices.GCHandle mouseGCHookHandle;
         private IntPtr mouseHookHandle;
         #endregion
      }
      #endregion
      
      #region TooltipPopupEventArgs
      /// <summary>
      /// Passed to Popup handlers with Cancel initially false. Everything except AssociatedControl
      /// can be changed, and InternalShowTooltip reads CustomControl, Text, TitleText, the colours,
      /// TooltipSize, Location and Orientation back. Location and Orientation affect only where the
      /// window is placed for this display; the balloon strip and tail keep using the values
      /// recorded by Show.
      /// </summary>
      public sealed class TooltipPopupEventArgs : CancelEventArgs
      {
         private Color backColor;
         private Color foreColor;
         private string titleText;
         
         internal TooltipPopupEventArgs(Control associatedControl, 
            Control customControl,
            Point location,
            ContentAlignment orientation,
            Size tooltipSize,            
            string text,
            string titleText, Color backColor,
            Color foreColor)
            : base(false)
         {
            this.backColor = backColor;
            this.foreColor = foreColor;
            this.titleText = titleText;            
            this.text = text;
            this.associatedControl = associatedControl;
            this.customControl = customControl;
            this.location = location;
            this.orientation = orientation;
            this.tooltipSize = tooltipSize;
         }

         private readonly Control associatedControl;
         public Control AssociatedControl
         {
            get
            {
               return associatedControl;
            }
         }
         
         public Color BackColor
         {
            get
            {
               return backColor;
            }
            set
            {
               backColor = value;
            }
         }

         public Color ForeColor
         {
            get
            {
               return foreColor;
            }
            set
            {
               foreColor = value;
            }
         }

         private Control customControl;         
         public Control CustomControl
         {
            get
            {
               return customControl;
            }
            set
            {
               customControl = value;
            }
         }

         private Point location;
         public Point Location
         {
            get
            {
               return location;
            }
            set
            {
               location = value;
            }
         }

         private ContentAlignment orientation;
         public ContentAlignment Orientation
         {
            get
            {
               return orientation;
            }
            set
            {
               orientation = value;
            }
         }

         /// <summary>
         /// Content area size, excluding the title strip and the resize bar, which
         /// InternalShowTooltip adds on top.
         /// </summary>
         private Size tooltipSize;
         public Size TooltipSize
         {
            get
            {
               return tooltipSize;
            }
            set
            {
               tooltipSize = value;
            }
         }

         private string text;
         public string Text
         {
            get
            {
               return text;
            }
            set
            {
               text = value;
            }
         }
         
         public string TitleText
         {
            get
            {
               return titleText;
            }
            set
            {
               titleText = value;
            }            
         }
      }
      #endregion

      /// <summary>
      /// activeParent is the entry currently bound to the popup, switched by
      /// TooltipInfo.OnMouseMove. The 200x100 default size must stay equal to the value in
      /// ShouldSerializeTooltipSize.
      /// </summary>
      private TooltipInfo activeParent;      
      private bool active = true;
      private Size tooltipSize = new Size(200, 100);      
      private readonly TooltipControl tooltipControl = new TooltipControl();
      private readonly Dictionary<Control, TooltipInfo> tooltips = new Dictionary<Control, TooltipInfo>();
      private bool showAlways;
      private ContentAlignment orientation = ContentAlignment.TopRight;
      private Font titleFont;
      private Font contentFont;
      private IContainer components;
      
      /// <summary>
      /// The TooltipSize setter pushes the default size into the popup. Forwarding the popup's
      /// events lets subscribers see this component as the sender.
      /// </summary>
      public ToolTip()
      {
         InitializeComponent();
         TooltipSize = tooltipSize;
         tooltipControl.Popup += OnInternalPopup;
         tooltipControl.HideTip += OnCanHideTooltip;
      }

      /// <summary>
      /// Registering with the container first lets the container dispose the component together
      /// with its other components.
      /// </summary>
      public ToolTip(IContainer container)
      {
         container.Add(this);
         InitializeComponent();
         TooltipSize = tooltipSize;
         tooltipControl.Popup += OnInternalPopup;
         tooltipControl.HideTip += OnCanHideTooltip;

      }

      /// <summary>
      /// Returns the existing entry for the control or creates and registers a new one on first
      /// access, so reading the indexer alone enables hover tracking for that control. A null
      /// control throws; the result is never null.
      /// </summary>
      public TooltipInfo this[Control associatedControl]
      {
         get
         {
            if (associatedControl == null)
            {
               throw new ArgumentNullException("associatedControl");
            }

            TooltipInfo info;
            if (!tooltips.TryGetValue(associatedControl, out info))
            {
               info = new TooltipInfo(this, associatedControl);
               tooltips.Add(associatedControl, info);
               SubscribeForControl(associatedControl);
            }
            return info;
         }                  
      }

      /// <summary>
      /// Turning it off hides the tip (unless HideTip objects) and makes CanShow refuse every
      /// entry; mouse moves still pick the active entry but push no content.
      /// </summary>
      [DefaultValue(true)]      
      [Description("Specifies whether ToolTips are currently active. A tip will only appear if the ToolTip has been activated.")]
      public bool Active
      {
         get
         {
            return active;
         }
         set
         {            
            active = value;
            if (!active)
            {
              HideTooltip();
            }
         }
      }

      [DefaultValue(false)]
      [Description("Specifies whether ToolTips are always displayed, even if the parent window is not active.")]
      public bool ShowAlways
      {
         get
         {
            return showAlways;
         }
         set
         {
            showAlways = value;
         }
      }
      
      [Description("Specifies whether a ToolTip remains visible if the cursor is located inside of the popup window after the AutoPopDelay period has elapsed.")]
      [DefaultValue(false)]
      public bool KeepVisibleOverTooltip
      {
         get
         {
            return tooltipControl.KeepVisibleOverTooltip;
         }
         set
         {
            tooltipControl.KeepVisibleOverTooltip = value;
         }
      }

      [DefaultValue(false)]
      [Description("Specifies whether ToolTip window can follow the pointer if the user moves it inside a ToolTip region.")]
      public bool MoveVisibleTooltip
      {
         get
         {
            return tooltipControl.MoveVisibleTooltip;
         }
         set
         {
            tooltipControl.MoveVisibleTooltip = value;
         }
      }
      
      private  TooltipInfo ActiveTooltip
      {
         get
         {
            return activeParent;
         }
      }
            
      /// <summary>
      /// Also sets the popup's client size at once; InternalShowTooltip starts from this size
      /// whenever it does not measure text, for example when a custom control is hosted or AutoSize
      /// is off.
      /// </summary>
      [Description("Default dimensions of a tooltip. Can be altered if the AutoSize property is set to true.")]
      public Size TooltipSize
      {
         get
         {
            return tooltipSize;
         }
         set
         {
            tooltipSize = value;
            tooltipControl.ClientSize = tooltipSize;
         }
      }

      [Description("Specifies whether the user can resize the ToolTip through the UI interface.")]
      [DefaultValue(false)]
      public  bool Resizable
      {
         get
         {
            return tooltipControl.Resizable;
         }
         set
         {
            tooltipControl.Resizable = value;
         }
      }

      [DefaultValue(false)]
      [Description("Specifies whether the ToolTip will take a balloon form.")]
      public bool IsBalloon
      {
         get
         {
            return tooltipControl.IsBalloon;
         }
         set
         {
            tooltipControl.IsBalloon = value;
         }
      }

      public bool IsVisible
      {
         get
         {
            return tooltipControl.Visible;
         }
      }

      [DefaultValue(true)]
      [Description("Specifies whether the ToolTip can adjust dimensions of the popup window accordint to content size.")]
      public bool AutoSize
      {
         get
         {
            return tooltipControl.AutoResizable;
         }
         set
         {
            tooltipControl.AutoResizable = value;
         }         
      }

      [DefaultValue(500)]
      [Description("Specifies the period of time, for which the cursor must stay within a ToolTip area before the ToolTip windows appears.")]
      public int InitialDelay
      {
         get
         {
            return tooltipControl.InitialDelay;
         }
         set
         {
            tooltipControl.InitialDelay = value;
         }
      }
      
      [DefaultValue(5000)]
      [Description("Specifies the period of time, for which the ToolTip remains visible if the cursor is staying in a ToolTip area or a popup window.")]
      public int AutoPopDelay
      {
         get
         {
            return tooltipControl.AutoPopDelay;
         }
         set
         {
            tooltipControl.AutoPopDelay = value;
         }
      }

      [Description("Specifies the period of time, for which it takes for subsequent ToolTip windows to appear as the pointer moves from one ToolTip region to another.")]
      [DefaultValue(100)]
      public int ReshowDelay
      {
         get
         {
            return tooltipControl.ReshowDelay;
         }
         set
         {
            tooltipControl.ReshowDelay = value;
         }
      }

      [Description("Tooltip control background color")]
      public Color BackColor
      {
         get
         {
            return tooltipControl.BackColor;
         }
         set
         {
            tooltipControl.BackColor = value;
         }
      }

      [Description("tooltip control foreground color")]
      public Color ForeColor
      {
         get
         {
            return tooltipControl.ForeColor;
         }
         set
         {
            tooltipControl.ForeColor = value;
         }
      }

      [Description("Specifies title of the ToolTip")]
      public string Title
      {
         get
         {
            return tooltipControl.TitleText;
         }
         set
         {
            tooltipControl.TitleText = value;
         }
      }
            
      /// <summary>
      /// The value is kept separately from the popup so the getter returns null until a font is
      /// assigned, and ShouldSerializeFont can tell an explicit font from the inherited one.
      /// </summary>
      [Description("Specifies font of the ToolTip")]      
      public Font Font
      {
         get
         {
            return contentFont;
         }
         
         set
         {
            contentFont = value;
            tooltipControl.ContentFont = value;
         }
      }
      
      [Description("Specifies ToolTip title font")]                  
      public Font TitleFont
      {
         get
         {            
            return titleFont;
         }
         set
         {
            titleFont = value;
            tooltipControl.TitleFont = value;
            
         }
      }
      
      [DefaultValue(false)]
      [Description("Specifies whether the ToolTip window should display a button for closing the ToolTip window.")]
      public bool CloseButton
      {
         get
         {
            return tooltipControl.CloseButton;
         }
         set
         {
            tooltipControl.CloseButton = value;
         }
      }

      [Description("Specifies the icon that should be displayed in the ToolTip's title.")]
      public Image TitleIcon
      {
         get
         {
            return tooltipControl.TitleIcon;
         }
         set
         {
            tooltipControl.TitleIcon = value;
         }
      }

      /// <summary>
      /// When the active entry can show, the new orientation is passed to Show right away, which
      /// re-arms the delayed display with the new placement.
      /// </summary>
      [DefaultValue(ContentAlignment.TopRight)]
      [Description("Specifies preferred orientation of the ToolTip to its start location.")]
      public ContentAlignment Orientation
      {
         get
         {
            return orientation;
         }
         set
         {
            orientation = value;
            if (activeParent != null && CanShow(activeParent))
            {
               Rectangle parentRegion = activeParent.Region;
               if (parentRegion.Width == 0 && parentRegion.Height == 0)
               {
                  parentRegion = activeParent.AssociatedControl.ClientRectangle;
               }

               tooltipControl.Show(parentRegion, GetStartLocation(), orientation);
            }
         }
      }
      
      /// <summary>
      /// Goes through the popup's HideTooltip, so HideTip handlers can still keep it open.
      /// </summary>
      public void HideTooltip()
      {
         tooltipControl.HideTooltip();
      }

      [Description("Occurs whenever a Tooltip is about to be shown.")]
      public event EventHandler<TooltipPopupEventArgs> Popup;

      [Description("Occurs whenever a Tooltip is about to be hidden.")]
      public event EventHandler<TooltipHideEventArgs> Hide;
      
      /// <summary>
      /// Requires an active component, a non-null entry, text or a custom control, and an enabled
      /// entry. After that, ShowAlways, a focused associated control, or the nearest ancestor Form
      /// being the active form allows showing. A control with no Form among its ancestors is
      /// refused unless ShowAlways or focus applies.
      /// </summary>
      private bool CanShow(TooltipInfo info)
      {
         if (active && info != null)
         {
            if (!string.IsNullOrEmpty(info.Text) || info.CustomControl != null)
            {
               if (info.Enabled)
               {
                  if(showAlways)
                  {
                     return true;
                  }

                  if (info.AssociatedControl.Focused)
                  {
                     return true;
                  }

                  // Only the nearest enclosing Form is tested; the loop returns as soon as one is
                  // found.
                  for (var control = info.AssociatedControl; control != null; control = control.Parent)
                  {
                     var form = control as Form;
                     if (form != null)
                     {
                        return Form.ActiveForm == form;
                     }
                  }
               }               
            }
         }
         return false;
      }

      private void SubscribeForControl(Control control)
      {
      }

      private void UnSubscribeForControl(Control control)
      {         
      }

      private void OnCanHideTooltip(object sender, TooltipHideEventArgs e)
      {
         if (Hide != null)
         {
            Hide(this, e);
         }
      }

      private void OnInternalPopup(object sender, TooltipPopupEventArgs e)
      {
         if (Popup != null)
         {
            Popup(this, e);
         }
      }

      /// <summary>
      /// An explicit Location is used as it is. Otherwise the cursor in the control's client
      /// coordinates is nudged 1 pixel toward the orientation side; Middle* rows and Center*
      /// columns are not nudged on that axis. Example: cursor (40,25) with TopRight gives (41,24).
      /// With no active entry it returns Point.Empty.
      /// </summary>
      private Point GetStartLocation()
      {
         if (activeParent != null)
         {
            var startLocation = activeParent.Location;
            if (startLocation.IsEmpty)
            {
               startLocation = activeParent.AssociatedControl.PointToClient(Cursor.Position);
               switch (orientation)
               {
                  case ContentAlignment.TopLeft:
                  case ContentAlignment.TopCenter:
                  case ContentAlignment.TopRight:
                     startLocation.Y -= 1;
                     break;
                  case ContentAlignment.BottomLeft:
                  case ContentAlignment.BottomCenter:
                  case ContentAlignment.BottomRight:
                     startLocation.Y += 1;
                     break;
               }
               switch (orientation)
               {
                  case ContentAlignment.TopLeft:
                  case ContentAlignment.MiddleLeft:
                  case ContentAlignment.BottomLeft:
                     startLocation.X -= 1;
                     break;
                  case ContentAlignment.TopRight:
                  case ContentAlignment.MiddleRight:
                  case ContentAlignment.BottomRight:
                     startLocation.X += 1;
                     break;
               }
            }
            return startLocation;
         }
         return Point.Empty;
      }

      /// <summary>
      /// Designer hooks found by the ShouldSerialize&lt;Property&gt; naming convention; each one
      /// reports whether its property differs from its default and so must be written to designer
      /// code.
      /// </summary>
      private bool ShouldSerializeBackColor()
      {
         return !Equals(BackColor, SystemColors.Info);
      }

      private bool ShouldSerializeFont()
      {
         return contentFont != null;
      }
      
      private bool ShouldSerializeForeColor()
      {
         return !Equals(ForeColor, SystemColors.InfoText);
      }

      private bool ShouldSerializeTitle()
      {
         return !string.IsNullOrEmpty(Title);
      }

      private bool ShouldSerializeTitleFont()
      {
         return titleFont != null;
      }

      private bool ShouldSerializeTitleIcon()
      {
         return TitleIcon != null;
      }
      
      private bool ShouldSerializeTooltipSize()
      {
         return !Equals(TooltipSize, new Size(200, 100));        
      }
      
      #region Component Designer generated code
      
      /// <summary>
      /// Event forwarding is removed before the entries go, so their removal raises nothing on this
      /// component. The values are copied to a list first because Remove deletes from the
      /// dictionary being enumerated. The popup is disposed after every entry has released its
      /// control subscriptions.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            tooltipControl.Popup -= OnInternalPopup;
            tooltipControl.HideTip -= OnCanHideTooltip;
            foreach (var info in new List<TooltipInfo>(tooltips.Values))
            {
               info.Remove();
            }
            tooltipControl.Dispose();
         }
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }
      
      private void InitializeComponent()
      {
         components = new Container();
      }
      #endregion
   }
}
