/*
 * A panel whose window is created with a sunken static edge instead of a plain border.
 */
using System.Windows.Forms;

namespace Cysavan.Net.Demo.Internal
{
    public class StaticEdgePanel : Panel
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style = cp.Style & ~(0x00800000); // WS_BORDER
                // Assigns rather than adds, so base extended styles are discarded.
                cp.ExStyle = 0x00020000; // WS_EX_STATICEDGE 
                return cp;
            }
        }
    }
}
