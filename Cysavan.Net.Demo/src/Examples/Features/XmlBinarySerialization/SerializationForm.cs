/*
 * A demo control that fills a ten-column grid with random numbers, lets the user scramble its
 * sorting, grouping, column layout and colors, and then saves or restores the grid's layout state
 * as XML, as binary, or as in-memory snapshots in a drop-down. Every save path reads
 * grid.SerializationState and every load path assigns it back. After a file load,
 * RefreshColorButtons copies the loaded colors back into the four color pickers. The color
 * handlers write the raw picked color into GradientEndBackColor, which is where
 * RefreshColorButtons reads it back from. One shared Random drives the row data and all random
 * actions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Cysavan.Net.Ui;


namespace Cysavan.Net.Demo.Examples.Features.XmlBinarySerialization
{
    /// <summary>
    /// Registers the control as an example under the "Features" category, with the title shown for
    /// it.
    /// </summary>
    [Internal.Example("XML & binary serialization", "Features")]
    public class SerializationForm : UserControl
    {
        private Panel panel1;
        private Button btnBinaryLoad;
        private Button btnBinarySave;
        private Button btnXmlLoad;
        private Button btnXmlSave;
        private Button btnRandomSort;
        private CheckBox cbRowSelector;
        private ColorButton clrEvenRows;
        private ColorButton clrOddRows;
        private ColorButton clrGroupPanel;
        private ColorButton clrColumnPanel;
        private Button btnRandomGrouping;
        private Button btnRandomColumns;
        private Grid grid;
        private Button btnRandomColors;
        private ComboBox cbMemoryProfile;
        private Label label1;
        private Button btnKeepInMemory;
        private Internal.ExampleDescription pnlTop;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: four group boxes inside panel1, and a grid with ten 60-pixel columns,
        /// Id1 to Id10, with grouping enabled.
        /// </summary>
        private void InitializeComponent()
        {

            ComponentResourceManager resources = new ComponentResourceManager(typeof(SerializationForm));
            Header header1 = new Header();
            Column column1 = new Column();
            Column column2 = new Column();
            Column column3 = new Column();
            Column column4 = new Column();
            Column column5 = new Column();
            Column column6 = new Column();
            Column column7 = new Column();
            Column column8 = new Column();
            Column column9 = new Column();
            Column column10 = new Column();
            btnRandomColors = new Button();
            clrGroupPanel = new ColorButton();
            clrColumnPanel = new ColorButton();
            btnRandomGrouping = new Button();
            btnRandomColumns = new Button();
            cbRowSelector = new CheckBox();
            clrEvenRows = new ColorButton();
            clrOddRows = new ColorButton();
            btnRandomSort = new Button();
            btnBinaryLoad = new Button();
            btnBinarySave = new Button();
            btnXmlLoad = new Button();
            btnXmlSave = new Button();
            cbMemoryProfile = new ComboBox();
            label1 = new Label();
            btnKeepInMemory = new Button();
            panel1 = new Panel();
            grid = new Grid();
            pnlTop = new Internal.ExampleDescription();
            Label lbEvenRows = new Label();
            Label lbOddRows = new Label();
            Label lbColumnPanel = new Label();
            Label lbGroupPanel = new Label();
            GroupBox gbSettings = new GroupBox();
            GroupBox gbBinarySerialization = new GroupBox();
            GroupBox gbXmlSerialization = new GroupBox();
            GroupBox gbMemorySerialization = new GroupBox();

            gbSettings.SuspendLayout();
            gbBinarySerialization.SuspendLayout();
            gbXmlSerialization.SuspendLayout();
            gbMemorySerialization.SuspendLayout();
            panel1.SuspendLayout();
            ((ISupportInitialize)(grid)).BeginInit();
            SuspendLayout();

            lbEvenRows.AutoSize = true;
            lbEvenRows.Location = new System.Drawing.Point(166, 23);
            lbEvenRows.Name = "lbEvenRows";
            lbEvenRows.Size = new System.Drawing.Size(57, 13);
            lbEvenRows.TabIndex = 16;
            lbEvenRows.Text = "Even rows";

            lbOddRows.AutoSize = true;
            lbOddRows.Location = new System.Drawing.Point(166, 41);
            lbOddRows.Name = "lbOddRows";
            lbOddRows.Size = new System.Drawing.Size(52, 13);
            lbOddRows.TabIndex = 18;
            lbOddRows.Text = "Odd rows";

            lbColumnPanel.AutoSize = true;
            lbColumnPanel.Location = new System.Drawing.Point(6, 23);
            lbColumnPanel.Name = "lbColumnPanel";
            lbColumnPanel.Size = new System.Drawing.Size(71, 13);
            lbColumnPanel.TabIndex = 23;
            lbColumnPanel.Text = "Column panel";

            lbGroupPanel.AutoSize = true;
            lbGroupPanel.Location = new System.Drawing.Point(6, 41);
            lbGroupPanel.Name = "lbGroupPanel";
            lbGroupPanel.Size = new System.Drawing.Size(65, 13);
            lbGroupPanel.TabIndex = 25;
            lbGroupPanel.Text = "Group panel";

            gbSettings.Controls.Add(btnRandomColors);
            gbSettings.Controls.Add(clrGroupPanel);
            gbSettings.Controls.Add(lbGroupPanel);
            gbSettings.Controls.Add(clrColumnPanel);
            gbSettings.Controls.Add(lbColumnPanel);
            gbSettings.Controls.Add(btnRandomGrouping);
            gbSettings.Controls.Add(btnRandomColumns);
            gbSettings.Controls.Add(cbRowSelector);
            gbSettings.Controls.Add(clrEvenRows);
            gbSettings.Controls.Add(lbEvenRows);
            gbSettings.Controls.Add(clrOddRows);
            gbSettings.Controls.Add(lbOddRows);
            gbSettings.Controls.Add(btnRandomSort);
            gbSettings.Location = new System.Drawing.Point(7, 4);
            gbSettings.Name = "gbSettings";
            gbSettings.Size = new System.Drawing.Size(438, 100);
            gbSettings.TabIndex = 1;
            gbSettings.TabStop = false;
            gbSettings.Text = "Settings";

            btnRandomColors.Location = new System.Drawing.Point(9, 69);
            btnRandomColors.Name = "btnRandomColors";
            btnRandomColors.Size = new System.Drawing.Size(101, 23);
            btnRandomColors.TabIndex = 26;
            btnRandomColors.Text = "Random colors";
            btnRandomColors.UseVisualStyleBackColor = true;
            btnRandomColors.Click += new System.EventHandler(this.OnBtnRandomColorsClick);

            clrGroupPanel.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
            clrGroupPanel.Color = System.Drawing.Color.Empty;
            clrGroupPanel.FlatAppearance.BorderSize = 0;
            clrGroupPanel.FlatStyle = FlatStyle.Popup;
            clrGroupPanel.Location = new System.Drawing.Point(86, 41);
            clrGroupPanel.Name = "clrGroupPanel";
            clrGroupPanel.Size = new System.Drawing.Size(53, 14);
            clrGroupPanel.TabIndex = 24;
            clrGroupPanel.UseVisualStyleBackColor = false;
            clrGroupPanel.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnClrGroupPanelColorChanged);

            clrColumnPanel.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
            clrColumnPanel.Color = System.Drawing.Color.Empty;
            clrColumnPanel.FlatAppearance.BorderSize = 0;
            clrColumnPanel.FlatStyle = FlatStyle.Popup;
            clrColumnPanel.Location = new System.Drawing.Point(86, 23);
            clrColumnPanel.Name = "clrColumnPanel";
            clrColumnPanel.Size = new System.Drawing.Size(53, 14);
            clrColumnPanel.TabIndex = 22;
            clrColumnPanel.UseVisualStyleBackColor = false;
            clrColumnPanel.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnClrColumnPanelColorChanged);

            btnRandomGrouping.Location = new System.Drawing.Point(327, 69);
            btnRandomGrouping.Name = "btnRandomGrouping";
            btnRandomGrouping.Size = new System.Drawing.Size(101, 23);
            btnRandomGrouping.TabIndex = 21;
            btnRandomGrouping.Text = "Random grouping";
            btnRandomGrouping.UseVisualStyleBackColor = true;
            btnRandomGrouping.Click += new System.EventHandler(this.OnBtnRandomGroupingClick);

            btnRandomColumns.Location = new System.Drawing.Point(221, 69);
            btnRandomColumns.Name = "btnRandomColumns";
            btnRandomColumns.Size = new System.Drawing.Size(101, 23);
            btnRandomColumns.TabIndex = 20;
            btnRandomColumns.Text = "Random columns";
            btnRandomColumns.UseVisualStyleBackColor = true;
            btnRandomColumns.Click += new System.EventHandler(this.OnBtnRandomColumnsClick);

            cbRowSelector.AutoSize = true;
            cbRowSelector.Location = new System.Drawing.Point(315, 24);
            cbRowSelector.Name = "cbRowSelector";
            cbRowSelector.Size = new System.Drawing.Size(88, 17);
            cbRowSelector.TabIndex = 19;
            cbRowSelector.Text = "Row selector";
            cbRowSelector.UseVisualStyleBackColor = true;
            cbRowSelector.CheckedChanged += new System.EventHandler(this.OnRowSelectorCheckedChanged);

            clrEvenRows.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
            clrEvenRows.Color = System.Drawing.Color.Empty;
            clrEvenRows.FlatAppearance.BorderSize = 0;
            clrEvenRows.FlatStyle = FlatStyle.Popup;
            clrEvenRows.Location = new System.Drawing.Point(231, 23);
            clrEvenRows.Name = "clrEvenRows";
            clrEvenRows.Size = new System.Drawing.Size(53, 14);
            clrEvenRows.TabIndex = 15;
            clrEvenRows.UseVisualStyleBackColor = false;
            clrEvenRows.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnClrEvenRowsColorChanged);

            clrOddRows.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
            clrOddRows.Color = System.Drawing.Color.Empty;
            clrOddRows.FlatAppearance.BorderSize = 0;
            clrOddRows.FlatStyle = FlatStyle.Popup;
            clrOddRows.Location = new System.Drawing.Point(231, 41);
            clrOddRows.Name = "clrOddRows";
            clrOddRows.Size = new System.Drawing.Size(53, 14);
            clrOddRows.TabIndex = 17;
            clrOddRows.UseVisualStyleBackColor = false;
            clrOddRows.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnClrOddRowsColorChanged);

            btnRandomSort.Location = new System.Drawing.Point(115, 69);
            btnRandomSort.Name = "btnRandomSort";
            btnRandomSort.Size = new System.Drawing.Size(101, 23);
            btnRandomSort.TabIndex = 0;
            btnRandomSort.Text = "Random sort";
            btnRandomSort.UseVisualStyleBackColor = true;
            btnRandomSort.Click += new System.EventHandler(this.OnBtnRandomSortClick);

            gbBinarySerialization.Controls.Add(btnBinaryLoad);
            gbBinarySerialization.Controls.Add(btnBinarySave);
            gbBinarySerialization.Location = new System.Drawing.Point(584, 4);
            gbBinarySerialization.Name = "gbBinarySerialization";
            gbBinarySerialization.Size = new System.Drawing.Size(130, 100);
            gbBinarySerialization.TabIndex = 1;
            gbBinarySerialization.TabStop = false;
            gbBinarySerialization.Text = "Binary Serialization";

            btnBinaryLoad.Location = new System.Drawing.Point(29, 54);
            btnBinaryLoad.Name = "btnBinaryLoad";
            btnBinaryLoad.Size = new System.Drawing.Size(88, 23);
            btnBinaryLoad.TabIndex = 2;
            btnBinaryLoad.Text = "Load from file";
            btnBinaryLoad.UseVisualStyleBackColor = true;
            btnBinaryLoad.Click += new System.EventHandler(this.OnBtnBinaryLoadClick);

            btnBinarySave.Location = new System.Drawing.Point(29, 24);
            btnBinarySave.Name = "btnBinarySave";
            btnBinarySave.Size = new System.Drawing.Size(88, 23);
            btnBinarySave.TabIndex = 1;
            btnBinarySave.Text = "Save to file";
            btnBinarySave.UseVisualStyleBackColor = true;
            btnBinarySave.Click += new System.EventHandler(this.OnBtnBinarySaveClick);

            gbXmlSerialization.Controls.Add(btnXmlLoad);
            gbXmlSerialization.Controls.Add(btnXmlSave);
            gbXmlSerialization.Location = new System.Drawing.Point(451, 4);
            gbXmlSerialization.Name = "gbXmlSerialization";
            gbXmlSerialization.Size = new System.Drawing.Size(127, 100);
            gbXmlSerialization.TabIndex = 0;
            gbXmlSerialization.TabStop = false;
            gbXmlSerialization.Text = "Xml Serialization";

            btnXmlLoad.Location = new System.Drawing.Point(19, 54);
            btnXmlLoad.Name = "btnXmlLoad";
            btnXmlLoad.Size = new System.Drawing.Size(88, 23);
            btnXmlLoad.TabIndex = 1;
            btnXmlLoad.Text = "Load from file";
            btnXmlLoad.UseVisualStyleBackColor = true;
            btnXmlLoad.Click += new System.EventHandler(this.OnBtnXmlLoadClick);

            btnXmlSave.Location = new System.Drawing.Point(19, 24);
            btnXmlSave.Name = "btnXmlSave";
            btnXmlSave.Size = new System.Drawing.Size(88, 23);
            btnXmlSave.TabIndex = 0;
            btnXmlSave.Text = "Save to file";
            btnXmlSave.UseVisualStyleBackColor = true;
            btnXmlSave.Click += new System.EventHandler(this.OnBtnXmlSaveClick);

            gbMemorySerialization.Controls.Add(cbMemoryProfile);
            gbMemorySerialization.Controls.Add(label1);
            gbMemorySerialization.Controls.Add(btnKeepInMemory);
            gbMemorySerialization.Location = new System.Drawing.Point(719, 4);
            gbMemorySerialization.Name = "gbMemorySerialization";
            gbMemorySerialization.Size = new System.Drawing.Size(165, 100);
            gbMemorySerialization.TabIndex = 2;
            gbMemorySerialization.TabStop = false;
            gbMemorySerialization.Text = "Memory Serialization";

            cbMemoryProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbMemoryProfile.FormattingEnabled = true;
            cbMemoryProfile.Location = new System.Drawing.Point(44, 54);
            cbMemoryProfile.Name = "cbMemoryProfile";
            cbMemoryProfile.Size = new System.Drawing.Size(115, 21);
            cbMemoryProfile.TabIndex = 3;
            cbMemoryProfile.SelectedIndexChanged += new System.EventHandler(this.OnCbMemoryProfileSelectedIndexChanged);

            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 58);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(31, 13);
            label1.TabIndex = 2;
            label1.Text = "Load";

            btnKeepInMemory.Location = new System.Drawing.Point(44, 23);
            btnKeepInMemory.Name = "btnKeepInMemory";
            btnKeepInMemory.Size = new System.Drawing.Size(115, 23);
            btnKeepInMemory.TabIndex = 1;
            btnKeepInMemory.Text = "Keep in memory";
            btnKeepInMemory.UseVisualStyleBackColor = true;
            btnKeepInMemory.Click += new System.EventHandler(this.OnBtnKeepInMemoryClick);

            panel1.Controls.Add(gbMemorySerialization);
            panel1.Controls.Add(gbSettings);
            panel1.Controls.Add(gbBinarySerialization);
            panel1.Controls.Add(gbXmlSerialization);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 53);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(1013, 111);
            panel1.TabIndex = 0;

            grid.BackColor = System.Drawing.Color.White;
            grid.Dock = DockStyle.Fill;
            grid.FocusSettings.Color = System.Drawing.Color.FromArgb(10, 51, 153, 255);

            column1.Id = "Id1";
            column1.Name = "Column 1";
            column1.Width = 60;
            column2.Id = "Id2";
            column2.Name = "Column 2";
            column2.Width = 60;
            column3.Id = "Id3";
            column3.Name = "Column 3";
            column3.Width = 60;
            column4.Id = "Id4";
            column4.Name = "Column 4";
            column4.Width = 60;
            column5.Id = "Id5";
            column5.Name = "Column 5";
            column5.Width = 60;
            column6.Id = "Id6";
            column6.Name = "Column 6";
            column6.Width = 60;
            column7.Id = "Id7";
            column7.Name = "Column 7";
            column7.Width = 60;
            column8.Id = "Id8";
            column8.Name = "Column 8";
            column8.Width = 60;
            column9.Id = "Id9";
            column9.Name = "Column 9";
            column9.Width = 60;
            column10.Id = "Id10";
            column10.Name = "Column 10";
            column10.Width = 60;
            header1.Columns.Add(column1);
            header1.Columns.Add(column2);
            header1.Columns.Add(column3);
            header1.Columns.Add(column4);
            header1.Columns.Add(column5);
            header1.Columns.Add(column6);
            header1.Columns.Add(column7);
            header1.Columns.Add(column8);
            header1.Columns.Add(column9);
            header1.Columns.Add(column10);
            header1.GroupingEnabled = true;
            grid.Headers.Add(header1);
            grid.Hierarchy.EnableHierarchicalLines = false;
            grid.Location = new System.Drawing.Point(0, 164);
            grid.Name = "grid";
            grid.Selection.Color = System.Drawing.Color.FromArgb(80, 51, 153, 255);
            grid.Size = new System.Drawing.Size(1013, 185);
            grid.TabIndex = 1;
            grid.Text = "grid";
            grid.Theme = Cysavan.Net.Theming.Theme.Chrome;

            pnlTop.Dock = DockStyle.Top;
            pnlTop.HelpFile = "Features/XmlBinarySerialization/index.html";
            pnlTop.HelpTitle = "XML & binary serialization";
            pnlTop.Location = new Point(0, 0);
            pnlTop.Name = "pnlTop";
            pnlTop.Size = new Size(1013, 53);
            pnlTop.TabIndex = 8;
            pnlTop.Text = resources.GetString("pnlTop.Text");

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(grid);
            Controls.Add(panel1);
            Controls.Add(pnlTop);
            Name = "SerializationForm";
            Size = new System.Drawing.Size(1013, 349);

            gbSettings.ResumeLayout(false);
            gbSettings.PerformLayout();
            gbBinarySerialization.ResumeLayout(false);
            gbXmlSerialization.ResumeLayout(false);
            gbMemorySerialization.ResumeLayout(false);
            gbMemorySerialization.PerformLayout();
            panel1.ResumeLayout(false);
            ((ISupportInitialize)(grid)).EndInit();
            ResumeLayout(false);
        }

        #region Members

        private IContainer components = null;
        /// <summary>
        /// Shared by the constructor and every random action, so one seeded sequence feeds them
        /// all.
        /// </summary>
        private readonly Random _r = new Random();

        #endregion
        #region Constructors

        public SerializationForm()
        {
            InitializeComponent();
            // Seeds 100 rows; each value comes from Next(50), which gives 0 to 49 because the
            // upper bound is exclusive.
            for (int i = 0; i < 100; i++)
            {
                grid.Rows.Add(new object[] {_r.Next(50), _r.Next(50), _r.Next(50), _r.Next(50), _r.Next(50), _r.Next(50),
                              _r.Next(50), _r.Next(50), _r.Next(50), _r.Next(50), _r.Next(50), _r.Next(50),
                              _r.Next(50), _r.Next(50), _r.Next(50)});
            }
            // Syncs the pickers with the grid's starting colors, so they do not keep the
            // Color.Empty set in InitializeComponent.
            RefreshColorButtons();
        } 

        #endregion

        private void OnRowSelectorCheckedChanged(object sender, EventArgs e)
        {
            grid.RowSelector.Visible = cbRowSelector.Checked;
        }

        private void OnBtnRandomSortClick(object sender, EventArgs e)
        {
            grid.Headers[0].SortedColumns.Clear();
            // Next(1, 3) returns 1 or 2, and the loop runs down to 0 inclusive, so there are 2 or
            // 3 passes. A column may be picked twice; the later pass then only changes its
            // direction.
            for (int i = _r.Next(1, 3); i >= 0; i--)
            {
                var column = grid.Headers[0].Columns[_r.Next()%grid.Headers[0].Columns.Count];
                column.SortDirection = (_r.Next()%2 == 0)
                                           ? SortDirection.Ascending
                                           : SortDirection.Descending;
            }
        }

        private void OnBtnRandomColumnsClick(object sender, EventArgs e)
        {
            for (int i = 0; i < grid.Headers[0].Columns.Count; i++)
            {
                var column = grid.Headers[0].Columns[i];
                column.Width = _r.Next(70, 90);

                // Checking for a count above zero keeps the modulo below from dividing by zero;
                // the index then lies in 0 to count-1.
                if ((column.Visible) && (grid.Headers[0].VisibleColumns.Count > 0))
                {
                    column.VisibleIndex = _r.Next()%grid.Headers[0].VisibleColumns.Count;
                }
            }
        }

        private void OnBtnRandomGroupingClick(object sender, EventArgs e)
        {
            grid.Headers[0].GroupedColumns.Clear();
            // Unlike the sort loop, this one stops before 0, so it makes 1 or 2 passes; picking
            // the same column twice still groups just that one column.
            for (int i = _r.Next(1, 3); i > 0; i--)
            {
                var column = grid.Headers[0].Columns[_r.Next()%grid.Headers[0].Columns.Count];
                column.Grouped = true;
            }
        }

        private void OnBtnRandomColorsClick(object sender, EventArgs e)
        {
            // Next(200, 255) keeps each channel between 200 and 254, so every random color stays
            // light.
            clrColumnPanel.Color = Color.FromArgb(_r.Next(200, 255), _r.Next(200, 255), _r.Next(200, 255));
            clrGroupPanel.Color = Color.FromArgb(_r.Next(200, 255), _r.Next(200, 255), _r.Next(200, 255));
            clrEvenRows.Color = Color.FromArgb(_r.Next(200, 255), _r.Next(200, 255), _r.Next(200, 255));
            clrOddRows.Color = Color.FromArgb(_r.Next(200, 255), _r.Next(200, 255), _r.Next(200, 255));

            // Calls the handlers directly, so the grid takes all four new colors here.
            OnClrColumnPanelColorChanged(this, EventArgs.Empty);
            OnClrGroupPanelColorChanged(this, EventArgs.Empty);
            OnClrEvenRowsColorChanged(this, EventArgs.Empty);
            OnClrOddRowsColorChanged(this, EventArgs.Empty);
        }

        private void OnBtnXmlSaveClick(object sender, EventArgs e)
        {
            FileDialog dialog = new SaveFileDialog();
            dialog.Title = "Serialization .Net Grid to XML file";
            dialog.SupportMultiDottedExtensions = false;
            dialog.DefaultExt = "xml";
            dialog.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // FileMode.Create overwrites an existing file at the chosen path.
                using (FileStream fs = new FileStream(dialog.FileName, FileMode.Create))
                {
                    var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(Grid.GridSerializationState));
                    xmlSerializer.Serialize(fs, grid.SerializationState);
                    fs.Flush();
                }
            }
        }

        private void OnBtnXmlLoadClick(object sender, EventArgs e)
        {
            FileDialog dialog = new OpenFileDialog();
            dialog.Title = "Deserialization .Net Grid from XML file";
            dialog.SupportMultiDottedExtensions = false;
            dialog.DefaultExt = "xml";
            dialog.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // FileMode.Open requires the file to exist. Assigning the deserialized state
                // replaces the grid's current layout in one step.
                using (FileStream fs = new FileStream(dialog.FileName, FileMode.Open))
                {
                    var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(Grid.GridSerializationState));
                    grid.SerializationState = (Grid.GridSerializationState)xmlSerializer.Deserialize(fs);
                }
                // Runs after the stream is closed; without it, the pickers would keep showing the
                // colors from before the load.
                RefreshColorButtons();
            }
        }

        private void OnBtnBinarySaveClick(object sender, EventArgs e)
        {
            FileDialog dialog = new SaveFileDialog();
            dialog.Title = "Serialization .Net Grid to binary file";
            dialog.SupportMultiDottedExtensions = false;
            dialog.DefaultExt = "bin";
            dialog.Filter = "Binary files (*.bin)|*.bin|All files (*.*)|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                using (FileStream fs = new FileStream(dialog.FileName, FileMode.Create))
                {
                    var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    binaryFormatter.Serialize(fs, grid.SerializationState);
                    fs.Flush();
                }
            }
        }

        private void OnBtnBinaryLoadClick(object sender, EventArgs e)
        {
            FileDialog dialog = new OpenFileDialog();
            dialog.Title = "Deserialization .Net Grid from binary file";
            dialog.SupportMultiDottedExtensions = false;
            dialog.DefaultExt = "bin";
            dialog.Filter = "Binary files (*.bin)|*.bin|All files (*.*)|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                using (FileStream fs = new FileStream(dialog.FileName, FileMode.Open))
                {
                    // The binder limits which types the formatter may create while reading the
                    // file; anything else ends the load with a SerializationException.
                    var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new StateBinder() };
                    grid.SerializationState = (Grid.GridSerializationState)binaryFormatter.Deserialize(fs);
                }
                RefreshColorButtons();
            }
        }

        private void OnClrColumnPanelColorChanged(object sender, EventArgs e)
        {
            // The panel gradient starts at the picked color blended with white at alpha 60 and
            // ends at the picked color itself. RefreshColorButtons reads that end color back.
            grid.Headers[0].Appearance.ColumnPanel.BackColor = PaintHelper.AlphaBlend(clrColumnPanel.Color,
                                                                                       Color.FromArgb(60, Color.White));
            grid.Headers[0].Appearance.ColumnPanel.GradientEndBackColor = clrColumnPanel.Color;
        }

        private void OnClrGroupPanelColorChanged(object sender, EventArgs e)
        {
            // Same scheme as the column panel: a blended start color and the raw picked color as
            // the gradient end.
            grid.Headers[0].Appearance.GroupPanel.BackColor = PaintHelper.AlphaBlend(clrGroupPanel.Color,
                                                                                      Color.FromArgb(60, Color.White));
            grid.Headers[0].Appearance.GroupPanel.GradientEndBackColor = clrGroupPanel.Color;
        }

        private void OnClrEvenRowsColorChanged(object sender, EventArgs e)
        {
            grid.Appearance.EvenRows.BackColor = clrEvenRows.Color;
        }

        private void OnClrOddRowsColorChanged(object sender, EventArgs e)
        {
            grid.Appearance.OddRows.BackColor = clrOddRows.Color;
        }

        private void RefreshColorButtons()
        {
            // Reads the gradient end colors because those hold the picked colors unchanged;
            // BackColor holds the blended ones.
            clrColumnPanel.Color = grid.Headers[0].Appearance.ColumnPanel.GradientEndBackColor;
            clrGroupPanel.Color = grid.Headers[0].Appearance.GroupPanel.GradientEndBackColor;
            clrEvenRows.Color = grid.Appearance.EvenRows.BackColor;
            clrOddRows.Color = grid.Appearance.OddRows.BackColor;
        }

        private void OnBtnKeepInMemoryClick(object sender, EventArgs e)
        {
            // Inserting at index 0 lists the newest snapshot first. The combo box shows each entry
            // by calling Profile.ToString.
            cbMemoryProfile.Items.Insert(0, new Profile(grid.SerializationState));
        }

        private void OnCbMemoryProfileSelectedIndexChanged(object sender, EventArgs e)
        {
            // The as-cast yields null when nothing is selected, and the check skips the assignment
            // in that case. Choosing the item that is already selected raises no
            // SelectedIndexChanged event, so choosing it again does not reapply it.
            var profile = cbMemoryProfile.SelectedItem as Profile;
            if (profile != null)
            {
                grid.SerializationState = profile.State;
            }
        }

        #region Nested types

        /// <summary>
        /// Pairs a captured grid state with the local time of capture, so the snapshot can be
        /// listed in the drop-down.
        /// </summary>
        private class Profile
        {
            private readonly Grid.GridSerializationState _state;
            private readonly DateTime _timestamp;

            #region Constructors

            public Profile(Grid.GridSerializationState state)
            {
                _state = state;
                _timestamp = DateTime.Now;
            }

            #endregion

            #region Properties

            public Grid.GridSerializationState State
            {
                get { return _state; }
            }

            #endregion

            #region Methods

            public override string ToString()
            {
                // Formats the capture time as 24-hour hours, minutes and seconds; the date is left
                // out, so snapshots taken on different days can show the same label.
                return string.Format("Saved at {0:HH:mm:ss}", _timestamp);
            }

            #endregion

        }

        /// <summary>
        /// Admits only the types the binary save writes: the grid's state, its headers' and columns'
        /// states and the sort direction. Any other type in the file is refused before it is made.
        /// </summary>
        private class StateBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Only these four types can come back from BindToType.
            /// </summary>
            private static readonly Type[] _types =
            {
                typeof(Grid.GridSerializationState), typeof(Header.HeaderSerializationState),
                typeof(Column.ColumnSerializationState), typeof(SortDirection)
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type type in _types)
                {
                    // Parsing assemblyName with AssemblyName lets the check compare only the
                    // simple assembly name, so version, culture and public key in the stream do
                    // not affect the match. The type name must match FullName exactly.
                    if (type.FullName == typeName && type.Assembly.GetName().Name == new System.Reflection.AssemblyName(assemblyName).Name)
                        return type;
                }
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in the grid state file: " + typeName);
            }
        }
        #endregion
    }
}
