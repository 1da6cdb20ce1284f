/*
 * Static layout and color helpers for painting grid elements. They turn a ContentAlignment into
 * the horizontal or vertical StringAlignment, or the HorizontalAlignment, that text drawing needs.
 * They also blend a color with a translucent overlay and compute the indent, size and position of
 * hierarchy and image areas. MeasureHeaderCaptionTextBounds first places the icon through
 * MeasureHeaderCaptionIconBounds and then trims the caption rectangle to the side the icon leaves
 * free. AutoAlignment picks a default alignment from a field's .NET type when no explicit
 * alignment is given. Every method works only on its arguments and keeps no state.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using Cysavan.Net.Data;
using Cysavan.Net.Internal;
using Cysavan.Net.Schema;

namespace Cysavan.Net.Ui {
    /// <summary>
    /// Helper class contains a set of useful functions, such as 
    /// converting <see cref="ContentAlignment"/> to 
    /// <see cref="StringAlignment"/>, alpha blending of colors, etc.
    /// </summary>
    public static class PaintHelper {
        /// <summary>
        /// Returns <see cref="StringAlignment"/> based on <see cref="ContentAlignment"/> passed into the function.
        /// </summary>
        /// <param name="alignment">Content alignment</param>
        /// <returns><see cref="StringAlignment"/> based on <see cref="ContentAlignment"/> passed into the function.</returns>
        /// <exception cref="ArgumentException">Argument content alignment doesn't match to string alignment.</exception>
        public static StringAlignment ContentToStringAlignment(ContentAlignment? alignment) {
            // A null alignment is treated as centered instead of being rejected.
            if (!alignment.HasValue) {
                return StringAlignment.Center;
            }

            // Only the column of the alignment matters here: left, center and right map to Near,
            // Center and Far whatever the row.
            switch (alignment.Value) {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    return StringAlignment.Near;
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    return StringAlignment.Center;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    return StringAlignment.Far;
            }

            // Reached only for a value that is none of the nine named ContentAlignment members,
            // such as one cast from an arbitrary integer.
            throw new ArgumentException(BabelEncrypt.DecryptString("Çόπ ΔΡσ επΤü ΚρΤφ λΖ ΡάΛπ ΔΙοσσηΖ ΤρρύλΑπ ΥΚφ", 63699),
                "alignment");
        }

        /// <summary>
        /// Returns <see cref="StringAlignment"/> based on <see cref="ContentAlignment"/> passed into the function.
        /// </summary>
        /// <param name="alignment">Content alignment</param>
        /// <returns><see cref="StringAlignment"/> based on <see cref="ContentAlignment"/> passed into the function.</returns>
        /// <exception cref="ArgumentException">Argument content alignment doesn't match to line alignment.</exception>
        public static StringAlignment ContentToStringLineAlignment(ContentAlignment? alignment) {
            // Same null rule as ContentToStringAlignment. This variant reads the row (top, middle,
            // bottom) instead of the column, which is the axis StringFormat.LineAlignment expects.
            if (!alignment.HasValue) {
                return StringAlignment.Center;
            }

            switch (alignment.GetValueOrDefault()) {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    return StringAlignment.Near;
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    return StringAlignment.Center;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    return StringAlignment.Far;
            }

            throw new ArgumentException(BabelEncrypt.DecryptString("Çόπ ΔΡσ επΤü ΚρΤφ λΖ ΡάΛπ ΔΙοσσηΖ ΤρρύλΑπ ΥΚφ", 63699),
                "alignment");
        }

        /// <summary>
        /// Blends source color with alpha color.
        /// </summary>
        /// <param name="sourceColor">Source color.</param>
        /// <param name="alphaColor">Color used to blend.</param>
        /// <returns>Blended color.</returns>
        public static Color AlphaBlend(Color sourceColor, Color alphaColor) {
            // Each RGB channel is a weighted average, (alpha channel * A + source channel * (255 -
            // A)) / 255. For example, source R 200 under an overlay R 0 with A 128 gives (0 + 127
            // * 200) / 255 = 99. A = 255 yields the overlay channel and A = 0 the source channel.
            // The sum never exceeds 255 * 255, so the quotient always fits the byte cast.
            var aR = alphaColor.R;
            var aG = alphaColor.G;
            var aB = alphaColor.B;

            var sR = sourceColor.R;
            var sG = sourceColor.G;
            var sB = sourceColor.B;
            
            var nR = (byte)(((aR * alphaColor.A) + ((255 - alphaColor.A) * sR)) / 255);
            var nG = (byte)(((aG * alphaColor.A) + ((255 - alphaColor.A) * sG)) / 255);
            var nB = (byte)(((aB * alphaColor.A) + ((255 - alphaColor.A) * sB)) / 255);

            // The source color's own alpha is kept; only red, green and blue are blended.
            return Color.FromArgb(sourceColor.A, nR, nG, nB);
        }

        /// <summary>
        /// Calculates indent for hierarchy cell.
        /// </summary>
        /// <param name="grid">Grid.</param>
        /// <param name="level">Level.</param>
        public static int HierarchicalIndent(Grid grid, int level) {
            // A null grid yields an indent of 0.
            var indent = 0;

            if (grid != null) {
                var hierarchy = grid.Hierarchy;
                // When buttons can appear, one button width is reserved per level plus one for the
                // row's own button; with HideAlways only the level widths count. For example,
                // ButtonWidth 16 at level 2 gives 48 versus 32. A behaviour value outside these
                // four adds nothing.
                switch (hierarchy.ButtonBehaviour) {
                    case ExpansionButtonBehaviour.HideWhenNoChildren:
                    case ExpansionButtonBehaviour.ShowAlways:
                    case ExpansionButtonBehaviour.ShowHover:
                        indent += hierarchy.ButtonWidth * (level + 1);
                        break;
                    case ExpansionButtonBehaviour.HideAlways:
                        indent += hierarchy.ButtonWidth * level;
                        break;
                }

                // The row selector width is included only while the selector is visible, so the
                // result is measured from the grid's left edge.
                indent += grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
            }

            return indent;
        }

        /// <summary>
        /// Calculates image metrics.
        /// </summary>
        /// <param name="settings">Image settings.</param>
        /// <param name="image">Image.</param>
        /// <param name="bounds">Bounds.</param>
        /// <param name="location">Image location.</param>
        /// <returns>Image size.</returns>
        public static Size ImageMetrics(ImageSettings settings, Image image, Rectangle bounds, out Point location) {
            // Location stays Point.Empty and Size.Empty is returned when the image is null, has a
            // zero width or height, or settings is null.
            location = Point.Empty;

            if (image != null && image.Width > 0 && image.Height > 0 && settings != null) {
                var rectangle = bounds;
                var stretch = settings.Stretch;
                var height = 0;
                var width = 0;

                // Each stretch mode takes the bounds size on the stretched axes and the image's
                // natural size on the others. An unlisted mode leaves both at 0.
                switch(stretch) {
                    case ImageStretch.Both:
                        height = bounds.Height;
                        width = bounds.Width;
                        break;
                    case ImageStretch.Vertical:
                        height = bounds.Height;
                        width = image.Width;
                        break;
                    case ImageStretch.Horizontal:
                        width = bounds.Width;
                        height = image.Height;
                        break;
                    case ImageStretch.NotSet:
                        width = image.Width;
                        height = image.Height;
                        break;
                    case ImageStretch.BestFit:
                        // Aspect ratios are compared by cross-multiplying, so no division by zero
                        // can happen even for empty bounds. For example, an image of 100x50 in
                        // bounds of 80x80 gives 8000 > 4000, so width becomes 80 and height 50 *
                        // 80 / 100 = 40.
                        if (image.Width * bounds.Height <= image.Height * bounds.Width) {
                            height = bounds.Height;
                            width = (image.Width * bounds.Height) / image.Height;
                        } else {
                            width = bounds.Width;
                            height = (image.Height * bounds.Width) / image.Width;
                        }
                        break;
                }

                // Clamping keeps the result inside the bounds, for example when NotSet meets an
                // image larger than the cell.
                width = Math.Min(width, rectangle.Width);
                height = Math.Min(height, rectangle.Height);

                // Only vertical centering is applied; horizontally the image always starts at the
                // left edge of the bounds.
                location = bounds.Location;
                if (bounds.Height > height) {
                    location.Y += (bounds.Height - height)/2;
                }

                return new Size(width, height);
            }

            return Size.Empty;
        }

        /// <summary>
        /// Measures header caption text bounds.
        /// </summary>
        /// <param name="imageSettings">Image settings.</param>
        /// <param name="image">Image.</param>
        /// <param name="rect">Rectangle.</param>
        /// <returns>Header caption bounds.</returns>
        public static Rectangle MeasureHeaderCaptionTextBounds(ImageSettings imageSettings, Image image, Rectangle rect) {
            // Without settings or an image the whole rectangle is left to the caption text.
            var result = rect;

            if (imageSettings != null && image != null) {
                var iconBounds = MeasureHeaderCaptionIconBounds(image, rect, imageSettings);

                // Width is trimmed only when the icon does not stretch across the full width.
                // Center-column alignments leave the width untouched, because the icon then sits
                // over the middle rather than at a side.
                if (!ImageStretch.Horizontal.Equals(imageSettings.Stretch) && !ImageStretch.Both.Equals(imageSettings.Stretch)) {
                    switch (imageSettings.Alignment) {
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.BottomLeft:
                            // With a left-aligned icon the text starts at the icon's right edge
                            // and loses the icon width, floored at 0.
                            result.Width = Math.Max(0, result.Width - iconBounds.Width);
                            result.X = iconBounds.Right;
                            break;
                        case ContentAlignment.TopRight:
                        case ContentAlignment.MiddleRight:
                        case ContentAlignment.BottomRight:
                            // With a right-aligned icon the text ends where the icon begins.
                            result.Width = Math.Max(0, iconBounds.X - result.X);
                            break;
                    }
                }

                // Height is trimmed the same way on the vertical axis. Here the trim is skipped
                // for vertical or full stretch, and middle-row alignments leave the height
                // untouched.
                if (!ImageStretch.Vertical.Equals(imageSettings.Stretch) && !ImageStretch.Both.Equals(imageSettings.Stretch)) {
                    switch (imageSettings.Alignment) {
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.TopCenter:
                        case ContentAlignment.TopRight:
                            result.Height = Math.Max(0, result.Height - iconBounds.Height);
                            result.Y = iconBounds.Bottom;
                            break;
                        case ContentAlignment.BottomLeft:
                        case ContentAlignment.BottomCenter:
                        case ContentAlignment.BottomRight:
                            result.Height = Math.Max(0, iconBounds.Y - result.Y);
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Measures header caption icon bounds.
        /// </summary>
        /// <param name="image">Image.</param>
        /// <param name="bounds">Bounds.</param>
        /// <param name="imageSettings">Image settings.</param>
        /// <returns>Bounds.</returns>
        public static Rectangle MeasureHeaderCaptionIconBounds(Image image, Rectangle bounds, ImageSettings imageSettings) {
            // imageSettings is read without a null check, so callers must pass non-null settings
            // whenever the image has a size.
            var result = bounds;

            if (image != null && image.Width > 0 && image.Height > 0) {
                var clientRectangle = result;
                var padding = imageSettings.Padding;

                // Stretching is computed inside the area left after removing the padding.
                result.Width -= padding.Horizontal;
                result.Height -= padding.Vertical;
                result.X += padding.Left;
                result.Y += padding.Top;
            
                var stretch = imageSettings.Stretch;
                var height = 0;
                var width = 0;

                switch(stretch) {
                    case ImageStretch.Both:
                        height = result.Height;
                        width = result.Width;
                        break;
                    case ImageStretch.Vertical:
                        height = result.Height;
                        width = image.Width;
                        break;
                    case ImageStretch.Horizontal:
                        width = result.Width;
                        height = image.Height;
                        break;
                    case ImageStretch.NotSet:
                        width = image.Width;
                        height = image.Height;
                        break;
                    case ImageStretch.BestFit:
                        // BestFit uses the same cross-multiplied ratio test as ImageMetrics, but
                        // against the padded-in area.
                        if (image.Width * result.Height <= image.Height * result.Width) {
                            height = result.Height;
                            width = (image.Width * result.Height) / image.Height;
                        } else {
                            width = result.Width;
                            height = (image.Height * result.Width) / image.Width;
                        }
                        break;
                }
           
                // Padding is added back so the result describes the icon cell including its
                // padding. That cell is then clamped to the unpadded bounds.
                width += padding.Horizontal;
                height += padding.Vertical;

                width = Math.Min(width, clientRectangle.Width);
                height = Math.Min(height, clientRectangle.Height);

                // The corner returns to the original bounds' top-left, undoing the padding offset,
                // before alignment moves it.
                result = new Rectangle(result.X - padding.Left, result.Y - padding.Top, width, height);

                switch (imageSettings.Alignment) {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        break;
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        // Centering splits the spare width evenly. For example, bounds 100 wide
                        // and a cell 20 wide give an offset of 40.
                        result.X = result.X + (clientRectangle.Width - result.Width) / 2;
                        break;
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        // Right alignment places the cell flush with the right edge of the bounds.
                        result.X = clientRectangle.Right - result.Width;
                        break;
                }

                switch (imageSettings.Alignment) {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        break;
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        // Middle alignment splits the spare height evenly, in the same way as
                        // horizontal centering.
                        result.Y = result.Y + (clientRectangle.Height - result.Height) / 2;
                        break;
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        // Bottom alignment places the cell flush with the bottom edge of the
                        // bounds.
                        result.Y = clientRectangle.Bottom - result.Height;
                        break;
                }
            } else {
                // An image that cannot be drawn gives a zero-size rectangle at the bounds' corner.
                // MeasureHeaderCaptionTextBounds then subtracts nothing for left or top alignment.
                result.Width = 0;
                result.Height = 0;
            }

            return result;
        }

        /// <summary>
        /// Returns text alignment as <see cref="HorizontalAlignment"/> based on content alignment passed to the function.
        /// </summary>
        /// <param name="alignment">Content alignment.</param>
        /// <returns>Horizontal content alignment.</returns>
        public static HorizontalAlignment TextAlignment(ContentAlignment alignment) {
            // Unlike the StringAlignment converters, an unlisted value falls back to Center
            // instead of throwing.
            var result = HorizontalAlignment.Center;

            switch(alignment) {
                case ContentAlignment.BottomLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.TopLeft:
                    result = HorizontalAlignment.Left;
                    break;
                case ContentAlignment.BottomCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.TopCenter:
                    result = HorizontalAlignment.Center;
                    break;
                case ContentAlignment.BottomRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.TopRight:
                    result = HorizontalAlignment.Right;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns content alignment for <code>System.DateTime</code> as <code>MiddleLeft</code>,
        /// for <code>System.String</code> as <code>MiddleLeft</code>, for integer data types as
        /// <code>MiddleRight</code> and <code>MiddleCenter</code> for the rest of data types.
        /// </summary>
        /// <param name="type">System .NET data type.</param>
        /// <returns>Content alignment.</returns>
        public static ContentAlignment AutoAlignment(Type type) {
            // The Type must match exactly, so a nullable wrapper such as Nullable of Int32 does
            // not count as an integer type. A null type, or any type not listed below
            // (floating-point, decimal, SByte and others), gets MiddleCenter.
            if (type != null) {
                if (Equals(typeof(String), type) ||
                    Equals(typeof(DateTime), type)) {
                    return ContentAlignment.MiddleLeft;
                }

                if (Equals(typeof(Byte), type) ||
                    Equals(typeof(UInt16), type) ||
                    Equals(typeof(Int16), type) ||
                    Equals(typeof(UInt32), type) ||
                    Equals(typeof(Int32), type) ||
                    Equals(typeof(UInt64), type) ||
                    Equals(typeof(Int64), type) ||
                    Equals(typeof(Int32), type)) {
                    return ContentAlignment.MiddleRight;
                }
            }

            return ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Auto alignments the specified field.
        /// </summary>
        /// <param name="alignment">The alignment.</param>
        /// <param name="field">The field.</param>
        /// <returns>ContentAlignment.</returns>
        public static ContentAlignment AutoAlignment(ContentAlignment? alignment, IDataField field) {
            // An explicit alignment always wins. Otherwise the field's type decides, and a null
            // field reaches the type overload as null, giving MiddleCenter.
            if (alignment != null)
                return alignment.Value;

            return AutoAlignment(field == null ? null : field.FieldType);
        }
    }
}
