/*
 * Offers the strings True and False in a drop-down list and turns the selected string back into a
 * bool. Grid cells are painted as the matching word.
 */
using System;
using System.Drawing;

using System.Windows.Forms;

using Cysavan.Net.Ui;

namespace Cysavan.Net.Editors
{
    public class BoolEditor : DropDownEditor
    {
        private const string falseString = "False";
        private const string trueString = "True";

        #region UITypeEditor implementation

        public override void Populate(ListBox listBox, object value, ref ContentAlignment alignment)
        {
            listBox.Items.Add(trueString);
            listBox.Items.Add(falseString);
        }

        /// <summary>
        /// If the selected item is neither string, for example when nothing is selected, the
        /// incoming value is returned unchanged.
        /// </summary>
        public override object EndEdit(ListBox listBox, object value)
        {
            if (object.Equals(trueString, listBox.SelectedItem))
                return true;
            else if (object.Equals(falseString, listBox.SelectedItem))
                return false;

            return value;
        }

        public override bool GetPaintCellSupported()
        {
            return true;
        }

        public override void PaintCell(PaintCellEventArgs e)
        {
            // Only a boxed true shows "True". A null or any non-bool value is painted as "False".
            e.Text = object.Equals(true, e.Cell.Value) ? trueString : falseString;
            base.PaintCell(e);
        }

        #endregion UITypeEditor implementation
    }
}
