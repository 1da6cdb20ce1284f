/*
 * A UITypeEditor for Color values that paints a swatch of the current color and edits it in a
 * resizable drop-down hosting CustomColorControl.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.ComponentModel;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;


namespace Cysavan.Net.Demo.Examples.Features.CustomEditors
{
    public class CustomColorEditor : UITypeEditor
    {
        public override bool IsDropDownResizable
        {
            get { return true; }
        }


        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }


        public override void PaintValue(PaintValueEventArgs e)
        {
            // Unboxing e.Value assumes it is a Color; a null or any other type throws.
            using (Brush brush = new SolidBrush((Color)e.Value))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
        }


        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            // Without the Windows Forms editor service, the value is returned unchanged.
            if (service != null)
            {
                using (CustomColorControl control = new CustomColorControl(service, (Color)value))
                {
                    // DropDownControl blocks until the drop-down closes, so EditingColor is read
                    // only after the user finishes.
                    service.DropDownControl(control);

                    value = control.EditingColor;
                }
            }

            return value;
        }


        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }


    }
}
