/*
 * Serves both as a row filter and as a drop-down editor. The user drags a TrackBar, and each value
 * change becomes the threshold below which integer cells of the chosen column are filtered.
 * EditValue must receive the Column first, since IsFiltered and the slider width both use it.
 * FilterUpdated fires on each slider move, so the grid can re-run the filter while the drop-down
 * is still open.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.Reporting
{
    #region SliderFilterEditor class
    #region Custom Filter Editor

    /// <summary>
    /// Custom UI filter editor based on a trackbar to create row filters
    /// </summary>
    class SliderFilterEditor : UITypeEditor, IFilter
    {
        private readonly int _minValue;
        /// <summary>
        /// With the parameterless constructor the range is 0..100 and the threshold starts at 0, so
        /// no row is filtered.
        /// </summary>
        private readonly int _maxValue = 100;
        private Column _column;
        private int _currentValue;
        public event EventHandler<EventArgs> FilterUpdated;

        public SliderFilterEditor()
        {
        }

        public SliderFilterEditor(int minValue, int maxValue)
        {
            _minValue = minValue;
            _maxValue = maxValue;
            _currentValue = minValue;
        }

        #region IFilter Members

        /// <summary>
        /// Returns true for rows whose cell in the column holds an int below the threshold. Rows
        /// with a null, missing or non-integer cell are kept, and so is every row before a column
        /// is known.
        /// </summary>
        public bool IsFiltered(Row row)
        {
            if (_column != null)
            {
                Cell cell = row[_column.Id];
                object value = cell != null ? cell.Value : null;

                if (value is int && value != null)
                {
                    return ((int)value) < _currentValue;
                }
            }

            return false;
        }

        #endregion

        #region UITypeEditor Implementation

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            if (value is Column)
            {
                _column = (Column)value;
            }

            object result = value;
            IWindowsFormsEditorService service =
                provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (service != null)
            {
                using (TrackBar control = new TrackBar())
                {
                    control.Width = _column.Width;
                    control.TickStyle = TickStyle.TopLeft;
                    // Aims for about ten ticks across the range with a step of at least one:
                    // 0..100 gives 10, and 0..5 gives 1.
                    control.TickFrequency = Math.Max(1, (_maxValue - _minValue) / 10);
                    control.SetRange(_minValue, _maxValue);
                    control.Value = _currentValue;
                    control.ValueChanged += (sender, e) =>
                    {
                        _currentValue = control.Value;
                        if (FilterUpdated != null)
                        {
                            FilterUpdated(this, EventArgs.Empty);
                        }
                    };
                    control.MouseUp += (sender, e) =>
                    {
                        // Returning the editor itself hands the filter back as the edited value;
                        // if the drop-down closes any other way, the original value is returned.
                        result = this;
                        service.CloseDropDown();
                    };
                    // Blocks until the drop-down closes, after which the using block disposes the
                    // TrackBar.
                    service.DropDownControl(control);
                }
            }

            return result;
        }


        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        #endregion
        #endregion
    }
    #endregion
}
