/*
 * Carries the data for painting a group panel header: the grid, header, parent row, appearance and
 * text settings. It also holds the text, font, alignment and default caption height, which a
 * handler may change before painting. PaintAll draws the background, the text, the connector lines
 * between grouped column captions, and then the captions. Every step except the lines depends on a
 * flag in Parts. PaintText reads TextSettings for direction, wrapping, trimming and padding.
 */
using System;
using System.Drawing;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui {
    public sealed class PaintGroupPanelEventArgs : EventArgs {
        private readonly Grid grid;
        private readonly Header header;
        private readonly Row parentRow;
        private readonly Appearance appearance;
        private readonly TextSettings textSettings;

        /// <summary>
        /// Text, font, alignment and caption height have setters, so a handler can adjust them
        /// before calling PaintText or PaintAll.
        /// </summary>
        private ContentAlignment textAlignment;
        private int defaultColumnCaptionHeight;
        private string text;
        private Font font;
        private readonly Rectangle bounds;
        private readonly Rectangle clipBounds;
        private readonly Graphics graphics;
        private PaintPart parts;
        private IRender render;
        private bool handled;

        internal PaintGroupPanelEventArgs(Grid grid, Header header, Row parentRow, Appearance appearance, TextSettings textSettings, ContentAlignment textAlignment, string text, Font font, int defaultColumnCaptionHeight, Rectangle bounds, Rectangle clipBounds, Graphics graphics, PaintPart parts, IRender render) {
            this.grid = grid;
            this.header = header;
            this.parentRow = parentRow;
            this.appearance = appearance;
            this.textSettings = textSettings;
            this.textAlignment = textAlignment;
            this.text = text;
            this.font = font;
            this.bounds = bounds;
            this.clipBounds = clipBounds;
            this.graphics = graphics;
            this.parts = parts;
            this.render = render;
            this.defaultColumnCaptionHeight = defaultColumnCaptionHeight;
        }

        public Grid Grid { get { return grid; } }
        public Header Header { get { return header; } }
        public Row ParentRow { get { return parentRow; } }
        public Appearance Appearance { get { return appearance; } }
        public TextSettings TextSettings { get { return textSettings; } }
        public ContentAlignment TextAlignment { get { return textAlignment; } set { textAlignment = value; } }
        public string Text { get { return text; } set { text = value; } }
        public Font Font { get { return font; } set { font = value; } }
        public int DefaultColumnCaptionHeight { get { return defaultColumnCaptionHeight; } set { defaultColumnCaptionHeight = value; } }
        public Rectangle Bounds { get { return bounds; } }
        public Rectangle ClipBounds { get { return clipBounds; } }
        public Graphics Graphics { get { return graphics; } }
        public bool Handled { get { return handled; } set { handled = value; } }

        /// <summary>
        /// Setting null throws ArgumentNullException; the background and text are drawn through
        /// this renderer.
        /// </summary>
        public IRender Render {
            get { return render; }
            set {
                if (value == null) throw new ArgumentNullException("value");
                render = value;
            }
        }

        // Use this property to select which part(s) you want to paint.
        public PaintPart Parts { get { return parts; } set { parts = value; } }
        /// <summary>
        /// The connector lines are drawn on every call whatever Parts holds, and the captions are
        /// drawn last.
        /// </summary>
        public void PaintAll() {
            if ((parts & PaintPart.Background) != 0) {
                PaintBackground();
            }
            if ((parts & PaintPart.Text) != 0) {
                PaintText();
            }
            PaintLinesBetweenCaptions();
            if ((parts & PaintPart.ColumnCaptions) != 0) {
                PaintColumnCaptions();
            }
        }

        /// <summary>
        /// Needs at least two grouped columns and skips any column whose bounds are empty. After
        /// each caption except the last, it draws a 2-pixel black bracket that goes right 4 pixels
        /// just above the middle, then down, then to 8 pixels past the caption's right edge just
        /// below the middle. Example: right edge 100, top 0 and height 20 give points (100,7),
        /// (104,7), (104,14) and (108,14).
        /// </summary>
        public void PaintLinesBetweenCaptions() {
            if (header.GroupedColumns.Count > 1) {
                using (Pen pen = new Pen(Color.Black, 2)) {
                    for (int i = 0; i < header.GroupedColumns.Count - 1; i++) {
                        Rectangle r = Helper.GetGroupedColumnBounds(grid, header.GroupedColumns[i], parentRow);
                        if (r.Width > 0 && r.Height > 0) {
                            Point p1 = new Point(r.Right, r.Top + r.Height / 2 - 3);
                            Point p3 = new Point(r.Right + 9 - 1, r.Top + r.Height / 2 + 3 + 1);
                            graphics.DrawLines(pen, new Point[] { p1, new Point(p1.X + 4, p1.Y), new Point(p1.X + 4, p3.Y), p3 });
                        }
                    }
                }
            }
        }

        public void PaintBackground() {
            // The background gets only left and top borders.
            render.DrawCaption(appearance, ElementState.Normal, bounds, BorderSide.Left | BorderSide.Top, graphics);
        }

        public void PaintText() {
            // The using blocks dispose the brush and StringFormat after the single DrawText call.
            using (Brush brush = new SolidBrush(appearance.ForeColor)) {
                using (StringFormat format = new StringFormat()) {
                    format.Alignment = PaintHelper.ContentToStringAlignment(textAlignment);
                    format.LineAlignment = PaintHelper.ContentToStringLineAlignment(textAlignment);
                    // Each TextSettings switch maps to one StringFormat flag; wrapping turned off
                    // becomes NoWrap.
                    format.FormatFlags = (textSettings.RightToLeft ? StringFormatFlags.DirectionRightToLeft : 0)
                        | (textSettings.VerticalOrientation ? StringFormatFlags.DirectionVertical : 0)
                        | (textSettings.Wrapping ? 0 : StringFormatFlags.NoWrap);
                    format.Trimming = textSettings.Trimming;
                    // Padding moves the top-left corner and shrinks the height; the width stays as
                    // it is.
                    Rectangle textBounds = Bounds;
                    textBounds.X += textSettings.Padding.Left;
                    textBounds.Y += textSettings.Padding.Top;
                    textBounds.Height -= textSettings.Padding.Vertical;
                    // This keeps the RTL, vertical and wrapping flags set above and draws the
                    // text without clipping.
                    format.FormatFlags |= StringFormatFlags.NoClip;
                    // A null Font falls back to the system menu font.
                    render.DrawText(text, font ?? SystemFonts.MenuFont, brush, textBounds, format, graphics);
                }
            }
        }

        public void PaintColumnCaptions() {
            // Captions on the group panel are drawn by the grid's impl from these event args.
            grid.impl.PaintCaptionsOnGroupPanel(this);
        }
    }

}
