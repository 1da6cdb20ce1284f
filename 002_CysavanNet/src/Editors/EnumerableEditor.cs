/*
 * Drop-down editor that lists the items of an enumerable and returns the one picked. A collection
 * given to the constructor takes precedence over the edited value. Without one, the value itself
 * is enumerated, so a property holding a list offers its own elements.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Editors
{
    public class EnumerableEditor : DropDownEditor
    {
        bool sortItems;
        readonly IEnumerable collection;

        public EnumerableEditor() : this(false) { }
        public EnumerableEditor(IEnumerable collection) : this(false) { this.collection = collection; }
        public EnumerableEditor(bool sortItems) { this.sortItems = sortItems; }
        public EnumerableEditor(IEnumerable collection, bool sortItems) { this.collection = collection; this.sortItems = sortItems; }

        public bool SortItems
        {
            get { return sortItems; }
            set { sortItems = value; }
        }

        public override void Populate(ListBox listBox, object value, ref ContentAlignment alignment)
        {
            var enumerable = collection ?? (value as IEnumerable);
            if (enumerable != null)
            {
                foreach (var item in enumerable)
                    listBox.Items.Add(item);
                // Sorted is applied after filling, so the ListBox reorders the added items when
                // SortItems is true.
                listBox.Sorted = sortItems;
            }
        }

        public override object EndEdit(ListBox listBox, object value)
        {
            // With no selection, the original value is returned unchanged.
            if (listBox.SelectedItem != null)
                return listBox.SelectedItem;
            return value;
        }
    }
}
