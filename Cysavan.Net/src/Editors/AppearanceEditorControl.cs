using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Appearance = Cysavan.Net.Ui.Appearance;

namespace Cysavan.Net.Editors
{
	/// <summary>
	/// Drop-down control of <see cref="AppearanceEditor"/>: edits the colours and gradient of a copy of the appearance.
	/// Enter closes the drop-down, Escape closes it and drops the changes.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	internal class AppearanceEditorControl : UserControl
	{
		private readonly IWindowsFormsEditorService _service;
		private readonly Appearance _original;
		private Appearance _appearance;

		public AppearanceEditorControl(IWindowsFormsEditorService service, Appearance appearance)
		{
			_service = service;
			_original = appearance;
			_appearance = appearance != null ? new Appearance(appearance) : new Appearance();

			var propertyGrid = new PropertyGrid();
			propertyGrid.Dock = DockStyle.Fill;
			propertyGrid.HelpVisible = false;
			propertyGrid.ToolbarVisible = false;
			propertyGrid.PropertySort = PropertySort.Alphabetical;
			propertyGrid.SelectedObject = _appearance;
			Controls.Add(propertyGrid);
			Size = new Size(220, 110);
		}

		/// <summary>
		/// Gets the edited appearance; after Escape, the appearance given to the constructor.
		/// </summary>
		public Appearance Appearance
		{
			get { return _appearance; }
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Return:
					_service.CloseDropDown();
					return true;
				case Keys.Escape:
					_appearance = _original;
					_service.CloseDropDown();
					return true;
			}
			return base.ProcessDialogKey(keyData);
		}
	}
}
