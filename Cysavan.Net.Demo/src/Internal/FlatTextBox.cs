using System.Windows.Forms;

namespace Cysavan.Net.Demo.Internal
{
    /// <summary>
    /// A read-only, multi-line text box that shows a text like a label (the hint of an example).
    /// </summary>
    public class FlatTextBox : TextBox
    {
        public FlatTextBox()
        {
            Multiline = true;
            ReadOnly = true;
            TabStop = false;
        }
    }
}
