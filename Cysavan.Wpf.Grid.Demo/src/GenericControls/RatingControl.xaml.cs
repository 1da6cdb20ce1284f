/*
 * Rating input whose value lives in a dependency property that binds two-way by default. Toggle
 * buttons declared in the XAML are expected to route clicks to RatingButtonClickEventHandler,
 * which reads the button's Tag as the new value. The RatingValue setter clamps to 0..MaxValue and
 * then raises the bubbling RatingChanged routed event. Per WPF, bindings write through SetValue
 * directly, so values arriving that way skip the clamping and the event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cysavan.Wpf.Grid.Demo.GenericControls
{
    public partial class RatingControl : UserControl
    {
        public RatingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to 0, meaning no rating.
        /// </summary>
        public static readonly DependencyProperty RatingValueProperty =
            DependencyProperty.Register("RatingValue", typeof (int), typeof (RatingControl),
                                        new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Upper clamp bound used by the RatingValue setter.
        /// </summary>
        private const int MaxValue = 5;
        
        public static readonly RoutedEvent RatingChangedEvent = EventManager.RegisterRoutedEvent("RatingChanged",
                                                                                                 RoutingStrategy.Bubble,
                                                                                                 typeof (RoutedEventHandler),
                                                                                                 typeof (RatingControl));
        public event RoutedEventHandler RatingChanged
        {
            add
            {
                AddHandler(RatingChangedEvent, value);
            }
            remove
            {
                RemoveHandler(RatingChangedEvent, value);
            }
        }

        protected virtual void RaiseRatingChangedEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(RatingChangedEvent);
            RaiseEvent(newEventArgs);            
        }

        private void RatingButtonClickEventHandler(object sender, RoutedEventArgs e)
        {
            var button = sender as ToggleButton;
            if (button != null)
            {
                // Tag must hold an integer string, or int.Parse throws. For example, Tag "3" sets
                // RatingValue to 3.
                var clickedValue = int.Parse(button.Tag.ToString());
                RatingValue = clickedValue;
                // Marking the click handled stops it bubbling to parent controls. RatingChanged is
                // what reports the change instead.
                e.Handled = true;
            }
        }

        public int RatingValue
        {
            get
            {
                return (int) GetValue(RatingValueProperty);
            }
            set
            {
                // Out-of-range values are clamped rather than rejected, so -2 becomes 0 and 7
                // becomes 5.
                if (value < 0)
                {
                    SetValue(RatingValueProperty, 0);
                }
                else if (value > MaxValue)
                {
                    SetValue(RatingValueProperty, MaxValue);
                }
                else
                {
                    SetValue(RatingValueProperty, value);
                }

                // The event fires on every assignment, even when the clamped value equals the
                // current one.
                RaiseRatingChangedEvent();
            }
        }
    }
}
