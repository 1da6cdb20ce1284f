using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Design	{

	// Summary:
	//     Designer for the round button that repaints it while the mouse is over it.
	public class RoundButtonDesigner		: ControlDesigner	{
		#region Fields		
		private RoundButton _button;
		private bool _lastActiveState;
	
		private Timer timer;
		
		#endregion

		#region Constructors		
		public RoundButtonDesigner()		{								}
		#endregion

		#region Methods		
		private void OnTick(object sender, EventArgs e)		{
			// While the mouse was over the button, a 30 ms timer polls for the button to return to
			// Normal. It then repaints once, and the timer is stopped and released.
			if(_lastActiveState && _button.State == StateButton.Normal)			{
				_lastActiveState = false;

				if(_button != null && _button.IsHandleCreated && !_button.IsDisposed)				{
					_button.Invalidate();
				}
			
				timer.Stop();
				timer.Dispose();
				timer = null;
			}
		}
		
		// Summary:
		//     Releases the timer used by the designer.
		protected override void Dispose(bool disposing)		{
			if(disposing)			{
				if(timer != null)				{
					timer.Tick	-= new EventHandler(OnTick);
					timer.Dispose();							
					timer = null;
				}
			}
			base.Dispose(disposing);
		}
		
		//
		// Summary:
		//     Initializes the designer with the specified component.
		//
		// Parameters:
		//   component:
		//     The System.ComponentModel.IComponent to associate the designer with.
		public override void Initialize(IComponent component)		{
			_button = (RoundButton)component;
			base.Initialize(component);			
		}
		
		//
		// Summary:
		//     Determines whether the given point over the designed control.
		//
		// Parameters:
		//   pt:
		//     Point to check
		//
		// Returns:
		//     the result of the base designer
		protected override bool GetHitTest(Point point)		{
			// The designer hit test runs while the mouse moves over the control. This starts the
			// polling timer once and repaints so that the hover state is shown.
			if(!_lastActiveState)
			{
				if(timer == null)
				{
					timer = new Timer();
					timer.Interval = 30;
					timer.Tick += new EventHandler(OnTick);
					timer.Start();
				}
								
				_button.Invalidate();
				_lastActiveState = true;
			}
			return base.GetHitTest(point);
		}
		
		//
		// Summary:
		//     Repaints the button and starts the timer when the cursor is set.
		protected override void OnSetCursor()		{
			base.OnSetCursor();
		
			_button.Invalidate();
			
			if(timer == null)			{
				timer = new Timer();
				timer.Interval = 30;
				timer.Tick += new EventHandler(OnTick);
				timer.Start();
			}
		}
		#endregion
	}
}
