/*
 * Presents one column's cell of an unbound node as an IDataField. The value is kept not in an
 * object but in the owning grid's cell value store, keyed by the node and the column. The grid is
 * found through the node's PrivateContext on every access, so a node with no grid reads as null
 * and is read-only. Most metadata is fixed: the column id also serves as display name, and there
 * is no description, format or editor.
 */
using System;
using System.Drawing.Design;
using Cysavan.Net.Data;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal
{
    internal sealed class UnboundNodeField : IDataField
    {
        private readonly UnboundNodeAccessor accessor;
        private readonly Column column;

        public UnboundNodeField(UnboundNodeAccessor accessor, Column column)
        {
            this.accessor = accessor;
            this.column = column;
        }

        private Grid Grid
        {
            get
            {
                // Looked up on each access rather than cached, so a change in the node's context
                // shows at once; a null context means no grid.
                PrivateContext context = accessor.Node.PrivateContext;
                return context == null ? null : context.Grid;
            }
        }

        public string Id
        {
            get { return column.Id; }
        }

        public int Index
        {
            get { return column.Index; }
        }

        public string DisplayName
        {
            get { return column.Id; }
        }

        public string Description
        {
            get { return null; }
        }

        public IFormat Format
        {
            get { return null; }
        }

        public bool Browsable
        {
            get { return true; }
        }

        public bool Bindable
        {
            get { return true; }
        }

        public bool Readonly
        {
            // Read-only exactly when the node currently has no grid.
            get { return Grid == null; }
        }

        public Type FieldType
        {
            get
            {
                // The type comes from the stored value, not the column: a cell holding 5 reports
                // Int32, and a null value or a node with no grid reports null.
                var value = Value;
                return (value == null) ? null : value.GetType();
            }
        }

        public UITypeEditor Editor
        {
            get { return null; }
        }

        public IDataAccessor DataAccessor
        {
            get { return accessor; }
        }

        public object Value
        {
            get
            {
                var grid = Grid;
                // Stays null when the node has no grid; otherwise the value is whatever GetValue
                // writes to its out parameter.
                object value = null;
                if (grid != null)
                {
                    grid.impl.Cells.CellValues.GetValue(KeyBuilder.GetCellKey(accessor.Node, column.impl._key), out value);
                }
                return value;
            }
            set
            {
                if (Readonly)
                {
                    // This call always throws, so the write below runs only when a grid exists.
                    ExceptionManager.NotSupportedException("Attempt to set a value to the read-only data accessor");
                }
                var grid = Grid;
                if (grid != null)
                {
                    grid.impl.Cells.CellValues.SetValue(KeyBuilder.GetCellKey(accessor.Node, column.impl._key), value);
                }
            }
        }

        public bool IsComposite
        {
            get { return false; }
        }

        public bool IsHierarchical
        {
            get { return false; }
        }

        public void NotifyUpdate()
        {
            // Passes itself so the accessor is told which field changed.
            accessor.NotifyUpdate(this);
        }
    }
}
