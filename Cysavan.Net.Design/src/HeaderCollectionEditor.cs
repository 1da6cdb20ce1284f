using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Design
{
    /// <summary>
    /// Editor of a grid's headers: opens the header designer dialog on the grid that owns the
    /// collection. The dialog writes the headers back itself on Apply or OK.
    /// </summary>
    public class HeaderCollectionEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without the owning grid or an editor service nothing opens.
            var grid = context != null ? context.Instance as Grid : null;
            var editorService = provider != null ? provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService : null;
            if (grid != null && editorService != null)
            {
                using (var designer = new HeaderDesigner { Grid = grid, EditorService = editorService })
                {
                    editorService.ShowDialog(designer);
                }
            }
            return value;
        }
    }
}
