using System.Windows.Controls;

namespace Cysavan.Wpf.Grid.Benchmark.Utils
{
    /// <summary>
    /// A Button subclass whose empty constructor adds nothing of its own.
    /// </summary>
    public class StartButton : Button
    {
        public StartButton()
        {
        }

    }
}
