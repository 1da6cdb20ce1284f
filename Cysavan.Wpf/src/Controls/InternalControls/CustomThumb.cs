/*
 * A user control holding a bindable color and an integer stop, whose hit testing reports a hit at
 * every tested point, so transparent areas still receive mouse input.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cysavan.Wpf.Controls.InternalControls
{
    [DesignTimeVisible(false), ToolboxItem(false)]
    public partial class CustomThumb : UserControl
    {
        /// <summary>
        /// Registered without metadata, so its default value is the default Color struct.
        /// </summary>
        internal static readonly DependencyProperty ThumbColorProperty =
            DependencyProperty.Register("ThumbColor", typeof(Color), typeof(CustomThumb));

        internal Color ThumbColor
        {
            get { return (Color)GetValue(ThumbColorProperty); }
            set { SetValue(ThumbColorProperty, value); }
        }

        /// <summary>
        /// A plain CLR property rather than a dependency property, so it cannot be bound or styled.
        /// </summary>
        internal int ThumbStop { get; set; }
        

        public CustomThumb()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Indicates whether this instance is a visible hit test result for the specified
        /// hit test point.
        /// </summary>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            // Returning a result unconditionally counts the point as a hit, whatever is rendered
            // there.
            var result = new PointHitTestResult(this, hitTestParameters.HitPoint);

            return result;
        }
    }
}
