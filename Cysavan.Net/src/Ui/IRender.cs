using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Draws the elements of the grid.
    /// </summary>
    public interface IRender
    {
        /// <summary>
        /// Gets the font used when an element has no font of its own.
        /// </summary>
        Font DefaultFont { get; }

        /// <summary>
        /// Fills a rectangle with the background of an appearance.
        /// </summary>
        /// <param name="appearance">The appearance whose background is drawn.</param>
        /// <param name="virtualBounds">The whole bounds of the element; a gradient spans them.</param>
        /// <param name="clipBounds">The part of the element to paint.</param>
        /// <param name="graphics">The surface to draw on.</param>
        void Fill(Appearance appearance, Rectangle virtualBounds, Rectangle clipBounds, Graphics graphics);

        /// <summary>
        /// Fills a rectangle with a color.
        /// </summary>
        /// <param name="color">The fill color.</param>
        /// <param name="bounds">The rectangle to fill.</param>
        /// <param name="graphics">The surface to draw on.</param>
        void Fill(Color color, Rectangle bounds, Graphics graphics);

        /// <summary>
        /// Draws a caption (a column caption, a row selector, a panel) with its background and raised border.
        /// </summary>
        /// <param name="appearance">The appearance of the caption.</param>
        /// <param name="state">The state of the caption.</param>
        /// <param name="bounds">The bounds of the caption.</param>
        /// <param name="sides">The sides of the border to draw.</param>
        /// <param name="graphics">The surface to draw on.</param>
        void DrawCaption(Appearance appearance, ElementState state, Rectangle bounds, BorderSide sides, Graphics graphics);

        /// <summary>
        /// Draws a frame around a rectangle.
        /// </summary>
        /// <param name="color">The color of the frame.</param>
        /// <param name="bounds">The rectangle.</param>
        /// <param name="style">The style of the frame.</param>
        /// <param name="graphics">The surface to draw on.</param>
        void DrawFrame(Color color, Rectangle bounds, ButtonBorderStyle style, Graphics graphics);

        /// <summary>
        /// Draws some sides of a frame around a rectangle.
        /// </summary>
        /// <param name="color">The color of the frame.</param>
        /// <param name="bounds">The rectangle.</param>
        /// <param name="style">The style of the frame.</param>
        /// <param name="sides">The sides to draw.</param>
        /// <param name="graphics">The surface to draw on.</param>
        void DrawFrame(Color color, Rectangle bounds, ButtonBorderStyle style, BorderSide sides, Graphics graphics);

        /// <summary>
        /// Draws an image in a rectangle as its settings say.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="settings">The alignment and stretching of the image.</param>
        /// <param name="bounds">The rectangle.</param>
        /// <param name="graphics">The surface to draw on.</param>
        void DrawImage(Image image, ImageSettings settings, Rectangle bounds, Graphics graphics);

        /// <summary>
        /// Draws text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font of the text.</param>
        /// <param name="brush">The brush of the text.</param>
        /// <param name="bounds">The rectangle of the text.</param>
        /// <param name="format">The layout of the text.</param>
        /// <param name="graphics">The surface to draw on.</param>
        void DrawText(string text, Font font, Brush brush, Rectangle bounds, StringFormat format, Graphics graphics);

        /// <summary>
        /// Measures text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font of the text.</param>
        /// <param name="graphics">The surface the text is drawn on.</param>
        /// <returns>The size of the text.</returns>
        Size TextMetrics(string text, Font font, Graphics graphics);

        /// <summary>
        /// Draws the expansion button of a row.
        /// </summary>
        /// <param name="collapsed">true if the row is collapsed and the button offers to expand it.</param>
        /// <param name="bounds">The bounds of the button.</param>
        /// <param name="graphics">The surface to draw on.</param>
        void DrawExpansionButton(bool collapsed, Rectangle bounds, Graphics graphics);

        /// <summary>
        /// Draws the sort icon of a column.
        /// </summary>
        /// <param name="direction">The sort direction.</param>
        /// <param name="bounds">The bounds of the icon.</param>
        /// <param name="graphics">The surface to draw on.</param>
        void DrawSortIcon(SortDirection direction, Rectangle bounds, Graphics graphics);

        /// <summary>
        /// Draws the sort icon of a column that is one of several sorted columns.
        /// </summary>
        /// <param name="direction">The sort direction.</param>
        /// <param name="level">The zero-based position of the column among the sorted columns.</param>
        /// <param name="bounds">The bounds of the icon.</param>
        /// <param name="graphics">The surface to draw on.</param>
        void DrawSortIcon(SortDirection direction, int level, Rectangle bounds, Graphics graphics);

        /// <summary>
        /// Gets the size of the sort icon.
        /// </summary>
        /// <returns>The size of the sort icon.</returns>
        Size SortIconMetrics();
    }
}
