/*
 * Drop-down editor that offers the items of a sequence and returns the picked item, or the
 * original value when nothing is selected. The sequence is one given at construction or, when none
 * was given, the edited value itself if it is enumerable.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace Cysavan.Net.Editors
{
    public class EnumerableEditor : DropDownEditor
    {
        private bool sortItems;
        private readonly IEnumerable collection;

        public EnumerableEditor()
            : this(false)
        {

        }

        /// <summary>
        /// Sorting starts off with this constructor; SortItems can still turn it on.
        /// </summary>
        public EnumerableEditor(IEnumerable collection)
            : this(false)
        {
            this.collection = collection;
        }

        public EnumerableEditor(bool sortItems)
        {
            this.sortItems = sortItems;
        }

        public EnumerableEditor(IEnumerable collection, bool sortItems)
        {
            this.collection = collection;
            this.sortItems = sortItems;
        }

        public bool SortItems
        {
            get { return sortItems; }
            set { sortItems = value; }
        }

        public override void Populate(ListBox listBox, object value, ref ContentAlignment alignment)
        {
            // The constructor's collection takes precedence; the value becomes the source only
            // when no collection was supplied. Sorted follows SortItems only when a source exists.
            var values = collection ?? value as IEnumerable;
            if (values != null)
            {
                foreach (var item in values)
                {
                    listBox.Items.Add(item);
                }
                listBox.Sorted = sortItems;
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
