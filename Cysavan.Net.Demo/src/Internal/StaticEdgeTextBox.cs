/*
 * A TextBox whose window is created without WS_BORDER, and whose extended styles are all replaced
 * by WS_EX_STATICEDGE.
 */
using System.Windows.Forms;

namespace Cysavan.Net.Demo.Internal
{
    public class StaticEdgeTextBox : TextBox
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style = cp.Style & ~(0x00800000); // WS_BORDER
                cp.ExStyle = 0x00020000; // WS_EX_STATICEDGE 
                return cp;
            }
        }
    }
}
