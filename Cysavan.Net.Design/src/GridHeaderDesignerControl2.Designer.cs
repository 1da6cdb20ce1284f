#pragma warning disable 1591

using System;

namespace Cysavan.Net.Design
{
    partial class GridHeaderDesignerControl2
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._gridHeaders = new Cysavan.Net.Ui.Grid();
            this.btnRemoveHeader = new Cysavan.Net.Design.Ui.ButtonRemove();
            this._btnAddHeader = new Cysavan.Net.Design.Ui.ButtonAdd();
            this._grpColumns = new System.Windows.Forms.GroupBox();
            this._gridColumns = new Cysavan.Net.Ui.Grid();
            this.btnMoveColumnsDown = new GridHeaderDesignerControl2.ButtonDown();
            this.btnMoveColumnsUp = new GridHeaderDesignerControl2.ButtonUp();
            this.btnRemoveColumn = new Cysavan.Net.Design.Ui.ButtonRemove();
            this._btnAddColumn = new Cysavan.Net.Design.Ui.ButtonAdd();
            this._grpColumnSettings = new System.Windows.Forms.GroupBox();
            this.btnRemoveFont = new Cysavan.Net.Design.Ui.ButtonRemove();
            this.cbColumnVisible = new Cysavan.Net.Design.Ui.CustomCheckBox();
            this.cbColumnSortable = new Cysavan.Net.Design.Ui.CustomCheckBox();
            this.tbColumnId = new System.Windows.Forms.TextBox();
            this.cbColumnResizable = new Cysavan.Net.Design.Ui.CustomCheckBox();
            this.cbColumnMouvable = new Cysavan.Net.Design.Ui.CustomCheckBox();
            this.tbColumnTitle = new System.Windows.Forms.TextBox();
            this.cbColumnGroupable = new Cysavan.Net.Design.Ui.CustomCheckBox();
            this.cbColumnEditable = new Cysavan.Net.Design.Ui.CustomCheckBox();
            this.tbColumnDescription = new System.Windows.Forms.TextBox();
            this.cbColumnConfigurable = new Cysavan.Net.Design.Ui.CustomCheckBox();
            this.cbColumnAdjustable = new Cysavan.Net.Design.Ui.CustomCheckBox();
            this.tbColumnWidth = new Cysavan.Net.Design.Ui.NumericTextBox();
            this._tbCellButtonAlignment = new Cysavan.Net.Design.Ui.ButtonAlignment();
            this.tbTitleFont = new Cysavan.Net.Design.Ui.ButtonFont();
            this._tbTitleButtonAlignment = new Cysavan.Net.Design.Ui.ButtonAlignment();
            this._grpHeaderSettings = new System.Windows.Forms.GroupBox();
            this.cbHeaderStretch = new Cysavan.Net.Design.Ui.CustomCheckBox();
            this.cbHeaderConfigurable = new Cysavan.Net.Design.Ui.CustomCheckBox();
            this.cbHeaderGrouping = new Cysavan.Net.Design.Ui.CustomCheckBox();
            this.cbHeaderResizing = new Cysavan.Net.Design.Ui.CustomCheckBox();
            this.tbColumnPanelHeight = new Cysavan.Net.Design.Ui.NumericTextBox();
            this.cbHeaderVisible = new Cysavan.Net.Design.Ui.CustomCheckBox();
            this.cbScrollType = new GridHeaderDesignerControl2.CustomComboBox();
            this.tbGroupPanelHeight = new Cysavan.Net.Design.Ui.NumericTextBox();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label7 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label8 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label9 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label10 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label11 = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox grpHeaders = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.SplitContainer splitContainer1 = new System.Windows.Forms.SplitContainer();
            grpHeaders.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridHeaders)).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            this._grpColumns.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridColumns)).BeginInit();
            this._grpColumnSettings.SuspendLayout();
            this._grpHeaderSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            label1.Location = new System.Drawing.Point(16, 72);
            label1.Name = "label5";
            label1.Size = new System.Drawing.Size(59, 13);
            label1.TabIndex = 3;
            label1.Text = "Scroll type:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            label2.Location = new System.Drawing.Point(16, 48);
            label2.Name = "label4";
            label2.Size = new System.Drawing.Size(100, 13);
            label2.TabIndex = 2;
            label2.Text = "Group panel height:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            label3.Location = new System.Drawing.Point(16, 24);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(106, 13);
            label3.TabIndex = 1;
            label3.Text = "Column panel height:";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            label4.Location = new System.Drawing.Point(16, 22);
            label4.Name = "label6";
            label4.Size = new System.Drawing.Size(56, 13);
            label4.TabIndex = 2;
            label4.Text = "Column id:";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            label5.Location = new System.Drawing.Point(16, 44);
            label5.Name = "label7";
            label5.Size = new System.Drawing.Size(30, 13);
            label5.TabIndex = 6;
            label5.Text = "Title:";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            label7.Location = new System.Drawing.Point(16, 68);
            label7.Name = "label8";
            label7.Size = new System.Drawing.Size(63, 13);
            label7.TabIndex = 8;
            label7.Text = "Description:";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            label8.Location = new System.Drawing.Point(16, 93);
            label8.Name = "label9";
            label8.Size = new System.Drawing.Size(38, 13);
            label8.TabIndex = 10;
            label8.Text = "Width:";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            label9.Location = new System.Drawing.Point(16, 117);
            label9.Name = "label10";
            label9.Size = new System.Drawing.Size(51, 13);
            label9.TabIndex = 12;
            label9.Text = "Title font:";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            label10.Location = new System.Drawing.Point(16, 148);
            label10.Name = "label11";
            label10.Size = new System.Drawing.Size(78, 13);
            label10.TabIndex = 14;
            label10.Text = "Title alignment:";
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            label11.Location = new System.Drawing.Point(16, 173);
            label11.Name = "label12";
            label11.Size = new System.Drawing.Size(75, 13);
            label11.TabIndex = 16;
            label11.Text = "Cell alignment:";
            // 
            // grpHeaders
            // 
            grpHeaders.Controls.Add(this._gridHeaders);
            grpHeaders.Controls.Add(this.btnRemoveHeader);
            grpHeaders.Controls.Add(this._btnAddHeader);
            grpHeaders.Dock = System.Windows.Forms.DockStyle.Top;
            grpHeaders.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            grpHeaders.Location = new System.Drawing.Point(0, 0);
            grpHeaders.Name = "grpHeaders";
            grpHeaders.Size = new System.Drawing.Size(153, 119);
            grpHeaders.TabIndex = 0;
            grpHeaders.TabStop = false;
            grpHeaders.Text = "Headers";
            // 
            // _gridHeaders
            // 
            this._gridHeaders.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._gridHeaders.Location = new System.Drawing.Point(2, 51);
            this._gridHeaders.Name = "_gridHeaders";
            this._gridHeaders.Size = new System.Drawing.Size(149, 66);
            this._gridHeaders.TabIndex = 2;
            this._gridHeaders.Text = "_gridHeaders";
            this._gridHeaders.SelectionChanged += new System.EventHandler<Cysavan.Net.Ui.GridRowEventArgs>(this.gridHeaders_SelectionChanged);
            this._gridHeaders.FocusedRowChanged += new System.EventHandler<Cysavan.Net.Ui.FocusedRowEventArgs>(this.gridHeaders_FocusChanged);
            // 
            // btnRemoveHeader
            // 
            this.btnRemoveHeader.Enabled = false;
            this.btnRemoveHeader.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemoveHeader.Location = new System.Drawing.Point(34, 19);
            this.btnRemoveHeader.Name = "btnRemoveHeader";
            this.btnRemoveHeader.Size = new System.Drawing.Size(23, 23);
            this.btnRemoveHeader.TabIndex = 1;
            this.btnRemoveHeader.UseVisualStyleBackColor = false;
            this.btnRemoveHeader.Click += new System.EventHandler(this.btnRemoveHeader_Click);
            // 
            // _btnAddHeader
            // 
            this._btnAddHeader.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._btnAddHeader.Location = new System.Drawing.Point(6, 19);
            this._btnAddHeader.Name = "_btnAddHeader";
            this._btnAddHeader.Size = new System.Drawing.Size(23, 23);
            this._btnAddHeader.TabIndex = 0;
            this._btnAddHeader.UseVisualStyleBackColor = false;
            this._btnAddHeader.Click += new System.EventHandler(this.btnAddHeader_Click);
            // 
            // splitContainer1
            // 
            splitContainer1.BackColor = System.Drawing.Color.Transparent;
            splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer1.Location = new System.Drawing.Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(this._grpColumns);
            splitContainer1.Panel1.Controls.Add(grpHeaders);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(this._grpColumnSettings);
            splitContainer1.Panel2.Controls.Add(this._grpHeaderSettings);
            splitContainer1.Size = new System.Drawing.Size(572, 354);
            splitContainer1.SplitterDistance = 153;
            splitContainer1.TabIndex = 0;
            // 
            // _grpColumns
            // 
            this._grpColumns.Controls.Add(this._gridColumns);
            this._grpColumns.Controls.Add(this.btnMoveColumnsDown);
            this._grpColumns.Controls.Add(this.btnMoveColumnsUp);
            this._grpColumns.Controls.Add(this.btnRemoveColumn);
            this._grpColumns.Controls.Add(this._btnAddColumn);
            this._grpColumns.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grpColumns.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this._grpColumns.Location = new System.Drawing.Point(0, 119);
            this._grpColumns.Name = "_grpColumns";
            this._grpColumns.Size = new System.Drawing.Size(153, 235);
            this._grpColumns.TabIndex = 1;
            this._grpColumns.TabStop = false;
            this._grpColumns.Text = "Columns";
            // 
            // _gridColumns
            // 
            this._gridColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._gridColumns.Location = new System.Drawing.Point(2, 43);
            this._gridColumns.Name = "_gridColumns";
            this._gridColumns.Size = new System.Drawing.Size(149, 189);
            this._gridColumns.TabIndex = 8;
            this._gridColumns.Text = "grid1";
            this._gridColumns.SelectionChanged += new System.EventHandler<Cysavan.Net.Ui.GridRowEventArgs>(this.gridColumns_SelectionChanged);
            this._gridColumns.FocusedRowChanged += new System.EventHandler<Cysavan.Net.Ui.FocusedRowEventArgs>(this.gridColumns_FocusedRowChanged);
            // 
            // btnMoveColumnsDown
            // 
            this.btnMoveColumnsDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoveColumnsDown.Location = new System.Drawing.Point(100, 16);
            this.btnMoveColumnsDown.Name = "btnMoveColumnsDown";
            this.btnMoveColumnsDown.Size = new System.Drawing.Size(23, 23);
            this.btnMoveColumnsDown.TabIndex = 7;
            this.btnMoveColumnsDown.UseVisualStyleBackColor = false;
            this.btnMoveColumnsDown.Click += new System.EventHandler(this.btnMoveColumnsDown_Click);
            // 
            // btnMoveColumnsUp
            // 
            this.btnMoveColumnsUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoveColumnsUp.Location = new System.Drawing.Point(72, 16);
            this.btnMoveColumnsUp.Name = "btnMoveColumnsUp";
            this.btnMoveColumnsUp.Size = new System.Drawing.Size(23, 23);
            this.btnMoveColumnsUp.TabIndex = 6;
            this.btnMoveColumnsUp.UseVisualStyleBackColor = false;
            this.btnMoveColumnsUp.Click += new System.EventHandler(this.btnMoveColumnsUp_Click);
            // 
            // btnRemoveColumn
            // 
            this.btnRemoveColumn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemoveColumn.Location = new System.Drawing.Point(34, 16);
            this.btnRemoveColumn.Name = "btnRemoveColumn";
            this.btnRemoveColumn.Size = new System.Drawing.Size(23, 23);
            this.btnRemoveColumn.TabIndex = 5;
            this.btnRemoveColumn.UseVisualStyleBackColor = false;
            this.btnRemoveColumn.Click += new System.EventHandler(this.btnRemoveColumn_Click);
            // 
            // _btnAddColumn
            // 
            this._btnAddColumn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._btnAddColumn.Location = new System.Drawing.Point(6, 16);
            this._btnAddColumn.Name = "_btnAddColumn";
            this._btnAddColumn.Size = new System.Drawing.Size(23, 23);
            this._btnAddColumn.TabIndex = 4;
            this._btnAddColumn.UseVisualStyleBackColor = false;
            this._btnAddColumn.Click += new System.EventHandler(this.btnAddColumn_Click);
            // 
            // _grpColumnSettings
            // 
            this._grpColumnSettings.Controls.Add(this.btnRemoveFont);
            this._grpColumnSettings.Controls.Add(this.cbColumnVisible);
            this._grpColumnSettings.Controls.Add(label4);
            this._grpColumnSettings.Controls.Add(this.cbColumnSortable);
            this._grpColumnSettings.Controls.Add(this.tbColumnId);
            this._grpColumnSettings.Controls.Add(this.cbColumnResizable);
            this._grpColumnSettings.Controls.Add(label5);
            this._grpColumnSettings.Controls.Add(this.cbColumnMouvable);
            this._grpColumnSettings.Controls.Add(this.tbColumnTitle);
            this._grpColumnSettings.Controls.Add(this.cbColumnGroupable);
            this._grpColumnSettings.Controls.Add(label7);
            this._grpColumnSettings.Controls.Add(this.cbColumnEditable);
            this._grpColumnSettings.Controls.Add(this.tbColumnDescription);
            this._grpColumnSettings.Controls.Add(this.cbColumnConfigurable);
            this._grpColumnSettings.Controls.Add(label8);
            this._grpColumnSettings.Controls.Add(this.cbColumnAdjustable);
            this._grpColumnSettings.Controls.Add(this.tbColumnWidth);
            this._grpColumnSettings.Controls.Add(this._tbCellButtonAlignment);
            this._grpColumnSettings.Controls.Add(label9);
            this._grpColumnSettings.Controls.Add(label11);
            this._grpColumnSettings.Controls.Add(this.tbTitleFont);
            this._grpColumnSettings.Controls.Add(this._tbTitleButtonAlignment);
            this._grpColumnSettings.Controls.Add(label10);
            this._grpColumnSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grpColumnSettings.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this._grpColumnSettings.Location = new System.Drawing.Point(0, 119);
            this._grpColumnSettings.Name = "_grpColumnSettings";
            this._grpColumnSettings.Size = new System.Drawing.Size(415, 235);
            this._grpColumnSettings.TabIndex = 0;
            this._grpColumnSettings.TabStop = false;
            this._grpColumnSettings.Text = "Column settings";
            // 
            // btnRemoveFont
            // 
            this.btnRemoveFont.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemoveFont.Location = new System.Drawing.Point(238, 117);
            this.btnRemoveFont.Name = "btnRemoveFont";
            this.btnRemoveFont.Size = new System.Drawing.Size(23, 23);
            this.btnRemoveFont.TabIndex = 26;
            this.btnRemoveFont.UseVisualStyleBackColor = true;
            this.btnRemoveFont.Click += new System.EventHandler(this.btnRemoveFont_Click);
            // 
            // cbColumnVisible
            // 
            this.cbColumnVisible.AutoSize = true;
            this.cbColumnVisible.BackColor = System.Drawing.Color.Transparent;
            this.cbColumnVisible.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbColumnVisible.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            this.cbColumnVisible.Location = new System.Drawing.Point(282, 16);
            this.cbColumnVisible.Name = "cbColumnVisible";
            this.cbColumnVisible.Size = new System.Drawing.Size(53, 17);
            this.cbColumnVisible.TabIndex = 25;
            this.cbColumnVisible.Text = "Visible";
            this.cbColumnVisible.UseVisualStyleBackColor = false;
            this.cbColumnVisible.CheckedChanged += new System.EventHandler(this.cbColumnVisible_CheckedChanged);
            // 
            // cbColumnSortable
            // 
            this.cbColumnSortable.AutoSize = true;
            this.cbColumnSortable.BackColor = System.Drawing.Color.Transparent;
            this.cbColumnSortable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbColumnSortable.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            this.cbColumnSortable.Location = new System.Drawing.Point(282, 136);
            this.cbColumnSortable.Name = "cbColumnSortable";
            this.cbColumnSortable.Size = new System.Drawing.Size(62, 17);
            this.cbColumnSortable.TabIndex = 24;
            this.cbColumnSortable.Text = "Sortable";
            this.cbColumnSortable.UseVisualStyleBackColor = false;
            this.cbColumnSortable.CheckedChanged += new System.EventHandler(this.cbColumnSortable_CheckedChanged);
            // 
            // tbColumnId
            // 
            this.tbColumnId.AcceptsReturn = true;
            this.tbColumnId.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            this.tbColumnId.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbColumnId.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this.tbColumnId.Location = new System.Drawing.Point(132, 19);
            this.tbColumnId.Name = "tbColumnId";
            this.tbColumnId.Size = new System.Drawing.Size(100, 20);
            this.tbColumnId.TabIndex = 5;
            this.tbColumnId.Text = "123";
            this.tbColumnId.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbColumnId.TextChanged += new System.EventHandler(this.tbColumnId_TextChanged);
            // 
            // cbColumnResizable
            // 
            this.cbColumnResizable.AutoSize = true;
            this.cbColumnResizable.BackColor = System.Drawing.Color.Transparent;
            this.cbColumnResizable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbColumnResizable.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            this.cbColumnResizable.Location = new System.Drawing.Point(282, 116);
            this.cbColumnResizable.Name = "cbColumnResizable";
            this.cbColumnResizable.Size = new System.Drawing.Size(69, 17);
            this.cbColumnResizable.TabIndex = 23;
            this.cbColumnResizable.Text = "Resizable";
            this.cbColumnResizable.UseVisualStyleBackColor = false;
            this.cbColumnResizable.CheckedChanged += new System.EventHandler(this.cbColumnResizable_CheckedChanged);
            // 
            // cbColumnMouvable
            // 
            this.cbColumnMouvable.AutoSize = true;
            this.cbColumnMouvable.BackColor = System.Drawing.Color.Transparent;
            this.cbColumnMouvable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbColumnMouvable.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            this.cbColumnMouvable.Location = new System.Drawing.Point(282, 96);
            this.cbColumnMouvable.Name = "cbColumnMouvable";
            this.cbColumnMouvable.Size = new System.Drawing.Size(70, 17);
            this.cbColumnMouvable.TabIndex = 22;
            this.cbColumnMouvable.Text = "Mouvable";
            this.cbColumnMouvable.UseVisualStyleBackColor = false;
            this.cbColumnMouvable.CheckedChanged += new System.EventHandler(this.cbColumnMouvable_CheckedChanged);
            // 
            // tbColumnTitle
            // 
            this.tbColumnTitle.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            this.tbColumnTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbColumnTitle.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this.tbColumnTitle.Location = new System.Drawing.Point(132, 43);
            this.tbColumnTitle.Name = "tbColumnTitle";
            this.tbColumnTitle.Size = new System.Drawing.Size(100, 20);
            this.tbColumnTitle.TabIndex = 7;
            this.tbColumnTitle.Text = "123";
            this.tbColumnTitle.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbColumnTitle.TextChanged += new System.EventHandler(this.tbColumnTitle_TextChanged);
            // 
            // cbColumnGroupable
            // 
            this.cbColumnGroupable.AutoSize = true;
            this.cbColumnGroupable.BackColor = System.Drawing.Color.Transparent;
            this.cbColumnGroupable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbColumnGroupable.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            this.cbColumnGroupable.Location = new System.Drawing.Point(282, 76);
            this.cbColumnGroupable.Name = "cbColumnGroupable";
            this.cbColumnGroupable.Size = new System.Drawing.Size(72, 17);
            this.cbColumnGroupable.TabIndex = 21;
            this.cbColumnGroupable.Text = "Groupable";
            this.cbColumnGroupable.UseVisualStyleBackColor = false;
            this.cbColumnGroupable.CheckedChanged += new System.EventHandler(this.cbColumnGroupable_CheckedChanged);
            // 
            // cbColumnEditable
            // 
            this.cbColumnEditable.AutoSize = true;
            this.cbColumnEditable.BackColor = System.Drawing.Color.Transparent;
            this.cbColumnEditable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbColumnEditable.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            this.cbColumnEditable.Location = new System.Drawing.Point(282, 56);
            this.cbColumnEditable.Name = "cbColumnEditable";
            this.cbColumnEditable.Size = new System.Drawing.Size(61, 17);
            this.cbColumnEditable.TabIndex = 20;
            this.cbColumnEditable.Text = "Editable";
            this.cbColumnEditable.UseVisualStyleBackColor = false;
            this.cbColumnEditable.CheckedChanged += new System.EventHandler(this.cbColumnEditable_CheckedChanged);
            // 
            // tbColumnDescription
            // 
            this.tbColumnDescription.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            this.tbColumnDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbColumnDescription.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this.tbColumnDescription.Location = new System.Drawing.Point(132, 67);
            this.tbColumnDescription.Name = "tbColumnDescription";
            this.tbColumnDescription.Size = new System.Drawing.Size(100, 20);
            this.tbColumnDescription.TabIndex = 9;
            this.tbColumnDescription.Text = "123";
            this.tbColumnDescription.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbColumnDescription.TextChanged += new System.EventHandler(this.textBox4_TextChanged);
            // 
            // cbColumnConfigurable
            // 
            this.cbColumnConfigurable.AutoSize = true;
            this.cbColumnConfigurable.BackColor = System.Drawing.Color.Transparent;
            this.cbColumnConfigurable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbColumnConfigurable.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            this.cbColumnConfigurable.Location = new System.Drawing.Point(282, 36);
            this.cbColumnConfigurable.Name = "cbColumnConfigurable";
            this.cbColumnConfigurable.Size = new System.Drawing.Size(82, 17);
            this.cbColumnConfigurable.TabIndex = 19;
            this.cbColumnConfigurable.Text = "Configurable";
            this.cbColumnConfigurable.UseVisualStyleBackColor = false;
            this.cbColumnConfigurable.CheckedChanged += new System.EventHandler(this.cbColumnConfigurable_CheckedChanged);
            // 
            // cbColumnAdjustable
            // 
            this.cbColumnAdjustable.AutoSize = true;
            this.cbColumnAdjustable.BackColor = System.Drawing.Color.Transparent;
            this.cbColumnAdjustable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbColumnAdjustable.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            this.cbColumnAdjustable.Location = new System.Drawing.Point(282, 156);
            this.cbColumnAdjustable.Name = "cbColumnAdjustable";
            this.cbColumnAdjustable.Size = new System.Drawing.Size(72, 17);
            this.cbColumnAdjustable.TabIndex = 18;
            this.cbColumnAdjustable.Text = "Adjustable";
            this.cbColumnAdjustable.UseVisualStyleBackColor = false;
            this.cbColumnAdjustable.CheckedChanged += new System.EventHandler(this.cbColumnAdjustable_CheckedChanged);
            // 
            // tbColumnWidth
            // 
            this.tbColumnWidth.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            this.tbColumnWidth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbColumnWidth.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this.tbColumnWidth.Location = new System.Drawing.Point(132, 91);
            this.tbColumnWidth.MaxValue = ((uint)(1000u));
            this.tbColumnWidth.MinValue = ((uint)(0u));
            this.tbColumnWidth.Name = "tbColumnWidth";
            this.tbColumnWidth.Size = new System.Drawing.Size(100, 20);
            this.tbColumnWidth.TabIndex = 11;
            this.tbColumnWidth.Text = "0";
            this.tbColumnWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbColumnWidth.Value = ((uint)(0u));
            this.tbColumnWidth.ValueChanged += new System.EventHandler<System.EventArgs>(this.tbColumnWidth_ValueChanged);
            // 
            // _tbCellButtonAlignment
            // 
            this._tbCellButtonAlignment.Alignment = default(System.Nullable<System.Drawing.ContentAlignment>);
            this._tbCellButtonAlignment.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            this._tbCellButtonAlignment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._tbCellButtonAlignment.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this._tbCellButtonAlignment.Location = new System.Drawing.Point(132, 170);
            this._tbCellButtonAlignment.Name = "_tbCellButtonAlignment";
            this._tbCellButtonAlignment.Size = new System.Drawing.Size(100, 20);
            this._tbCellButtonAlignment.TabIndex = 17;
            this._tbCellButtonAlignment.AlignmentChanged += new System.EventHandler<System.EventArgs>(this.tbCellAlignment_AlignmentChanged);
            // 
            // tbTitleFont
            // 
            this.tbTitleFont.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            this.tbTitleFont.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbTitleFont.CurrentFont = null;
            this.tbTitleFont.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this.tbTitleFont.Location = new System.Drawing.Point(132, 115);
            this.tbTitleFont.Name = "tbTitleFont";
            this.tbTitleFont.Size = new System.Drawing.Size(100, 27);
            this.tbTitleFont.TabIndex = 13;
            this.tbTitleFont.CurrentFontChanged += new System.EventHandler<System.EventArgs>(this.tbTitleFont_CurrentFontChanged);
            // 
            // _tbTitleButtonAlignment
            // 
            this._tbTitleButtonAlignment.Alignment = new System.Nullable<System.Drawing.ContentAlignment>(System.Drawing.ContentAlignment.MiddleCenter);
            this._tbTitleButtonAlignment.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            this._tbTitleButtonAlignment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._tbTitleButtonAlignment.EnableAutoMode = false;
            this._tbTitleButtonAlignment.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this._tbTitleButtonAlignment.Location = new System.Drawing.Point(132, 146);
            this._tbTitleButtonAlignment.Name = "_tbTitleButtonAlignment";
            this._tbTitleButtonAlignment.Size = new System.Drawing.Size(100, 20);
            this._tbTitleButtonAlignment.TabIndex = 15;
            this._tbTitleButtonAlignment.AlignmentChanged += new System.EventHandler<System.EventArgs>(this.tbTitleAlignment_AlignmentChanged);
            // 
            // _grpHeaderSettings
            // 
            this._grpHeaderSettings.Controls.Add(this.cbHeaderStretch);
            this._grpHeaderSettings.Controls.Add(label3);
            this._grpHeaderSettings.Controls.Add(this.cbHeaderConfigurable);
            this._grpHeaderSettings.Controls.Add(label2);
            this._grpHeaderSettings.Controls.Add(this.cbHeaderGrouping);
            this._grpHeaderSettings.Controls.Add(label1);
            this._grpHeaderSettings.Controls.Add(this.cbHeaderResizing);
            this._grpHeaderSettings.Controls.Add(this.tbColumnPanelHeight);
            this._grpHeaderSettings.Controls.Add(this.cbHeaderVisible);
            this._grpHeaderSettings.Controls.Add(this.cbScrollType);
            this._grpHeaderSettings.Controls.Add(this.tbGroupPanelHeight);
            this._grpHeaderSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this._grpHeaderSettings.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this._grpHeaderSettings.Location = new System.Drawing.Point(0, 0);
            this._grpHeaderSettings.Name = "_grpHeaderSettings";
            this._grpHeaderSettings.Size = new System.Drawing.Size(415, 119);
            this._grpHeaderSettings.TabIndex = 13;
            this._grpHeaderSettings.TabStop = false;
            this._grpHeaderSettings.Text = "Header settings";
            // 
            // cbHeaderStretch
            // 
            this.cbHeaderStretch.AutoSize = true;
            this.cbHeaderStretch.BackColor = System.Drawing.Color.Transparent;
            this.cbHeaderStretch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbHeaderStretch.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            this.cbHeaderStretch.Location = new System.Drawing.Point(282, 77);
            this.cbHeaderStretch.Name = "cbHeaderStretch";
            this.cbHeaderStretch.Size = new System.Drawing.Size(99, 17);
            this.cbHeaderStretch.TabIndex = 12;
            this.cbHeaderStretch.Text = "Stretch columns";
            this.cbHeaderStretch.UseVisualStyleBackColor = false;
            this.cbHeaderStretch.CheckedChanged += new System.EventHandler(this.cbHeaderStretch_CheckedChanged);
            // 
            // cbHeaderConfigurable
            // 
            this.cbHeaderConfigurable.AutoSize = true;
            this.cbHeaderConfigurable.BackColor = System.Drawing.Color.Transparent;
            this.cbHeaderConfigurable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbHeaderConfigurable.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            this.cbHeaderConfigurable.Location = new System.Drawing.Point(282, 97);
            this.cbHeaderConfigurable.Name = "cbHeaderConfigurable";
            this.cbHeaderConfigurable.Size = new System.Drawing.Size(82, 17);
            this.cbHeaderConfigurable.TabIndex = 11;
            this.cbHeaderConfigurable.Text = "Configurable";
            this.cbHeaderConfigurable.UseVisualStyleBackColor = false;
            this.cbHeaderConfigurable.CheckedChanged += new System.EventHandler(this.cbHeaderConfigurable_CheckedChanged);
            // 
            // cbHeaderGrouping
            // 
            this.cbHeaderGrouping.AutoSize = true;
            this.cbHeaderGrouping.BackColor = System.Drawing.Color.Transparent;
            this.cbHeaderGrouping.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbHeaderGrouping.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            this.cbHeaderGrouping.Location = new System.Drawing.Point(282, 57);
            this.cbHeaderGrouping.Name = "cbHeaderGrouping";
            this.cbHeaderGrouping.Size = new System.Drawing.Size(100, 17);
            this.cbHeaderGrouping.TabIndex = 10;
            this.cbHeaderGrouping.Text = "Enable grouping";
            this.cbHeaderGrouping.UseVisualStyleBackColor = false;
            this.cbHeaderGrouping.CheckedChanged += new System.EventHandler(this.cbGrouping_CheckedChanged);
            // 
            // cbHeaderResizing
            // 
            this.cbHeaderResizing.AutoSize = true;
            this.cbHeaderResizing.BackColor = System.Drawing.Color.Transparent;
            this.cbHeaderResizing.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbHeaderResizing.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            this.cbHeaderResizing.Location = new System.Drawing.Point(282, 37);
            this.cbHeaderResizing.Name = "cbHeaderResizing";
            this.cbHeaderResizing.Size = new System.Drawing.Size(111, 17);
            this.cbHeaderResizing.TabIndex = 9;
            this.cbHeaderResizing.Text = "Resizable columns";
            this.cbHeaderResizing.UseVisualStyleBackColor = false;
            this.cbHeaderResizing.CheckedChanged += new System.EventHandler(this.cbHeaderResizing_CheckedChanged);
            // 
            // tbColumnPanelHeight
            // 
            this.tbColumnPanelHeight.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            this.tbColumnPanelHeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbColumnPanelHeight.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this.tbColumnPanelHeight.Location = new System.Drawing.Point(132, 21);
            this.tbColumnPanelHeight.MaxValue = ((uint)(1000u));
            this.tbColumnPanelHeight.MinValue = ((uint)(0u));
            this.tbColumnPanelHeight.Name = "tbColumnPanelHeight";
            this.tbColumnPanelHeight.Size = new System.Drawing.Size(100, 20);
            this.tbColumnPanelHeight.TabIndex = 4;
            this.tbColumnPanelHeight.Text = "0";
            this.tbColumnPanelHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbColumnPanelHeight.Value = ((uint)(0u));
            this.tbColumnPanelHeight.ValueChanged += new System.EventHandler<System.EventArgs>(this.tbColumnPanelHeight_ValueChanged);
            // 
            // cbHeaderVisible
            // 
            this.cbHeaderVisible.AutoSize = true;
            this.cbHeaderVisible.BackColor = System.Drawing.Color.Transparent;
            this.cbHeaderVisible.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbHeaderVisible.ForeColor = System.Drawing.Color.FromArgb(157, 157, 155);
            this.cbHeaderVisible.Location = new System.Drawing.Point(282, 17);
            this.cbHeaderVisible.Name = "cbHeaderVisible";
            this.cbHeaderVisible.Size = new System.Drawing.Size(53, 17);
            this.cbHeaderVisible.TabIndex = 8;
            this.cbHeaderVisible.Text = "Visible";
            this.cbHeaderVisible.UseVisualStyleBackColor = false;
            this.cbHeaderVisible.CheckedChanged += new System.EventHandler(this.cbHeaderVisible_CheckedChanged);
            // 
            // cbScrollType
            // 
            this.cbScrollType.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            this.cbScrollType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbScrollType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbScrollType.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbScrollType.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this.cbScrollType.FormattingEnabled = true;
            this.cbScrollType.Items.AddRange(new object[] {
            "Normal",
            "Optimized"});
            this.cbScrollType.Location = new System.Drawing.Point(132, 68);
            this.cbScrollType.Name = "cbScrollType";
            this.cbScrollType.Size = new System.Drawing.Size(100, 21);
            this.cbScrollType.TabIndex = 6;
            this.cbScrollType.SelectedIndexChanged += new System.EventHandler(this.cbScrollType_SelectedIndexChanged);
            // 
            // tbGroupPanelHeight
            // 
            this.tbGroupPanelHeight.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            this.tbGroupPanelHeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbGroupPanelHeight.ForeColor = System.Drawing.Color.FromArgb(239, 171, 17);
            this.tbGroupPanelHeight.Location = new System.Drawing.Point(132, 45);
            this.tbGroupPanelHeight.MaxValue = ((uint)(1000u));
            this.tbGroupPanelHeight.MinValue = ((uint)(0u));
            this.tbGroupPanelHeight.Name = "tbGroupPanelHeight";
            this.tbGroupPanelHeight.Size = new System.Drawing.Size(100, 20);
            this.tbGroupPanelHeight.TabIndex = 7;
            this.tbGroupPanelHeight.Text = "0";
            this.tbGroupPanelHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbGroupPanelHeight.Value = ((uint)(0u));
            this.tbGroupPanelHeight.ValueChanged += new System.EventHandler<System.EventArgs>(this.tbGroupPanelHeight_ValueChanged);
            // 
            // GridHeaderDesignerControl2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(splitContainer1);
            this.Name = "GridHeaderDesignerControl2";
            this.Size = new System.Drawing.Size(572, 354);
            grpHeaders.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._gridHeaders)).EndInit();
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.ResumeLayout(false);
            this._grpColumns.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._gridColumns)).EndInit();
            this._grpColumnSettings.ResumeLayout(false);
            this._grpColumnSettings.PerformLayout();
            this._grpHeaderSettings.ResumeLayout(false);
            this._grpHeaderSettings.PerformLayout();
            this.ResumeLayout(false);

        }

        private Ui.NumericTextBox tbGroupPanelHeight;
        private Ui.NumericTextBox tbColumnPanelHeight;
        private CustomComboBox cbScrollType;
        private Ui.CustomCheckBox cbHeaderGrouping;
        private Ui.CustomCheckBox cbHeaderResizing;
        private Ui.CustomCheckBox cbHeaderVisible;
        private Ui.CustomCheckBox cbHeaderConfigurable;
        private Ui.CustomCheckBox cbHeaderStretch;
        private Ui.ButtonAlignment _tbCellButtonAlignment;
        private Ui.ButtonAlignment _tbTitleButtonAlignment;
        private Ui.ButtonFont tbTitleFont;
        private Ui.NumericTextBox tbColumnWidth;
        private System.Windows.Forms.TextBox tbColumnDescription;
        private System.Windows.Forms.TextBox tbColumnTitle;
        private System.Windows.Forms.TextBox tbColumnId;
        private Ui.CustomCheckBox cbColumnConfigurable;
        private Ui.CustomCheckBox cbColumnAdjustable;
        private Ui.CustomCheckBox cbColumnEditable;
        private Ui.CustomCheckBox cbColumnGroupable;
        private Ui.CustomCheckBox cbColumnMouvable;
        private Ui.CustomCheckBox cbColumnResizable;
        private Ui.CustomCheckBox cbColumnSortable;
        private Ui.CustomCheckBox cbColumnVisible;
        private System.Windows.Forms.GroupBox _grpHeaderSettings;
        private System.Windows.Forms.GroupBox _grpColumnSettings;
        private System.Windows.Forms.GroupBox _grpColumns;
        private Ui.ButtonAdd _btnAddHeader;
        private Ui.ButtonRemove btnRemoveHeader;

        private class CustomComboBox : System.Windows.Forms.ComboBox
        {
            public CustomComboBox()
            {
                this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
                this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            }

            protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
            {
                using (System.Drawing.Brush bkgBrush = new System.Drawing.SolidBrush(e.BackColor))
                {
                    e.Graphics.FillRectangle(bkgBrush, e.Bounds);
                }

                Int32 index = e.Index;

                if (index < 0 || index >= this.Items.Count) return;

                Object item = this.Items[index];

                String text = item == null ? "(null)" : item.ToString();

                using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(e.ForeColor))
                {
                    e.Graphics.DrawString(text, e.Font, brush, e.Bounds);
                }
            }
        }
        private GridHeaderDesignerControl.HeaderInfo _header;
        private Cysavan.Net.Ui.Grid _grid;
        private GridHeaderDesignerControl2.ButtonDown btnMoveColumnsDown;
        private GridHeaderDesignerControl2.ButtonUp btnMoveColumnsUp;
        private Ui.ButtonRemove btnRemoveColumn;
        private Ui.ButtonAdd _btnAddColumn;
        private Cysavan.Net.Ui.Grid _gridHeaders;
        private Cysavan.Net.Ui.Grid _gridColumns;
        private Ui.ButtonRemove btnRemoveFont;

        private class ButtonUp : System.Windows.Forms.Button
        {
            public ButtonUp()
            {
                this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            }
            protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
            {
                base.OnPaint(e);
                var rect = this.ClientRectangle;
                rect.Inflate(-6, -5);
                rect.Width -= 1;
                rect.Height -= 1;
                using (System.Drawing.Brush brush = (this.Enabled) ? (System.Drawing.Brush)new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle, System.Drawing.Color.FromArgb(252, 225, 75), System.Drawing.Color.FromArgb(0xE9, 0x75, 0x01), System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal) : new System.Drawing.SolidBrush(System.Drawing.Color.Gray))
                using (System.Drawing.Pen pen = new System.Drawing.Pen(brush, 5))
                {
                    pen.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                    pen.EndCap = System.Drawing.Drawing2D.LineCap.AnchorMask;

                    var oldMode = e.Graphics.SmoothingMode;
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    e.Graphics.DrawLine(pen, rect.Left + rect.Width / 2, rect.Top, rect.Left + rect.Width / 2, rect.Bottom);
                    e.Graphics.SmoothingMode = oldMode;
                }
            }
        }

        private class ButtonDown : System.Windows.Forms.Button
        {
            public ButtonDown()
            {
                this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            }
            protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
            {
                base.OnPaint(e);
                var rect = this.ClientRectangle;
                rect.Inflate(-6, -5);
                rect.Width -= 1;
                rect.Height -= 1;
                rect.Y += 1;
                using (System.Drawing.Brush brush = (this.Enabled) ? (System.Drawing.Brush)new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle, System.Drawing.Color.FromArgb(252, 225, 75), System.Drawing.Color.FromArgb(0xE9, 0x75, 0x01), System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal) : new System.Drawing.SolidBrush(System.Drawing.Color.Gray))
                using (System.Drawing.Pen pen = new System.Drawing.Pen(brush, 5))
                {
                    pen.StartCap = System.Drawing.Drawing2D.LineCap.AnchorMask;
                    pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;

                    var oldMode = e.Graphics.SmoothingMode;
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    e.Graphics.DrawLine(pen, rect.Left + rect.Width / 2, rect.Top, rect.Left + rect.Width / 2, rect.Bottom);
                    e.Graphics.SmoothingMode = oldMode;
                }
            }
        }
    }
}

#pragma warning restore 1591
