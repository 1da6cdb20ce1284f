using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Cysavan.Net.Data;
using Cysavan.Net.Internal.EditInPlace;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Editors
{
	/// <summary>
	/// Header description editor.
	/// </summary>
	public class HeaderDropDownEditor : UITypeEditor
	{
		/// <summary>
		/// Creates an instance of this class.
		/// </summary>
		public HeaderDropDownEditor()
		{
		}

		/// <summary>
        /// Indicates whether or not the drop-down editor is resizable by the user.
        /// </summary>
		public override bool IsDropDownResizable
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the editor style used by the EditValue method.
		/// </summary>
        /// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
        /// <returns>A <see cref="UITypeEditorEditStyle"/> enum value that indicates the editing style supported by the editor.
		/// If the UITypeEditor does not support this method, then GetEditStyle will return None.</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Edits the specified object value using the editor style provided by GetEditStyle.
		/// </summary>
		/// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information. </param>
		/// <param name="provider">An <see cref="IServiceProvider"/> that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
		/// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
			// IWindowsFormsEditorService provides an interface which allows I have Used DropDown editor but for dialog we can use
			// editorService.ShowDialog() function of this interface
			IWindowsFormsEditorService editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

			var header = value as Ui.Header;
			if (header != null && editorService != null)
			{
				using (var headerEditor = new HeaderEditorControl(editorService, header))
				{
					editorService.DropDownControl(headerEditor);
				}
			}
		    return value;
		}
	}
}
