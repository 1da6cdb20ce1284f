/*
 * A WPF Track subclass, hidden from the designer, that uses its own default style key and can
 * simulate a left mouse press on itself.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.ComponentModel;

namespace Cysavan.Wpf.Controls.InternalControls
{
    [DesignTimeVisible(false)]
    public class CustomTrack : Track
    {
        #region Constructor

        static CustomTrack()
        {
            // Makes implicit style lookup find a style keyed to CustomTrack instead of Track.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomTrack), new FrameworkPropertyMetadata(typeof(CustomTrack)));
        }

        #endregion Constructor

        #region Methods
        public void FireMouseDown()
        {
            MouseButtonEventArgs e = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
            e.RoutedEvent = Mouse.MouseDownEvent;
            // Calls the handler directly instead of raising the event, so nothing is routed
            // through the element tree.
            OnPreviewMouseDown(e);
        }
        #endregion Methods        
    }
}
