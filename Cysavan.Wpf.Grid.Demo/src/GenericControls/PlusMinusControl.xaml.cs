/*
 * Lets the user step a numeric Value up or down by one with two buttons, clamped to MinValue and
 * MaxValue. Value is a dependency property defaulting to 0, so it can be bound. The bounds are
 * plain properties that the constructor sets to 0 and int.MaxValue.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cysavan.Wpf.Grid.Demo.GenericControls
{
    public partial class PlusMinusControl : UserControl
    {
        #region Dependency properties

        internal static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof (double), typeof (PlusMinusControl), new PropertyMetadata(0d));

        #endregion

        #region Ctor

        public PlusMinusControl()
        {
            this.InitializeComponent();
            this.MinValue = 0;
            this.MaxValue = int.MaxValue;
        }

        #endregion

        #region Properties

        internal double Value
        {
            get { return (double) this.GetValue(ValueProperty); }
            set
            {
                // Writing the same value is skipped, so SetValue is not called when nothing would
                // change.
                if (value != this.Value)
                    this.SetValue(ValueProperty, value);
            }
        }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Clamps after stepping: at 0 with MinValue 0, Math.Max(0, -1) keeps 0. The bounds apply
        /// only in the two button handlers, not when Value is set directly.
        /// </summary>
        private void btnDecrement_Click(object sender, RoutedEventArgs e)
        {
            this.Value = Math.Max(this.MinValue, this.Value - 1);
        }

        private void btnIncrement_Click(object sender, RoutedEventArgs e)
        {
            this.Value = Math.Min(this.MaxValue, this.Value + 1);
        }

        #endregion
    }
}
