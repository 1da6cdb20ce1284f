/*
 * A demo control that fills one Grid in five different ways, and a row of radio buttons picks
 * which one is shown. Each button's CheckedChanged handler calls one Populate method. That method
 * clears the headers, sets the navigator's visibility and whether cells can be edited, and then
 * loads data. It does this in one of two ways: it adds rows by hand (custom objects or
 * Hashtables), or it assigns a DataSource (a List, a DataTable read from embedded XML, or a
 * BindingSource over a DataSet). Every method sets the navigator's visibility and EditInPlace
 * itself, so these settings do not carry over from the last mode. The constructor checks the first
 * button, and that loads the first view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Formats;
using Cysavan.Net.Ui;
using Appearance = Cysavan.Net.Ui.Appearance;
using System.Data;
using System.IO;

namespace Cysavan.Net.Demo.Examples.GridBasics.Populating
{
	/// <summary>
	/// The attribute records the example's title, its category and a content path. The control has
	/// a fixed layout: the button panel on top, the navigator below it, and the grid filling the
	/// rest.
	/// </summary>
	[Example("How to populate .Net Grid", @"GridBasics", "//content/Populating")]
	public class ExampleForm : UserControl
	{
		// components
		private IContainer components;
		/// <summary>
		/// This is the one grid that all five Populate methods reuse. Each method rebuilds its
		/// headers before loading new data.
		/// </summary>
		private Grid grid;
		private Panel panelControls;
		private RadioButton rbDataObject;
		private RadioButton rbIList;
		private RadioButton rbIDictionary;
		private RadioButton rbXmlDataSource;
		private RadioButton rbIBindingList;
		/// <summary>
		/// The navigator is only shown in IBindingList mode. It works on the same BindingSource as
		/// the grid, so it can move, add and delete rows.
		/// </summary>
		private BindingNavigator bindingNavigator1;
		private ToolStripButton bindingNavigatorAddNewItem;
		private ToolStripLabel bindingNavigatorCountItem;
		private ToolStripButton bindingNavigatorDeleteItem;
		private ToolStripButton bindingNavigatorMoveFirstItem;
		private ToolStripButton bindingNavigatorMovePreviousItem;
		private ToolStripSeparator bindingNavigatorSeparator;
		private ToolStripTextBox bindingNavigatorPositionItem;
		private ToolStripSeparator bindingNavigatorSeparator1;
		private ToolStripButton bindingNavigatorMoveNextItem;
		private ToolStripButton bindingNavigatorMoveLastItem;
		private ToolStripSeparator bindingNavigatorSeparator2;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The navigator was created with this container, so disposing the container disposes
			// the navigator as well.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExampleForm));
            this.panelControls = new System.Windows.Forms.Panel();
            this.rbIBindingList = new System.Windows.Forms.RadioButton();
            this.rbXmlDataSource = new System.Windows.Forms.RadioButton();
            this.rbIDictionary = new System.Windows.Forms.RadioButton();
            this.rbIList = new System.Windows.Forms.RadioButton();
            this.rbDataObject = new System.Windows.Forms.RadioButton();
            this.grid = new Cysavan.Net.Ui.Grid();
            this.bindingNavigator1 = new System.Windows.Forms.BindingNavigator(this.components);
            this.bindingNavigatorAddNewItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorCountItem = new System.Windows.Forms.ToolStripLabel();
            this.bindingNavigatorDeleteItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMoveFirstItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMovePreviousItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.bindingNavigatorPositionItem = new System.Windows.Forms.ToolStripTextBox();
            this.bindingNavigatorSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.bindingNavigatorMoveNextItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMoveLastItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.panelControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigator1)).BeginInit();
            this.bindingNavigator1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelControls
            // 
            this.panelControls.Controls.Add(this.rbIBindingList);
            this.panelControls.Controls.Add(this.rbXmlDataSource);
            this.panelControls.Controls.Add(this.rbIDictionary);
            this.panelControls.Controls.Add(this.rbIList);
            this.panelControls.Controls.Add(this.rbDataObject);
            this.panelControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControls.Location = new System.Drawing.Point(0, 0);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(505, 95);
            this.panelControls.TabIndex = 2;
            // 
            // rbIBindingList
            // 
            this.rbIBindingList.AutoSize = true;
            this.rbIBindingList.Location = new System.Drawing.Point(3, 72);
            this.rbIBindingList.Name = "rbIBindingList";
            this.rbIBindingList.Size = new System.Drawing.Size(269, 17);
            this.rbIBindingList.TabIndex = 10;
            this.rbIBindingList.TabStop = true;
            this.rbIBindingList.Text = "IBindingList source, ability to add rows and edit cells";
            this.rbIBindingList.UseVisualStyleBackColor = true;
            this.rbIBindingList.CheckedChanged += new System.EventHandler(this.rbIBindingList_CheckedChanged);
            // 
            // rbXmlDataSource
            // 
            this.rbXmlDataSource.AutoSize = true;
            this.rbXmlDataSource.Location = new System.Drawing.Point(3, 56);
            this.rbXmlDataSource.Name = "rbXmlDataSource";
            this.rbXmlDataSource.Size = new System.Drawing.Size(106, 17);
            this.rbXmlDataSource.TabIndex = 9;
            this.rbXmlDataSource.TabStop = true;
            this.rbXmlDataSource.Text = "XML data source";
            this.rbXmlDataSource.UseVisualStyleBackColor = true;
            this.rbXmlDataSource.CheckedChanged += new System.EventHandler(this.OnXmlDataSource_CheckedChanged);
            // 
            // rbIDictionary
            // 
            this.rbIDictionary.AutoSize = true;
            this.rbIDictionary.Location = new System.Drawing.Point(3, 39);
            this.rbIDictionary.Name = "rbIDictionary";
            this.rbIDictionary.Size = new System.Drawing.Size(372, 17);
            this.rbIDictionary.TabIndex = 7;
            this.rbIDictionary.TabStop = true;
            this.rbIDictionary.Text = "Objects, implementing IDictionary and custom objects on the second level";
            this.rbIDictionary.UseVisualStyleBackColor = true;
            this.rbIDictionary.CheckedChanged += new System.EventHandler(this.OnIDictionary_CheckedChanged);
            // 
            // rbIList
            // 
            this.rbIList.AutoSize = true;
            this.rbIList.Location = new System.Drawing.Point(3, 22);
            this.rbIList.Name = "rbIList";
            this.rbIList.Size = new System.Drawing.Size(222, 17);
            this.rbIList.TabIndex = 5;
            this.rbIList.TabStop = true;
            this.rbIList.Text = "Objects, implementing IList (single header)";
            this.rbIList.UseVisualStyleBackColor = true;
            this.rbIList.CheckedChanged += new System.EventHandler(this.OnIList_CheckedChanged);
            // 
            // rbDataObject
            // 
            this.rbDataObject.AutoSize = true;
            this.rbDataObject.Location = new System.Drawing.Point(3, 5);
            this.rbDataObject.Name = "rbDataObject";
            this.rbDataObject.Size = new System.Drawing.Size(182, 17);
            this.rbDataObject.TabIndex = 4;
            this.rbDataObject.TabStop = true;
            this.rbDataObject.Text = "Custom objects (multiple headers)";
            this.rbDataObject.UseVisualStyleBackColor = true;
            this.rbDataObject.CheckedChanged += new System.EventHandler(this.OnDataObject_CheckedChanged);
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.SystemColors.Window;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Location = new System.Drawing.Point(0, 120);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(505, 192);
            this.grid.TabIndex = 1;
            // 
            // bindingNavigator1
            // 
            this.bindingNavigator1.AddNewItem = this.bindingNavigatorAddNewItem;
            this.bindingNavigator1.CountItem = this.bindingNavigatorCountItem;
            this.bindingNavigator1.DeleteItem = this.bindingNavigatorDeleteItem;
            this.bindingNavigator1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bindingNavigatorMoveFirstItem,
            this.bindingNavigatorMovePreviousItem,
            this.bindingNavigatorSeparator,
            this.bindingNavigatorPositionItem,
            this.bindingNavigatorCountItem,
            this.bindingNavigatorSeparator1,
            this.bindingNavigatorMoveNextItem,
            this.bindingNavigatorMoveLastItem,
            this.bindingNavigatorSeparator2,
            this.bindingNavigatorAddNewItem,
            this.bindingNavigatorDeleteItem});
            this.bindingNavigator1.Location = new System.Drawing.Point(0, 95);
            this.bindingNavigator1.MoveFirstItem = this.bindingNavigatorMoveFirstItem;
            this.bindingNavigator1.MoveLastItem = this.bindingNavigatorMoveLastItem;
            this.bindingNavigator1.MoveNextItem = this.bindingNavigatorMoveNextItem;
            this.bindingNavigator1.MovePreviousItem = this.bindingNavigatorMovePreviousItem;
            this.bindingNavigator1.Name = "bindingNavigator1";
            this.bindingNavigator1.PositionItem = this.bindingNavigatorPositionItem;
            this.bindingNavigator1.Size = new System.Drawing.Size(505, 25);
            this.bindingNavigator1.TabIndex = 3;
            this.bindingNavigator1.Text = "bindingNavigator1";
            // 
            // bindingNavigatorAddNewItem
            // 
            this.bindingNavigatorAddNewItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorAddNewItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorAddNewItem.Image")));
            this.bindingNavigatorAddNewItem.Name = "bindingNavigatorAddNewItem";
            this.bindingNavigatorAddNewItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorAddNewItem.Size = new System.Drawing.Size(23, 22);
            this.bindingNavigatorAddNewItem.Text = "Add new";
            // 
            // bindingNavigatorCountItem
            // 
            this.bindingNavigatorCountItem.Name = "bindingNavigatorCountItem";
            this.bindingNavigatorCountItem.Size = new System.Drawing.Size(36, 22);
            this.bindingNavigatorCountItem.Text = "of {0}";
            this.bindingNavigatorCountItem.ToolTipText = "Total number of items";
            // 
            // bindingNavigatorDeleteItem
            // 
            this.bindingNavigatorDeleteItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorDeleteItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorDeleteItem.Image")));
            this.bindingNavigatorDeleteItem.Name = "bindingNavigatorDeleteItem";
            this.bindingNavigatorDeleteItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorDeleteItem.Size = new System.Drawing.Size(23, 22);
            this.bindingNavigatorDeleteItem.Text = "Delete";
            // 
            // bindingNavigatorMoveFirstItem
            // 
            this.bindingNavigatorMoveFirstItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveFirstItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMoveFirstItem.Image")));
            this.bindingNavigatorMoveFirstItem.Name = "bindingNavigatorMoveFirstItem";
            this.bindingNavigatorMoveFirstItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMoveFirstItem.Size = new System.Drawing.Size(23, 22);
            this.bindingNavigatorMoveFirstItem.Text = "Move first";
            // 
            // bindingNavigatorMovePreviousItem
            // 
            this.bindingNavigatorMovePreviousItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMovePreviousItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMovePreviousItem.Image")));
            this.bindingNavigatorMovePreviousItem.Name = "bindingNavigatorMovePreviousItem";
            this.bindingNavigatorMovePreviousItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMovePreviousItem.Size = new System.Drawing.Size(23, 22);
            this.bindingNavigatorMovePreviousItem.Text = "Move previous";
            // 
            // bindingNavigatorSeparator
            // 
            this.bindingNavigatorSeparator.Name = "bindingNavigatorSeparator";
            this.bindingNavigatorSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // bindingNavigatorPositionItem
            // 
            this.bindingNavigatorPositionItem.AccessibleName = "Position";
            this.bindingNavigatorPositionItem.AutoSize = false;
            this.bindingNavigatorPositionItem.Name = "bindingNavigatorPositionItem";
            this.bindingNavigatorPositionItem.Size = new System.Drawing.Size(50, 21);
            this.bindingNavigatorPositionItem.Text = "0";
            this.bindingNavigatorPositionItem.ToolTipText = "Current position";
            // 
            // bindingNavigatorSeparator1
            // 
            this.bindingNavigatorSeparator1.Name = "bindingNavigatorSeparator1";
            this.bindingNavigatorSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // bindingNavigatorMoveNextItem
            // 
            this.bindingNavigatorMoveNextItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveNextItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMoveNextItem.Image")));
            this.bindingNavigatorMoveNextItem.Name = "bindingNavigatorMoveNextItem";
            this.bindingNavigatorMoveNextItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMoveNextItem.Size = new System.Drawing.Size(23, 22);
            this.bindingNavigatorMoveNextItem.Text = "Move next";
            // 
            // bindingNavigatorMoveLastItem
            // 
            this.bindingNavigatorMoveLastItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveLastItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMoveLastItem.Image")));
            this.bindingNavigatorMoveLastItem.Name = "bindingNavigatorMoveLastItem";
            this.bindingNavigatorMoveLastItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMoveLastItem.Size = new System.Drawing.Size(23, 22);
            this.bindingNavigatorMoveLastItem.Text = "Move last";
            // 
            // bindingNavigatorSeparator2
            // 
            this.bindingNavigatorSeparator2.Name = "bindingNavigatorSeparator2";
            this.bindingNavigatorSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // ExampleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.bindingNavigator1);
            this.Controls.Add(this.panelControls);
            this.Name = "ExampleForm";
            this.Size = new System.Drawing.Size(505, 312);
            this.panelControls.ResumeLayout(false);
            this.panelControls.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigator1)).EndInit();
            this.bindingNavigator1.ResumeLayout(false);
            this.bindingNavigator1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		public ExampleForm()
		{
			InitializeComponent();
			// The navigator starts hidden. Only PopulateFromIBindingList makes it visible.
			bindingNavigator1.Visible = false;
			// Checking the button raises its CheckedChanged event, so this line runs
			// PopulateDataObjects and fills the grid for the first time.
			rbDataObject.Checked = true;
			grid.EditInPlace.Enabled = false;
		}

		void PopulateDataObjects()
		{
			bindingNavigator1.Visible = false;

			// clear headers and rows
			grid.Rows.Clear();
			// Headers are cleared after rows, so no rows are left that still use the old headers.
			grid.Headers.Clear();

			// Format header for better content display
			grid.Headers.AutoGenerate = false;

			// root class header
			Header headerRoot = Header.FromDataType(typeof(RootClass));
			// child class header
			Header headerChild = Header.FromDataType(typeof(ChildClass));

			// Headers are added root first and child second, matching the two levels of rows built
			// below. The indexes 0 and 1 at the end of this method depend on this order.
			grid.Headers.Add(headerRoot);
			grid.Headers.Add(headerChild);

            grid.RowSelector.Visible = true;

            grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideWhenNoChildren;

			//
			// MODIFICATION
			//

			// grid
			grid.EditInPlace.Enabled = false;
			grid.RowSelector.Appearance = new Appearance(
				Color.Black, Color.FromArgb(211, 233, 254),
				true, Color.FromArgb(170, 211, 253), GradientDirection.Vertical);

			// root header
			headerRoot.Appearance.ColumnPanel = new Appearance(
				Color.Black, Color.FromArgb(211, 233, 254),
				true, Color.FromArgb(170, 211, 253), GradientDirection.Vertical);
			// Even and odd root rows get identical appearances, so root rows are not striped. The
			// child header uses two different backgrounds instead.
			headerRoot.Appearance.EvenRows = new Appearance(
				Color.Black, Color.AliceBlue,
				true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);
			headerRoot.Appearance.OddRows = new Appearance(
				Color.Black, Color.AliceBlue,
				true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);

			// child header
			headerChild.Appearance.ColumnPanel = new Appearance(
				SystemColors.ControlText, Color.FromArgb(248, 203, 120),
				true, Color.FromArgb(245, 186, 75), GradientDirection.Vertical);
			headerChild.Appearance.EvenRows = new Appearance(
				Color.Black, Color.FromArgb(253, 241, 219),
				true, Color.FromArgb(250, 240, 209), GradientDirection.Vertical);
			headerChild.Appearance.OddRows = new Appearance(
				Color.Black, Color.FromArgb(251, 227, 183),
				true, Color.FromArgb(249, 210, 138), GradientDirection.Vertical);

			Random r = new Random();

			// This builds 20 root rows with 10 children each, so 200 child objects in all.
			for (int i = 0; i < 20; ++i) {
				// populate grid with root objects
				RootClass root = new RootClass(
					r.NextDouble(), r.Next(), string.Format("Item {0}", i),
					r.Next() % 2 == 0 ? RootClass.EnumExample.Internal : RootClass.EnumExample.External);

				// Rows.Add returns the new Row, and the children are then attached to it.
				Row row = grid.Rows.Add(root);

				for (int j = 0; j < 10; ++j) {
					// add 10 child objects to root object
					ChildClass child = new ChildClass(
						DateTime.Now + new TimeSpan(1000000000000L*(r.Next()%1000)), r.Next(), new TimeSpan(r.Next()));
					row.Add(child);
				}
			}

			grid.Headers[0].AdjustColumns(true, false);
			grid.Headers[1].AdjustColumns(true, false);
			// This expands the fourth root row. The loop above always makes 20 roots, so index 3
			// exists.
			grid.Nodes[3].Expanded = true;
		}

		void PopulateIListObjects()
		{
			bindingNavigator1.Visible = false;

			// clear headers and rows
			grid.Rows.Clear();
			grid.Headers.Clear();

			//
			// MODIFICATION
			//

			// grid
			grid.EditInPlace.Enabled = false;

			// The list holds only ChildClass items, so auto-generation yields a single header, as
			// the button's caption promises.
			IList<ChildClass> source = new List<ChildClass>();

			Random r = new Random();

			// prepare ILIst with data
			for (int j = 0; j < 20; ++j) {
				source.Add(new ChildClass(
					DateTime.Now + new TimeSpan(1000000000000L*(r.Next()%1000)), r.Next(), new TimeSpan(r.Next()))
				);
			}

			// enable auto generation of Headers
			grid.Headers.AutoGenerate = true;

			// The data is flat, so expansion buttons are hidden.
			grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;

            grid.RowSelector.Visible = true;
            
			// AutoGenerate is set before the DataSource is assigned. After this assignment
			// Headers[0] exists and can be styled.
			grid.DataSource = source;

			//
			// MODIFICATION
			//

			// grid
			grid.RowSelector.Appearance = new Appearance(
				Color.Black, Color.FromArgb(211, 233, 254),
				true, Color.FromArgb(170, 211, 253), GradientDirection.Vertical);

			Header header = grid.Headers[0];
			header.Appearance.ColumnPanel = new Appearance(
				Color.Black, Color.FromArgb(211, 233, 254),
				true, Color.FromArgb(170, 211, 253), GradientDirection.Vertical);
			header.Appearance.EvenRows = new Appearance(
				Color.Black, Color.AliceBlue,
				true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);
			header.Appearance.OddRows = new Appearance(
				Color.Black, Color.AliceBlue,
				true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);
			
            header.AdjustColumns(true, true);
		}

		void PopulateIDictionaryObjects()
		{
			bindingNavigator1.Visible = false;

			// clear headers and rows
			grid.Rows.Clear();
			grid.Headers.Clear();

			// Format header for better content display
			grid.Headers.AutoGenerate = false;
			// All three hand-built modes turn editing off. Only the IBindingList mode turns it on.
			grid.EditInPlace.Enabled = false;

			// root objects header
			Header headerRoot = new Header();
			Header headerChild = new Header();
			grid.Headers.Add(headerRoot);
            grid.RowSelector.Visible = true;
            grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideWhenNoChildren;

			//
			// MODIFICATION
			//

			// grid
			grid.RowSelector.Appearance = new Appearance(
				Color.Black, Color.FromArgb(211, 233, 254),
				true, Color.FromArgb(170, 211, 253), GradientDirection.Vertical);

			// root header
			headerRoot.Add(new Column("Key [String]"));
			headerRoot.Add(new Column("Key [DateTime]"));
			headerRoot.Add(new Column("Key [Int]"));
			headerRoot.Add(new Column("Key [bool]"));

			headerRoot.Appearance.ColumnPanel = new Appearance(
				Color.Black, Color.FromArgb(211, 233, 254),
				true, Color.FromArgb(170, 211, 253), GradientDirection.Vertical);
			headerRoot.Appearance.EvenRows = new Appearance(
				Color.Black, Color.AliceBlue,
				true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);
			headerRoot.Appearance.OddRows = new Appearance(
				Color.Black, Color.AliceBlue,
				true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);
			// The column is looked up by its name, "Key [Int]".
			headerRoot["Key [Int]"].SortDirection = SortDirection.Ascending;

			// child objects header
			grid.Headers.Add(headerChild);
			headerChild.Add(new Column("Key [TimeSpan]"));
			headerChild.Add(new Column("Key [decimal]"));

			headerChild.Appearance.ColumnPanel = new Appearance(
				SystemColors.ControlText, Color.FromArgb(248, 203, 120),
				true, Color.FromArgb(245, 186, 75), GradientDirection.Vertical);
			headerChild.Appearance.EvenRows = new Appearance(
				Color.Black, Color.FromArgb(253, 241, 219),
				true, Color.FromArgb(250, 240, 209), GradientDirection.Vertical);
			headerChild.Appearance.OddRows = new Appearance(
				Color.Black, Color.FromArgb(251, 227, 183),
				true, Color.FromArgb(249, 210, 138), GradientDirection.Vertical);

			Random r = new Random();

			for (int i = 0; i < 20; ++i) {
				// populate grid with root objects
				Hashtable root = new Hashtable();
				root.Add("Key [String]", string.Format("Root item {0}", i));
				root.Add("Key [DateTime]", DateTime.Now + new TimeSpan(1000000000000L*(r.Next()%1000)));
				root.Add("Key [Int]", r.Next());
				root.Add("Key [bool]", i % 2 == 0);

				Row row = grid.Rows.Add(root);
				// The row is collapsed before its children are added. Only the roots at indexes 3
				// and 8 are expanded at the end.
				row.Expanded = false;

				for (int j = 0; j < 10; ++j) {
					// add 10 child objects to root object
					Hashtable child = new Hashtable();
					// r.Next() % 10000000 ticks is always under one second.
					child.Add("Key [TimeSpan]", new TimeSpan(r.Next() % 10000000));
					// NextDouble gives a value from 0 up to but not including 1, which is kept to
					// four decimal places, for example 0.5731.
					child.Add("Key [decimal]", decimal.Round((decimal)r.NextDouble(), 4));

					row.Add(child);
				}
			}

			grid.Headers[0].AdjustColumns(true, false);
			grid.Headers[1].AdjustColumns(true, false);
			grid.Nodes[3].Expanded = true;
			// Index 8 needs at least nine root rows, and the loop always adds 20.
			grid.Nodes[8].Expanded = true;
		}

		void PopulateFromXmlDataSources()
		{
			bindingNavigator1.Visible = false;

			// Only the headers are cleared here. The new columns come from auto-generation when
			// the table is assigned.
			grid.Headers.Clear();

			// Format header for better content display
			grid.Headers.AutoGenerate = true;

			//
			// MODIFICATION
			//

			// grid
			grid.EditInPlace.Enabled = false;

			// read xml data
			string ns = typeof(ExampleForm).FullName.Substring(0,
				typeof(ExampleForm).FullName.IndexOf(typeof(ExampleForm).Name));
			// ns keeps the trailing dot, so the resource is looked up as
			// "Cysavan.Net.Demo.Examples.GridBasics.Populating.XmlDataSource.xml".
			// GetManifestResourceStream returns null when no resource has that name.
			Stream stream = typeof(ExampleForm).Assembly.
				GetManifestResourceStream(ns + "XmlDataSource.xml");

			DataSet ds = new DataSet();
			// An empty DataSet infers its tables from the XML.
			ds.ReadXml(stream);
			// The table indexer returns null when the XML has no table named Employee.
			DataTable table = ds.Tables["Employee"];

			grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;

            grid.RowSelector.Visible = true;

			grid.DataSource = table;

			//
			// MODIFICATION
			//


			Header header = grid.Headers[0];

            // grid
			header.Appearance.ColumnPanel = new Appearance(
				Color.Black, Color.FromArgb(211, 233, 254),
				true, Color.FromArgb(170, 211, 253), GradientDirection.Vertical);
			header.Appearance.EvenRows = new Appearance(
				Color.Black, Color.AliceBlue,
				true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);
			header.Appearance.OddRows = new Appearance(
				Color.Black, Color.AliceBlue,
				true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);

            header.AdjustColumns(true, true);
		}

		void PopulateFromIBindingList()
		{
			// This is the only mode that shows the navigator.
			bindingNavigator1.Visible = true;

			grid.Headers.Clear();

			grid.Headers.AutoGenerate = true;
			// Editing is enabled only here. Each of the other Populate methods disables it again
			// when the user switches away.
			grid.EditInPlace.Enabled = true;
			grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;

			// provider of lookup values
			IList<string> products = new List<string>();
			// This loop runs for i from 1 to 9, so nine lookup values, "Product 1" to "Product 9".
			for (int i = 1; i < 10; i++) {
				products.Add(string.Format("Product {0}", i));
			}

			// create sample dataset
			DataSet ds = CreateDataSet(products);
			// get BindingSource from dataset
			BindingSource source = new BindingSource();
			// The BindingSource exposes the Orders table inside the DataSet as the list it binds
			// to.
			source.DataMember = "Orders";
			source.DataSource = ds;

			// attach grid control to navigator
			bindingNavigator1.BindingSource = source;
			grid.DataSource = source;

			Header header = grid.Headers[0];

			// The column keys are the DataTable column names set in CreateDataSet. A rename there
			// must be matched in these lookups.
			header["orderId"].Editable = false;
			// The product editor uses the same products list that CreateDataSet picked values
			// from.
			header["product"].Editor = new ProductEditor(products);
			header["amount"].Format = new DoubleFormat(2, false, false);
			// The numeric columns amount and quantity are right-aligned.
			header["amount"].Appearance.CellTextAlignment = ContentAlignment.MiddleRight;
			header["quantity"].Appearance.CellTextAlignment = ContentAlignment.MiddleRight;
            
            header.Appearance.ColumnPanel = new Appearance(
				Color.Black, Color.FromArgb(211, 233, 254),
				true, Color.FromArgb(170, 211, 253), GradientDirection.Vertical);
			header.Appearance.EvenRows = new Appearance(
				Color.Black, Color.AliceBlue,
				true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);
			header.Appearance.OddRows = new Appearance(
				Color.Black, Color.AliceBlue,
				true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);

			header["orderId"].Width = 60;
			header["product"].Width = 100;
			header["amount"].Width = 50;
			header["quantity"].Width = 50;
		}

		/// <summary>
		/// This builds a single Orders table of ten random rows. The products list must not be
		/// empty, or the modulo below divides by zero.
		/// </summary>
		public static DataSet CreateDataSet(IList<string> products)
		{
			DataSet ds = new DataSet();
			DataTable table = new DataTable("Orders");
			ds.Tables.Add(table);

			// orderId is marked AutoIncrement, but the ten rows below also supply their ids, 1 to
			// 10, explicitly.
			table.Columns.Add("orderId", typeof(int)).AutoIncrement = true;
			table.Columns.Add("product", typeof(string));
			table.Columns.Add("amount", typeof(double));
			table.Columns.Add("quantity", typeof(long));
			// this is must for data binding in grid
			table.PrimaryKey = new DataColumn[] { table.Columns["orderId"] };

			Random r = new Random();
			for (int i = 1; i <= 10; ++i) {
				// The amount is 20 to 99 divided by 1 to 9, so it falls between about 2.22 and 99,
				// for example 45 / 4 = 11.25. The quantity is 1 to 9.
				table.Rows.Add(new object[] { i, 
					products[r.Next() % products.Count], 
					(double)r.Next(20, 100)/r.Next(1, 10), 
					(long)r.Next(1, 10) });
			}
			return ds;
		}

		private void rbIBindingList_CheckedChanged(object sender, EventArgs e)
		{
			// Switching buttons raises CheckedChanged on both the button being cleared and the one
			// being checked. The Checked test makes only the newly checked button repopulate.
			if (rbIBindingList.Checked) {
				PopulateFromIBindingList();
			}
		}

		private void OnDataObject_CheckedChanged(object sender, EventArgs e)
		{
			if (rbDataObject.Checked) {
				PopulateDataObjects();
			}
		}

		private void OnIList_CheckedChanged(object sender, EventArgs e)
		{
			if (rbIList.Checked) {
				PopulateIListObjects();
			}
		}

		private void OnIDictionary_CheckedChanged(object sender, EventArgs e)
		{
			if (rbIDictionary.Checked) {
				PopulateIDictionaryObjects();
			}
		}

		/// <summary>
		/// The XML view is rebuilt on every selection, which reads the embedded resource again each
		/// time.
		/// </summary>
		private void OnXmlDataSource_CheckedChanged(object sender, EventArgs e)
		{
			if (rbXmlDataSource.Checked) {
				PopulateFromXmlDataSources();
			}
		}
	}
}
