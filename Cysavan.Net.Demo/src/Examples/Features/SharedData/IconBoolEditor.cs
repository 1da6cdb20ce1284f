using System.Drawing;
using System.Drawing.Design;
using Cysavan.Net.Demo.Properties;
using Cysavan.Net.Editors;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.SharedData
{
    /// <summary>
    /// Shows a bool as an icon (check for true, fatal for false); a click toggles it.
    /// </summary>
    public class IconBoolEditor : UITypeEditorEx
    {
        public override bool GetPaintCellSupported()
        {
            return true;
        }

        public override void PaintCell(PaintCellEventArgs e)
        {
            // The text is dropped so only the icon shows.
            e.Text = string.Empty;
            e.Image = Equals(e.Cell.Value, true) ? Resources.check : Resources.fatal;
            e.ImageSettings.Alignment = ContentAlignment.MiddleCenter;
        }

        public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
        {
            if (StartEditReason.LButtonClick.Equals(reason) && cell.Value is bool)
            {
                cell.Value = !(bool)cell.Value;
                cell.Invalidate();
                return StopEditReason.UserStop;
            }
            return StopEditReason.Undefined;
        }

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // Editing happens only through clicks in EditCell.
            return UITypeEditorEditStyle.None;
        }

        public override bool Navigable
        {
            get { return false; }
        }
    }
}
