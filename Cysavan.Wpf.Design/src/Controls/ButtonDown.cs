/*
 * Button subclass that tells WPF to look up its default style under its own type key rather than
 * Button's.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cysavan.Wpf.Design.Controls
{
    public class ButtonDown : Button
    {
        static ButtonDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ButtonDown), new FrameworkPropertyMetadata(typeof(ButtonDown)));
        }
	}
}
