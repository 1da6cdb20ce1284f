/*
 * Provides a tooltip component that keeps one borderless, non-activating, top-most pop-up form for
 * all of its registered controls. That form shows either a short text or any hosted control once
 * the cursor rests over a control's region. Reading the indexer creates a TooltipInfo for a
 * control and hooks that control's MouseMove. On a move, the info becomes the active entry and
 * asks the shared form to show at a start point derived from the cursor and the chosen
 * orientation. The form decides when to show, move or hide from three WinForms timers and a
 * thread-local mouse hook. Before showing it raises Popup, whose handlers may cancel or restyle
 * the tip; before hiding it raises HideTip, whose handlers may keep the window. Its Holder panel
 * lays out an optional title row above the content and an optional resize bar, and balloon mode
 * clips the window to a rounded path whose tail points at the anchor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
	/// <summary>
	/// A small rectangular pop-up window that can contain any .Net control to display a brief description or to perform some action with a control when the user moves the cursor over the control
	/// </summary>
	[ToolboxBitmap(typeof(ToolTip), "tooltip_component.ico")]
    [Description("A small rectangular pop-up window that can contain any .Net control to display a brief description or to perform some action with a control when the user moves the cursor over the control")]
	public class ToolTip : Component
	{
		/// <summary>
		/// Occurs whenever a Tooltip is about to be shown.
		/// </summary>
		[Description("Occurs whenever a Tooltip is about to be shown.")]
		public event EventHandler<TooltipPopupEventArgs> Popup;

		/// <summary>
		/// Occurs whenever a Tooltip is about to be hidden.
		/// </summary>
		[Description("Occurs whenever a Tooltip is about to be hidden.")]
		public event EventHandler<TooltipHideEventArgs> Hide;

		#region Private member variables
		/// <summary>
		/// The single pop-up form shared by every entry in tooltips; most public properties below
		/// simply forward to it, so changing one affects the tip of every control.
		/// </summary>
		private readonly TooltipControl tooltipControl 		= new TooltipControl();
		/// <summary>
		/// Entries keyed by the control they describe. Entries are added only by the indexer and
		/// removed only by TooltipInfo.Remove, so each control has at most one entry.
		/// </summary>
		private readonly Dictionary<Control, TooltipInfo> 	tooltips 			= new Dictionary<Control, TooltipInfo>();
		/// <summary>
		/// The entry whose control last received a mouse move while the pop-up was hidden.
		/// GetStartLocation and the Orientation setter read it, and TooltipInfo.Remove clears it
		/// when that entry goes away.
		/// </summary>
		private TooltipInfo					activeParent;
		/// <summary>
		/// When false, CanShow rejects every entry and TooltipInfo.OnMouseMove stops loading
		/// content into the shared form.
		/// </summary>
		private bool 						active 				= true;
		private bool 						showAlways;
		/// <summary>
		/// Starts at 200x100, the same size ShouldSerializeTooltipSize treats as the default, so an
		/// untouched size is not written by the designer.
		/// </summary>
		private Size 						tooltipSize 		= new Size(200,100);
		private Font						titleFont;
		private Font 						contentFont;
		/// <summary>
		/// Preferred side of the anchor point where the pop-up opens; AdjustLocation and
		/// GetStartLocation both branch on it.
		/// </summary>
		private ContentAlignment			orientation			= ContentAlignment.TopRight;
		private IContainer					components;
		#endregion

		#region Constructors

		public ToolTip()
		{
			// Creates the components container first, so that Dispose has a container to release.
			InitializeComponent();
			// Assigning the field's own value back through the property pushes the default size
			// into the form's ClientSize, which InternalShowTooltip later reads as its starting
			// size.
			TooltipSize						= tooltipSize;
			// Forwards the form's events out of the component with this ToolTip as the sender;
			// Dispose removes both handlers.
			tooltipControl.Popup   			+= OnInternalPopup;
			tooltipControl.HideTip 			+= OnCanHideTooltip;
		}

		public ToolTip(IContainer container)
		{
			// Registering with the container lets it dispose this component along with its other
			// members; a null container throws before any setup runs.
			container.Add(this);
			
			InitializeComponent();
			TooltipSize						= tooltipSize;			
			tooltipControl.Popup   			+= OnInternalPopup;
			tooltipControl.HideTip 			+= OnCanHideTooltip;
		}

		#endregion
		
		#region Properties & Events

		/// <summary>
		/// Property Container
		/// </summary>
		public TooltipInfo this[Control associatedControl]
		{
			// Reading the indexer is how a control gets registered: the first read creates the
			// entry, whose constructor hooks the control's MouseMove, and later reads return that
			// same entry.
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
		/// Specifies whether ToolTips are currently active. A tip will only appear if the ToolTip has been activated.
		/// </summary>
		[DefaultValue(true), Description("Specifies whether ToolTips are currently active. A tip will only appear if the ToolTip has been activated.")]
		public bool Active
		{
			get
			{
				return active;
			}

			// Clearing the flag hides at once through HideTooltip, which still lets HideTip
			// handlers keep the window; setting it to true shows nothing by itself, as the next
			// mouse move over a registered control does that.
			set
			{
				active = value;
				if (!active)
				{
					HideTooltip();
				}
			}
		}

        /// <summary>
        /// Specifies whether ToolTips are always displayed, even if the parent window is not active.
        /// </summary>
        [Description("Specifies whether ToolTips are always displayed, even if the parent window is not active.")]
        [DefaultValue(false)]
        public bool ShowAlways
        {
            get
            {
                return showAlways;
            }
            // Read only by CanShow, where true skips the focus and active-form checks.
            set
            {
                showAlways = value;
            }
        }

        /// <summary>
        /// Specifies whether a ToolTip remains visible if the cursor is located inside of the popup window after the AutoPopDelay period has elapsed.
        /// </summary>
        [Description("Specifies whether a ToolTip remains visible if the cursor is located inside of the popup window after the AutoPopDelay period has elapsed.")]
        [DefaultValue(false)]
        public bool KeepVisibleOverTooltip
        {
            get { return tooltipControl.KeepVisibleOverTooltip; }
            set { tooltipControl.KeepVisibleOverTooltip = value; }
        }

        /// <summary>
        /// Specifies whether ToolTip window can follow the pointer if the user moves it inside a ToolTip region.
        /// </summary>
        [Description("Specifies whether ToolTip window can follow the pointer if the user moves it inside a ToolTip region.")]
        [DefaultValue(false)]
        public bool MoveVisibleTooltip
        {
            get { return tooltipControl.MoveVisibleTooltip; }
            set { tooltipControl.MoveVisibleTooltip = value; }
        }

		private TooltipInfo ActiveTooltip
		{
			get { return activeParent; }
		}

		/// <summary>
		/// Default dimensions of a tooltip. Can be altered if the AutoSize property is set to true.
		/// </summary>
		[Description("Default dimensions of a tooltip. Can be altered if the AutoSize property is set to true.")]
		public Size TooltipSize
		{
			get
			{
				return tooltipSize;
			}

			// Writes the size straight into the pop-up's ClientSize. InternalShowTooltip starts
			// from that client size, so the value sets the content area used when a custom control
			// is shown or AutoSize is off.
			set
			{
				tooltipSize = value;
				tooltipControl.ClientSize = tooltipSize;
			}
		}

        /// <summary>
        /// Specifies whether the user can resize the ToolTip through the UI interface.
        /// </summary>
        [Description("Specifies whether the user can resize the ToolTip through the UI interface.")]
        [DefaultValue(false)]
        public bool Resizable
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

        /// <summary>
        /// Specifies whether the ToolTip will take a balloon form.
        /// </summary>
        [Description("Specifies whether the ToolTip will take a balloon form.")]
        [DefaultValue(false)]
        public bool IsBalloon
        {
            get { return tooltipControl.IsBalloon; }
            set { tooltipControl.IsBalloon = value; }
        }

		public bool IsVisible
		{
			get { return tooltipControl.Visible; }
		}

        /// <summary>
        /// Specifies whether the ToolTip can adjust dimensions of the popup window accordint to content size.
        /// </summary>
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

		/// <summary>
		/// Specifies the period of time, for which the cursor must stay within a ToolTip area before the ToolTip windows appears.
		/// </summary>
		[DefaultValue(500), Description("Specifies the period of time, for which the cursor must stay within a ToolTip area before the ToolTip windows appears.")]
		public int InitialDelay
		{
			get { return tooltipControl.InitialDelay; }
			set { tooltipControl.InitialDelay = value; }
		}

		/// <summary>
		/// Specifies the period of time, for which the ToolTip remains visible if the cursor is staying in a ToolTip area or a popup window.
		/// </summary>
		[DefaultValue(5000), Description("Specifies the period of time, for which the ToolTip remains visible if the cursor is staying in a ToolTip area or a popup window.")]
		public int AutoPopDelay
		{
			get { return tooltipControl.AutoPopDelay; }
			set { tooltipControl.AutoPopDelay = value; }
		}

		/// <summary>
		/// Specifies the period of time, for which it takes for subsequent ToolTip windows to appear as the pointer moves from one ToolTip region to another.
		/// </summary>
		[DefaultValue(100), Description("Specifies the period of time, for which it takes for subsequent ToolTip windows to appear as the pointer moves from one ToolTip region to another.")]
		public int ReshowDelay
		{
			get { return tooltipControl.ReshowDelay; }
			set { tooltipControl.ReshowDelay = value; }
		}

		/// <summary>
		/// Tooltip control background color
		/// </summary>
		[Description("Tooltip control background color")]
		public Color BackColor
		{
			get { return tooltipControl.BackColor; }
			set { tooltipControl.BackColor = value; }
		}

		/// <summary>
		/// tooltip control foreground color
		/// </summary>
		[Description("tooltip control foreground color")]
		public Color ForeColor
		{
			get { return tooltipControl.ForeColor; }
			set { tooltipControl.ForeColor = value; }
		}

		/// <summary>
		/// Specifies title of the ToolTip
		/// </summary>
		[Description("Specifies title of the ToolTip")]
		public string Title
		{
			get { return tooltipControl.TitleText; }
			set { tooltipControl.TitleText = value; }
		}

		/// <summary>
		/// Specifies font of the ToolTip
		/// </summary>
		[Description("Specifies font of the ToolTip")]
		public Font Font
		{
			get { return contentFont; }
			set { contentFont = value; tooltipControl.ContentFont = value; }
		}

		/// <summary>
		/// Specifies ToolTip title font
		/// </summary>
		[Description("Specifies ToolTip title font")]
		public Font TitleFont
		{
			get { return titleFont; }
			set { titleFont = value; tooltipControl.TitleFont = value; }
		}

		/// <summary>
		/// Specifies whether the ToolTip window should display a button for closing the ToolTip window.
		/// </summary>
		[DefaultValue(false), Description("Specifies whether the ToolTip window should display a button for closing the ToolTip window.")]
		public bool CloseButton
		{
			get { return tooltipControl.CloseButton; }
			set { tooltipControl.CloseButton = value; }
		}

		/// <summary>
		/// Specifies the icon that should be displayed in the ToolTip's title.
		/// </summary>
		[Description("Specifies the icon that should be displayed in the ToolTip's title.")]
		public Image TitleIcon
		{
			get { return tooltipControl.TitleIcon; }
			set { tooltipControl.TitleIcon = value; }
		}

		/// <summary>
		/// Specifies preferred orientation of the ToolTip to its start location.
		/// </summary>
		[DefaultValue(ContentAlignment.TopRight),Description("Specifies preferred orientation of the ToolTip to its start location.")]
		public ContentAlignment Orientation
		{
			get
			{
				return orientation;
			}
			// When an entry is active and may be shown, it re-requests the pop-up so the new side
			// is used. An empty 0x0 Region stands for the whole client rectangle of the control,
			// the same rule TooltipInfo applies.
			set
			{
				orientation = value;
				if (activeParent != null && CanShow(activeParent))
				{
					Rectangle region = activeParent.Region;
					if ((region.Width == 0) && (region.Height == 0))
					{
						region = activeParent.AssociatedControl.ClientRectangle;
					}
					tooltipControl.Show(region, GetStartLocation(), orientation);
				}
			}
		}


		#endregion

		/// <summary>
		/// Hides the ToolTip window.
		/// </summary>
		public void HideTooltip()
		{
		    // Delegates to the form; when a HideTip handler sets KeepVisible, the timers keep
		    // running and the window stays.
		    tooltipControl.HideTooltip();
		}
		
		#region Internal Logic
		
		/// <summary>
		/// Needs, in order: the component active, the entry non-null, some text or a custom
		/// control, and the entry enabled. It then returns true for ShowAlways or a focused
		/// control. Otherwise it walks up the parents to the first Form and returns whether that
		/// form is Form.ActiveForm. A control with no Form ancestor yields false. For example, with
		/// ShowAlways off and an unfocused control on an inactive window, no tip appears.
		/// </summary>
		private bool CanShow(TooltipInfo info)
		{
			if (active && info != null)
			{
				if (!(string.IsNullOrEmpty(info.Text) && (info.CustomControl == null)))
				{
					if (info.Enabled)
					{
                        if (showAlways) 
                            return true;

						if (info.AssociatedControl.Focused) 
							return true;

                        for (Control c = info.AssociatedControl; c != null; c = c.Parent)
                        {
                            Form f = c as Form;

                            if (f != null)
                            {
                                return (Form.ActiveForm == f);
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

		/// <summary>
		/// Forwards the form's hide request to component subscribers; the same event-args object
		/// reaches them, so a KeepVisible they set is seen by CanHide.
		/// </summary>
		private void OnCanHideTooltip(object sender, TooltipHideEventArgs e)
		{
			if (Hide != null)
			{
				Hide(this, e);
			}
		}

		/// <summary>
		/// Forwards Popup; handlers receive the form's event-args object, so changes they make to
		/// text, size, colors or Cancel steer InternalShowTooltip.
		/// </summary>
		private void OnInternalPopup(object sender, TooltipPopupEventArgs e)
		{
			if (Popup != null)
			{
				Popup(this, e);
			}
		}

		/// <summary>
		/// Returns the anchor in client coordinates of the active control. An entry Location that
		/// is not (0,0) is used as is, so (0,0) itself counts as unset. Otherwise the cursor is
		/// used, nudged one pixel toward the chosen side. For example, cursor at client (50,20)
		/// with TopRight gives (51,19); middle rows keep Y and center columns keep X. With no
		/// active entry it returns (0,0).
		/// </summary>
		private Point GetStartLocation()
		{
			Point loc = Point.Empty;
			if (activeParent != null)
			{
				loc = activeParent.Location;
				if (loc.IsEmpty)
				{
					loc = activeParent.AssociatedControl.PointToClient(Cursor.Position);
					switch (orientation)
					{
						case ContentAlignment.TopCenter:
						case ContentAlignment.TopLeft:
						case ContentAlignment.TopRight:
							loc.Y -= 1;
							break;
						case ContentAlignment.BottomCenter:
						case ContentAlignment.BottomLeft:
						case ContentAlignment.BottomRight:
							loc.Y += 1;
							break;
					}
					switch (orientation)
					{
						case ContentAlignment.BottomLeft:
						case ContentAlignment.MiddleLeft:
						case ContentAlignment.TopLeft:
							loc.X -= 1;
							break;
						case ContentAlignment.BottomRight:
						case ContentAlignment.MiddleRight:
						case ContentAlignment.TopRight:
							loc.X += 1;
							break;
					}
				}
			}
			return loc;
		}

		#endregion
		
		#region Serialization

		private bool ShouldSerializeBackColor()
		{
			// The designer finds these ShouldSerialize methods by name. The defaults they compare
			// with are the colors the form's constructor assigns and the 200x100 field default.
			return !Equals(BackColor, SystemColors.Info);
		}
		private bool ShouldSerializeFont()
		{
			return (contentFont != null);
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
			return (titleFont != null);
		}
		private bool ShouldSerializeTitleIcon()
		{
			return (TitleIcon != null);
		}
		private bool ShouldSerializeTooltipSize()
		{
		    return !Equals(TooltipSize, new Size(200, 100));
		}
		#endregion

		#region Disposable

		/// <summary>
		/// Releases the unmanaged resources used by the <cr:see cref="T:System.ComponentModel.Component"></cr:see> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Detaches the forwarders first, so no Popup or Hide reaches user handlers while the
			// form is being torn down.
			if (disposing)
			{
				tooltipControl.Popup   -= OnInternalPopup;
				tooltipControl.HideTip -= OnCanHideTooltip;
				// Iterates a copy because each Remove deletes its key from tooltips, and changing
				// a Dictionary while enumerating it throws InvalidOperationException.
				foreach (TooltipInfo info in new List<TooltipInfo>(tooltips.Values))
				{
					info.Remove();
				}
				// Disposing the form also runs its own Dispose, which removes the mouse hook and
				// disposes the timers.
				tooltipControl.Dispose();
			}

			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Designer Initialization

		private void InitializeComponent()
		{
			this.components 				= new System.ComponentModel.Container();
		}

		#endregion

		#region Tooltip control

		/// <summary>
		/// A borderless form that is the actual pop-up window. It holds the anchor and region last
		/// requested by Show, runs the timers that open, move and close the window, and sizes and
		/// shapes itself around a Holder panel.
		/// </summary>
		private class TooltipControl : Form
		{
		    #region Private member variables

		    /// <summary>
		    /// Resize metrics shared by all instances, set once in the static constructor from
		    /// system scroll-bar sizes.
		    /// </summary>
		    private static readonly Size MinDropDownSize;
		    private static readonly int ResizeBarSize;
		    private static readonly int ResizeBorderSize;
		    private static readonly int ResizeGripSize;

		    private const int WH_MOUSE 				= 7;
		    private const int HC_ACTION 			= 0;
		    private const uint SWP_NOACTIVATE 		= 0x0010;
		    private const uint SWP_SHOWWINDOW 		= 0x0040;
		    private const int WS_BORDER 			= 0x00800000;
		    private const int WS_DLGFRAME 			= 0x00400000;
		    private const int WS_CAPTION 			= 0x00C00000;
		    private const int WS_EX_TOPMOST 		= 0x00000008;
		    private const int WS_EX_NOACTIVATE 		= 0x08000000;
		    private const int CS_DROPSHADOW 		= 0x00020000;

		    private const int WM_ACTIVATEAPP 		= 0x001C;
		    private const int WM_NCLBUTTONDOWN 		= 0x00A1;
		    private const int WM_NCLBUTTONUP 		= 0x00A2;
		    private const int WM_NCLBUTTONDBLCLK 	= 0x00A3;
		    private const int WM_NCRBUTTONDOWN 		= 0x00A4;
		    private const int WM_NCRBUTTONUP 		= 0x00A5;
		    private const int WM_NCRBUTTONDBLCLK 	= 0x00A6;
		    private const int WM_NCMBUTTONDOWN 		= 0x00A7;
		    private const int WM_NCMBUTTONUP 		= 0x00A8;
		    private const int WM_NCMBUTTONDBLCLK 	= 0x00A9;
		    private const int WM_MOUSEMOVE 			= 0x0200;
		    private const int WM_LBUTTONDOWN 		= 0x0201;
		    private const int WM_LBUTTONUP 			= 0x0202;
		    private const int WM_LBUTTONDBLCLK 		= 0x0203;
		    private const int WM_RBUTTONDOWN 		= 0x0204;
		    private const int WM_RBUTTONUP 			= 0x0205;
		    private const int WM_RBUTTONDBLCLK 		= 0x0206;
		    private const int WM_MBUTTONDOWN 		= 0x0207;
		    private const int WM_MBUTTONUP 			= 0x0208;

		    #endregion

		    static TooltipControl()
			{
				// With, say, 17-pixel scroll bars both ways, MinDropDownSize is 68x68,
				// ResizeGripSize 17, ResizeBarSize 18 and ResizeBorderSize 9, since the division
				// is integer.
				MinDropDownSize 			= new Size(SystemInformation.VerticalScrollBarWidth * 4, SystemInformation.HorizontalScrollBarHeight * 4);
				ResizeGripSize 				= SystemInformation.HorizontalScrollBarHeight;
				ResizeBarSize 				= ResizeGripSize + 1;
				ResizeBorderSize 			= ResizeBarSize / 2;
			}

			public TooltipControl()
			{
                // Layout is suspended while styles and children are set, then resumed and
                // performed once at the end.
                SuspendLayout();
				SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer,true);
				DockPadding.All 			= 0;
				//
				//Standard .Net form settings
				//
				ShowInTaskbar 				= false;
				ControlBox 					= false;
				MinimizeBox 				= false;
				MaximizeBox 				= false;
				// No border, box buttons or taskbar entry; the outline is painted in
				// OnPaintBackground instead.
				FormBorderStyle 			= FormBorderStyle.None;
				AutoScaleMode				= AutoScaleMode.None;
    
				// The Holder fills the client area minus the insets computed in UpdateBalloon and
				// carries the title row and the content.
				balloonPanel 				= new Holder(this);
				Controls.Add(balloonPanel);
				// The thread mouse hook is installed for the form's whole lifetime; Dispose and
				// OnHandleDestroyed remove it.
				HookMouseToParent();
				//
				//Default Tooltip colors
				//
				BackColor 					= SystemColors.Info;
				ForeColor 					= SystemColors.InfoText;

				ResumeLayout(false);
                PerformLayout();

				// Intervals 500, 5000 and 100 match the DefaultValue attributes on InitialDelay,
				// AutoPopDelay and ReshowDelay of the component.
				initialDelayTimer.Interval 	= 500;
				// One-shot delay: every tick stops the timer, and the window opens only if it is
				// still hidden, the cursor is still in the region over the control's own window,
				// and the cursor is not over the pop-up.
				initialDelayTimer.Tick 		+= delegate
													{
														if (!IsDisposed && !Visible && IsPointInParentRegion && !IsPointInTooltipControl)
														{
															InternalShowTooltip();
														}
														initialDelayTimer.Stop();
													};

				autoPopTimer.Interval 		= 5000;
				// While visible, each tick hides the window unless the cursor counts as inside it
				// or a HideTip handler vetoes. After a veto the timer keeps running and asks again
				// every interval.
				autoPopTimer.Tick 			+= delegate
													{
														if (!IsPointInTooltipControl)
														{
															if (CanHide())
															{
																Hide();
																autoPopTimer.Stop();
															}
														}
													};

				reshowDelayTimer.Interval 	= 100;
				// The heartbeat that follows the cursor. It first decides whether the cursor moved
				// at least 2 pixels on either axis since the previous tick; for example, (100,100)
				// to (101,100) is no move and (102,100) is one. The elapsed time is measured from
				// lastOpenTime, which the show path and moves over the pop-up reset.
				reshowDelayTimer.Tick 		+= delegate
														{
															Point curr = Cursor.Position;
															bool move = (Math.Abs(openCursorPoint.X - curr.X) >= 2) || (Math.Abs(openCursorPoint.Y - curr.Y) >= 2);
															openCursorPoint = curr;
															if (Visible && (!IsDisposed))
															{
																TimeSpan sp = DateTime.UtcNow - lastOpenTime;
																int pastTime = (int)sp.TotalMilliseconds;
																if (IsPointInTooltipControl)
																{
																	// Over the pop-up, the window hides after the
																	// auto-pop interval unless KeepVisibleOverTooltip is
																	// set.
																	if (!keepVisibleOverTooltip && (pastTime > autoPopTimer.Interval))
																	{
																		if (CanHide())
																		{
																			Hide();
																		}
																	}
																}
																else if (IsPointInParentRegion)
																{
																	// Inside the region, a move after the reshow
																	// interval drags the window along when
																	// MoveVisibleTooltip is set, and a still cursor lets
																	// it expire after the auto-pop interval.
																	if (move)
																	{
																		if (pastTime > reshowDelayTimer.Interval)
																		{
																			if (moveVisibleTooltip)
																			{
																				// lastLocation is refreshed by
																				// TooltipInfo.OnMouseMove on every move, so the
																				// window follows the cursor. AdjustLocation returns
																				// parent client coordinates, which are converted
																				// back to screen coordinates for Location.
																				Point mouseRaw =
                                                                                    _parent.PointToScreen(
                                                                                        AdjustLocation(
                                                                                            lastLocation,
                                                                                            Size,
                                                                                            lastOrientation));
																				Location = mouseRaw;
																			}
																		}
																	}
																	else if (pastTime > autoPopTimer.Interval)
																	{
																		if (CanHide())
																		{
																			Hide();
																		}
																	}
																}
																else
																{
																	// Outside both areas the window hides once the
																	// reshow interval has passed since opening.
																	if (pastTime > reshowDelayTimer.Interval)
																	{
																		if (CanHide())
																		{
																			Hide();
																		}
																	}
																}
															}
															else if ((!IsDisposed) && (IsPointInParentRegion))
															{
																// Hidden but in the region with a moving cursor, the
																// window reopens at once, without waiting for the
																// initial delay.
																if (move)
																{
																	InternalShowTooltip();
																}
															}
														};

                // Sizes the title row for the empty initial title and places the content panel
                // beneath it.
                balloonPanel.UpdateTitle();
                balloonPanel.SetNewControl(null);
			}

			public event EventHandler<TooltipPopupEventArgs> Popup;

			public event EventHandler<TooltipHideEventArgs> HideTip;

			public bool MoveVisibleTooltip
			{
				get { return moveVisibleTooltip; }
				set { moveVisibleTooltip = value; }
			}

			public bool KeepVisibleOverTooltip
			{
				get { return keepVisibleOverTooltip; }
				set { keepVisibleOverTooltip = value; }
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

			/// <summary>
			/// Written by TooltipInfo.OnMouseMove before every Show call, so the follow-the-cursor
			/// move and the balloon tail use the newest anchor even when Show ignores the request.
			/// </summary>
			public Point TooltipLocation
			{
				get { return lastLocation; }
				set { lastLocation = value; }
			}

			/// <summary>
			/// Lets TooltipInfo.Update record a region directly, without the checks Show performs.
			/// </summary>
			public Rectangle TooltipRegion
			{
				get { return lastParentRegion; }
				set { lastParentRegion = value; }
			}

			public Font TitleFont
			{
				get
				{
					return balloonPanel.TitleFont;
				}

				// A new font changes the wrapped title height, so the title row is measured again
				// at once.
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
				get { return initialDelayTimer.Interval; }
				// The WinForms Timer rejects intervals below 1 with ArgumentOutOfRangeException,
				// so the component's delay properties inherit that limit.
				set { initialDelayTimer.Interval = value; }
			}

			public int AutoPopDelay
			{
				get { return autoPopTimer.Interval; }
				set { autoPopTimer.Interval = value; }
			}

			public int ReshowDelay
			{
				get { return reshowDelayTimer.Interval; }
				set { reshowDelayTimer.Interval = value; }
			}

			public bool AutoResizable
			{
				get { return autoResizable; }
				set { autoResizable = value; }
			}

			public bool IsBalloon
			{
				get { return isBalloon; }
				set { isBalloon = value; }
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

			public void SetNewControl(Control newControl)
			{
				balloonPanel.SetNewControl(newControl);
			}

			/// <summary>
			/// Moves the MouseMove and Click subscriptions from the previous control to the new
			/// one. Passing the current control again does nothing, which keeps handlers from being
			/// attached twice, and null only detaches.
			/// </summary>
			public void SetNewParent(Control newParent)
			{
				if 
						((_parent != newParent))
				{
					#region Unsubscribe from events

					if (_parent != null)
					{
						_parent.Click 			    -= OnParentClick;
						_parent.MouseMove			-= OnParentMouseMove;
					}
					#endregion

					_parent 					= newParent;

					#region Subscribe for events

					if (_parent != null)
					{              
						_parent.MouseMove			+= OnParentMouseMove;
						_parent.Click 				+= OnParentClick;
					}
					#endregion
				}
			}

		    /// <summary>
		    /// Builds, sizes, places and shows the window for the current parent, running nothing
		    /// when there is none. Its steps are: measure the content, let Popup handlers edit the
		    /// request, apply it, position the window with SetWindowPos and restart the timers.
		    /// </summary>
		    private void InternalShowTooltip()
			{
				if (_parent != null)
				{
					// Read before the offsets are reset, because VirtualSize subtracts them; this
					// makes the visible body of a user-resized balloon the new client size.
					Rectangle currentVirtualBounds = VirtualSize;
					Size currentVirtualSize = currentVirtualBounds.Size;
					resizing_bottom_offset = resizing_top_offset = resizing_left_offset = resizing_right_offset = 0;
					ClientSize 					= currentVirtualSize;
					UpdateBalloon();
					UpdatePath();
					// A custom control counts only when it is not the default label, and
					// autosizing below applies only to text.
					Control control 				= (balloonPanel.Control != balloonPanel.DefaultControl) ? balloonPanel.Control : null;
					Size contentSize 				= ClientSize;

					// The content area is the client height minus the title row, and minus the
					// resize bar when one is shown.
					contentSize.Height				= contentSize.Height - balloonPanel.ComputeTitlePanelHeight(ClientSize.Width);
					if (balloonPanel.Resizable)
					{
						contentSize.Height			-= ResizeBarSize;
					}

					if (control == null
						&& autoResizable)
					{
						Rectangle 		virtualScreen 		= SystemInformation.VirtualScreen;
						Size 			screenSize 			= virtualScreen.Size;

						// The narrowest width keeps room for the icon and the close glyph, each
						// plus 2 pixels, and 40 more when there is a title.
						int				minWidth 			= 
							((balloonPanel.TitleIcon != null) ?
							 balloonPanel.TitleIcon.Width + 2 : 0) +
							((balloonPanel.CloseButton) ?
							 Resources.icon_delete.Width + 2 : 0);
                        if (!String.IsNullOrEmpty(TitleText)) minWidth += 40;

						// Caps the width by the room on the opening side. For example, on a
						// virtual screen 1920 wide starting at 0 with the anchor at screen X 1500,
						// right-side orientations allow 420 and centered ones 840, while left-side
						// ones keep the full width.
						int				maxWidth 			= screenSize.Width;

						switch (lastOrientation)
						{
							case ContentAlignment.TopRight:
							case ContentAlignment.MiddleRight:
							case ContentAlignment.BottomRight:
								maxWidth 					-= _parent.PointToScreen(lastLocation).X;
								break;
							case ContentAlignment.TopCenter:
							case ContentAlignment.MiddleCenter:
							case ContentAlignment.BottomCenter:
								maxWidth 					= 2*(maxWidth - _parent.PointToScreen(lastLocation).X);
								break;
						}

						// The cap never drops below the minimum, so a title with icon and close
						// glyph still fits near a screen edge.
						maxWidth 		= Math.Max(maxWidth, minWidth);

						if (!(String.IsNullOrEmpty(TitleText) || (TitleFont == null)))
						{
							using (StringFormat 	stringFormat 	= new StringFormat())
							{
								using (Graphics 	g				= balloonPanel.TitlePanel.CreateGraphics())
								{
									// The title is measured wrapped at maxWidth, then padded by 5
									// plus the icon and close room. The result raises the minimum
									// up to 300 pixels: a 273-pixel title gives 273, while a
									// 400-pixel one gives only 300.
									SizeF 		size				= g.MeasureString(TitleText, TitleFont, maxWidth, stringFormat);
									int			measuredWidth		= ((int)size.Width) + 5;
										 measuredWidth		= measuredWidth + ((balloonPanel.TitleIcon != null) ?
													          balloonPanel.TitleIcon.Width + 2 : 0) +
											                  ((balloonPanel.CloseButton) ?
													          Resources.icon_delete.Width + 2 : 0);
									minWidth					= Math.Max(minWidth, Math.Min(300, measuredWidth));
								}
							}
						}

						using (StringFormat stringFormat 	= new StringFormat())
						{
							using (Graphics g				= balloonPanel.DefaultControl.CreateGraphics())
							{
								// The content is measured with a period on each side, so the
								// result includes those two characters; a null content text gives
								// just the two periods.
								string cmpText 				= "."
									                          + balloonPanel.ContentText
										                      + ".";
								
								SizeF size 					= g.MeasureString(cmpText == null ? "" : cmpText, ContentFont, maxWidth, stringFormat);
								// Width is at least the minimum and 4 pixels wider than the
								// measured text; height is the measured height plus 1.
								contentSize.Width 			= Math.Max(minWidth, (int)(size.Width + 4));
								contentSize.Height 			= (int)(size.Height + 1);
							}
						}
					}

					{
						//
						//Popup event launching
						//
						TooltipPopupEventArgs				eventArg 			= new TooltipPopupEventArgs(_parent, control, lastLocation, lastOrientation, contentSize, balloonPanel.ContentText, balloonPanel.TitleText, BackColor, ForeColor);
						// Handlers get the proposed content, location, orientation, content size,
						// texts and colors, and may change any of them or set Cancel.
						if (Popup != null)
						{
							Popup(this, eventArg);
						}

						if (!eventArg.Cancel)
						{
							// With neither a custom control nor text after the handlers ran, the
							// window is hidden rather than shown empty.
							if ((eventArg.CustomControl != null) || (!string.IsNullOrEmpty(eventArg.Text)))
							{
								//
								//FIrst sizing
								//
								control 							= eventArg.CustomControl ?? balloonPanel.DefaultControl;
								if ((control != null) && (eventArg.AssociatedControl != null))
								{
									// The hosted content takes the reading direction of the
									// control the tip belongs to.
									control.RightToLeft 				= eventArg.AssociatedControl.RightToLeft;
								}
								if (control == balloonPanel.DefaultControl)
								{
									balloonPanel.DefaultControl.Text 	= eventArg.Text ?? string.Empty;
								}
								balloonPanel.SetNewControl(control);

								BackColor 							= eventArg.BackColor;
								ForeColor 							= eventArg.ForeColor;
								balloonPanel.TitleText 				= eventArg.TitleText;

								// The client height is the title height at the requested width,
								// plus the resize bar, plus the requested content height, with a
								// floor of 16. A text balloon adds 20 to the height and 2 to the
								// width. For example, no title, no bar and a 120x30 request give
								// 120x30, or 122x50 as a balloon.
								int clientHeight					= 
									balloonPanel.ComputeTitlePanelHeight(eventArg.TooltipSize.Width);

								clientHeight						+= balloonPanel.Resizable ? ResizeBarSize : 0;
								clientHeight 						+= eventArg.TooltipSize.Height;
								clientHeight						= Math.Max(16, clientHeight);
								int clientWidth 					= eventArg.TooltipSize.Width;
								if (isBalloon && (eventArg.CustomControl == null))
								{
									clientHeight 					+= 20;
									clientWidth 					+= 2;
								}

								ClientSize 							= new Size(clientWidth, clientHeight);
								balloonPanel.UpdateTitle();
								// AdjustLocation clamps the window to the virtual screen in parent
								// client coordinates, and PointToScreen turns the result back into
								// the screen point the window is placed at.
								Point loc 							= _parent.PointToScreen(AdjustLocation(eventArg.Location, Size, eventArg.Orientation));
								Size currSize 						= ClientSize;
								// SetWindowPos with SWP_NOACTIVATE and SWP_SHOWWINDOW makes the
								// window visible without taking activation from the application's
								// window. Client size and location are then re-applied so the
								// form's own values agree with it.
								SafeNativeMethods.SetWindowPos(Handle, IntPtr.Zero, loc.X, loc.Y, Size.Width, Size.Height, SWP_NOACTIVATE | SWP_SHOWWINDOW);
								ClientSize 							= currSize;
								Location 							= loc;
								base.Show();
								// Remembering the cursor here makes Show ignore requests until the
								// cursor moves 2 pixels away from where the tip opened.
								lastCursorPoint 					= Cursor.Position;
								// Stopping before starting restarts the count, because Start on a
								// timer that is already enabled leaves its running interval
								// untouched.
								autoPopTimer.Stop();
								autoPopTimer.Start();
								reshowDelayTimer.Stop();
								reshowDelayTimer.Start();
								initialDelayTimer.Stop();
                                // The reshow heartbeat measures both its delays from this moment.
                                lastOpenTime = DateTime.UtcNow;

								// Recomputed after the final size is known, so the balloon outline
								// and clip region match the window.
								UpdatePath();
							}
							else if (CanHide())
							{
								Hide();
							}
						}
						else if (CanHide())
						{
							Hide();
						}
					}
				}
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					// Clearing the balloon flag makes UpdatePath drop the window region and
					// dispose the cached path and region.
					isBalloon				= false;
					UpdatePath();
					// The hook must go before the form is gone, or the hook callback would keep
					// acting on a disposed window.
					UnhookMouseFromParent();
					//
					//Timers
					//
					initialDelayTimer.Dispose();
					autoPopTimer.Dispose();
					reshowDelayTimer.Dispose();
				}
				base.Dispose(disposing);
			}

            private void OnParentClick(object sender, EventArgs e)
            {
                // A click on the associated control cancels a pending show and hides the window,
                // unless a handler keeps it.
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

			protected override void OnVisibleChanged(EventArgs e)
			{
				if (!Visible)
				{
					#region Fields

					// Recording the cursor on hide means Show ignores requests until the cursor
					// moves at least 2 pixels, so the tip does not reopen at the spot where it
					// just closed.
					lastCursorPoint 			= Cursor.Position;
					#endregion
					reshowDelayTimer.Stop();
				}

				base.OnVisibleChanged(e);
			}

			protected override CreateParams CreateParams
            {
                get
				{
                    CreateParams cp = base.CreateParams;
					//
					//We disable active border and caption in the nonclient area of the active window
					//
					cp.Style 				= ((cp.Style | WS_BORDER) ^ WS_BORDER);
					cp.Style 				= ((cp.Style | WS_DLGFRAME) ^ WS_DLGFRAME);

					cp.ExStyle 				|= WS_EX_NOACTIVATE; // Prevent from activating

					cp.ExStyle 				|= WS_EX_TOPMOST;
					// The drop shadow class style is requested only when the system reports
					// support for it.
					if (OSFeature.IsPresent(SystemParameter.DropShadow))
					{
						cp.ClassStyle 			|= CS_DROPSHADOW; // gives a nice drop shadow effect
					}
					return cp;
				}
			}

            private void OnChildControlMouseMove(object sender, MouseEventArgs e)
            {
                InternalMouseMoveCheck();
            }

            /// <summary>
            /// Records a show request and starts the initial delay. A right-to-left parent passes
            /// the orientation through PaintHelper.RtlTranslateContent first.
            /// </summary>
            public void Show(Rectangle parentRegion, Point location, ContentAlignment orientation)
            {
                if ((_parent != null) && _parent.RightToLeft == RightToLeft.Yes)
                {
                    orientation = PaintHelper.RtlTranslateContent(orientation);
                }
                Point curr 						= Cursor.Position;
                // The request is dropped when the cursor is within 2 pixels on both axes of
                // lastCursorPoint. For example, with lastCursorPoint (200,150), a cursor at
                // (201,151) is ignored and one at (202,150) proceeds.
                bool move 							= (Math.Abs(lastCursorPoint.X - curr.X) < 2) && (Math.Abs(lastCursorPoint.Y - curr.Y) < 2);
                if (move)
                {
                    return;
                }

                // Only a changed region, anchor or orientation, or a hidden window, starts the
                // timer. Start on a running timer does not reset it, so the delay counts from the
                // first request.
                if ((!Equals(lastParentRegion, parentRegion))
                    ||
                    (!Equals(lastLocation, location))
                    ||
                    (!Equals(this.lastOrientation, orientation))
                    ||
                    (!Visible))
                {
                    lastParentRegion 				= parentRegion;
                    lastLocation 					= location;
                    this.lastOrientation 			= orientation;

                    initialDelayTimer.Start();
                }
            }

		    /// <summary>
		    /// True when the cursor lies in the last region, given in parent client coordinates
		    /// with positive size. The window under the cursor must also be the parent itself or a
		    /// window that is not a WinForms control, so a child control or the pop-up covering the
		    /// spot makes it false.
		    /// </summary>
		    private bool IsPointInParentRegion
            {
                get
                {
                    bool result 					= false;

                    if ((_parent != null) && (!_parent.IsDisposed))
                    {
                        Point mouseLocation 			= _parent.PointToClient(Cursor.Position);
                        if ((lastParentRegion.Width > 0)
                            &&
                            (lastParentRegion.Height > 0)
                            &&
                            (lastParentRegion.Contains(mouseLocation)))
                        {
                            mouseLocation 				= Cursor.Position;
                            IntPtr hWnd					=
                                SafeNativeMethods.WindowFromPoint(new SafeNativeMethods.POINT(
                                                                      mouseLocation.X, mouseLocation.Y));
                            Control parent 				= Control.FromHandle(hWnd);
                            result 						= (parent == null) || (hWnd == _parent.Handle);
                        }
                    }

                    return result;
                }
            }
			
			/// <summary>
			/// Decides whether the cursor counts as being on the pop-up; always false while the
			/// window is hidden.
			/// </summary>
			private bool IsPointInTooltipControl
			{
				get
				{
					bool result 						= false;

					if (Visible)
					{
						Point mouseLocation 				= Cursor.Position;

						result 								= Bounds.Contains(mouseLocation);
						if (!result)
						{
							// When key code 0x01 reports its high bit 0x8000 set, the key is held
							// and the cursor counts as inside, so the auto-pop and click checks
							// leave the window open. The same holds when the form cannot take
							// focus.
							int mouseButtonFlag 				= SafeNativeMethods.GetKeyState(0x01);
							result 								= ((mouseButtonFlag & 0x8000) != 0);
						}
						if (!CanFocus)
						{
							result 								= true;
						}

						if (!result)
						{
							// The cursor also counts as inside when the window under it, or any of
							// its parents, is exactly a DropDownHolder, so drop-downs opened from
							// hosted content keep the tip alive.
							IntPtr hWnd 						= SafeNativeMethods.WindowFromPoint(new SafeNativeMethods.POINT(mouseLocation.X, mouseLocation.Y));
							Control parent 						= (hWnd.ToInt32() == 0)
								                                  ? null
														          : Control.FromHandle(hWnd);
							result 								= IsDropdownHolder(parent);
						}
					}

					return result;
				}
			}

			/// <summary>
			/// Hides and stops all timers only when HideTip handlers allow; after a veto nothing
			/// changes.
			/// </summary>
			public void HideTooltip()
			{
			    if (CanHide())
			    {
			        initialDelayTimer.Stop();
			        autoPopTimer.Stop();
			        reshowDelayTimer.Stop();
			
			        if (this.Visible) 
			        {
			            this.Hide();
			        }
			    }
			}
		    protected override void OnMouseMove(MouseEventArgs e)
            {
                InternalMouseMoveCheck();
                base.OnMove(e);
            }

			/// <summary>
			/// The balloon body: Bounds minus the positive resize offsets that UserResize adds to
			/// keep the tail anchor inside the window. For example, Bounds (100,50,200,120) with a
			/// top offset of 30 gives (100,80,200,90).
			/// </summary>
			private Rectangle VirtualSize
			{
				get
				{
					Rectangle virtualRectangle 			= Bounds;
					if (resizing_top_offset > 0)
					{
						virtualRectangle.Y 					+= resizing_top_offset;
						virtualRectangle.Height 			-= resizing_top_offset;
					}
					
					if (resizing_right_offset > 0)
					{
						virtualRectangle.Width 				-= resizing_right_offset;
					}
					
					if (resizing_bottom_offset > 0)
					{
						virtualRectangle.Height 			-= resizing_bottom_offset;
					}
					
					if (resizing_left_offset > 0)
					{
						virtualRectangle.Width 				-= resizing_left_offset;
						virtualRectangle.X 					+= resizing_left_offset;
					}
					
					return virtualRectangle;
				}
			}

		    /// <summary>
		    /// Applies a body rectangle chosen by a drag, in screen coordinates. In balloon mode
		    /// the window is grown past the body so the tail can still reach the anchor.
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
                            {
                                // For top orientations the anchor lies below the body. An anchor
                                // at screen Y 400 with a body bottom of 370 gives a bottom offset
                                // of 30, and an anchor inside the body gives 0.
                                resizing_bottom_offset 		=
                                    Math.Max(_parent.PointToScreen(lastLocation).Y - bounds.Bottom, 0);
                                resizing_top_offset 		= 0;

                                break;
                            }
                        case ContentAlignment.BottomLeft:
                        case ContentAlignment.BottomCenter:
                        case ContentAlignment.BottomRight:
                            {
                                resizing_top_offset 		=
                                    Math.Max(bounds.Top - _parent.PointToScreen(lastLocation).Y, 0);
                                resizing_bottom_offset 		= 0;

                                break;
                            }
                    }

                    switch (lastOrientation)
                    {
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.BottomLeft:
                            {
                                // For left orientations the anchor lies to the right, so the gap
                                // to the body's right edge becomes the right offset; right
                                // orientations measure the gap on the left the same way.
                                resizing_right_offset 		=
                                    Math.Max(_parent.PointToScreen(lastLocation).X - bounds.Right, 0);
                                resizing_left_offset 		= 0;

                                break;
                            }
                        case ContentAlignment.TopRight:
                        case ContentAlignment.MiddleRight:
                        case ContentAlignment.BottomRight:
                            {
                                resizing_left_offset 		=
                                    Math.Max(bounds.Left - _parent.PointToScreen(lastLocation).X, 0);
                                resizing_right_offset 		= 0;

                                break;
                            }
                    }
                }

                // Grows the rectangle by the offsets, so Bounds is the body plus the tail room and
                // VirtualSize gives the body back.
                if (resizing_top_offset > 0)
                {
                    bounds.Y 									-= resizing_top_offset;
                    bounds.Height 								+= resizing_top_offset;
                }

                if (resizing_right_offset > 0)
                {
                    bounds.Width 								+= resizing_right_offset;
                }

                if (resizing_bottom_offset > 0)
                {
                    bounds.Height 								+= resizing_bottom_offset;
                }

                if (resizing_left_offset > 0)
                {
                    bounds.Width 								+= resizing_left_offset;
                    bounds.X 									-= resizing_left_offset;
                }

                Bounds = bounds;

                UpdateBalloon();
                UpdatePath();
                Invalidate(false);
                ResumeLayout();
            }

			/// <summary>
			/// Places the Holder inside the client area. Balloons are inset 2 pixels and reserve a
			/// 16-pixel band for the tail, below the body for top orientations and above it for
			/// bottom ones; plain tips are inset 1 pixel for the painted border. The resize offsets
			/// are then removed. For example, a 200x100 TopRight balloon without offsets gives
			/// (2,2,196,80).
			/// </summary>
			private void UpdateBalloon()
			{
				Rectangle clientRect 						= ClientRectangle;
                if (isBalloon)
                {
					clientRect.Inflate(-2, -2);
					switch (lastOrientation)
					{
						case ContentAlignment.TopLeft:
						case ContentAlignment.TopCenter:
						case ContentAlignment.TopRight:
							clientRect.Height 					-= 16;
							break;
						case ContentAlignment.BottomLeft:
						case ContentAlignment.BottomCenter:
						case ContentAlignment.BottomRight:
							clientRect.Y 						+= 16;
							clientRect.Height 					-= 16;
							break;
					}
                }
                else
                {
					clientRect.Inflate(-1, -1);
                }

				clientRect.Y 								+= resizing_top_offset;
				clientRect.Height 							-= resizing_top_offset;

				clientRect.X 								+= resizing_left_offset;
				clientRect.Width 							-= resizing_left_offset;

				clientRect.Height 							-= resizing_bottom_offset;
				clientRect.Width 							-= resizing_right_offset;

                this.balloonPanel.Location 					= clientRect.Location;
                this.balloonPanel.Size 						= clientRect.Size;
            }

			protected override void OnResize(EventArgs e)
			{
				// Any size change, from code or from a drag, re-lays the Holder and rebuilds the
				// balloon shape.
				base.OnResize(e);
				UpdateBalloon();
				UpdatePath();
			}

			protected override void OnPaintBackground(PaintEventArgs e)
			{
				// Anti-aliasing is switched on only for the outline and the caller's mode is
				// restored afterwards.
				SmoothingMode smoothingMode 				= e.Graphics.SmoothingMode;
				e.Graphics.SmoothingMode 					= SmoothingMode.AntiAlias;

				base.OnPaintBackground(e);

				if (currentPath != null)
				{
					e.Graphics.DrawPath(Pens.Black, currentPath);
				}
				else
				{
					// The plain border rectangle is shrunk by one pixel, so its right and bottom
					// lines fall inside the client area and are visible.
					Rectangle rect 								= ClientRectangle;
					rect.Width 									-= 1;
					rect.Height 								-= 1;
					e.Graphics.DrawRectangle(Pens.Black, rect);
				}
				e.Graphics.SmoothingMode 					= smoothingMode;
			}

			protected override void OnHandleDestroyed(EventArgs e)
			{
				// When the handle goes away, the hook, the parent subscriptions and the hosted
				// control are all released.
				UnhookMouseFromParent();
				SetNewParent(null);
				balloonPanel.SetNewControl(null);
				base.OnHandleDestroyed(e);
			}

			#region Global Parent Mouse Hook

			private void HookMouseToParent()
			{
				// WH_MOUSE with the current thread id installs a hook for this thread's mouse
				// messages only.
				SafeNativeMethods.HookProc hookProcedure	= new SafeNativeMethods.HookProc(ParentHookWinproc);

				// The GCHandle keeps the delegate alive while native code holds a pointer to it;
				// without it the garbage collector could free the callback the hook still calls.
				mouseGCHookHandle				= GCHandle.Alloc(hookProcedure);
				mouseHookHandle					=
					SafeNativeMethods.SetWindowsHookEx(WH_MOUSE, hookProcedure,
													   IntPtr.Zero, SafeNativeMethods.GetCurrentThreadId());
			}

			private void UnhookMouseFromParent()
			{
				// A zero handle means no hook is installed, so calling this twice, from Dispose
				// and from OnHandleDestroyed, unhooks and frees only once.
				if (mouseHookHandle != IntPtr.Zero)
				{
					SafeNativeMethods.UnhookWindowsHookEx(new HandleRef(this, mouseHookHandle));
					mouseHookHandle					= IntPtr.Zero;
					mouseGCHookHandle.Free();
				}
			}

			public IntPtr ParentHookWinproc(int nCode, IntPtr wParam, IntPtr lParam)
			{
				// Only HC_ACTION carries a message to act on. The wParam value is the mouse
				// message: moves run the move check, button and non-client button messages run the
				// click check, and double clicks are ignored.
				if (nCode == HC_ACTION)
				{
					SafeNativeMethods.MOUSEHOOKSTRUCT mouseHookStruct = (SafeNativeMethods.MOUSEHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(SafeNativeMethods.MOUSEHOOKSTRUCT));
					if (mouseHookStruct != null)
					{
						switch ((int)wParam)
						{
							case WM_LBUTTONDBLCLK:
							case WM_RBUTTONDBLCLK:
								break;
					        case WM_MOUSEMOVE:
								InternalMouseMoveCheck();
								break;
							case WM_ACTIVATEAPP:
							case WM_LBUTTONDOWN:
							case WM_RBUTTONDOWN:
							case WM_MBUTTONDOWN:
							case WM_LBUTTONUP:
							case WM_RBUTTONUP:
							case WM_MBUTTONUP:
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
						}
					}
				}
				// Passing every message on lets other hooks and the target window still receive
				// it.
				return SafeNativeMethods.CallNextHookEx(new HandleRef(this, mouseHookHandle), nCode, wParam, lParam);
			}

			/// <summary>
			/// A click anywhere outside the pop-up hides it, subject to a HideTip veto.
			/// </summary>
			private void InternalMouseClickCheck()
			{
				if (!IsPointInTooltipControl)
				{
					if (CanHide())
					{
						Hide();
					}
				}
			}

			/// <summary>
			/// Inside the region but off the pop-up, it starts the reshow heartbeat, whose ticks
			/// decide between moving and hiding. Over the pop-up, a move of 2 or more pixels
			/// refreshes lastOpenTime and so postpones the heartbeat's auto-hide.
			/// </summary>
			private void InternalMouseMoveCheck()
			{
				if (Visible)
				{
					if (IsPointInParentRegion && (!IsPointInTooltipControl))
					{
                        reshowDelayTimer.Start();
					}
					else if (IsPointInTooltipControl)
					{
						Point curr 							= Cursor.Position;
						bool move 							= (Math.Abs(lastCursorPoint.X - curr.X) >= 2) || (Math.Abs(lastCursorPoint.Y - curr.Y) >= 2);
                        if (move)
                        {
                            lastCursorPoint 					= curr;
                            lastOpenTime 						= DateTime.UtcNow;
                        }
					}
				}
			}
			#endregion

			/// <summary>
			/// Walks up the parent chain and matches the exact type only, so subclasses of
			/// DropDownHolder do not count.
			/// </summary>
			private static bool IsDropdownHolder(Control control)
			{
				if (control != null)
				{
					if (control.GetType() == typeof(Cysavan.Net.Internal.EditInPlace.DropDownHolder))
					{
						return true;
					}
					return IsDropdownHolder(control.Parent);
				}
				return false;
			}
			
			/// <summary>
			/// Turns the anchor into the window's top-left corner in parent client coordinates. Top
			/// orientations put the window above the anchor and left ones put it to the left;
			/// middle and center ones centre it. For example, anchor (500,300) with a 200x100
			/// window gives (500,200) for TopRight and (300,300) for BottomLeft. The result is then
			/// clamped to the virtual screen.
			/// </summary>
			private Point AdjustLocation(Point initialLocation, Size tooltipSize, ContentAlignment orientation)
			{
				if (_parent != null)
				{
					initialLocation 			= _parent.PointToScreen(initialLocation);

					switch (orientation)
					{
						case ContentAlignment.TopLeft:
						case ContentAlignment.TopCenter:
						case ContentAlignment.TopRight:
							initialLocation.Y 			-= tooltipSize.Height;
							break;
						case ContentAlignment.MiddleLeft:
						case ContentAlignment.MiddleCenter:
						case ContentAlignment.MiddleRight:
							initialLocation.Y 			-= tooltipSize.Height/2;
							break;
					}

					switch (orientation)
					{
						case ContentAlignment.TopLeft:
						case ContentAlignment.MiddleLeft:
						case ContentAlignment.BottomLeft:
							initialLocation.X 			-= tooltipSize.Width;
							break;
						case ContentAlignment.TopCenter:
						case ContentAlignment.MiddleCenter:
						case ContentAlignment.BottomCenter:
							initialLocation.X 			-= tooltipSize.Width/2;
							break;
					}

					Rectangle 		virtualScreen 		= SystemInformation.VirtualScreen;

					// Top and left are clamped first and bottom and right last, so a window larger
					// than the virtual screen ends up aligned to its bottom-right edge.
					if (initialLocation.Y < virtualScreen.Top)
					{
						initialLocation.Y 				= virtualScreen.Top;
					}

					if (initialLocation.X < virtualScreen.Left)
					{
						initialLocation.X 				= virtualScreen.Left;
					}

					if (initialLocation.Y + tooltipSize.Height > virtualScreen.Bottom)
					{
						initialLocation.Y 				= virtualScreen.Bottom - tooltipSize.Height;
					}

					if (initialLocation.X + tooltipSize.Width > virtualScreen.Right)
					{
						initialLocation.X 				= virtualScreen.Right - tooltipSize.Width;
					}

					initialLocation 				= _parent.PointToClient(initialLocation);
				}

				return initialLocation;
			}
			
			/// <summary>
			/// Asks HideTip handlers only when the window is visible and someone is subscribed; a
			/// KeepVisible set by any handler vetoes the hide. Otherwise it returns true.
			/// </summary>
			private bool CanHide()
			{
				if (HideTip != null && Visible)
				{
					TooltipHideEventArgs arg			= new TooltipHideEventArgs();
					HideTip(this, arg);
					if (arg.KeepVisible)
					{
						return false;
					}
				}

				return true;
			}

			/// <summary>
			/// In balloon mode with a parent, rebuilds the outline used for painting and the clip
			/// region used for the window, both from the body rectangle and the anchor; otherwise
			/// it removes the region.
			/// </summary>
			private void UpdatePath()
			{
				GraphicsPath 	oldPath 				= currentPath;
				Region 			oldRegion 				= curRegion;
				if (isBalloon && _parent != null)
				{
					Rectangle 	virtualBounds 			= VirtualSize;
					// The body comes from VirtualSize in screen coordinates, is converted to
					// client coordinates, and loses the 16-pixel tail band on the same side
					// UpdateBalloon reserves.
					Rectangle 	rect 					= new Rectangle(PointToClient(virtualBounds.Location), virtualBounds.Size);
					switch (lastOrientation)
					{
						case ContentAlignment.TopLeft:
						case ContentAlignment.TopCenter:
						case ContentAlignment.TopRight:
							rect.Height 						-= 16;
							break;
						case ContentAlignment.BottomLeft:
						case ContentAlignment.BottomCenter:
						case ContentAlignment.BottomRight:
							rect.Y 								+= 16;
							rect.Height 						-= 16;
							break;
					}

					Point 		tailPoint 				= PointToClient(_parent.PointToScreen(lastLocation));
					// The painted outline uses a rectangle one pixel smaller than the region, so
					// the stroke lies inside the clipped window.
					currentPath 						= CreatePath(tailPoint, new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1), 7, false);
					curRegion 							= new Region(CreatePath(tailPoint, rect, 7, true));
					Matrix 		matrix 					= new Matrix();
					// Shifting the region by half a pixel lines its edge up with the anti-aliased
					// outline.
					matrix.Translate(-0.5f, -0.5f);
					curRegion.Transform(matrix);
					Region 								= curRegion;
				}
				else
				{
					Region 								= null;
					currentPath 						= null;
					curRegion 							= null;
				}

				// The old path and region are disposed only after the new region is in place, so
				// the window never refers to a disposed region.
				if (oldRegion != null)
				{
					oldPath.Dispose();
					oldRegion.Dispose();
				}
			}

			/// <summary>
			/// Shortens the tail base to 16 pixels at the end nearer the tip, where p is the tip
			/// and p1 and p2 are the base ends. For example, with a base of 106..294 and a tip at
			/// 120, the end becomes 122; with a tip at 280, the start becomes 278.
			/// </summary>
			private static void ComputeTail(ref int p, ref int p1, ref int p2, int tailDist)
			{
				if (Math.Abs(p - p1) < Math.Abs(p - p2))
				{
					p2 									= p1 + (p1 < p2 ? 16 : -16);
				}
				else
				{
					p1 									= p2 - (p2 > p1 ? 16 : -16);
				}
			}

			/// <summary>
			/// Traces a rounded rectangle clockwise from the top-left arc. Each straight side is
			/// replaced by two lines to the tip when the point lies more than 8 pixels beyond that
			/// side. The sides are tested top, right, bottom, then left, and hasTail keeps later
			/// sides from adding a second tail.
			/// </summary>
			private GraphicsPath CreatePath(Point pt, Rectangle rect, int radius, bool outer)
			{
				int 		right 						= rect.X + rect.Width;
				int 		bottom 						= rect.Y + rect.Height;
				int 		innerRight 					= right - radius;
				int 		innerBottom 				= bottom - radius;
				int 		innerLeft 					= rect.X + radius;
				int 		innerTop 					= rect.Y + radius;
				int 		diameter 					= radius * 2;
				int 		arcRight 					= right - diameter;
				int 		arcBottom 					= bottom - diameter;
				bool 		hasTail 					= false;

				GraphicsPath path 						= new GraphicsPath();
				path.StartFigure();

				path.AddArc(rect.X, rect.Y, diameter, diameter, 180f, 90f);
				if (pt.Y + 8 < rect.Y)
				{
					hasTail 							= true;
					int 	tipY 						= pt.Y;
					int 	tipX 						= pt.X;
					int 	start 						= rect.X + 6;
					int 	end 						= rect.Right - 6;
					ComputeTail(ref tipX, ref start, ref end, rect.Top - pt.Y);
					path.AddLine(start, rect.Top, tipX, tipY);
					path.AddLine(tipX, tipY, end, rect.Top);
				}
				else
				{
					path.AddLine(innerLeft, rect.Y, innerRight, rect.Y);
				}

				path.AddArc(arcRight, rect.Y, diameter, diameter, 270f, 90f);
				if (!hasTail && pt.X > rect.Right + 8)
				{
					hasTail 							= true;
					int 	tipY 						= pt.Y;
					int 	start 						= rect.Y + 6;
					int 	end 						= rect.Bottom - 6;
					ComputeTail(ref tipY, ref start, ref end, pt.X - rect.Right);
					path.AddLine(rect.Right, start, pt.X, tipY);
					path.AddLine(pt.X, tipY, rect.Right, end);
				}
				else
				{
					path.AddLine(right, innerTop, right, innerBottom);
				}

				path.AddArc(arcRight, arcBottom, diameter, diameter, 0f, 90f);
				if (!hasTail && pt.Y > rect.Bottom + 8)
				{
					hasTail 							= true;
					int 	tipX 						= pt.X;
					// For the clip region the bottom tip reaches one pixel further, so the pixel
					// drawn at the tip is not clipped away.
					int 	tipY 						= pt.Y + (outer ? 1 : 0);
					int 	start 						= rect.Right - 6;
					int 	end 						= rect.Left + 6;
					ComputeTail(ref tipX, ref start, ref end, pt.Y - rect.Bottom);
					path.AddLine(start, rect.Bottom, tipX, tipY);
					path.AddLine(tipX, tipY, end, rect.Bottom);
				}
				else
				{
					path.AddLine(innerRight, bottom, innerLeft, bottom);
				}

				path.AddArc(rect.X, arcBottom, diameter, diameter, 90f, 90f);
				if (!hasTail && pt.X < rect.Left - 8)
				{
					int 	tipY 						= pt.Y;
					int 	start 						= rect.Bottom - 6;
					int 	end 						= rect.Top + 6;
					ComputeTail(ref tipY, ref start, ref end, rect.Left - pt.X);
					path.AddLine(rect.Left, start, pt.X, tipY);
					path.AddLine(pt.X, tipY, rect.Left, end);
				}
				else
				{
					path.AddLine(rect.X, innerBottom, rect.X, innerTop);
				}

				path.CloseFigure();
				return path;
			}

			#region Panel class

		    /// <summary>
		    /// Child panel that removes the caption style and adds the non-activating and top-most
		    /// extended styles, and paints double-buffered.
		    /// </summary>
		    private sealed class CustomPanel : Control
            {
                public CustomPanel()
                {
                    SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                }

				protected override CreateParams CreateParams
	            {
    	            get
					{
						CreateParams cp = base.CreateParams;

						cp.Style 				= cp.Style & ~WS_CAPTION;
						cp.ExStyle 				= cp.ExStyle | WS_EX_NOACTIVATE; // Prevent from activating
						cp.ExStyle 				= cp.ExStyle | WS_EX_TOPMOST;
						return cp;
					}
				}
            }

			/// <summary>
			/// Content area of the pop-up: a title row docked at the top, a content panel below it
			/// placed by UpdateTitle, and an optional resize bar at the bottom that drags can
			/// resize.
			/// </summary>
			public class Holder : Panel
			{
                /// <summary>
                /// Flags for the edges a drag moves; the grip values combine two edges, and gripTop
                /// pairs the top edge with the right one.
                /// </summary>
                [Flags]
                private enum MouseState
                {
                    none = 0,
                    resizeBottom = 1,
                    resizeRight = 2,
                    resizeLeft = 4,
                    resizeTop = 8,
                    gripBottomLeft = resizeLeft | resizeBottom,
                    gripBottomRight = resizeRight | resizeBottom,
                    gripTop = resizeTop | resizeRight
                }
              	private const bool							hasGripLeft 						= false;
				private const bool							hasGripRight 						= true;

				/// <summary>
				/// Time of the last applied drag step, used to apply at most one resize every 10
				/// ms.
				/// </summary>
				private DateTime 							lastStamp 							= new DateTime(0L);
				private readonly TooltipControl 			owner;
				private readonly Control 					panel;									// Panel used for content control
				private readonly Control 					titlePanel;								// Panel used for title

				private Control 								_control;
				private bool 								closeButton;							// Show close button flag
				/// <summary>
				/// Body rectangle and screen cursor position captured at mouse down; every drag
				/// step is computed from them rather than from the previous step.
				/// </summary>
				private Rectangle 							dragBaseRect;
				private Point 								dragStart;
				private readonly Label 						_defaultControl 					= new Label();
				private bool 								resizable;
				private bool 								resizeUp;
				private Bitmap 								sizeGripGlyph 						= null;
				private Bitmap								sizeLeftGripGlyph					= null;
				private MouseState 							state 								= MouseState.none;
				private Image 								titleIcon;
				private string 								titleText;
				private string 								tooltipText;

				public Holder(TooltipControl owner)
				{
					this.owner 									= owner;
                    SuspendLayout();
					SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
					panel 										= new CustomPanel();
					Controls.Add(panel);
					panel.Dock 									= DockStyle.None;
					// The default label starts as the content and fills the content panel.
					_control 										= _defaultControl;
					_control.Dock 									= DockStyle.Fill;
					panel.Controls.Add(_control);
					// Mouse moves over the content run the owner's move check, so resting on the
					// content counts as being on the pop-up.
					_control.MouseMove							+= OnChildControlMouseMove;

					titlePanel 									= new CustomPanel();
					Controls.Add(titlePanel);
					titlePanel.Dock 							= DockStyle.Top;
					titlePanel.Paint							+= OnTitlePanelPaint;
					titlePanel.MouseClick						+= OnTitlePanelClick;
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
						titleIcon 									= value;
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
						titlePanel.Font 							= value;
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
						panel.Font 									= value;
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
						titleText 									= value;
						UpdateTitle();
					}
				}

				public string ContentText
				{
					get
					{
						return tooltipText;
					}

					// The raw value is kept as given, while the label gets an empty string for
					// null.
					set
					{
						tooltipText 								= value;
						_defaultControl.Text 							= value ?? string.Empty;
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
						closeButton 								= value;
						UpdateTitle();
					}
				}

				public bool Resizable
				{
					get
					{
						return resizable;
					}
					set
					{
						// Only stores the flag inside a layout pass; the space for the bar is
						// taken the next time UpdateTitle runs.
						SuspendLayout();
						resizable 									= value;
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

                protected override void Dispose(bool disposing)
                {
                    if (disposing)
                    {
                        // The grip bitmaps are created lazily while painting, so either may still
                        // be null here.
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
				/// The title wraps by width, so every size change measures it again and repaints
				/// it.
				/// </summary>
				protected override void OnResize(EventArgs e)
				{
					base.OnResize(e);
					UpdateTitle();
					titlePanel.Invalidate(false);
				}

				protected override void OnMouseMove(MouseEventArgs e)
				{
					// Without a drag in progress, only the cursor shape changes to show which edge
					// the pointer is on.
					if (Equals(MouseState.none, state)
						||
						((e.Button & MouseButtons.Left) == 0))
					{
						switch (MoveTypeFromPoint(e.Location))
						{
							case MouseState.resizeBottom:
							case MouseState.resizeTop:
								{
									Cursor		= Cursors.SizeNS;
									break;
								}
							case MouseState.gripBottomRight:
								{
									Cursor		= Cursors.SizeNWSE;
									break;
								}
							case MouseState.gripBottomLeft:
								{
									Cursor		= Cursors.SizeNESW;
									break;
								}
							case MouseState.gripTop:
								{
									Cursor		= Cursors.SizeNWSE;
									break;
								}
							case MouseState.resizeLeft:
							case MouseState.resizeRight:
								{
									Cursor		= Cursors.SizeWE;
									break;
								}
							default:
								{
									Cursor		= null;
									break;
								}
						}
					}
					else
					{
						// Drag steps closer than 10 ms apart are skipped to limit repeated
						// resizes.
						if (DateTime.UtcNow - lastStamp > TimeSpan.FromMilliseconds(10))
						{
							lastStamp					= DateTime.UtcNow;

							Point		dragWindowPoint 	= PointToScreen(e.Location);
							Rectangle	currentVirtualBounds= owner.VirtualSize;
							if ((state & MouseState.resizeBottom) != 0)
							{
								// A bottom drag clamps to the minimum height: a 100-pixel body
								// dragged down 30 pixels becomes 130, while dragged up 80 with a
								// 68-pixel minimum it stops at 68.
								Size		minSize 		= MinDropDownSize;
								currentVirtualBounds.Height 	= Math.Max(minSize.Height, dragBaseRect.Height + (dragWindowPoint.Y - dragStart.Y));
							}

							if ((((int)state)&(int)MouseState.resizeTop) != 0)
							{
								int 		delta				= dragWindowPoint.Y - dragStart.Y;
								// Top, right and left drags apply only while the result stays
								// above the minimum; otherwise that side keeps its current value.
								if (dragBaseRect.Height - delta > MinDropDownSize.Height)
								{
									currentVirtualBounds.Y 		= dragBaseRect.Top + delta;
									currentVirtualBounds.Height	= dragBaseRect.Height - delta;
								}
							}
							

							if ((((int)state)&(int)MouseState.resizeRight) != 0)
							{
								int 		delta				= dragWindowPoint.X - dragStart.X;
								if (dragBaseRect.Width + delta > MinDropDownSize.Width)
								{
									currentVirtualBounds.Width	= dragBaseRect.Width + delta;
								}
							}

							if ((((int)state)&(int)MouseState.resizeLeft) != 0)
							{
								int 		delta				= dragWindowPoint.X - dragStart.X;
								if (dragBaseRect.Width - delta > MinDropDownSize.Width)
								{
									currentVirtualBounds.X 		= dragBaseRect.Left + delta;
									currentVirtualBounds.Width	= dragBaseRect.Width - delta;
								}
							}

							// UserResize runs only for a real change, with all three panels
							// suspended so the layout is done once.
							if (currentVirtualBounds != owner.VirtualSize)
							{
								SuspendLayout();
								panel.SuspendLayout();
								titlePanel.SuspendLayout();
								owner.UserResize(currentVirtualBounds);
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
				/// Maps a point in Holder coordinates to a drag zone. Corners are tested first,
				/// then the horizontal edges, then the vertical ones. For example, with a 200x100
				/// Holder, a 17-pixel grip and a 9-pixel border, (190,95) is gripBottomRight,
				/// (100,95) is resizeBottom, (195,40) is resizeRight, and (5,40) is resizeLeft.
				/// </summary>
				private MouseState MoveTypeFromPoint(Point pt)
				{
					Rectangle 	bottomRightGrip 	= new Rectangle(Width -
												      ResizeGripSize, Height - ResizeGripSize,
					                                  ResizeGripSize, ResizeGripSize);
					Rectangle	bottomLeftGrip		= new Rectangle(0, Height - ResizeGripSize,
					                                  ResizeGripSize, ResizeGripSize);
					Rectangle	TopLeftGrip			= new Rectangle(0, 0,
					                                  ResizeGripSize, ResizeGripSize);
					// The bottom-left grip square returns none before any edge test, so no drag
					// starts there.
					if (!resizeUp && bottomRightGrip.Contains(pt.X, pt.Y))
					{
						return MouseState.gripBottomRight;
					}
					if (!resizeUp && bottomLeftGrip.Contains(pt.X, pt.Y))
					{
						return MouseState.none;
					}
					if (resizeUp && TopLeftGrip.Contains(pt.X, pt.Y))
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
					if (Math.Abs(pt.X) < Width && Math.Abs(pt.X) >= (Width - ResizeBorderSize))
					{
						return MouseState.resizeRight;
					}
					if (Math.Abs(pt.X) <= ResizeBorderSize)
					{
						return MouseState.resizeLeft;
					}
					return MouseState.none;
				}

				protected override void OnMouseDown(MouseEventArgs e)
				{
					// A left press in a zone captures the mouse, so move events keep arriving
					// while the pointer leaves the Holder during the drag.
					if (e.Button == MouseButtons.Left)
					{
						lastStamp					= DateTime.UtcNow;
						state 						= MoveTypeFromPoint(e.Location);
						if (!Equals(MouseState.none, state))
						{
							dragStart 					= PointToScreen(new Point(e.X, e.Y));
							dragBaseRect 				= owner.VirtualSize;
							Capture 					= true;
						}
					}
					base.OnMouseDown(e);
				}

			    protected override void OnMouseLeave(EventArgs e)
				{
					Cursor		= null;
					base.OnMouseLeave(e);
				}

				protected override void OnMouseUp(MouseEventArgs e)
				{
					base.OnMouseUp(e);
					if (e.Button == MouseButtons.Left)
					{
						// Releasing the left button ends the drag and releases the capture.
						state 						= MouseState.none;
						dragStart 					= Point.Empty;
						dragBaseRect 				= Rectangle.Empty;
						Capture 					= false;
					}
				}

				protected override void OnPaint(PaintEventArgs e)
				{
					base.OnPaint(e);
					if (resizable)
					{
						using (Pen pen0 = new Pen(SystemColors.ControlDark, 1.0f))
						{
							// The grip square sits in the bottom-right corner, or the top-right
							// one when resizeUp is set.
							Rectangle rect 				= new Rectangle(
								Width - ResizeGripSize,
								resizeUp ? 0 : 
								Height - ResizeGripSize,
								ResizeGripSize,
								ResizeGripSize);
							e.Graphics.DrawImage(GetSizeGripGlyph(e.Graphics), rect);

							// The separator line runs across the full width at the bar's inner
							// edge; for example, with a height of 100 and an 18-pixel bar it is
							// drawn at y 82.
							int 		edge				= resizeUp ? ResizeBarSize - 1 : Height - ResizeBarSize;
							pen0.DashStyle				= DashStyle.Solid;
							e.Graphics.DrawLine(pen0, 0, edge, Width, edge);
						}
					}
				}

				private Bitmap GetLeftSizeGripGlyph(Graphics g)
				{
					if (sizeLeftGripGlyph == null)
					{
						sizeLeftGripGlyph 							= new Bitmap(ResizeGripSize, ResizeGripSize, g);
						using (Graphics bg = Graphics.FromImage(sizeLeftGripGlyph))
						{
							Matrix mx 				= new Matrix();
							mx.Translate(ResizeGripSize - 2, resizeUp ? ResizeGripSize - 2 : 0);
							mx.Scale(-1, resizeUp ? -1 : 1);
							bg.Transform 			= mx;

							if (ResizeGripSize > 0)
							{
								ControlPaint.DrawSizeGrip(bg, BackColor, 0, 0, ResizeGripSize, ResizeGripSize);
							}

							bg.ResetTransform();
						}
						sizeLeftGripGlyph.MakeTransparent(BackColor);
					}
					return sizeLeftGripGlyph;
				}

				private Bitmap GetSizeGripGlyph(Graphics g)
				{
					if (sizeGripGlyph == null)
					{
						// Drawn once onto the background color and made transparent there, then
						// reused for every later paint.
						sizeGripGlyph 							= new Bitmap(ResizeGripSize, ResizeGripSize, g);
						using (Graphics bg = Graphics.FromImage(sizeGripGlyph))
						{
							if (ResizeGripSize > 0)
							{
								ControlPaint.DrawSizeGrip(bg, BackColor, 0, 0, ResizeGripSize, ResizeGripSize);
							}
						}
						sizeGripGlyph.MakeTransparent(BackColor);
					}
					return sizeGripGlyph;
				}


				/// <summary>
				/// Swaps the hosted content inside the content panel, with null standing for the
				/// default label. The same control again, or null while the label is already shown,
				/// changes nothing. The outgoing control loses the move handler and the incoming
				/// one gains it, so exactly one content control forwards moves.
				/// </summary>
				public void SetNewControl(Control control)
				{
					if ((!Equals(_control, control)))
					{
						if (control != null || (!Equals(_control, _defaultControl)))
						{
							if (_control != null)
							{
								_control.MouseMove			-= OnChildControlMouseMove;
								panel.Controls.Remove(_control);				
							}

							if (control == null)
							{
								control 					= _defaultControl;
							}

							_control 						= control;

							if (_control != null)
							{

								_control.Dock 				= DockStyle.Fill;
								
								panel.Controls.Add(_control);




								_control.MouseMove			+= OnChildControlMouseMove;
							}
						}
					}
				}

				/// <summary>
				/// Sets the title row to its measured height and fills the rest with the content
				/// panel, minus the bar when resizable. That leaves the Holder itself uncovered
				/// only in the bar strip, which is where its resize drags start.
				/// </summary>
				public void UpdateTitle()
				{
					int 				desiredHeight 			= ComputeTitlePanelHeight(titlePanel.Width);
					if (titlePanel.Height != desiredHeight)
					{
						titlePanel.Height 						= desiredHeight;
					}

					panel.Top 									= titlePanel.Height;
					panel.Width 								= ClientRectangle.Width;
					panel.Height 								= ClientRectangle.Height
						                                              -
						                                              (resizable ? ResizeBarSize : 0)
						                                              -
						                                              titlePanel.Height;					
				}

				/// <summary>
				/// Computes height of the tooltip title
				/// </summary>
				/// <param name="width">Available title width</param>
				/// <returns>Height of the title panel</returns>
				public int ComputeTitlePanelHeight(int width)
				{
					int 		desiredHeight 				= 0;
					int 		minWidth 					= 0;
					int 		maxWidth 					= 0;
					if (titleIcon != null)
					{
						desiredHeight 						= titleIcon.Height;
						minWidth 							= titleIcon.Width + 2;
					}

					if (closeButton)
					{
						Image 		cross 					= Resources.icon_delete;
						desiredHeight 						= Math.Max(desiredHeight, cross.Height);
						maxWidth 							= cross.Width + 2;
					}

					if (!(String.IsNullOrEmpty(titleText) || (TitleFont == null)))
					{
						using (StringFormat 	stringFormat 	= new StringFormat())
						{
							using (Graphics 	g				= titlePanel.CreateGraphics())
							{
								SizeF 			size			= g.MeasureString(titleText, TitleFont, width  - (minWidth + maxWidth + 4), stringFormat);
								desiredHeight 					= Math.Max(desiredHeight, (int)size.Height);
							}
						}
					}
					desiredHeight = desiredHeight > 0 ? desiredHeight + 4 : 0;
					return desiredHeight;
				}

				private void OnTitlePanelPaint(object sender, PaintEventArgs e)
				{
					// The text is drawn between the icon on the left and the close glyph on the
					// right, vertically centered, using the same room that ComputeTitlePanelHeight
					// reserves.
					int 			minWidth 					= 0;
					int 			maxWidth 					= 0;

					if (titleIcon != null)
					{
						minWidth 							= titleIcon.Width + 2;
						Rectangle 		gripRect 				= new Rectangle(0, (titlePanel.Height - titleIcon.Height) / 2,
						                                                        titleIcon.Width, titleIcon.Height);
						e.Graphics.DrawImage(titleIcon, gripRect);
					}

					if (closeButton)
					{
						Image 		cross 						= Resources.icon_delete;
						Rectangle 	gripRect 					= new Rectangle(titlePanel.Width - cross.Width, 0,
						                                                        cross.Width, cross.Height);
						e.Graphics.DrawImage(cross, gripRect);
						maxWidth 							= cross.Width + 2;
					}

					if (!(String.IsNullOrEmpty(titleText) || (TitleFont == null)))
					{
						using (StringFormat 	stringFormat 	= new StringFormat())
						{
							using (Brush 		brush 			= new SolidBrush(titlePanel.ForeColor))
							{
								Rectangle 	rc 						= titlePanel.ClientRectangle;
								rc.X 								+= minWidth;
								rc.Width 							-= (minWidth + maxWidth);
								stringFormat.LineAlignment 			= StringAlignment.Center;

								e.Graphics.DrawString(titleText, TitleFont, brush, rc, stringFormat);
							}
						}
					}
				}

				/// <summary>
				/// Hit-tests the same rectangle the glyph is painted in; the hide that follows can
				/// still be vetoed by a HideTip handler.
				/// </summary>
				private void OnTitlePanelClick(object sender, MouseEventArgs e)
				{
					if (closeButton)
					{
						Image cross 				= Resources.icon_delete;
						Rectangle	gripRect 				= new Rectangle(titlePanel.Width - cross.Width, 0, cross.Width, cross.Height);
						if (gripRect.Contains(e.Location))
						{
							owner.HideTooltip();
						}
					}
				}

				private void OnChildControlMouseMove(object sender, MouseEventArgs e)
				{
					owner.InternalMouseMoveCheck();
				}
            }
			#endregion

		    #region Internal member variables

		    /// <summary>
		    /// Balloon shape flag, read by UpdateBalloon, UpdatePath, UserResize and the size
		    /// calculation in InternalShowTooltip.
		    /// </summary>
		    private bool			isBalloon;
		    private bool			moveVisibleTooltip;
		    private bool			keepVisibleOverTooltip;

		    /// <summary>
		    /// When the window opened or was last hovered with movement; the reshow heartbeat
		    /// measures its delays from it.
		    /// </summary>
		    private DateTime		lastOpenTime;
		    /// <summary>
		    /// Cursor position from the last show, hide or move over the pop-up; Show ignores
		    /// requests within 2 pixels of it.
		    /// </summary>
		    private Point			lastCursorPoint;
		    /// <summary>
		    /// Cursor position at the previous heartbeat tick, used only to tell whether the cursor
		    /// moved since then.
		    /// </summary>
		    private Point			openCursorPoint;
		    private bool 			autoResizable 		= true;
		    /// <summary>
		    /// The control the tip belongs to; the anchor, the region and every coordinate
		    /// conversion refer to its client area.
		    /// </summary>
		    private Control			_parent;
		    private GCHandle 		mouseGCHookHandle;
		    private IntPtr			mouseHookHandle;
		    /// <summary>
		    /// Region and anchor in parent client coordinates, last given to Show or set through
		    /// TooltipRegion and TooltipLocation.
		    /// </summary>
		    private Rectangle 		lastParentRegion;
		    private Point 			lastLocation		= Point.Empty;

			private readonly Timer 					initialDelayTimer 						= new Timer();
			private readonly Timer 					autoPopTimer 							= new Timer();
			private readonly Timer 					reshowDelayTimer 						= new Timer();
		    private readonly Holder balloonPanel;
		    private ContentAlignment lastOrientation;
		    private GraphicsPath 		currentPath;

		    private Region				curRegion;

		    /// <summary>
		    /// Extra space beyond the balloon body on each side; it is set by UserResize, reset on
		    /// every show, and subtracted by VirtualSize.
		    /// </summary>
		    private int 				resizing_bottom_offset;
		    private int 				resizing_top_offset;
		    private int 				resizing_left_offset;
		    private int 				resizing_right_offset;

		    #endregion
		}
		#endregion
		#region EnventArgument Classes

		/// <summary>
		/// This class is internally used for raising of ToolTip Opening 
		/// and Closing events
		/// </summary>
		public sealed class TooltipPopupEventArgs : System.ComponentModel.CancelEventArgs
		{
			#region Private Member Variables

			private readonly System.Windows.Forms.Control 				associatedControl;
			private System.Windows.Forms.Control 						customControl;
			private System.Drawing.Point 								location;
			private System.Drawing.ContentAlignment 					orientation;
			private System.Drawing.Size									tooltipSize;
			private string 												text;
			private string												titleText;
			private System.Drawing.Color 								backColor;
			private System.Drawing.Color 								foreColor;

			#endregion

			#region Constructor

			/// <summary>
			/// Passing false to the base starts with Cancel cleared. InternalShowTooltip reads
			/// every settable property again after the handlers run; TooltipSize is the content
			/// size, without the title row or the resize bar.
			/// </summary>
			internal TooltipPopupEventArgs(Control associatedControl, Control customControl, Point location, ContentAlignment orientation, Size tooltipSize, string text, string titleText, Color backColor, Color foreColor) : base(false)
			{
				this.backColor 											= backColor; 
				this.foreColor 											= foreColor;
				this.titleText 											= titleText;
				this.text 												= text;
				this.associatedControl 									= associatedControl;
				this.customControl 										= customControl;
				this.location 											= location;
				this.orientation 										= orientation;
				this.tooltipSize 										= tooltipSize;
			}

			#endregion

			#region Properties & Events

			/// <summary>
			/// Control this tooltip associated
			/// </summary>
			public System.Windows.Forms.Control AssociatedControl 		{ get { return associatedControl; } }

			/// <summary>
			/// Background color of the Next shown tooltip
			/// </summary>
			public System.Drawing.Color BackColor
			{
				get
				{
					 return backColor;
				}
				set
				{
					backColor 				= value;
				}
			}
			/// <summary>
			/// Foreground color of the Next shown tooltip
			/// </summary>
			public System.Drawing.Color ForeColor
			{
				get
				{
					 return foreColor;
				}
				set
				{
					foreColor 				= value;
				}
			}
			/// <summary>
			/// Set any user control as Tooltip content.
			/// This supersedes Text property value
			/// </summary>
			public System.Windows.Forms.Control CustomControl
			{
				get
				{
					 return customControl;
				}
				set
				{
					customControl 			= value;
				}
			}
			/// <summary>
			/// Gets or sets the point at which to show the ToolTip, in client coordinates of the control associated
			/// with the ToolTip. 
			/// </summary>
			public System.Drawing.Point Location
			{
				get
				{
					 return location;
				}
				set
				{
					location 				= value;
				}
			}

			/// <summary>
			/// Gets or sets preffered tooltip displayoing orientation
			/// </summary>
			public System.Drawing.ContentAlignment Orientation
			{
				get
				{
					 return orientation;
				}
				set
				{
					orientation 			= value;
				}
			}

			/// <summary>
			/// Gets or sets tooltip windows size
			/// </summary>
			public System.Drawing.Size TooltipSize
			{
				get
				{
					 return tooltipSize;
				}
				set
				{
					tooltipSize 			= value;
				}
			}

			/// <summary>
			/// Gets or sets a text associated with this ToolTip
			/// </summary>
			public string Text
			{
				get
				{
					 return text;
				}
				set
				{
					text 					= value;
				}
			}

			/// <summary>
			/// Gets or sets title of the ToolTip
			/// </summary>
			public string TitleText
			{
				get
				{
					 return titleText;
				}
				set
				{
					titleText 				= value;
				}
			}

			#endregion
		}
		#endregion

		#region ToolTipInfo class

		public class TooltipInfo
		{
			#region Constructor

			/// <summary>
			/// Hooks the control's MouseMove for the entry's whole life; Remove takes the handler
			/// off again.
			/// </summary>
			internal TooltipInfo(ToolTip component, Control parent)
			{
				this.component = component;
				associatedControl = parent;
				parent.MouseMove += OnMouseMove;
			}

			#endregion

			#region Variables

			private readonly ToolTip component;
			private readonly Control associatedControl;
			private Control customControl;
			private Point location;
			private Rectangle region;
			private string text;
			private bool enabled = true;

			#endregion

			#region Properties

			public Control CustomControl
			{
				get { return customControl; }
				// Each setter refreshes the pop-up through Update, but only while this entry is
				// the active one.
				set { customControl = value; Update(); }
			}

			public Rectangle Region
			{
				get { return region; }
				set { region = value; Update(); }
			}

			public bool Enabled
			{
				get { return enabled; }
				set { enabled = value; Update(); }
			}

			public Control AssociatedControl
			{
				get { return associatedControl; }
			}

			public Point Location
			{
				get { return location; }
				set { location = value; Update(); }
			}

			public string Text
			{
				get { return text; }
				set { text = value; Update(); }
			}

			#endregion
			#region Internal Methods

			/// <summary>
			/// When this entry is the active one, it clears it and puts the default label back into
			/// the pop-up. It then unhooks the control and drops the dictionary entry, so a later
			/// indexer read creates a new entry.
			/// </summary>
			public void Remove()
			{
				var info 						= component.ActiveTooltip;
				if (info != null && ReferenceEquals(info, this))
				{
					component.activeParent 			= null;
					component.tooltipControl.SetNewControl(null);
				}
				associatedControl.MouseMove 	-= OnMouseMove;
				component.tooltips.Remove(associatedControl);
				component.UnSubscribeForControl(associatedControl);
			}

			#endregion

			#region Private Methods

			/// <summary>
			/// Becomes the active entry only while the pop-up is hidden, so moving onto another
			/// registered control keeps the shown tip until it closes. When the component is
			/// active, the entry's text, control and parent are loaded into the shared form.
			/// </summary>
			private void OnMouseMove(object sender, MouseEventArgs e)
			{
				if ((!ReferenceEquals(component.activeParent, this))
					&&
					(!component.tooltipControl.Visible))
				{
					if (component.active)
					{
						component.tooltipControl.ContentText 	= text;
						component.tooltipControl.SetNewParent(associatedControl);
						component.tooltipControl.SetNewControl(customControl);
					}
					component.activeParent 					= this;
				}
				if (component.CanShow(this))
				{
					Rectangle region 						= this.region;
					if ((region.Width == 0) && (region.Height == 0))
					{
						region 									= associatedControl.ClientRectangle;
					}

					Point loc 								= component.GetStartLocation();
					// The anchor is stored before Show, so a moving tip follows the cursor even
					// when Show drops the request for being within 2 pixels.
					component.tooltipControl.TooltipLocation = loc;
					component.tooltipControl.Show(region, loc, component.orientation);
				}
			}

			/// <summary>
			/// Refreshes the shared form for this entry when it is the active one and the component
			/// is active. A still-showable entry gets its text, control and region pushed into the
			/// form and a new Show request; one that can no longer show is hidden instead.
			/// </summary>
			private void Update()
			{
				var info 										= component.ActiveTooltip;
				if (info != null && ReferenceEquals(info, this) && component.active)
				{
					if (component.CanShow(this))
					{
						component.tooltipControl.ContentText 	= text;
						component.tooltipControl.SetNewControl(CustomControl);

						Rectangle 		region 					= this.region;
						if ((region.Width == 0) && (region.Height == 0))
						{
							region 									= associatedControl.ClientRectangle;
						}

						Point loc 								= component.GetStartLocation();
						
						component.tooltipControl.TooltipRegion 	= region;
						component.tooltipControl.Show(region, loc, component.orientation);
					}
					else
					{
						component.tooltipControl.HideTooltip();
					}
				}
			}
			#endregion
		}
		#endregion
	}
}
