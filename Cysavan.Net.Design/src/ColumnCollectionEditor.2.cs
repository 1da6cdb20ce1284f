/*
 * Lets a property grid edit a header's ColumnCollection through the standard collection dialog,
 * and gives every new Column an id of the form "Column N" that is not yet taken. EditValue keeps
 * the collection being edited in a field for the length of one dialog session, so that
 * CreateInstance can check new ids against it. GetItems copies the collection into an array for
 * the dialog. SetItems rebuilds the collection from the array the dialog returns.
 */
using System;
using System.Collections.Generic;
using Cysavan.Net.Ui;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace Cysavan.Net.Design
{
    public class ColumnCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// Collection being edited; set in EditValue and cleared when it returns. GetItems and
        /// SetItems fill it in if it is still null.
        /// </summary>
        private Cysavan.Net.Ui.Header.ColumnCollection columnCollection;

        /// <summary>
        /// Ids already handed out in this session. New items are not in the collection until
        /// SetItems runs, so two quick adds would otherwise both get "Column N".
        /// </summary>
        private readonly List<string> issuedIds = new List<string>();

        public ColumnCollectionEditor()
            : base(typeof(List<Column>))
        {
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            issuedIds.Clear();
            columnCollection = value is Cysavan.Net.Ui.Header.ColumnCollection ? (Cysavan.Net.Ui.Header.ColumnCollection)value : null;
            object ret = base.EditValue(context, provider, value);
            // Context is only read after base.EditValue returns, and the change is reported only
            // when a context exists.
            if (Context != null)
            {
                Context.OnComponentChanged();
            }
            // Reset so a later edit does not check ids against a stale collection.
            columnCollection = null;
            return ret;
        }

        protected override Type[] CreateNewItemTypes()
        {
            return new Type[] {typeof(Column)};
        }

        protected override object CreateInstance(Type itemType)
        {
            // Uses the same scheme as the header designer: "Column N" from the count upward, at
            // most 1000 tries. With no collection the id is "Column 0". Ids are checked against
            // the collection's current contents and the ids given earlier in this edit.
            int i = columnCollection != null ? columnCollection.Count : 0;
            string name = "Column " + i;
            
            if (columnCollection != null)
            {
                for (int j = 0; j < 1000; j++)
                {
                    bool found = issuedIds.Contains(name);
                    foreach (Column column in columnCollection)
                    {
                        if (Object.Equals(name, column.Id))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        break;
                    }
                    i++;
                    name = "Column " + i;
                }
            }

            // Recorded even when all 1000 tries found the name taken.
            issuedIds.Add(name);
            return new Column(name);
        }

        protected override object SetItems(object editValue, object[] value)
        {
            Cysavan.Net.Ui.Header.ColumnCollection columns = editValue as Cysavan.Net.Ui.Header.ColumnCollection;
            if (columns != null)
            {
                if (columnCollection == null)
                {
                    columnCollection = columns;
                }
                // Clearing and re-adding in array order applies the removals and reordering made
                // in the dialog.
                columns.Clear();
                foreach (Column item in value)
                {
                    columns.Add(item);
                }
            }
            // Null when editValue is not a ColumnCollection.
            return columns;
        }

        protected override object[] GetItems(object editValue)
        {
            Cysavan.Net.Ui.Header.ColumnCollection columns = editValue as Cysavan.Net.Ui.Header.ColumnCollection;
            object[] items = new object[0];
            if (columns != null)
            {
                if (columnCollection == null)
                {
                    columnCollection = columns;
                }
                items = new object[columns.Count];
                int i = 0;
                foreach (Column column in columns)
                {
                    items[i++] = column;
                }
            }
            return items;
        }
    }
}
