#region Using Directives
using System;
using System.Windows.Forms;
using System.Drawing;

#endregion

namespace Cysavan.Net.Demo.Internal
{
    /// <summary>
    /// Displays user control.
    /// </summary>
    public partial class ExampleHolder : UserControl
    {
		private Control _currentControl;

		/// <summary>
		/// Initializes a new instance of the ExampleHolder type.
		/// </summary>
        public ExampleHolder()
        {
            InitializeComponent();
			// Double buffering reduces flicker when examples are swapped.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

		/// <summary>
		/// Assigns the control to hold.
		/// </summary>
		/// <param name="control">A control to hold.</param>
		public void SetControl(Control control)
		{
			SuspendLayout();

			// The previous control is removed and disposed, so callers must not reuse it. Passing
			// null only clears the holder.
			if (_currentControl != null)
			{
				Controls.Remove(_currentControl);
				_currentControl.Dispose();
				_currentControl = null;
			}

			if (control != null)
			{
				_currentControl = control;
				// Sized to the client area before it is added, so docking starts from the final
				// size.
				_currentControl.Size = ClientRectangle.Size;
				_currentControl.SuspendLayout();
				Controls.Add(_currentControl);
				_currentControl.Dock = DockStyle.Fill;
				_currentControl.ResumeLayout(false);
			}

			ResumeLayout(true);
		}

		/// <summary>
		/// Assigns the control type to hold.
		/// </summary>
		/// <param name="controlType">A control type to hold.</param>
		public void SetControl(Type controlType)
		{
			SuspendLayout();

			if (_currentControl != null)
			{
				Controls.Remove(_currentControl);
				_currentControl.Dispose();
				_currentControl = null;
			}

			if (controlType != null)
			{
				// The type must derive from Control and have a public parameterless constructor,
				// or this throws.
				_currentControl = (Control)Activator.CreateInstance(controlType);
				// Kept hidden until docked so it never shows at an interim size.
				_currentControl.Visible = false;
				_currentControl.Size = ClientRectangle.Size;
				_currentControl.SuspendLayout();
				Controls.Add(_currentControl);
				_currentControl.Dock = DockStyle.Fill;
				_currentControl.ResumeLayout();
				_currentControl.Visible = true;
			}

			ResumeLayout(true);
		}

		
		#region Clean Up Code
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#endregion
    }
}
