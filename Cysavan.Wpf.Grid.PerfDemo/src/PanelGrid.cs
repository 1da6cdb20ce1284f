/*
 * Subclasses the WPF Grid panel without adding any members or behavior.
 */
using System.Windows.Controls;

namespace Cysavan.Wpf.Grid.PerfDemo {
    public class PanelGrid : System.Windows.Controls.Grid {
    }
}
