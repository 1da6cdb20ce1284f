/*
 * Edits a grid's appearance-related settings through a PropertyGrid without touching the grid
 * until the caller commits. Setting Component copies the grid's settings groups, colors and font
 * into an AppearanceInfo, which becomes the PropertyGrid's selected object. Edits land on that
 * copy. ApplyChangies writes them back to the grid held in Component, so callers set Component
 * first and call ApplyChangies to commit; reassigning Component drops any unapplied edits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Design
{
	/// <summary>
	/// Keeps this helper control out of the designer toolbox.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class GridAppearanceDesignerControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PropertyGrid _propertyGrid;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Holds the edited copy. Settings groups live on a private scratch Ui.Grid and are
		/// returned by reference, so the PropertyGrid edits them in place; colors and font are kept
		/// in plain fields instead.
		/// </summary>
		private class AppearanceInfo
		{
			public AppearanceInfo(Ui.Grid grid)
			{
				// The field initializer for _grid runs before this constructor body, so the
				// scratch grid already exists here.
				_grid.Appearance.SerializationState = grid.Appearance.SerializationState;
				_grid.Tooltips.CopySettingsFrom(grid.Tooltips);
				_grid.Selection.CopySettingsFrom(grid.Selection);
				_grid.DragAndDrop.CopySettingsFrom(grid.DragAndDrop);
				_grid.Highlighting.CopySettingsFrom(grid.Highlighting);
				_grid.Hierarchy.CopySettingsFrom(grid.Hierarchy);
				_grid.FocusSettings.CopySettingsFrom(grid.FocusSettings);
				_grid.EditInPlace.CopySettingsFrom(grid.EditInPlace);
				_grid.RowSelector.CopySettingsFrom(grid.RowSelector);
				_grid.Sort.CopySettingsFrom(grid.Sort);
				_grid.Threadsafety.CopySettingsFrom(grid.Threadsafety);
				_foreColor = grid.ForeColor;
				_backColor = grid.BackColor;
				_font = grid.Font;
			}


			[System.ComponentModel.Description("Specifies appearance of the grid. This appearance can be redefined for headers, columns, rows or in cells")]
			public Ui.Grid.GridAppearance Appearance
			{
				get { return _grid.Appearance; }
			}

			[System.ComponentModel.Description("Cell tooltip settings")]
			public Ui.Grid.GridTooltips Tooltips
			{
				get { return _grid.Tooltips; }
			}


			[System.ComponentModel.Editor(typeof(SelectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[System.ComponentModel.Description("Selection settings")]
			public Ui.Grid.GridSelection Selection
			{
				get { return _grid.Selection; }
			}

			[System.ComponentModel.Description("Drad and drop settings")]
			public Ui.Grid.GridDragAndDrop DragAndDrop
			{
				get { return _grid.DragAndDrop; }
			}

			[System.ComponentModel.Description("Highlighting settings")]
			public Ui.Grid.GridHighlighting Highlighting
			{
				get { return _grid.Highlighting; }
			}

			[System.ComponentModel.Description("Hierarchy settings")]
			public Ui.Grid.GridHierarchy Hierarchy
			{
				get { return _grid.Hierarchy; }
			}

			[System.ComponentModel.Description("Row selector settings")]
			public Ui.Grid.GridRowSelector RowSelector
			{
				get { return _grid.RowSelector; }
			}

			/// <summary>
			/// Stored here rather than on the scratch grid; ApplyChangiesTo pushes it to the real
			/// grid.
			/// </summary>
			private Color _foreColor;
			[System.ComponentModel.Description("Foreground color of the Grid")]
			public Color ForeColor
			{
				get { return _foreColor; }
				set { _foreColor = value; }
			}

			private Color _backColor;
			[System.ComponentModel.Description("Background color of the Grid")]
			public Color BackColor
			{
				get { return _backColor; }
				set { _backColor = value; }
			}

			[System.ComponentModel.Description("Focus settings")]
			[EditorAttribute(typeof(FocusEditor),
			   typeof(System.Drawing.Design.UITypeEditor))]
			public Ui.Grid.GridFocus FocusSettings
			{
				get { return _grid.FocusSettings; }
			}

			[System.ComponentModel.Description("Edit settings")]
			public Ui.Grid.GridEditInPlace EditInPlace
			{
				get { return _grid.EditInPlace; }
			}

			/// <summary>
			/// Shown in the PropertyGrid as SortSettings but backed by the grid's Sort group.
			/// </summary>
			[System.ComponentModel.Description("Sorting settings")]
			public Cysavan.Net.Ui.Grid.GridSort SortSettings
			{
				get { return _grid.Sort; }
			}

			[System.ComponentModel.Description("Specifies threadsafety parameters of the grid")]
			public Ui.Grid.GridThreadsafety Threadsafety
			{
				get { return _grid.Threadsafety; }
			}

			private System.Drawing.Font _font;
			[System.ComponentModel.Description("Font of the text displayed by the Grid")]
			public Font Font
			{
				get { return _font; }
				set { _font = value; }
			}

			/// <summary>
			/// Copies the same groups the constructor read, in the same order but in the opposite
			/// direction.
			/// </summary>
			public void ApplyChangiesTo(Ui.Grid grid)
			{
				grid.Appearance.SerializationState = _grid.Appearance.SerializationState;
				grid.Tooltips.CopySettingsFrom(_grid.Tooltips);
				grid.Selection.CopySettingsFrom(_grid.Selection);
				grid.DragAndDrop.CopySettingsFrom(_grid.DragAndDrop);
				grid.Highlighting.CopySettingsFrom(_grid.Highlighting);
				grid.Hierarchy.CopySettingsFrom(_grid.Hierarchy);
				grid.FocusSettings.CopySettingsFrom(_grid.FocusSettings);
				grid.EditInPlace.CopySettingsFrom(_grid.EditInPlace);
				grid.RowSelector.CopySettingsFrom(_grid.RowSelector);
				grid.Sort.CopySettingsFrom(_grid.Sort);
				grid.Threadsafety.CopySettingsFrom(_grid.Threadsafety);

				// Colors and font are assigned only when they differ from the grid's current
				// value, so an unchanged value is not set again on the grid.
				if (!object.Equals(_foreColor, grid.ForeColor))
					grid.ForeColor = _foreColor;

				if (!object.Equals(_backColor, grid.BackColor))
					grid.BackColor = _backColor;

				if (!object.Equals(_font, grid.Font))
					grid.Font = _font;
			}


			/// <summary>
			/// Serialization trick
			/// </summary>
			private bool ShouldSerializeForeColor() { return false; }

			/// <summary>
			/// Serialization trick
			/// </summary>
			private bool ShouldSerializeBackColor() { return false; }

			/// <summary>
			/// Serialization trick
			/// </summary>
			private bool ShouldSerializeFont() { return false; }

			/// <summary>
			/// Serialization trick
			/// </summary>
			private bool ShouldSerializeAllowDrop() { return false; }


			/// <summary>
			/// One scratch grid per AppearanceInfo; it is never shown and only carries settings
			/// between the constructor and ApplyChangiesTo.
			/// </summary>
			private readonly Ui.Grid _grid = new Ui.Grid();
		}

		#region Methods

		/// <summary>
		/// The PropertyGrid is docked to fill the whole control.
		/// </summary>
		private void InitializeComponent()
		{
			this._propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			// 
			// _propertyGrid
			// 
			this._propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._propertyGrid.Location = new System.Drawing.Point(0, 0);
			this._propertyGrid.Name = "_propertyGrid";
			this._propertyGrid.Size = new System.Drawing.Size(496, 150);
			this._propertyGrid.TabIndex = 0;
			// 
			// GridAppearanceDesignerControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this._propertyGrid);
			this.Name = "GridAppearanceDesignerControl";
			this.Size = new System.Drawing.Size(650, 350);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:GridAppearanceDesignerControl"/> class.
		/// </summary>
		public GridAppearanceDesignerControl()
			: base()
		{
			// Must run before Component is set, because the setter writes to _propertyGrid.
			InitializeComponent();
		}
		#endregion // Methods
		#region Properties
		/// <summary>
		/// Gets or sets a component
		/// </summary>
		public Ui.Grid Component
		{
			get { return _grid; }
			// Each assignment builds a fresh AppearanceInfo from the grid's current settings,
			// discarding pending edits. Assigning null clears the PropertyGrid and makes
			// ApplyChangies do nothing.
			set
			{
				_grid = value;
				_appearanceInfo = _grid != null ? new AppearanceInfo(_grid) : null;
				_propertyGrid.SelectedObject = _appearanceInfo;
			}
		}
		#endregion // Properties
		#region Methods
		/// <summary>
		/// Applies changies in the properties grid to real underlying object (component)
		/// </summary>
		public void ApplyChangies()
		{
			// Nothing to apply until a non-null Component has been set.
			if (_appearanceInfo != null)
				_appearanceInfo.ApplyChangiesTo(_grid);
		}
		#endregion // Methods

		#region Fields

		/// <summary>
		/// The real grid that receives edits, distinct from the scratch grid inside AppearanceInfo.
		/// </summary>
		private Ui.Grid _grid;
		/// <summary>
		/// Current edit copy, shown by the PropertyGrid; null whenever Component is null.
		/// </summary>
		private AppearanceInfo _appearanceInfo;
		#endregion // Fields
	}
}
