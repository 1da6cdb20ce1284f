/*
 * Lets a property grid show an Appearance as a gradient swatch and edit it in a drop-down hosted
 * by the Windows Forms editor service; EditValue returns that drop-down's result once it closes.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
namespace Cysavan.Net.Editors
{
	/// <summary>
	/// Design-type editor for appearance, will display appearance editor control
	/// </summary>
	public class AppearanceEditor : UITypeEditorEx
	{
        #region Constructors
        public AppearanceEditor()
        {
        }
        #endregion

        #region UITypeEditor Members
        /// <summary>
        /// True makes the property grid call PaintValue to draw the swatch next to the value.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Draw the appearance to paintDeviceContext
        /// </summary>
        /// <param name="e"></param>
        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);

            // Any other value, null included, leaves the swatch unpainted.
            Cysavan.Net.Ui.Appearance appearance = e.Value as Cysavan.Net.Ui.Appearance;
            if (appearance != null)
            {
                // With the gradient off, both ends are BackColor, so the fill is solid; every
                // direction other than Vertical is drawn horizontally.
                using(System.Drawing.Drawing2D.LinearGradientBrush brush = 
                    new System.Drawing.Drawing2D.LinearGradientBrush(
                        e.Bounds, 
                        appearance.BackColor, 
                        appearance.GradientEnabled ? appearance.GradientEndBackColor : appearance.BackColor, 
                        Object.Equals(Cysavan.Net.Ui.GradientDirection.Vertical, appearance.GradientDirection) ? 
                            System.Drawing.Drawing2D.LinearGradientMode.Vertical: 
                            System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
                {
					e.Graphics.FillRectangle(brush, e.Bounds);
				}
            }
        }

        public override bool IsDropDownResizable
        {
            get { return false; }
        }

        /// <summary>
        /// Edit the appearance in a dropdown editor control.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A value that is not an Appearance becomes null here, and the control then edits a
            // new default Appearance, which is returned.
            Cysavan.Net.Ui.Appearance appearance = value as Cysavan.Net.Ui.Appearance;

            System.Windows.Forms.Design.IWindowsFormsEditorService editorService = 
                provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService)) as System.Windows.Forms.Design.IWindowsFormsEditorService;
            if (editorService != null)
            {
                using (AppearanceEditorControl control = new AppearanceEditorControl(editorService, appearance))
                {
                    // Blocks until the drop-down closes; the control's Appearance is then the
                    // edited copy, or after Escape the object passed in.
                    editorService.DropDownControl(control);
                    value = control.Appearance;
                }
            }

            // Without an editor service the value comes back unchanged.
            return value;
        }

        #endregion
    }

	
}
