using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Editors;

namespace Cysavan.Net.Demo.Examples.Features.SharedData
{
    /// <summary>
    /// Drop-down list of the five bullet colours; the chosen index (0..4) becomes the value.
    /// The names are those BulletFormat shows.
    /// </summary>
    public class BulletComboEditor : DropDownEditor
    {
        private static readonly string[] names = { "Grey", "Green", "Blue", "Yellow", "Red" };

        public override void Populate(ListBox listBox, object value, ref ContentAlignment alignment)
        {
            listBox.Items.AddRange(names);
            if (value is int && (int)value >= 0 && (int)value < names.Length)
            {
                listBox.SelectedIndex = (int)value;
            }
        }

        public override object EndEdit(ListBox listBox, object value)
        {
            return listBox.SelectedIndex >= 0 ? listBox.SelectedIndex : value;
        }
    }
}
