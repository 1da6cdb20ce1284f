using System.Windows.Forms;

namespace Cysavan.Net.Demo.Internal
{
	/// <summary>
	/// Summary description for UserControl.
	/// </summary>
	public class ExampleHolder : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Control	currentControl; 

        private System.ComponentModel.IContainer components;
		
		public ExampleHolder()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		/// <summary>
		/// The previous control is disposed, so a caller must not reuse it. Null only clears the
		/// holder.
		/// </summary>
		public void SetControl(System.Windows.Forms.Control control)
		{
			// Suspending layout makes the remove and the add cost a single layout pass.
			SuspendLayout();

			// Remove current control
			if (currentControl != null)
			{
				Controls.Remove(currentControl);
				currentControl.Dispose();
				currentControl = null;
			}
			
			// Create new control
			if (control != null)
			{
				currentControl = control;
				if (currentControl != null)
				{
					currentControl.SuspendLayout();
					Controls.Add(currentControl);
					// Dock is set after Add so the control fills this holder.
					currentControl.Dock = DockStyle.Fill;
					currentControl.ResumeLayout(false);
				}
			}
			ResumeLayout(true);
		}


		/// <summary>
		/// The type must have a public parameterless constructor and derive from Control, or the
		/// cast throws.
		/// </summary>
		public void SetControl(System.Type controlType)
		{
			SuspendLayout();

			// Remove current control
			if (currentControl != null)
			{
				Controls.Remove(currentControl);
				currentControl.Dispose();
				currentControl = null;
			}
			
			// Create new control
			if (controlType != null)
			{
				currentControl = (Control)System.Activator.CreateInstance(controlType);
				if (currentControl != null)
				{
					currentControl.SuspendLayout();
					Controls.Add(currentControl);
					currentControl.Dock = DockStyle.Fill;
					currentControl.ResumeLayout(false);
				}
			}
			ResumeLayout(true);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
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
			// ExampleHolder
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.Name = "ExampleHolder";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
