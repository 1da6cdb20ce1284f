/*
 * Edits a cell as plain text in a TextEditor laid over the cell, and leaves turning that text into
 * a value to the cell's Text setter. EditCell is the in-cell path. EditValue serves the
 * property-editor path when the provider supplies a grid editor service with a cell being edited;
 * otherwise it defers to the base class.
 */
using System.ComponentModel;
using System;
using Cysavan.Net.Internal.EditInPlace;
using Cysavan.Net.Ui;
using PaintHelper = Cysavan.Net.Ui.PaintHelper;

namespace Cysavan.Net.Editors
{
    public class ConvertibleValueEditor : UITypeEditorEx
    {
        /// <summary>
        /// This editor does no custom cell painting.
        /// </summary>
        public override bool GetPaintCellSupported()
        {
            return false;
        }
        
        public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
        {
            StopEditReason r;
            using (TextEditor c = new TextEditor(service))
            {
                // Alignment follows the column's setting, with AutoAlignment resolving it against
                // the data field.
                c.TextAlign = PaintHelper.TextAlignment(PaintHelper.AutoAlignment(cell.Column.Appearance.CellTextAlignment, cell.DataField));
                c.Text = cell.Text;
                c.SelectAll();
                c.BackColor = cell.Appearance.BackColor;
                var rc = cell.VisibleBounds;
                c.Size = rc.Size;
                // Blocks until editing stops; the stop reason decides whether the typed text is
                // kept.
                r = service.CellEditControl(c, rc, reason);
                switch (r)
                {
                    case StopEditReason.Enter:
                    case StopEditReason.Tab:
                    case StopEditReason.ShiftTab:
                    case StopEditReason.KillFocus:
                    case StopEditReason.LButtonOutsideClick:
                        // Enter, Tab, Shift+Tab, losing focus and clicking outside commit the
                        // text; any other reason leaves the cell unchanged.
                        cell.Text = c.Text;
                        break;
                }
                cell.Invalidate();
            }
            return r;
        }
        
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IGridEditorService service = provider.GetService(typeof(IGridEditorService)) as IGridEditorService;
            if (service != null && service.EditingCell != null)
            {
                Cell cell = service.EditingCell;
                using (TextEditor c = new TextEditor(service))
                {
                    c.TextAlign = PaintHelper.TextAlignment(PaintHelper.AutoAlignment(cell.Column.Appearance.CellTextAlignment, cell.DataField));
                    c.Text = cell.Text;
                    c.SelectAll();
                    c.BackColor = cell.Appearance.BackColor;
                    var rc = cell.VisibleBounds;
                    c.Size = rc.Size;
                    // Unlike EditCell, this path does not list Tab and Shift+Tab, so those reasons
                    // discard the text here.
                    var r = service.CellEditControl(c, rc, StartEditReason.Undefined);
                    switch (r)
                    {
                        case StopEditReason.Enter:
                        case StopEditReason.KillFocus:
                        case StopEditReason.LButtonOutsideClick:
                            cell.Text = c.Text;
                            // Returns the cell's value as it stands after the text was assigned.
                            // When the text is not committed, the incoming value is returned.
                            value = cell.Value;
                            break;
                    }
                    cell.Invalidate();
                }
            }
            else
                return base.EditValue(context, provider, value);
            return value;
        }
    }
}
