/*
 * A settings panel that shows a Grid's behaviour options as check boxes, three drop-downs and a
 * colour picker, and writes them back on request. Assigning Component copies each grid setting
 * into its control. ApplyChangies copies every control back into the same grid property, so edits
 * in the panel reach the grid only when it is called. The constructor builds the layout and then
 * fills the drop-downs with enum-to-label pairs. OnPaint draws a dark gradient that shows through
 * the transparent group boxes.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Design.Ui;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Design
{
	/// <summary>
	/// Keeps this control out of the designer toolbox, since it is only hosted inside the grid's
	/// own design-time editor.
	/// </summary>
	[ToolboxItem(false)]
	class GridBehaviourDesignerControl : UserControl
	{
		/// <summary>
		/// The grid being edited: null until Component is set. Dispose never touches it, so the
		/// caller keeps ownership.
		/// </summary>
		Grid _grid;
		IContainer components;

        CustomCheckBox cbAllowNew;
	    CustomCheckBox cbAllowEdit;
	    CustomCheckBox cbAllowRemove;
        CustomCheckBox cbDragDropEnabled;
        CustomCheckBox cbDropAndExpand;
        CustomCheckBox cbEditEnabled;
        CustomCheckBox cbEditHotFrame;
        CustomCheckBox cbEditAdjust;
        CustomCheckBox cbEditTabNavigation;
        ButtonColorPicker cpHotFrame;
        CustomCheckBox cbPaintFocus;
        CustomCheckBox cbHierarchicalFields;
        CustomCheckBox cbExpandOnKeyRight;
        CustomCheckBox cbCollapseOnKeyLeft;
        CustomCheckBox cbJumpOnKeyLeft;
        CustomCheckBox cbJumpOnKeyRight;
	    CustomCheckBox cbRemoveOnDelete;
        CustomCheckBox cbPrintHeader;
        CustomCheckBox cbPrintChildHeader;
        CustomCheckBox cbPrintRowSelector;
        CustomCheckBox cbPrintSelection;
        CustomCheckBox cbRepeatRowSelector;
        CustomCheckBox cbRepeatHeader;
        CustomCheckBox cbSelectionEnabled;
        CustomCheckBox cbMultiSelection;
        CustomCheckBox cbSelectionSort;
        CustomCheckBox cbLassoSelection;
        CustomCheckBox cbMultipleSorting;
        CustomCheckBox cbSortingEnabled;
        CustomCheckBox cbAsynchronousMode;
        CustomDropDownBox cbDropMode;
        CustomDropDownBox cbFocusMode;
        CustomDropDownBox cbMouseWheel;
		
		/// <summary>
		/// Child controls must exist before their Collection properties can be filled, so
		/// InitializeComponent runs first.
		/// </summary>
		public GridBehaviourDesignerControl()
		{
			InitializeComponent();
			
			// With AllPaintingInWmPaint the background erase is skipped and OnPaint's gradient is
			// drawn into the double buffer, so the panel does not flicker while it repaints.
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            
            // Each Pair ties an enum value, which is the object later read back, to the text
            // shown. Some labels are shortened names, for example MoveFocusAndSelection appears as
            // "FocusAndSelection".
            cbMouseWheel.Collection = new CustomDropDownBox.Pair[]
			{
			    new CustomDropDownBox.Pair(MouseWheelBehaviour.None, "None"),
			    new CustomDropDownBox.Pair(MouseWheelBehaviour.MoveFocus, "MoveFocus"),
			    new CustomDropDownBox.Pair(MouseWheelBehaviour.MoveFocusAndSelection, "FocusAndSelection"),
			    new CustomDropDownBox.Pair(MouseWheelBehaviour.Scroll, "Scroll"),
			};
			
            cbFocusMode.Collection = new CustomDropDownBox.Pair[]
			{
			    new CustomDropDownBox.Pair(FocusMode.Cell, "Cell"),
			    new CustomDropDownBox.Pair(FocusMode.Row, "Row"),
			};
			
			cbDropMode.Collection = new CustomDropDownBox.Pair[]
			{
				new CustomDropDownBox.Pair(GridDropMode.Flat, "Flat"),
				new CustomDropDownBox.Pair(GridDropMode.AsChild, "AsChild"),
				new CustomDropDownBox.Pair(GridDropMode.FlatAndAsChild, "FlatAndChild"),
			};
		}

		public Grid Component
		{
			get
			{
				return _grid;
			}
			// Assigning null only clears the reference. The controls keep showing the previous
			// grid's values, and ApplyChangies then does nothing.
			set
			{
				_grid = value;
			    
			    if(_grid != null)
			    {
					cbAsynchronousMode.Checked = _grid.Threadsafety.AsynchronousUpdates;
					
			        // sort
			        cbSortingEnabled.Checked = _grid.Sort.Enabled;
			        cbMultipleSorting.Checked = _grid.Sort.MultipleEnabled;
			        
			        // hierarchy
			        cbHierarchicalFields.Checked = _grid.Hierarchy.EnableHierarchicalFields;
			        
			        // selection
			        cbSelectionEnabled.Checked = _grid.Selection.Enabled;
			        cbMultiSelection.Checked = _grid.Selection.MultipleEnabled;
			        cbLassoSelection.Checked = _grid.Selection.LassoSelectionEnabled;
			        cbSelectionSort.Checked = _grid.Selection.Sorted;
			        
			        // navigation
			        cbCollapseOnKeyLeft.Checked = _grid.Navigation.CollapseOnKeyLeft;
			        cbExpandOnKeyRight.Checked = _grid.Navigation.ExpandOnKeyRight;
			        cbJumpOnKeyLeft.Checked = _grid.Navigation.JumpToFirstChildOnKeyLeft;
			        cbJumpOnKeyRight.Checked = _grid.Navigation.JumpToLastChildOnKeyRight;
			        cbRemoveOnDelete.Checked = _grid.Navigation.RemoveSelectionOnDelete;
					// The drop-downs are set by the boxed enum value itself. The matching Pair in
					// Collection decides which label is shown.
					cbMouseWheel.SelectedObject = _grid.Navigation.MouseWheelBehaviour;
			        
			        // print behaviour
			        cbPrintHeader.Checked = _grid.PrintSettings.PrintHeader;
			        cbPrintChildHeader.Checked = _grid.PrintSettings.PrintChildHeader;
			        cbPrintRowSelector.Checked = _grid.PrintSettings.PrintRowSelector;
			        cbPrintSelection.Checked = _grid.PrintSettings.PrintSelection;
			        cbRepeatHeader.Checked = _grid.PrintSettings.RepeatHeader;
			        cbRepeatRowSelector.Checked = _grid.PrintSettings.RepeatRowSelector;
			        
			        // focus
			        cbPaintFocus.Checked = _grid.FocusSettings.PaintFocus;
			        cbFocusMode.SelectedObject = _grid.FocusSettings.Mode;
			        
			        // edit in place
			        cbEditEnabled.Checked = _grid.EditInPlace.Enabled;
			        cbEditAdjust.Checked = _grid.EditInPlace.AdjustAfterEdit;
			        cbEditHotFrame.Checked = _grid.EditInPlace.HotFrameEnabled;
					cbEditTabNavigation.Checked = _grid.EditInPlace.NavigationEnabled;
					// Before any grid is assigned the picker holds Color.Empty, as set in
					// InitializeComponent.
					cpHotFrame.Color = _grid.EditInPlace.HotFrameColor;
					
					// drag and drop
					cbDragDropEnabled.Checked = _grid.DragAndDrop.Enabled;
					cbDropAndExpand.Checked = _grid.DragAndDrop.ExpandTargetRowAfterDropping;
					cbDropMode.SelectedObject = _grid.DragAndDrop.DropMode;
					
					/// Data
					cbAllowNew.Checked = _grid.DataConnection.AllowNew;
					cbAllowEdit.Checked = _grid.DataConnection.AllowEdit;
					cbAllowRemove.Checked = _grid.DataConnection.AllowRemove;
			    }
			}
		}

        protected override void OnPaint(PaintEventArgs e)
        {
            // Fills the whole client area from dark grey (34,34,34) at the top to a lighter
            // (74,74,74) at the bottom. The brush is created and disposed on each paint.
            using(var brush = new System.Drawing.Drawing2D.LinearGradientBrush(ClientRectangle, Color.FromArgb(34, 34, 34), Color.FromArgb(74, 74, 74), System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                e.Graphics.FillRectangle(brush, ClientRectangle);
        }

		/// <summary>
		/// Mirrors the Component setter property for property, in the same group order, but copies
		/// from the controls into the grid.
		/// </summary>
		public void ApplyChangies()
		{
			// Without a grid there is nothing to write, so the panel's state is simply kept.
			if(_grid != null)
			{
				_grid.Threadsafety.AsynchronousUpdates = cbAsynchronousMode.Checked;

			    // sort
			    _grid.Sort.Enabled = cbSortingEnabled.Checked;
			    _grid.Sort.MultipleEnabled = cbMultipleSorting.Checked;
			    
			    // hierarchy
			    _grid.Hierarchy.EnableHierarchicalFields = cbHierarchicalFields.Checked;
			    
			    // selection
			    _grid.Selection.Enabled = cbSelectionEnabled.Checked;
			    _grid.Selection.MultipleEnabled = cbMultiSelection.Checked;
			    _grid.Selection.LassoSelectionEnabled = cbLassoSelection.Checked;
			    _grid.Selection.Sorted = cbSelectionSort.Checked;
			    
			    // navigation
			    _grid.Navigation.CollapseOnKeyLeft = cbCollapseOnKeyLeft.Checked;
			    _grid.Navigation.ExpandOnKeyRight = cbExpandOnKeyRight.Checked;
			    _grid.Navigation.JumpToFirstChildOnKeyLeft = cbJumpOnKeyLeft.Checked;
			    _grid.Navigation.JumpToLastChildOnKeyRight = cbJumpOnKeyRight.Checked;
			    _grid.Navigation.RemoveSelectionOnDelete = cbRemoveOnDelete.Checked;
			    // Unboxing needs SelectedObject to hold a value of the matching enum type. A null
			    // selection or a different type would throw here. The same applies to the focus
			    // and drop mode casts below.
			    _grid.Navigation.MouseWheelBehaviour = (MouseWheelBehaviour)cbMouseWheel.SelectedObject;
			    
			    // print behaviour
			    _grid.PrintSettings.PrintHeader = cbPrintHeader.Checked;
			    _grid.PrintSettings.PrintChildHeader = cbPrintChildHeader.Checked;
			    _grid.PrintSettings.PrintRowSelector = cbPrintRowSelector.Checked;
			    _grid.PrintSettings.PrintSelection = cbPrintSelection.Checked;
			    _grid.PrintSettings.RepeatHeader = cbRepeatHeader.Checked;
			    _grid.PrintSettings.RepeatRowSelector = cbRepeatRowSelector.Checked;
			    
			    // focus
			    _grid.FocusSettings.PaintFocus = cbPaintFocus.Checked;
			    _grid.FocusSettings.Mode = (FocusMode)cbFocusMode.SelectedObject;
			    
			    // edit in place
				_grid.EditInPlace.Enabled = cbEditEnabled.Checked;
				_grid.EditInPlace.AdjustAfterEdit = cbEditAdjust.Checked;
			    _grid.EditInPlace.HotFrameEnabled = cbEditHotFrame.Checked;
				_grid.EditInPlace.NavigationEnabled = cbEditTabNavigation.Checked;
				// The picker's current colour is written back as it stands, including Color.Empty
				// if no grid ever set it.
				_grid.EditInPlace.HotFrameColor = cpHotFrame.Color;
			    
			    _grid.DragAndDrop.Enabled = cbDragDropEnabled.Checked;
			    _grid.DragAndDrop.ExpandTargetRowAfterDropping = cbDropAndExpand.Checked;
			    _grid.DragAndDrop.DropMode = (GridDropMode)cbDropMode.SelectedObject;

				/// Data
				_grid.DataConnection.AllowNew = cbAllowNew.Checked;
				_grid.DataConnection.AllowEdit = cbAllowEdit.Checked;
				_grid.DataConnection.AllowRemove = cbAllowRemove.Checked;
			}
		}

		/// <summary>
		/// Only the components container is disposed here. Child controls are disposed by the base
		/// class through the Controls collection.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds ten group boxes in three columns at x 3, 207 and 415, with group boxes and labels
		/// kept as locals. Layout is suspended while children are added so each box lays out once
		/// at the end. The "Composite fields" box is fixed as checked and disabled and is not read
		/// or written by Component or ApplyChangies.
		/// </summary>
		void InitializeComponent()
		{
			cbAllowNew = new CustomCheckBox();
			cbAllowRemove = new CustomCheckBox();
			cbAllowEdit = new CustomCheckBox();
			cbDropMode = new CustomDropDownBox();
			cbDropAndExpand = new CustomCheckBox();
			cbDragDropEnabled = new CustomCheckBox();
			cbEditTabNavigation = new CustomCheckBox();
			cpHotFrame = new ButtonColorPicker();
			cbEditEnabled = new CustomCheckBox();
			cbEditHotFrame = new CustomCheckBox();
			cbEditAdjust = new CustomCheckBox();
			cbFocusMode = new CustomDropDownBox();
			cbPaintFocus = new CustomCheckBox();
			cbHierarchicalFields = new CustomCheckBox();
			cbMouseWheel = new CustomDropDownBox();
			cbRemoveOnDelete = new CustomCheckBox();
			cbJumpOnKeyRight = new CustomCheckBox();
			cbJumpOnKeyLeft = new CustomCheckBox();
			cbExpandOnKeyRight = new CustomCheckBox();
			cbCollapseOnKeyLeft = new CustomCheckBox();
			cbRepeatRowSelector = new CustomCheckBox();
			cbRepeatHeader = new CustomCheckBox();
			cbPrintSelection = new CustomCheckBox();
			cbPrintRowSelector = new CustomCheckBox();
			cbPrintChildHeader = new CustomCheckBox();
			cbPrintHeader = new CustomCheckBox();
			cbSelectionSort = new CustomCheckBox();
			cbLassoSelection = new CustomCheckBox();
			cbMultiSelection = new CustomCheckBox();
			cbSelectionEnabled = new CustomCheckBox();
			cbMultipleSorting = new CustomCheckBox();
			cbSortingEnabled = new CustomCheckBox();
			cbAsynchronousMode = new CustomCheckBox();
			GroupBox groupBox1 = new GroupBox();
			GroupBox groupBox2 = new GroupBox();
			Label label3 = new Label();
			GroupBox groupBox3 = new GroupBox();
			Label label4 = new Label();
			GroupBox groupBox4 = new GroupBox();
			Label label5 = new Label();
			GroupBox groupBox5 = new GroupBox();
			CustomCheckBox checkBox10 = new CustomCheckBox();
			GroupBox groupBox6 = new GroupBox();
			Label label6 = new Label();
			GroupBox groupBox7 = new GroupBox();
			GroupBox groupBox8 = new GroupBox();
			GroupBox groupBox9 = new GroupBox();
			GroupBox groupBox10 = new GroupBox();
			groupBox1.SuspendLayout();
			groupBox2.SuspendLayout();
			groupBox3.SuspendLayout();
			groupBox4.SuspendLayout();
			groupBox5.SuspendLayout();
			groupBox6.SuspendLayout();
			groupBox7.SuspendLayout();
			groupBox8.SuspendLayout();
			groupBox9.SuspendLayout();
			groupBox10.SuspendLayout();
			SuspendLayout();
			// 
			// groupBox1
			// 
			groupBox1.BackColor = Color.Transparent;
			groupBox1.Controls.Add(cbAllowNew);
			groupBox1.Controls.Add(cbAllowRemove);
			groupBox1.Controls.Add(cbAllowEdit);
			groupBox1.ForeColor = Color.FromArgb(239, 171, 17);
			groupBox1.Location = new Point(3, 3);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new Size(200, 100);
			groupBox1.TabIndex = 3;
			groupBox1.TabStop = false;
			groupBox1.Text = "Data source";
			// 
			// cbAllowNew
			// 
			cbAllowNew.AutoSize = true;
			cbAllowNew.FlatStyle = FlatStyle.Flat;
			cbAllowNew.Location = new Point(17, 21);
			cbAllowNew.Name = "cbAllowNew";
			cbAllowNew.Size = new Size(71, 17);
			cbAllowNew.TabIndex = 0;
			cbAllowNew.Text = "Allow new";
			cbAllowNew.UseVisualStyleBackColor = true;
			// 
			// cbAllowRemove
			// 
			cbAllowRemove.AutoSize = true;
			cbAllowRemove.FlatStyle = FlatStyle.Flat;
			cbAllowRemove.Location = new Point(17, 59);
			cbAllowRemove.Name = "cbAllowRemove";
			cbAllowRemove.Size = new Size(86, 17);
			cbAllowRemove.TabIndex = 2;
			cbAllowRemove.Text = "Allow remove";
			cbAllowRemove.UseVisualStyleBackColor = true;
			// 
			// cbAllowEdit
			// 
			cbAllowEdit.AutoSize = true;
			cbAllowEdit.FlatStyle = FlatStyle.Flat;
			cbAllowEdit.Location = new Point(17, 40);
			cbAllowEdit.Name = "cbAllowEdit";
			cbAllowEdit.Size = new Size(68, 17);
			cbAllowEdit.TabIndex = 1;
			cbAllowEdit.Text = "Allow edit";
			cbAllowEdit.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			groupBox2.BackColor = Color.Transparent;
			groupBox2.Controls.Add(cbDropMode);
			groupBox2.Controls.Add(cbDropAndExpand);
			groupBox2.Controls.Add(label3);
			groupBox2.Controls.Add(cbDragDropEnabled);
			groupBox2.ForeColor = Color.FromArgb(239, 171, 17);
			groupBox2.Location = new Point(207, 254);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new Size(204, 95);
			groupBox2.TabIndex = 4;
			groupBox2.TabStop = false;
			groupBox2.Text = "Drag && drop";
			// 
			// cbDropMode
			// 
			cbDropMode.BackColor = Color.FromArgb(57, 57, 57);
			cbDropMode.DrawMode = DrawMode.OwnerDrawFixed;
			cbDropMode.DropDownStyle = ComboBoxStyle.DropDownList;
			cbDropMode.FlatStyle = FlatStyle.Popup;
			cbDropMode.ForeColor = Color.FromArgb(239, 171, 17);
			cbDropMode.FormattingEnabled = true;
			cbDropMode.Location = new Point(89, 63);
			cbDropMode.Name = "cbDropMode";
			cbDropMode.Size = new Size(111, 21);
			cbDropMode.TabIndex = 5;
			// 
			// cbDropAndExpand
			// 
			cbDropAndExpand.AutoSize = true;
			cbDropAndExpand.FlatStyle = FlatStyle.Flat;
			cbDropAndExpand.Location = new Point(15, 40);
			cbDropAndExpand.Name = "cbDropAndExpand";
			cbDropAndExpand.Size = new Size(147, 17);
			cbDropAndExpand.TabIndex = 4;
			cbDropAndExpand.Text = "Expand row after dropping";
			cbDropAndExpand.UseVisualStyleBackColor = true;
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.ForeColor = Color.FromArgb(157, 157, 155);
			label3.Location = new Point(15, 66);
			label3.Name = "label3";
			label3.Size = new Size(59, 13);
			label3.TabIndex = 3;
			label3.Text = "Drop mode";
			// 
			// cbDragDropEnabled
			// 
			cbDragDropEnabled.AutoSize = true;
			cbDragDropEnabled.FlatStyle = FlatStyle.Flat;
			cbDragDropEnabled.Location = new Point(15, 21);
			cbDragDropEnabled.Name = "cbDragDropEnabled";
			cbDragDropEnabled.Size = new Size(62, 17);
			cbDragDropEnabled.TabIndex = 0;
			cbDragDropEnabled.Text = "Enabled";
			cbDragDropEnabled.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			groupBox3.BackColor = Color.Transparent;
			groupBox3.Controls.Add(cbEditTabNavigation);
			groupBox3.Controls.Add(label4);
			groupBox3.Controls.Add(cpHotFrame);
			groupBox3.Controls.Add(cbEditEnabled);
			groupBox3.Controls.Add(cbEditHotFrame);
			groupBox3.Controls.Add(cbEditAdjust);
			groupBox3.ForeColor = Color.FromArgb(239, 171, 17);
			groupBox3.Location = new Point(5, 254);
			groupBox3.Name = "groupBox3";
			groupBox3.Size = new Size(198, 153);
			groupBox3.TabIndex = 5;
			groupBox3.TabStop = false;
			groupBox3.Text = "Edit in place";
			// 
			// cbEditTabNavigation
			// 
			cbEditTabNavigation.AutoSize = true;
			cbEditTabNavigation.FlatStyle = FlatStyle.Flat;
			cbEditTabNavigation.Location = new Point(15, 59);
			cbEditTabNavigation.Name = "cbEditTabNavigation";
			cbEditTabNavigation.Size = new Size(114, 17);
			cbEditTabNavigation.TabIndex = 5;
			cbEditTabNavigation.Text = "Tab key navigation";
			cbEditTabNavigation.UseVisualStyleBackColor = true;
			// 
			// label4
			// 
			label4.AutoSize = true;
			label4.ForeColor = Color.FromArgb(157, 157, 155);
			label4.Location = new Point(15, 100);
			label4.Name = "label4";
			label4.Size = new Size(79, 13);
			label4.TabIndex = 4;
			label4.Text = "Hot frame color";
			// 
			// cpHotFrame
			// 
			cpHotFrame.BorderStyle = BorderStyle.FixedSingle;
			cpHotFrame.Color = Color.Empty;
			cpHotFrame.Location = new Point(97, 95);
			cpHotFrame.Name = "cpHotFrame";
			cpHotFrame.Size = new Size(97, 23);
			cpHotFrame.TabIndex = 3;
			// 
			// cbEditEnabled
			// 
			cbEditEnabled.AutoSize = true;
			cbEditEnabled.FlatStyle = FlatStyle.Flat;
			cbEditEnabled.Location = new Point(15, 21);
			cbEditEnabled.Name = "cbEditEnabled";
			cbEditEnabled.Size = new Size(62, 17);
			cbEditEnabled.TabIndex = 0;
			cbEditEnabled.Text = "Enabled";
			cbEditEnabled.UseVisualStyleBackColor = true;
			// 
			// cbEditHotFrame
			// 
			cbEditHotFrame.AutoSize = true;
			cbEditHotFrame.FlatStyle = FlatStyle.Flat;
			cbEditHotFrame.Location = new Point(15, 78);
			cbEditHotFrame.Name = "cbEditHotFrame";
			cbEditHotFrame.Size = new Size(69, 17);
			cbEditHotFrame.TabIndex = 2;
			cbEditHotFrame.Text = "Hot frame";
			cbEditHotFrame.UseVisualStyleBackColor = true;
			// 
			// cbEditAdjust
			// 
			cbEditAdjust.AutoSize = true;
			cbEditAdjust.FlatStyle = FlatStyle.Flat;
			cbEditAdjust.Location = new Point(15, 40);
			cbEditAdjust.Name = "cbEditAdjust";
			cbEditAdjust.Size = new Size(129, 17);
			cbEditAdjust.TabIndex = 1;
			cbEditAdjust.Text = "Adjust cell after editing";
			cbEditAdjust.UseVisualStyleBackColor = true;
			// 
			// groupBox4
			// 
			groupBox4.BackColor = Color.Transparent;
			groupBox4.Controls.Add(cbFocusMode);
			groupBox4.Controls.Add(label5);
			groupBox4.Controls.Add(cbPaintFocus);
			groupBox4.ForeColor = Color.FromArgb(239, 171, 17);
			groupBox4.Location = new Point(207, 3);
			groupBox4.Name = "groupBox4";
			groupBox4.Size = new Size(204, 100);
			groupBox4.TabIndex = 6;
			groupBox4.TabStop = false;
			groupBox4.Text = "Focus";
			// 
			// cbFocusMode
			// 
			cbFocusMode.BackColor = Color.FromArgb(57, 57, 57);
			cbFocusMode.DrawMode = DrawMode.OwnerDrawFixed;
			cbFocusMode.DropDownStyle = ComboBoxStyle.DropDownList;
			cbFocusMode.FlatStyle = FlatStyle.Popup;
			cbFocusMode.ForeColor = Color.FromArgb(239, 171, 17);
			cbFocusMode.FormattingEnabled = true;
			cbFocusMode.Location = new Point(89, 18);
			cbFocusMode.Name = "cbFocusMode";
			cbFocusMode.Size = new Size(111, 21);
			cbFocusMode.TabIndex = 6;
			// 
			// label5
			// 
			label5.AutoSize = true;
			label5.ForeColor = Color.FromArgb(157, 157, 155);
			label5.Location = new Point(15, 21);
			label5.Name = "label5";
			label5.Size = new Size(34, 13);
			label5.TabIndex = 3;
			label5.Text = "Mode";
			// 
			// cbPaintFocus
			// 
			cbPaintFocus.AutoSize = true;
			cbPaintFocus.FlatStyle = FlatStyle.Flat;
			cbPaintFocus.Location = new Point(15, 42);
			cbPaintFocus.Name = "cbPaintFocus";
			cbPaintFocus.Size = new Size(76, 17);
			cbPaintFocus.TabIndex = 1;
			cbPaintFocus.Text = "Paint focus";
			cbPaintFocus.UseVisualStyleBackColor = true;
			// 
			// groupBox5
			// 
			groupBox5.BackColor = Color.Transparent;
			groupBox5.Controls.Add(checkBox10);
			groupBox5.Controls.Add(cbHierarchicalFields);
			groupBox5.ForeColor = Color.FromArgb(239, 171, 17);
			groupBox5.Location = new Point(3, 105);
			groupBox5.Name = "groupBox5";
			groupBox5.Size = new Size(200, 70);
			groupBox5.TabIndex = 7;
			groupBox5.TabStop = false;
			groupBox5.Text = "Conditional binding";
			// 
			// checkBox10
			// 
			checkBox10.AutoSize = true;
			checkBox10.Checked = true;
			checkBox10.CheckState = CheckState.Checked;
			checkBox10.Enabled = false;
			checkBox10.FlatStyle = FlatStyle.Flat;
			checkBox10.Location = new Point(15, 40);
			checkBox10.Name = "checkBox10";
			checkBox10.Size = new Size(99, 17);
			checkBox10.TabIndex = 2;
			checkBox10.Text = "Composite fields";
			checkBox10.UseVisualStyleBackColor = true;
			// 
			// cbHierarchicalFields
			// 
			cbHierarchicalFields.AutoSize = true;
			cbHierarchicalFields.FlatStyle = FlatStyle.Flat;
			cbHierarchicalFields.Location = new Point(15, 21);
			cbHierarchicalFields.Name = "cbHierarchicalFields";
			cbHierarchicalFields.Size = new Size(106, 17);
			cbHierarchicalFields.TabIndex = 1;
			cbHierarchicalFields.Text = "Hierarchical fields";
			cbHierarchicalFields.UseVisualStyleBackColor = true;
			// 
			// groupBox6
			// 
			groupBox6.BackColor = Color.Transparent;
			groupBox6.Controls.Add(cbMouseWheel);
			groupBox6.Controls.Add(cbRemoveOnDelete);
			groupBox6.Controls.Add(label6);
			groupBox6.Controls.Add(cbJumpOnKeyRight);
			groupBox6.Controls.Add(cbJumpOnKeyLeft);
			groupBox6.Controls.Add(cbExpandOnKeyRight);
			groupBox6.Controls.Add(cbCollapseOnKeyLeft);
			groupBox6.ForeColor = Color.FromArgb(239, 171, 17);
			groupBox6.Location = new Point(207, 105);
			groupBox6.Name = "groupBox6";
			groupBox6.Size = new Size(204, 143);
			groupBox6.TabIndex = 8;
			groupBox6.TabStop = false;
			groupBox6.Text = "Navigation";
			// 
			// cbMouseWheel
			// 
			cbMouseWheel.BackColor = Color.FromArgb(57, 57, 57);
			cbMouseWheel.DrawMode = DrawMode.OwnerDrawFixed;
			cbMouseWheel.DropDownStyle = ComboBoxStyle.DropDownList;
			cbMouseWheel.FlatStyle = FlatStyle.Popup;
			cbMouseWheel.ForeColor = Color.FromArgb(239, 171, 17);
			cbMouseWheel.FormattingEnabled = true;
			cbMouseWheel.Location = new Point(89, 117);
			cbMouseWheel.Name = "cbMouseWheel";
			cbMouseWheel.Size = new Size(111, 21);
			cbMouseWheel.TabIndex = 7;
			// 
			// cbRemoveOnDelete
			// 
			cbRemoveOnDelete.AutoSize = true;
			cbRemoveOnDelete.FlatStyle = FlatStyle.Flat;
			cbRemoveOnDelete.Location = new Point(18, 97);
			cbRemoveOnDelete.Name = "cbRemoveOnDelete";
			cbRemoveOnDelete.Size = new Size(157, 17);
			cbRemoveOnDelete.TabIndex = 6;
			cbRemoveOnDelete.Text = "Remove selection on Delete";
			cbRemoveOnDelete.UseVisualStyleBackColor = true;
			// 
			// label6
			// 
			label6.AutoSize = true;
			label6.ForeColor = Color.FromArgb(157, 157, 155);
			label6.Location = new Point(18, 121);
			label6.Name = "label6";
			label6.Size = new Size(70, 13);
			label6.TabIndex = 5;
			label6.Text = "Mouse wheel";
			// 
			// cbJumpOnKeyRight
			// 
			cbJumpOnKeyRight.AutoSize = true;
			cbJumpOnKeyRight.FlatStyle = FlatStyle.Flat;
			cbJumpOnKeyRight.Location = new Point(18, 78);
			cbJumpOnKeyRight.Name = "cbJumpOnKeyRight";
			cbJumpOnKeyRight.Size = new Size(165, 17);
			cbJumpOnKeyRight.TabIndex = 4;
			cbJumpOnKeyRight.Text = "Jump to last child on KeyRight";
			cbJumpOnKeyRight.UseVisualStyleBackColor = true;
			// 
			// cbJumpOnKeyLeft
			// 
			cbJumpOnKeyLeft.AutoSize = true;
			cbJumpOnKeyLeft.FlatStyle = FlatStyle.Flat;
			cbJumpOnKeyLeft.Location = new Point(18, 59);
			cbJumpOnKeyLeft.Name = "cbJumpOnKeyLeft";
			cbJumpOnKeyLeft.Size = new Size(158, 17);
			cbJumpOnKeyLeft.TabIndex = 3;
			cbJumpOnKeyLeft.Text = "Jump to first child on KeyLeft";
			cbJumpOnKeyLeft.UseVisualStyleBackColor = true;
			// 
			// cbExpandOnKeyRight
			// 
			cbExpandOnKeyRight.AutoSize = true;
			cbExpandOnKeyRight.FlatStyle = FlatStyle.Flat;
			cbExpandOnKeyRight.Location = new Point(18, 40);
			cbExpandOnKeyRight.Name = "cbExpandOnKeyRight";
			cbExpandOnKeyRight.Size = new Size(145, 17);
			cbExpandOnKeyRight.TabIndex = 2;
			cbExpandOnKeyRight.Text = "Expand rows on KeyRight";
			cbExpandOnKeyRight.UseVisualStyleBackColor = true;
			// 
			// cbCollapseOnKeyLeft
			// 
			cbCollapseOnKeyLeft.AutoSize = true;
			cbCollapseOnKeyLeft.FlatStyle = FlatStyle.Flat;
			cbCollapseOnKeyLeft.Location = new Point(18, 21);
			cbCollapseOnKeyLeft.Name = "cbCollapseOnKeyLeft";
			cbCollapseOnKeyLeft.Size = new Size(142, 17);
			cbCollapseOnKeyLeft.TabIndex = 1;
			cbCollapseOnKeyLeft.Text = "Collapse rows on KeyLeft";
			cbCollapseOnKeyLeft.UseVisualStyleBackColor = true;
			// 
			// groupBox7
			// 
			groupBox7.BackColor = Color.Transparent;
			groupBox7.Controls.Add(cbRepeatRowSelector);
			groupBox7.Controls.Add(cbRepeatHeader);
			groupBox7.Controls.Add(cbPrintSelection);
			groupBox7.Controls.Add(cbPrintRowSelector);
			groupBox7.Controls.Add(cbPrintChildHeader);
			groupBox7.Controls.Add(cbPrintHeader);
			groupBox7.ForeColor = Color.FromArgb(239, 171, 17);
			groupBox7.Location = new Point(415, 105);
			groupBox7.Name = "groupBox7";
			groupBox7.Size = new Size(196, 143);
			groupBox7.TabIndex = 9;
			groupBox7.TabStop = false;
			groupBox7.Text = "Print settings";
			// 
			// cbRepeatRowSelector
			// 
			cbRepeatRowSelector.AutoSize = true;
			cbRepeatRowSelector.FlatStyle = FlatStyle.Flat;
			cbRepeatRowSelector.Location = new Point(15, 116);
			cbRepeatRowSelector.Name = "cbRepeatRowSelector";
			cbRepeatRowSelector.Size = new Size(118, 17);
			cbRepeatRowSelector.TabIndex = 6;
			cbRepeatRowSelector.Text = "Repeat row selector";
			cbRepeatRowSelector.UseVisualStyleBackColor = true;
			// 
			// cbRepeatHeader
			// 
			cbRepeatHeader.AutoSize = true;
			cbRepeatHeader.FlatStyle = FlatStyle.Flat;
			cbRepeatHeader.Location = new Point(15, 97);
			cbRepeatHeader.Name = "cbRepeatHeader";
			cbRepeatHeader.Size = new Size(94, 17);
			cbRepeatHeader.TabIndex = 5;
			cbRepeatHeader.Text = "Repeat header";
			cbRepeatHeader.UseVisualStyleBackColor = true;
			// 
			// cbPrintSelection
			// 
			cbPrintSelection.AutoSize = true;
			cbPrintSelection.FlatStyle = FlatStyle.Flat;
			cbPrintSelection.Location = new Point(15, 78);
			cbPrintSelection.Name = "cbPrintSelection";
			cbPrintSelection.Size = new Size(89, 17);
			cbPrintSelection.TabIndex = 4;
			cbPrintSelection.Text = "Print selection";
			cbPrintSelection.UseVisualStyleBackColor = true;
			// 
			// cbPrintRowSelector
			// 
			cbPrintRowSelector.AutoSize = true;
			cbPrintRowSelector.FlatStyle = FlatStyle.Flat;
			cbPrintRowSelector.Location = new Point(15, 59);
			cbPrintRowSelector.Name = "cbPrintRowSelector";
			cbPrintRowSelector.Size = new Size(104, 17);
			cbPrintRowSelector.TabIndex = 3;
			cbPrintRowSelector.Text = "Print row selector";
			cbPrintRowSelector.UseVisualStyleBackColor = true;
			// 
			// cbPrintChildHeader
			// 
			cbPrintChildHeader.AutoSize = true;
			cbPrintChildHeader.FlatStyle = FlatStyle.Flat;
			cbPrintChildHeader.Location = new Point(15, 40);
			cbPrintChildHeader.Name = "cbPrintChildHeader";
			cbPrintChildHeader.Size = new Size(105, 17);
			cbPrintChildHeader.TabIndex = 2;
			cbPrintChildHeader.Text = "Print child header";
			cbPrintChildHeader.UseVisualStyleBackColor = true;
			// 
			// cbPrintHeader
			// 
			cbPrintHeader.AutoSize = true;
			cbPrintHeader.FlatStyle = FlatStyle.Flat;
			cbPrintHeader.Location = new Point(15, 21);
			cbPrintHeader.Name = "cbPrintHeader";
			cbPrintHeader.Size = new Size(80, 17);
			cbPrintHeader.TabIndex = 1;
			cbPrintHeader.Text = "Print header";
			cbPrintHeader.UseVisualStyleBackColor = true;
			// 
			// groupBox8
			// 
			groupBox8.BackColor = Color.Transparent;
			groupBox8.Controls.Add(cbSelectionSort);
			groupBox8.Controls.Add(cbLassoSelection);
			groupBox8.Controls.Add(cbMultiSelection);
			groupBox8.Controls.Add(cbSelectionEnabled);
			groupBox8.ForeColor = Color.FromArgb(239, 171, 17);
			groupBox8.Location = new Point(415, 3);
			groupBox8.Name = "groupBox8";
			groupBox8.Size = new Size(196, 100);
			groupBox8.TabIndex = 10;
			groupBox8.TabStop = false;
			groupBox8.Text = "Selection";
			// 
			// cbSelectionSort
			// 
			cbSelectionSort.AutoSize = true;
			cbSelectionSort.FlatStyle = FlatStyle.Flat;
			cbSelectionSort.Location = new Point(15, 78);
			cbSelectionSort.Name = "cbSelectionSort";
			cbSelectionSort.Size = new Size(110, 17);
			cbSelectionSort.TabIndex = 6;
			cbSelectionSort.Text = "Sort selected rows";
			cbSelectionSort.UseVisualStyleBackColor = true;
			// 
			// cbLassoSelection
			// 
			cbLassoSelection.AutoSize = true;
			cbLassoSelection.FlatStyle = FlatStyle.Flat;
			cbLassoSelection.Location = new Point(15, 59);
			cbLassoSelection.Name = "cbLassoSelection";
			cbLassoSelection.Size = new Size(96, 17);
			cbLassoSelection.TabIndex = 5;
			cbLassoSelection.Text = "Lasso selection";
			cbLassoSelection.UseVisualStyleBackColor = true;
			// 
			// cbMultiSelection
			// 
			cbMultiSelection.AutoSize = true;
			cbMultiSelection.FlatStyle = FlatStyle.Flat;
			cbMultiSelection.Location = new Point(15, 40);
			cbMultiSelection.Name = "cbMultiSelection";
			cbMultiSelection.Size = new Size(104, 17);
			cbMultiSelection.TabIndex = 4;
			cbMultiSelection.Text = "Multiple selection";
			cbMultiSelection.UseVisualStyleBackColor = true;
			// 
			// cbSelectionEnabled
			// 
			cbSelectionEnabled.AutoSize = true;
			cbSelectionEnabled.FlatStyle = FlatStyle.Flat;
			cbSelectionEnabled.Location = new Point(15, 21);
			cbSelectionEnabled.Name = "cbSelectionEnabled";
			cbSelectionEnabled.Size = new Size(62, 17);
			cbSelectionEnabled.TabIndex = 1;
			cbSelectionEnabled.Text = "Enabled";
			cbSelectionEnabled.UseVisualStyleBackColor = true;
			// 
			// groupBox9
			// 
			groupBox9.BackColor = Color.Transparent;
			groupBox9.Controls.Add(cbMultipleSorting);
			groupBox9.Controls.Add(cbSortingEnabled);
			groupBox9.ForeColor = Color.FromArgb(239, 171, 17);
			groupBox9.Location = new Point(3, 181);
			groupBox9.Name = "groupBox9";
			groupBox9.Size = new Size(200, 67);
			groupBox9.TabIndex = 11;
			groupBox9.TabStop = false;
			groupBox9.Text = "Sorting";
			// 
			// cbMultipleSorting
			// 
			cbMultipleSorting.AutoSize = true;
			cbMultipleSorting.FlatStyle = FlatStyle.Flat;
			cbMultipleSorting.Location = new Point(15, 40);
			cbMultipleSorting.Name = "cbMultipleSorting";
			cbMultipleSorting.Size = new Size(93, 17);
			cbMultipleSorting.TabIndex = 4;
			cbMultipleSorting.Text = "Multiple sorting";
			cbMultipleSorting.UseVisualStyleBackColor = true;
			// 
			// cbSortingEnabled
			// 
			cbSortingEnabled.AutoSize = true;
			cbSortingEnabled.FlatStyle = FlatStyle.Flat;
			cbSortingEnabled.Location = new Point(15, 21);
			cbSortingEnabled.Name = "cbSortingEnabled";
			cbSortingEnabled.Size = new Size(62, 17);
			cbSortingEnabled.TabIndex = 1;
			cbSortingEnabled.Text = "Enabled";
			cbSortingEnabled.UseVisualStyleBackColor = true;
			// 
			// groupBox10
			// 
			groupBox10.BackColor = Color.Transparent;
			groupBox10.Controls.Add(cbAsynchronousMode);
			groupBox10.ForeColor = Color.FromArgb(239, 171, 17);
			groupBox10.Location = new Point(415, 254);
			groupBox10.Name = "groupBox10";
			groupBox10.Size = new Size(196, 55);
			groupBox10.TabIndex = 12;
			groupBox10.TabStop = false;
			groupBox10.Text = "Threadsafety";
			// 
			// cbAsynchronousMode
			// 
			cbAsynchronousMode.AutoSize = true;
			cbAsynchronousMode.FlatStyle = FlatStyle.Flat;
			cbAsynchronousMode.Location = new Point(15, 21);
			cbAsynchronousMode.Name = "cbAsynchronousMode";
			cbAsynchronousMode.Size = new Size(119, 17);
			cbAsynchronousMode.TabIndex = 1;
			cbAsynchronousMode.Text = "Asynchronous mode";
			cbAsynchronousMode.UseVisualStyleBackColor = true;
			// 
			// GridBehaviourDesignerControl
			// 
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(groupBox10);
			Controls.Add(groupBox9);
			Controls.Add(groupBox8);
			Controls.Add(groupBox7);
			Controls.Add(groupBox6);
			Controls.Add(groupBox5);
			Controls.Add(groupBox4);
			Controls.Add(groupBox3);
			Controls.Add(groupBox2);
			Controls.Add(groupBox1);
			DoubleBuffered = true;
			Name = "GridBehaviourDesignerControl";
			Size = new Size(616, 408);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			groupBox3.ResumeLayout(false);
			groupBox3.PerformLayout();
			groupBox4.ResumeLayout(false);
			groupBox4.PerformLayout();
			groupBox5.ResumeLayout(false);
			groupBox5.PerformLayout();
			groupBox6.ResumeLayout(false);
			groupBox6.PerformLayout();
			groupBox7.ResumeLayout(false);
			groupBox7.PerformLayout();
			groupBox8.ResumeLayout(false);
			groupBox8.PerformLayout();
			groupBox9.ResumeLayout(false);
			groupBox9.PerformLayout();
			groupBox10.ResumeLayout(false);
			groupBox10.PerformLayout();
			ResumeLayout(false);
		}
	}
}
