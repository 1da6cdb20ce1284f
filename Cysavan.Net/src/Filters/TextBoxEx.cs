using System.Windows.Forms;

namespace Cysavan.Net.Filters
{
  /// <summary>
  /// A text box for the filter drop-downs: Enter and Escape reach its KeyDown handlers
  /// instead of being taken by the drop-down host as dialog keys.
  /// </summary>
  internal class TextBoxEx : TextBox
  {
    protected override bool IsInputKey(Keys keyData)
    {
      switch (keyData & Keys.KeyCode)
      {
        case Keys.Enter:
        case Keys.Escape:
          return true;
      }
      return base.IsInputKey(keyData);
    }
  }
}
