using System.Drawing;
using System.Windows.Forms;

using Cysavan.Net.Ui;

using Appearance = Cysavan.Net.Ui.Appearance;

namespace Cysavan.Net.Theming {
  /// <summary>
  /// <para>Draws the parts of a <see cref="RoundButton"/>.</para>
  /// </summary>
  public interface IRoundButtonRenderer {
    /// <summary>
    /// <para>Gets the appearance of the round button in the theme.</para>
    /// </summary>
    RoundButton.ButtonAppearance Appearance { get; }

    /// <summary>
    /// <para>Draws the background of the button.</para>
    /// </summary>
    void DrawBackground(RoundButton button, Appearance appearance, Graphics graphics, Rectangle clipRc);

    /// <summary>
    /// <para>Draws the image of the button.</para>
    /// </summary>
    void DrawImage(RoundButton roundButton, Appearance appearance, Image image, Graphics graphics, Rectangle rectangle);

    /// <summary>
    /// <para>Draws the text of the button.</para>
    /// </summary>
    void DrawText(RoundButton roundButton, Appearance appearance, string text, TextFormatFlags formatFlags, Graphics graphics, Rectangle rectangle);

    /// <summary>
    /// <para>Creates a new <see cref="IRoundButtonRenderer" /> that is a copy of the current instance.</para>
    /// </summary>
    IRoundButtonRenderer Clone();
  }
}
