/*
 * Tile with an image panel above a centred caption; both properties read and write those two child
 * controls directly.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Cysavan.Net.Design
{
	[ToolboxItem(false)]
	internal partial class FeatureControl : UserControl
	{
		public FeatureControl()
		{
			InitializeComponent();

			// Forwarding child clicks makes the tile's own Click event fire wherever the user
			// clicks on it.
			this._label.Click += (c, e) => this.OnClick(EventArgs.Empty);
			this._panel.Click += (c, e) => this.OnClick(EventArgs.Empty);
		}

		public string FeatureText
		{
			get => this._label.Text;
			set => this._label.Text = value;
		}

		public Image FeatureImage
		{
			get => this._panel.BackgroundImage;
			set => this._panel.BackgroundImage = value;
		}
	}
}
