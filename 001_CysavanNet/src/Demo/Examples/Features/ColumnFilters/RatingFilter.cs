using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.ColumnFilters
{
    /// <summary>
    /// Column filter editor for the rating column: a drop-down list of star counts. Rows rated
    /// below the chosen count are hidden; "(All)" removes the filter.
    /// </summary>
    internal class RatingFilter : UITypeEditor, IFilter
    {
        private const int maxRating = 5;
        private Column column;
        private int minRating;
        private EventHandler<EventArgs> filterUpdated;

        public bool IsFiltered(Row row)
        {
            if (column != null)
            {
                var cell = row[column.Id];
                var cellValue = cell != null ? cell.Value : null;
                // Empty cells and values that are not int are never filtered out.
                if (cellValue != null && cellValue is int)
                {
                    return (int)cellValue < minRating;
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
                using (var control = new ListBox())
                {
                    control.Items.Add("(All)");
                    for (int i = 1; i <= maxRating; i++)
                    {
                        control.Items.Add(new string('*', i));
                    }
                    control.SelectedIndex = minRating;
                    control.Width = column.Width;
                    control.Height = control.ItemHeight * (maxRating + 2);

                    control.SelectedIndexChanged += (s, e) =>
                    {
                        // The index is the star count: 0 is "(All)", which removes the filter.
                        minRating = control.SelectedIndex;
                        result = minRating > 0 ? this : null;
                        if (filterUpdated != null)
                        {
                            filterUpdated(this, EventArgs.Empty);
                        }
                        service.CloseDropDown();
                    };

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
