/*
 * Drop-down editor for enum values: lists every member of the value's enum type in sorted order
 * and returns the selected member, or the original value when nothing is selected. A null or
 * non-enum value gives an empty list.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Cysavan.Net.Editors
{
    public class EnumEditor : DropDownEditor
    {
        public EnumEditor()
        {
        }

        public override void Populate(ListBox listBox, object value, ref ContentAlignment alignment)
        {
            if (value != null && value.GetType().IsEnum)
            {
                var values = Enum.GetValues(value.GetType());
                foreach (Enum item in values)
                {
                    listBox.Items.Add(item);
                }
                listBox.Sorted = true;
            }
        }

        public override object EndEdit(ListBox listBox, object value)
        {
            if (listBox.SelectedItem != null)
            {
                return listBox.SelectedItem;
            }
            return value;
        }
    }
}
