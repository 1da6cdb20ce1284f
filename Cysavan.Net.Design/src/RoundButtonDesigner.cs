/*
 * Design-time support for RoundButton that keeps the button repainted while the mouse is over it
 * in the designer. Hit tests and cursor updates invalidate the button and start a 30 ms timer if
 * none is running. A tick that sees the button's State at 0 after an active period repaints once
 * more and disposes the timer. The timer field and _lastActiveState are shared across these calls.
 */
using System.Drawing;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Security.Permissions;
using System;
using System.Windows.Forms;
using System.Security.AccessControl;
using Cysavan.Net.Ui;
using System.Drawing.Drawing2D;

namespace Cysavan.Net.Design
{
	/// <summary>
	/// Round button designer.
	/// </summary>
	public class RoundButtonDesigner : ControlDesigner
	{
		RoundButton _button;
		/// <summary>
		/// Set when a hit test repaints; a tick clears it once State is 0, so the next hit test
		/// repaints again.
		/// </summary>
		bool _lastActiveState;
		Timer timer;

		void OnTick(object sender, EventArgs e)
		{
			if (_lastActiveState && _button.State == 0)
			{
				_lastActiveState = false;
				if (_button != null && _button.IsHandleCreated && !_button.IsDisposed)
					_button.Invalidate();

				// The timer ends itself here; the next hit test or cursor update creates a new
				// one.
				timer.Stop();
				timer.Dispose();
				timer = null;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (timer != null)
				{
					this.timer.Tick -= new EventHandler(this.OnTick);
					this.timer.Dispose();
					this.timer = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Called by framework initializing this designer.
		/// </summary>
		/// <param name="component">Button to design</param>
		public override void Initialize(IComponent component)
		{
			_button = (RoundButton)component;
			base.Initialize(component);
		}

		/// <summary>
		/// Gets whether or not specified point was over this control.
		/// </summary>
		/// <returns>Yest/</returns>
		protected override bool GetHitTest(System.Drawing.Point point)
		{
			// Only the first hit test of an active period repaints and may start the timer; later
			// hit tests go straight to the base class.
			if (!_lastActiveState)
			{
				if (timer == null)
				{
					this.timer = new Timer();
					this.timer.Interval = 30;
					this.timer.Tick += new EventHandler(this.OnTick);
					this.timer.Start();
				}

				_button.Invalidate();
				_lastActiveState = true;
			}
			return base.GetHitTest(point);
		}

		protected override void OnSetCursor()
		{
			base.OnSetCursor();
			_button.Invalidate();

			if (timer == null)
			{
				this.timer = new Timer();
				this.timer.Interval = 30;
				this.timer.Tick += new EventHandler(this.OnTick);
				this.timer.Start();
			}
		}
	}
}
