using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#pragma warning disable 1591

namespace Cysavan.Net.Design.Ui {
    /// <summary>
    /// Track bar over the hue circle. ColorPicker keeps 360 minus the hue in Value, so the bar is
    /// painted with the hue running from 360 at the left down to 0 at the right.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    internal class HueBar : BaseTrackBar {

        protected override void OnPaintTrackbar(PaintEventArgs e) {
            Rectangle bar = BarRectangle;
            if (bar.Width <= 0 || bar.Height <= 0) return;
            using (var brush = new LinearGradientBrush(bar, Color.Red, Color.Red, LinearGradientMode.Horizontal)) {
                // Seven stops, one every 60 degrees of hue.
                var blend = new ColorBlend(7);
                for (int i = 0; i < 7; i++) {
                    blend.Colors[i] = HsvColor.ToRgb((360 - i * 60) % 360, 1, 1);
                    blend.Positions[i] = i / 6f;
                }
                brush.InterpolationColors = blend;
                e.Graphics.FillRectangle(brush, bar);
            }
        }
    }
}
