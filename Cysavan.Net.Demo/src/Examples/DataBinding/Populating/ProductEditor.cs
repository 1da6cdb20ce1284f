/*
 * Drop-down editor whose list box is filled with the product names given to the constructor; when
 * editing ends it returns the picked name, or else the value the cell had before.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Cysavan.Net.Editors;

namespace Cysavan.Net.Demo.Examples.DataBinding.Populating {
    public class ProductEditor : DropDownEditor {
        private readonly IList<string> _products;

        public ProductEditor(IList<string> products) {
            _products = products;
        }

        /// <summary>
        /// The incoming value and alignment are ignored; every call adds the full product list in
        /// its stored order.
        /// </summary>
        public override void Populate(ListBox listBox, object value, ref ContentAlignment alignment) {
            foreach (var product in _products) {
                listBox.Items.Add(product);
            }
        }

        public override object EndEdit(ListBox listBox, object value) {
            if (listBox.SelectedItem != null) {
                return listBox.SelectedItem;
            }
            // With nothing selected, the original value is returned, so the edit does not change
            // the cell.
            return value;
        }
    }
}
