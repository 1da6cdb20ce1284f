using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#pragma warning disable 1591

namespace Cysavan.Net.Design.Ui {
    /// <summary>
    /// Track bar over the alpha channel: Value runs from 0 to 1 and AlphaValue gives it as 0..255.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    internal class TransparencyBar : BaseTrackBar {

        public byte AlphaValue {
            get { return (byte) Math.Round((Value - MinValue)/(MaxValue - MinValue)*255); }
            set { Value = MinValue + value/255d*(MaxValue - MinValue); }
        }

        protected override void OnPaintTrackbar(PaintEventArgs e) {
            Rectangle bar = BarRectangle;
            if (bar.Width <= 0 || bar.Height <= 0) return;
            // The checkerboard shows through the transparent end, as in ColorExample.
            using (var backgroundBrush = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.White, Color.LightGray))
            using (var brush = new LinearGradientBrush(bar, Color.Transparent, Color.Black, LinearGradientMode.Horizontal)) {
                e.Graphics.FillRectangle(backgroundBrush, bar);
                e.Graphics.FillRectangle(brush, bar);
            }
        }
    }
}
