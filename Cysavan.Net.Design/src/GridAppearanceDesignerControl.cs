/*
 * Lets a designer edit a grid's settings in a PropertyGrid without touching the grid until the
 * changes are applied. Setting Component builds an AppearanceInfo that copies the grid's
 * appearance state, setting groups, colors and font into a private scratch grid, then shows that
 * object in the property grid. Edits land only in the copy; ApplyChangies or ApplyChangiesTo
 * copies them onto a target grid. Assigning Component again replaces the copy, so edits that were
 * not applied are lost.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.ComponentModel.Design;

using Cysavan.Net.Ui;

namespace Cysavan.Net.Design
{
	/// <summary>
	/// Summary description for GridAppearanceDesignerControl.
	/// </summary>
	[ToolboxItem( false )]
	public class GridAppearanceDesignerControl : UserControl
	{
		#region [Class AppearanceInfo]

		/// <summary>
		/// Object shown in the property grid: its setting groups are read from the scratch grid,
		/// while colors and font are kept in its own fields.
		/// </summary>
		private class AppearanceInfo
		{
			private Font _font	= null;

			private Color _foreColor;
			private Color _backColor;
    
			/// <summary>
			/// Scratch grid that receives every property-grid edit, so the real grid is untouched
			/// until ApplyChangiesTo runs.
			/// </summary>
			private readonly Grid _grid = new DesignGrid();

			[Description("Specifies appearance of the grid. This appearance can be redefined for headers, columns, rows or in cells")]
				public Grid.GridAppearance Appearance {
				get {
					return _grid.Appearance;
				}
			}

			[Description("Cell tooltip settings")]
			public Grid.GridTooltips Tooltips {
				get { return _grid.Tooltips; }
			}

			[Editor( typeof (SelectionEditor), typeof (UITypeEditor))]
			[Description("Selection settings")]
			public Grid.GridSelection Selection {
				get { return _grid.Selection; }
			}

			[Description("Drad and drop settings")]
			public Grid.GridDragAndDrop DragAndDrop {
				get { return _grid.DragAndDrop; }
			}

			[Description("Highlighting settings")]
			public Grid.GridHighlighting Highlighting {
				get { return _grid.Highlighting; }
			}

			[Description("Hierarchy settings")]
			public Grid.GridHierarchy Hierarchy {
				get { return _grid.Hierarchy; }
			}

			[Description("Row selector settings")]
			public Grid.GridRowSelector RowSelector {
				get { return _grid.RowSelector; }
			}

			[Description("Foreground color of the Grid")]
			public Color ForeColor {
				get {return _foreColor;}
				set {_foreColor = value;}
			}
			/// <summary>
			/// Returning false makes the property grid treat the color as unchanged, so it is never
			/// shown in bold as a modified value.
			/// </summary>
			private bool ShouldSerializeForeColor() {
				return false;
			}

			[Description("Background color of the Grid")]
			public Color BackColor {
				get {return _backColor;}
				set {_backColor = value;}
			}
			private bool ShouldSerializeBackColor() {
				return false;
			}

			[Description("Focus settings")]
			[Editor( typeof (FocusEditor), typeof (UITypeEditor))]
			public Grid.GridFocus FocusSettings {
				get {return _grid.FocusSettings;}
			}			

			[Description("Edit settings")]
			public Grid.GridEditInPlace EditInPlace {
				get { return _grid.EditInPlace; }
			}

			[Description("Sorting settings")]
			public Grid.GridSort SortSettings {
				get { return _grid.Sort; }
			}

			[Description("Specifies threadsafety parameters of the grid")]
			public Grid.GridThreadsafety Threadsafety {
				get { return _grid.Threadsafety; }
			}

			[Description("Font of the text displayed by the Grid")]
			public Font Font {
				get {return _font;}
				set {_font = value;}
			}
			private bool ShouldSerializeFont() {
				return false;
			}

			private bool ShouldSerializeAllowDrop() {
				return false;
			}

			/// <summary>
			/// The source grid is dereferenced at once, so it must not be null; the Component
			/// setter only calls this with a non-null grid.
			/// </summary>
			public AppearanceInfo( Grid grid ) {

				_grid.Appearance.SerializationState = grid.Appearance.SerializationState;

				_grid.Tooltips.CopySettingsFrom( grid.Tooltips );
				_grid.Selection.CopySettingsFrom( grid.Selection );
				_grid.DragAndDrop.CopySettingsFrom( grid.DragAndDrop );
				_grid.Highlighting.CopySettingsFrom( grid.Highlighting );
				_grid.Hierarchy.CopySettingsFrom( grid.Hierarchy );
				_grid.FocusSettings.CopySettingsFrom( grid.FocusSettings );
				_grid.EditInPlace.CopySettingsFrom( grid.EditInPlace );
				_grid.RowSelector.CopySettingsFrom( grid.RowSelector );
				_grid.Sort.CopySettingsFrom( grid.Sort );
				_grid.Threadsafety.CopySettingsFrom( grid.Threadsafety );

				_foreColor	= grid.ForeColor;
				_backColor	= grid.BackColor;
				_font		= grid.Font;
			}

			/// <summary>
			/// Copies the edited groups and appearance state onto the target in the same order the
			/// constructor read them.
			/// </summary>
			public void ApplyChangiesTo( Grid grid ) {

				grid.Appearance.SerializationState = _grid.Appearance.SerializationState;

				grid.Tooltips.CopySettingsFrom( _grid.Tooltips );
				grid.Selection.CopySettingsFrom( _grid.Selection );
				grid.DragAndDrop.CopySettingsFrom( _grid.DragAndDrop );
				grid.Highlighting.CopySettingsFrom( _grid.Highlighting );
				grid.Hierarchy.CopySettingsFrom( _grid.Hierarchy );
				grid.FocusSettings.CopySettingsFrom( _grid.FocusSettings );
				grid.EditInPlace.CopySettingsFrom( _grid.EditInPlace );
				grid.RowSelector.CopySettingsFrom( _grid.RowSelector );
				grid.Sort.CopySettingsFrom( _grid.Sort );
				grid.Threadsafety.CopySettingsFrom( _grid.Threadsafety );

				// Colors and font are assigned only when they differ, so unchanged values are not
				// re-set on the target.
				if( !_foreColor.Equals( grid.ForeColor ) )
					grid.ForeColor			= _foreColor;

				if( !_backColor.Equals( grid.BackColor ) )
					grid.BackColor			= _backColor;

				// object.Equals treats two null fonts as equal, so a null font is only assigned
				// when the target's font is not null.
				if( !object.Equals( _font, grid.Font ) )
					grid.Font				= _font;
			}
		}

		#endregion

		public GridAppearanceDesignerControl()
		{
			InitializeComponent();
		}		   

		#region [Public properties]

		public Grid Component {
			set {
				// The assignment happens inside the test; a null grid clears the edit object as
				// well.
				if( ( _grid = value ) != null )
					_appearanceInfo		= new AppearanceInfo( _grid );
				else
					_appearanceInfo		= null;
				
				// The property grid edits the AppearanceInfo copy, not the grid itself.
				_propertyGrid.SelectedObject		= _appearanceInfo;
			}
			get { return _grid;	 }
		}

		#endregion

		#region [Public members]

		/// <summary>
		/// Does nothing when no component has been set; the target may be a grid other than the one
		/// the settings were copied from.
		/// </summary>
		public void ApplyChangiesTo( Grid grid ) {
			if( _appearanceInfo != null ) 
				_appearanceInfo.ApplyChangiesTo( grid );			
		}

		/// <summary>
		/// When Component is null, _appearanceInfo is null too, so this call does nothing.
		/// </summary>
		public void ApplyChangies() {
			ApplyChangiesTo( _grid );
		}		

		#endregion
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer's components container is released here; the grid given through
			// Component is not disposed.
			if( disposing ) {
				if( components != null ) components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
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
		#endregion

		#region [Class DesignGrid]

		/// <summary>
		/// Concrete grid type for the scratch copy; it adds no members to LicensedGrid.
		/// </summary>
		private class DesignGrid : Internal.Licensing.LicensedGrid {}

		#endregion

		#region [Fields & Constants]

		private System.ComponentModel.IContainer	components;
		private System.Windows.Forms.PropertyGrid	_propertyGrid;
		private Grid								_grid;
		private AppearanceInfo						_appearanceInfo;

		#endregion
	}

}
