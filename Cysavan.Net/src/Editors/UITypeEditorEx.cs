using System.ComponentModel;
using System.Drawing.Design;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Editors
{
    /// <summary>
    /// Editor that can paint grid cells itself and drive the edit of a cell.
    /// </summary>
    public abstract class UITypeEditorEx : UITypeEditor
    {
        private Cell _editingCell;

        /// <summary>
        /// Gets the cell being edited by <see cref="EditCell"/>; null outside an edit.
        /// </summary>
        protected Cell EditingCell
        {
            get { return _editingCell; }
        }

        /// <summary>
        /// Gets a value indicating whether keyboard navigation may start editing with this editor.
        /// </summary>
        public virtual bool Navigable
        {
            get { return true; }
        }

        /// <summary>
        /// Returns true when the editor paints cells with <see cref="PaintCell"/>.
        /// </summary>
        public virtual bool GetPaintCellSupported()
        {
            return false;
        }

        /// <summary>
        /// Paints the cell. Unless the cell is painted already (Handled), paints all its parts and marks it painted.
        /// </summary>
        /// <param name="e">
        /// A <see cref="PaintCellEventArgs"/> that contains the event data.
        /// </param>
        public virtual void PaintCell(PaintCellEventArgs e)
        {
            if (!e.Handled)
            {
                e.PaintAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Edits the cell: edits its value with <see cref="UITypeEditor.EditValue(ITypeDescriptorContext, System.IServiceProvider, object)"/>
        /// and stores a changed value in the cell.
        /// </summary>
        /// <param name="service">Editor service instance.</param>
        /// <param name="cell">Cell instance containing data.</param>
        /// <param name="reason">Edit reason.</param>
        /// <returns>Editing result reason.</returns>
        public virtual StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
        {
            _editingCell = cell;
            try
            {
                var context = service as ITypeDescriptorContext;
                object oldValue = cell.Value;
                object newValue = EditValue(context, context, oldValue);
                if (newValue != oldValue)
                {
                    cell.Value = newValue;
                }
            }
            finally
            {
                _editingCell = null;
            }
            return service.StopEditReason;
        }
    }
}
