/*
 * Acts both as a drop-down property editor and as a row filter. EditValue records the column being
 * edited and shows a TrackBar sized to that column. Each slider move stores the threshold and
 * raises FilterUpdated. IsFiltered reports a row as filtered when its int cell in that column is
 * below the threshold, and it filters nothing until EditValue has received a Column.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.ColumnFilters
{
    /// <summary>
    /// Column filter editor with a drop-down slider selection UI
    /// </summary>
    internal class SliderFilterEditor : UITypeEditor, IFilter
    {
        private readonly int minValue;
        /// <summary>
        /// With the parameterless constructor the slider range is 0 to 100.
        /// </summary>
        private readonly int maxValue = 100;
        private Column column;
        private int currentValue;
        private EventHandler<EventArgs> filterUpdated;

        public SliderFilterEditor()
        {
        }

        public SliderFilterEditor(int minValue, int maxValue)
        {
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        public bool IsFiltered(Row row)
        {
            if (column != null)
            {
                var cell = row[column.Id];
                var cellValue = cell != null ? cell.Value : null;
                // Null and non-int cells are never filtered; with threshold 30, a cell of 25
                // returns true and a cell of 40 returns false.
                if (cellValue != null && cellValue is int)
                {
                    return (int)cellValue < currentValue;
                }
            }
            return false;
        }

        public event EventHandler<EventArgs> FilterUpdated
        {
            add { filterUpdated += value; }
            remove { filterUpdated -= value; }
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (value is Column)
            {
                column = (Column)value;
            }

            var result = value;
            var service = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            if (service != null)
            {
                using (var control = new TrackBar())
                {
                    control.Width = column.Width;
                    control.TickStyle = TickStyle.TopLeft;
                    // Places a tick every tenth of the range, at least 1: a range of 0 to 100
                    // gives 10, and 0 to 5 gives 0, raised to 1.
                    control.TickFrequency = Math.Max(1, (maxValue - minValue) / 10);
                    control.SetRange(minValue, maxValue);
                    // Clamps the stored threshold into the range, so a start value of 0 with a
                    // range of 10 to 50 shows 10.
                    control.Value = Math.Max(control.Minimum, Math.Min(control.Maximum, currentValue));

                    control.ValueChanged += (s, e) =>
                    {
                        currentValue = control.Value;
                        if (filterUpdated != null)
                        {
                            filterUpdated(this, EventArgs.Empty);
                        }
                    };

                    control.MouseUp += (s, e) =>
                    {
                        // The editor returns itself only when the user releases the mouse; closing
                        // the drop-down any other way returns the incoming value.
                        result = this;
                        service.CloseDropDown();                        
                    };

                    // Blocks until the drop-down closes, so result is read only after any MouseUp
                    // has run.
                    service.DropDownControl(control);
                }
            }

            return result;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
    }
}
