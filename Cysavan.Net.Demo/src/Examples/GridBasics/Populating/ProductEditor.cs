/*
 * Lists the supplied product names in the drop-down and returns the user's choice. The incoming
 * value and alignment are not used to populate the list.
 */
using System.Collections.Generic;
using Cysavan.Net.Editors;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Demo.Examples.GridBasics.Populating
{
    public class ProductEditor : DropDownEditor
    {
        private readonly IList<string> products;

        public ProductEditor(IList<string> products)
        {
            this.products = products;
        }

       
        public override void  Populate(ListBox listBox, object value, ref ContentAlignment alignment)
        {
 	        foreach(string i in products)
                listBox.Items.Add(i);
        }
        

        public override object EndEdit(ListBox listBox, object value)
        {
 	        // A null SelectedItem means no choice was made, so the value passed in is kept.
 	        if (listBox.SelectedItem != null)
                return listBox.SelectedItem;
            return value;
        }
    }
}
