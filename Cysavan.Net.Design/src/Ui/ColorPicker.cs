/*
 * A Windows Forms control for editing one ARGB color through a saturation/value palette, a hue
 * bar, an alpha bar and text boxes for HSV, ARGB and hex. The bars and the palette hold the real
 * state, and the color is recomputed from them on every read. UpdateColors rewrites every text box
 * and the preview from that state. Text box edits write back into the bars or palette, whose
 * change events refresh the display and raise ColorChanged. The _changing flag stops handlers from
 * reacting to values the control writes itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

namespace Cysavan.Net.Design.Ui
{
	/// <summary>
	/// Summary description for ColorPicker.
	/// </summary>
	[ToolboxItem(false)]
	internal class ColorPicker : UserControl
	{
		/// <summary>
		/// While true, text box handlers ignore changes and bar or palette handlers do not raise
		/// ColorChanged.
		/// </summary>
		private bool _changing = false;

		public event EventHandler<EventArgs> ColorChanged;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Cysavan.Net.Design.Ui.Palette palette;
		private Cysavan.Net.Design.Ui.HueBar hueBar;
		private Cysavan.Net.Design.Ui.TransparencyBar transparencyBar;
		private NumericTextBox tbH;
		private NumericTextBox tbS;
		private NumericTextBox tbV;
		private Cysavan.Net.Design.Ui.ColorExample colorExample1;
		private NumericTextBox tbG;
		private NumericTextBox tbR;
		private NumericTextBox tbA;
		private NumericTextBox tbB;
		private NumericTextBox tbHex;

		public ColorPicker()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Pushes alpha 0 into the bars and palette, which also fills the text boxes.
			this.InternalColor = Color.Transparent;
		}

		public Color Color
		{
			get
			{
				return this.InternalColor;
			}
			set
			{
				// Held around the write so the bar and palette events it triggers do not raise
				// ColorChanged back to the caller.
				_changing = true;
				this.InternalColor = value;
				_changing = false;
			}
		}

		private Color InternalColor
		{
			get
			{
				// The hue bar stores 360 minus the hue, and the palette stores 1 minus the value,
				// so both are inverted back here; for example, a bar value of 240 means hue 120.
				return Color.FromArgb(
					transparencyBar.AlphaValue,
					HsvColor.ToRgb(360 - hueBar.Value, palette.S, 1-palette.V)
					);
			}
			set
			{
				// Hue 0 would give 360, which is outside the bar's 0..359 range, so the next line
				// maps it to 0.
				var h = 360 - new HsvColor(value).H;
				h = Math.Abs(h - 360) < 0.0001 ? 0 : h;
				hueBar.Value = h;
				transparencyBar.AlphaValue = value.A;
				palette.S = new HsvColor(value).S;
				palette.V = 1 - new HsvColor(value).V;
				UpdateColors();
			}
		}

		private void hueBar_ValueChanged(object sender, EventArgs e)
		{
			// The palette takes the true hue, not the inverted bar value.
			palette.H = 360 - hueBar.Value;
			UpdateColors();
			if (_changing == false && this.ColorChanged != null)
				ColorChanged(this, EventArgs.Empty);
		}

		private void UpdateColors()
		{
			// The modulo shows a bar value of 0 as hue 0 rather than 360.
			tbH.Text = String.Format("{0:0}", (360 - hueBar.Value) % 360);
			tbS.Text = String.Format("{0:0}", 100 * palette.S);
			tbV.Text = String.Format("{0:0}", 100 * (1 - palette.V));

			// Each InternalColor read recomputes the color from the bars and palette.
			tbA.Text = String.Format("{0:0}", this.InternalColor.A);
			tbR.Text = String.Format("{0:0}", this.InternalColor.R);
			tbG.Text = String.Format("{0:0}", this.InternalColor.G);
			tbB.Text = String.Format("{0:0}", this.InternalColor.B);

			this.colorExample1.Color = this.InternalColor;

			// Eight hex digits in AARRGGBB order, so opaque red shows as FFFF0000.
			tbHex.Text = String.Format("{0:X2}{1:X2}{2:X2}{3:X2}",
				this.InternalColor.A,
				this.InternalColor.R,
				this.InternalColor.G,
				this.InternalColor.B
			);
		}

		private void transparencyBar1_ValueChanged(object sender, EventArgs e)
		{
			UpdateColors();
			if (_changing == false && this.ColorChanged != null)
				ColorChanged(this, EventArgs.Empty);
		}

		private void palette_ColorChanged(object sender, EventArgs e)
		{
			UpdateColors();
			if (_changing == false && this.ColorChanged != null)
				ColorChanged(this, EventArgs.Empty);
		}

		private void tbH_ValueChanged(object sender, EventArgs e)
		{
			if (_changing) return;
			_changing = true;
			// A hue of 0 becomes 360 % 360 = 0, which keeps it within the bar's range.
			hueBar.Value = (360 - tbH.Value) % 360;
			this.UpdateColors();
			_changing = false;
		}

		private void tbS_ValueChanged(object sender, EventArgs e)
		{
			if (_changing) return;
			_changing = true;
			palette.S = tbS.Value / 100D;
			this.UpdateColors();
			_changing = false;
		}

		private void tbV_ValueChanged(object sender, EventArgs e)
		{
			if (_changing) return;
			_changing = true;
			// For example, a V of 75 is stored as palette.V 0.25.
			palette.V = 1 - tbV.Value / 100D;
			UpdateColors();
			_changing = false;
		}

		private void tbA_ValueChanged(object sender, EventArgs e)
		{
			if (_changing) return;
			_changing = true;
			// The box's 0..255 bounds let the value fit in a byte.
			transparencyBar.AlphaValue = (byte)tbA.Value;
			this.UpdateColors();
			_changing = false;
		}

		private void tbR_ValueChanged(object sender, EventArgs e)
		{
			if (_changing) return;
			_changing = true;
			// Only one channel is replaced and the others are kept. The setter then converts the
			// RGB result back into hue, saturation and value.
			this.InternalColor = Color.FromArgb(this.InternalColor.A, (int)tbR.Value, this.InternalColor.G, this.InternalColor.B);
			UpdateColors();
			_changing = false;
		}

		private void tbG_ValueChanged(object sender, EventArgs e)
		{
			if (_changing) return;
			_changing = true;
			this.InternalColor = Color.FromArgb(this.InternalColor.A, this.InternalColor.R, (int)tbG.Value, this.InternalColor.B);
			UpdateColors();
			_changing = false;
		}

		private void tbB_ValueChanged(object sender, EventArgs e)
		{
			if (_changing) return;
			_changing = true;
			this.InternalColor = Color.FromArgb(this.InternalColor.A, this.InternalColor.R, this.InternalColor.G, (int)tbB.Value);
			UpdateColors();
			_changing = false;
		}

		private void tbHex_ValueChanged(object sender, EventArgs e)
		{
			if (_changing) return;
			_changing = true;
			// The 32-bit value is read as AARRGGBB, so FF0000FF gives opaque blue.
			Color c = Color.FromArgb((int)tbHex.Value);
			this.InternalColor = c;
			UpdateColors();
			_changing = false;
		}

		#region Key Forwarding
		/// <summary>
		/// Only Return and Escape from child controls are re-raised as this control's own key
		/// events; other keys stay with the child.
		/// </summary>
		private void ForwardKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Return:
				case Keys.Escape:
					this.OnKeyDown(e);
					break;
			}
		}
		private void ForwardKeyUp(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Return:
				case Keys.Escape:
					this.OnKeyUp(e);
					break;
			}
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Components are disposed only on an explicit dispose, not from a finalizer.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tbV = new Cysavan.Net.Design.Ui.NumericTextBox();
			this.tbS = new Cysavan.Net.Design.Ui.NumericTextBox();
			this.tbH = new Cysavan.Net.Design.Ui.NumericTextBox();
			this.tbB = new Cysavan.Net.Design.Ui.NumericTextBox();
			this.tbG = new Cysavan.Net.Design.Ui.NumericTextBox();
			this.tbR = new Cysavan.Net.Design.Ui.NumericTextBox();
			this.tbA = new Cysavan.Net.Design.Ui.NumericTextBox();
			this.tbHex = new Cysavan.Net.Design.Ui.NumericTextBox();
			this.colorExample1 = new ColorExample();
			this.transparencyBar = new TransparencyBar();
			this.hueBar = new HueBar();
			this.palette = new Palette();
			System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
			System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
			System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
			System.Windows.Forms.GroupBox groupBox2 = new System.Windows.Forms.GroupBox();
			System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label8 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label9 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label10 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label7 = new System.Windows.Forms.Label();
			groupBox1.SuspendLayout();
			groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(14, 20);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(15, 13);
			label1.TabIndex = 3;
			label1.Text = "H";
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(14, 41);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(14, 13);
			label2.TabIndex = 4;
			label2.Text = "S";
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.Location = new System.Drawing.Point(14, 62);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(14, 13);
			label3.TabIndex = 5;
			label3.Text = "V";
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(label5);
			groupBox1.Controls.Add(label4);
			groupBox1.Controls.Add(this.tbV);
			groupBox1.Controls.Add(label1);
			groupBox1.Controls.Add(this.tbS);
			groupBox1.Controls.Add(label2);
			groupBox1.Controls.Add(this.tbH);
			groupBox1.Controls.Add(label3);
			groupBox1.Location = new System.Drawing.Point(373, 48);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(119, 88);
			groupBox1.TabIndex = 9;
			groupBox1.TabStop = false;
			groupBox1.Text = "HSV";
			// 
			// label5
			// 
			label5.AutoSize = true;
			label5.Location = new System.Drawing.Point(99, 41);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(15, 13);
			label5.TabIndex = 10;
			label5.Text = "%";
			// 
			// label4
			// 
			label4.AutoSize = true;
			label4.Location = new System.Drawing.Point(99, 62);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(15, 13);
			label4.TabIndex = 9;
			label4.Text = "%";
			// 
			// tbV
			// 
			this.tbV.Location = new System.Drawing.Point(33, 59);
			this.tbV.MaxValue = ((uint)(100u));
			this.tbV.MinValue = ((uint)(0u));
			this.tbV.Name = "tbV";
			this.tbV.Size = new System.Drawing.Size(63, 20);
			this.tbV.TabIndex = 8;
			this.tbV.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbV.Value = ((uint)(0u));
			this.tbV.ValueChanged += new System.EventHandler<System.EventArgs>(this.tbV_ValueChanged);
			this.tbV.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyDown);
			this.tbV.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyUp);
			// 
			// tbS
			// 
			this.tbS.Location = new System.Drawing.Point(33, 38);
			this.tbS.MaxValue = ((uint)(100u));
			this.tbS.MinValue = ((uint)(0u));
			this.tbS.Name = "tbS";
			this.tbS.Size = new System.Drawing.Size(63, 20);
			this.tbS.TabIndex = 7;
			this.tbS.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbS.Value = ((uint)(0u));
			this.tbS.ValueChanged += new System.EventHandler<System.EventArgs>(this.tbS_ValueChanged);
			this.tbS.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyDown);
			this.tbS.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyUp);
			// 
			// tbH
			// 
			this.tbH.Location = new System.Drawing.Point(33, 17);
			this.tbH.MaxValue = ((uint)(359u));
			this.tbH.MinValue = ((uint)(0u));
			this.tbH.Name = "tbH";
			this.tbH.Size = new System.Drawing.Size(63, 20);
			this.tbH.TabIndex = 6;
			this.tbH.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbH.Value = ((uint)(0u));
			this.tbH.ValueChanged += new System.EventHandler<System.EventArgs>(this.tbH_ValueChanged);
			this.tbH.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyDown);
			this.tbH.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyUp);
			// 
			// groupBox2
			// 
			groupBox2.Controls.Add(this.tbB);
			groupBox2.Controls.Add(label6);
			groupBox2.Controls.Add(this.tbG);
			groupBox2.Controls.Add(label8);
			groupBox2.Controls.Add(this.tbR);
			groupBox2.Controls.Add(label9);
			groupBox2.Controls.Add(this.tbA);
			groupBox2.Controls.Add(label10);
			groupBox2.Location = new System.Drawing.Point(373, 140);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new System.Drawing.Size(119, 106);
			groupBox2.TabIndex = 11;
			groupBox2.TabStop = false;
			groupBox2.Text = "ARGB";
			// 
			// tbB
			// 
			this.tbB.Location = new System.Drawing.Point(30, 81);
			this.tbB.MaxValue = ((uint)(255u));
			this.tbB.MinValue = ((uint)(0u));
			this.tbB.Name = "tbB";
			this.tbB.Size = new System.Drawing.Size(63, 20);
			this.tbB.TabIndex = 10;
			this.tbB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbB.Value = ((uint)(0u));
			this.tbB.ValueChanged += new System.EventHandler<System.EventArgs>(this.tbB_ValueChanged);
			this.tbB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyDown);
			this.tbB.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyUp);
			// 
			// label6
			// 
			label6.AutoSize = true;
			label6.Location = new System.Drawing.Point(10, 84);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(14, 13);
			label6.TabIndex = 9;
			label6.Text = "B";
			// 
			// tbG
			// 
			this.tbG.Location = new System.Drawing.Point(30, 60);
			this.tbG.MaxValue = ((uint)(255u));
			this.tbG.MinValue = ((uint)(0u));
			this.tbG.Name = "tbG";
			this.tbG.Size = new System.Drawing.Size(63, 20);
			this.tbG.TabIndex = 8;
			this.tbG.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbG.Value = ((uint)(0u));
			this.tbG.ValueChanged += new System.EventHandler<System.EventArgs>(this.tbG_ValueChanged);
			this.tbG.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyDown);
			this.tbG.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyUp);
			// 
			// label8
			// 
			label8.AutoSize = true;
			label8.Location = new System.Drawing.Point(10, 21);
			label8.Name = "label8";
			label8.Size = new System.Drawing.Size(14, 13);
			label8.TabIndex = 3;
			label8.Text = "A";
			// 
			// tbR
			// 
			this.tbR.Location = new System.Drawing.Point(30, 39);
			this.tbR.MaxValue = ((uint)(255u));
			this.tbR.MinValue = ((uint)(0u));
			this.tbR.Name = "tbR";
			this.tbR.Size = new System.Drawing.Size(63, 20);
			this.tbR.TabIndex = 7;
			this.tbR.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbR.Value = ((uint)(0u));
			this.tbR.ValueChanged += new System.EventHandler<System.EventArgs>(this.tbR_ValueChanged);
			this.tbR.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyDown);
			this.tbR.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyUp);
			// 
			// label9
			// 
			label9.AutoSize = true;
			label9.Location = new System.Drawing.Point(10, 42);
			label9.Name = "label9";
			label9.Size = new System.Drawing.Size(15, 13);
			label9.TabIndex = 4;
			label9.Text = "R";
			// 
			// tbA
			// 
			this.tbA.Location = new System.Drawing.Point(30, 18);
			this.tbA.MaxValue = ((uint)(255u));
			this.tbA.MinValue = ((uint)(0u));
			this.tbA.Name = "tbA";
			this.tbA.Size = new System.Drawing.Size(63, 20);
			this.tbA.TabIndex = 6;
			this.tbA.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbA.Value = ((uint)(0u));
			this.tbA.ValueChanged += new System.EventHandler<System.EventArgs>(this.tbA_ValueChanged);
			this.tbA.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyDown);
			this.tbA.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyUp);
			// 
			// label10
			// 
			label10.AutoSize = true;
			label10.Location = new System.Drawing.Point(10, 63);
			label10.Name = "label10";
			label10.Size = new System.Drawing.Size(15, 13);
			label10.TabIndex = 5;
			label10.Text = "G";
			// 
			// label7
			// 
			label7.AutoSize = true;
			label7.Location = new System.Drawing.Point(257, 224);
			label7.Name = "label7";
			label7.Size = new System.Drawing.Size(14, 13);
			label7.TabIndex = 13;
			label7.Text = "#";
			// 
			// tbHex
			// 
			this.tbHex.HexDecimal = true;
			this.tbHex.Location = new System.Drawing.Point(278, 221);
			this.tbHex.MaxValue = ((uint)(4294967295u));
			this.tbHex.MinValue = ((uint)(0u));
			this.tbHex.Name = "tbHex";
			this.tbHex.Size = new System.Drawing.Size(90, 20);
			this.tbHex.TabIndex = 12;
			this.tbHex.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbHex.Value = ((uint)(0u));
			this.tbHex.ValueChanged += new System.EventHandler<System.EventArgs>(this.tbHex_ValueChanged);
			this.tbHex.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyDown);
			this.tbHex.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyUp);
			// 
			// colorExample1
			// 
			this.colorExample1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.colorExample1.Color = System.Drawing.Color.Empty;
			this.colorExample1.Location = new System.Drawing.Point(252, 55);
			this.colorExample1.Name = "colorExample1";
			this.colorExample1.Size = new System.Drawing.Size(116, 116);
			this.colorExample1.TabIndex = 10;
			this.colorExample1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyDown);
			this.colorExample1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyUp);
			// 
			// transparencyBar
			// 
			this.transparencyBar.Location = new System.Drawing.Point(251, 24);
			this.transparencyBar.MaxValue = 1;
			this.transparencyBar.MinValue = 0;
			this.transparencyBar.Name = "transparencyBar";
			this.transparencyBar.Size = new System.Drawing.Size(242, 20);
			this.transparencyBar.TabIndex = 2;
			this.transparencyBar.Text = "transparencyBar1";
			this.transparencyBar.Value = 0;
			this.transparencyBar.ValueChanged += new System.EventHandler<System.EventArgs>(this.transparencyBar1_ValueChanged);
			this.transparencyBar.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyDown);
			this.transparencyBar.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyUp);
			// 
			// hueBar
			// 
			this.hueBar.Location = new System.Drawing.Point(251, 0);
			this.hueBar.MaxValue = 359;
			this.hueBar.MinValue = 0;
			this.hueBar.Name = "hueBar";
			this.hueBar.Size = new System.Drawing.Size(242, 22);
			this.hueBar.TabIndex = 1;
			this.hueBar.Text = "hueBar1";
			this.hueBar.Value = 0;
			this.hueBar.ValueChanged += new System.EventHandler<System.EventArgs>(this.hueBar_ValueChanged);
			this.hueBar.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyDown);
			this.hueBar.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyUp);
			// 
			// palette
			// 
			this.palette.H = 0D;
			this.palette.Location = new System.Drawing.Point(0, 0);
			this.palette.Name = "palette";
			this.palette.S = 0D;
			this.palette.Size = new System.Drawing.Size(246, 246);
			this.palette.TabIndex = 0;
			this.palette.V = 0D;
			this.palette.ColorChanged += new System.EventHandler<System.EventArgs>(this.palette_ColorChanged);
			this.palette.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyDown);
			this.palette.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ForwardKeyUp);
			// 
			// ColorPicker
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(label7);
			this.Controls.Add(this.tbHex);
			this.Controls.Add(groupBox2);
			this.Controls.Add(this.colorExample1);
			this.Controls.Add(groupBox1);
			this.Controls.Add(this.transparencyBar);
			this.Controls.Add(this.hueBar);
			this.Controls.Add(this.palette);
			this.Name = "ColorPicker";
			this.Size = new System.Drawing.Size(495, 248);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
