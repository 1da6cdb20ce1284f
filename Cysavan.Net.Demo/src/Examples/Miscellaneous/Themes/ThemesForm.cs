/*
 * Demo control that shows a grid of 1000 random car sale rows and lets the user restyle it from a
 * combo box of theme names. The constructor fills the combo box with the KnownTheme values sorted
 * by name behind a leading "<None>" entry. It then binds the data, groups by the first column,
 * expands all rows and selects a block of rows. Picking an entry parses its text back into
 * KnownTheme and applies the matching Theme, or a null theme for "<None>". A grouping handler
 * switches when expansion buttons appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Formats;
using Cysavan.Net.Theming;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.Themes {

    [Example("Themes", "Miscellaneous")]
    public class ThemesForm : UserControl {
        private IContainer components = null;
        private ExampleDescription pnlTop;
        private Panel panel1;
        private Grid grid;
        private ComboBox cbTheme;

        public ThemesForm() {
            InitializeComponent();
            var themes = new ArrayList(Enum.GetValues(typeof (KnownTheme)));
            // Comparer orders by ToString text, so the themes are listed alphabetically rather
            // than in enum order.
            themes.Sort(new Comparer());
            // Inserted after sorting so the placeholder stays at index 0, which the selection
            // handler reads as no theme.
            themes.Insert(0, "<None>");
            cbTheme.DataSource = themes;

            grid.DataSource = GetData();
            // Groups the rows by the first header's first column and hides that column.
            grid.Headers[0][0].Grouped = true;
            grid.Headers[0][0].Visible = false;
            grid.Rows.ExpandAll();
            // Focuses row 5 and selects rows 5 through 14, ten rows in all.
            grid.Rows[5].Focused = true;
            for (int i = 5; i < 15; i++) {
                grid.Rows[i].Selected = true;
            }
        }

        private void cbTheme_SelectedIndexChanged(object sender, EventArgs e) {
            Theme theme = null;
            // Any index above 0 holds a KnownTheme name; it is turned back into the enum by a
            // case-insensitive parse of the item's text.
            if (cbTheme.SelectedIndex > 0) {
                var knownTheme = (KnownTheme) Enum.Parse(typeof (KnownTheme), cbTheme.SelectedItem.ToString(), true);
                theme = Theme.FromKnownTheme(knownTheme);
            }
            grid.Theme = theme;
        }

        private IBindingList GetData() {
            var cars = new Dictionary<string, IList<string>>();
            var rand = new Random();
            var list = new List<string>();
            list.Add("Golf");
            list.Add("Polo");
            list.Add("Passat");
            list.Add("Touran");
            cars.Add("Volkswagen", list);
            list = new List<string>();
            list.Add("X1");
            list.Add("X3");
            list.Add("X5");
            list.Add("M3 Sedan");
            list.Add("Z4 Roadster");
            cars.Add("BMW", list);
            list = new List<string>();
            list.Add("A-Class");
            list.Add("B-Class");
            list.Add("SLK");
            list.Add("CLS");
            cars.Add("Mercedes", list);
            list = new List<string>();
            list.Add("Scenic");
            list.Add("Duster");
            list.Add("Kangoo");
            list.Add("Clio");
            list.Add("Megane");
            cars.Add("Renault", list);
            list = new List<string>();
            list.Add("308");
            list.Add("407");
            list.Add("5008");
            list.Add("iOn");
            cars.Add("Peugeot", list);
            list = new List<string>();
            list.Add("Panda");
            list.Add("Punto");
            list.Add("500");
            list.Add("Idea");
            cars.Add("Fiat", list);
            list = new List<string>();
            list.Add("Ka");
            list.Add("Fiesta");
            list.Add("Focus");
            list.Add("Fusion");
            cars.Add("Ford", list);
            // Manufacturer names are copied into a list so that one can be picked by a random
            // index.
            var manufacturer = new List<string>(cars.Keys);

            var data = new BindingList<object[]>();
            for (int i = 0; i < 1000; i++) {
                string man = manufacturer[rand.Next(manufacturer.Count)];
                string modelName = cars[man][rand.Next(cars[man].Count)];
                // The row values follow the column order: manufacturer, model, quantity 1–49,
                // price 10000–24999 as a double, date, sales 0–99 and rating 1–5. The date is now
                // minus 730 days plus 1–1460 days: a draw of 0 gives now minus 729 days, and 1459
                // gives now plus 730 days.
                var car = new object[] {
                    man, modelName, rand.Next(1, 50), (double) rand.Next(10000, 25000),
                    DateTime.Now - TimeSpan.FromDays(730) + TimeSpan.FromDays(rand.Next(1460) + 1),
                    rand.Next(100), rand.Next(1, 6)
                };
                data.Add(car);
            }
            return data;
        }

        /// <summary>
        /// Only the first header's grouped columns are checked.
        /// </summary>
        private void grid_GroupingChanged(object sender, GridHeaderEventArgs e) {
            // With grouping active the group rows get buttons; without groups no row has children,
            // so the buttons are hidden.
            grid.Hierarchy.ButtonBehaviour = grid.Headers[0].GroupedColumns.Count > 0
                ? ExpansionButtonBehaviour.HideWhenNoChildren
                : ExpansionButtonBehaviour.HideAlways;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended and the grid is wrapped in BeginInit/EndInit so that all of these
        /// settings take effect together. Expansion buttons start hidden until a grouping change is
        /// handled.
        /// </summary>
        private void InitializeComponent() {
            var lbTheme = new Label();
            var header1 = new Header();
            var column1 = new Column();
            var column2 = new Column();
            var column3 = new Column();
            var column4 = new Column();
            var column5 = new Column();
            var column6 = new Column();
            var column7 = new Column();
            pnlTop = new ExampleDescription();
            panel1 = new Panel();
            cbTheme = new ComboBox();
            grid = new Grid();
            panel1.SuspendLayout();
            ((ISupportInitialize)(grid)).BeginInit();
            SuspendLayout();
            lbTheme.AutoSize = true;
            lbTheme.Location = new System.Drawing.Point(15, 8);
            lbTheme.Name = "lbTheme";
            lbTheme.Size = new System.Drawing.Size(43, 13);
            lbTheme.TabIndex = 0;
            lbTheme.Text = "Theme:";
            panel1.Controls.Add(cbTheme);
            panel1.Controls.Add(lbTheme);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 53);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(748, 40);
            panel1.TabIndex = 14;
            cbTheme.DropDownStyle = ComboBoxStyle.DropDownList;
            cbTheme.FormattingEnabled = true;
            cbTheme.Location = new System.Drawing.Point(64, 4);
            cbTheme.Name = "cbTheme";
            cbTheme.Size = new System.Drawing.Size(143, 21);
            cbTheme.TabIndex = 1;
            cbTheme.SelectedIndexChanged += new EventHandler(cbTheme_SelectedIndexChanged);
            grid.BackColor = System.Drawing.SystemColors.Window;
            grid.Dock = DockStyle.Fill;
            grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            column1.Id = "manufacturer";
            column1.Name = "Manufacturer";
            column1.Width = 90;
            column2.Id = "model";
            column2.Name = "Model";
            column2.Width = 70;
            column3.Id = "quantity";
            column3.Name = "Quantity";
            column3.Width = 60;
            column4.Format = new StringFormat("### ### ### ###", "", " $", null);
            column4.Id = "price";
            column4.Name = "Price";
            column4.Width = 70;
            column5.Format = new StringFormat("yyyy-dd-MM", "", "", null);
            column5.Id = "date";
            column5.Name = "Date";
            column5.Width = 70;
            column6.Appearance.CellTextAlignment = new System.Drawing.ContentAlignment?(System.Drawing.ContentAlignment.MiddleCenter);
            column6.Format = new StringFormat("", "", " %", null);
            column6.Id = "sales";
            column6.Name = "Sales";
            column6.Width = 120;
            column7.Editable = true;
            column7.Id = "rating";
            column7.Name = "Rating";
            column7.Resizable = false;
            column7.Width = 80;
            header1.Columns.Add(column1);
            header1.Columns.Add(column2);
            header1.Columns.Add(column3);
            header1.Columns.Add(column4);
            header1.Columns.Add(column5);
            header1.Columns.Add(column6);
            header1.Columns.Add(column7);
            header1.GroupingEnabled = true;
            grid.Headers.Add(header1);
            grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;
            grid.Highlighting.Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            grid.Highlighting.Fading = false;
            grid.Location = new System.Drawing.Point(0, 93);
            grid.Name = "grid";
            grid.RowSelector.Visible = true;
            grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            grid.Size = new System.Drawing.Size(748, 291);
            grid.TabIndex = 15;
            grid.Text = "grid1";
            grid.GroupingChanged += new EventHandler<GridHeaderEventArgs>(grid_GroupingChanged);
            pnlTop.Dock = DockStyle.Top;
            pnlTop.HelpFile = "Miscellaneous/Themes/index.html";
            pnlTop.HelpTitle = "Themes";
            pnlTop.Location = new System.Drawing.Point(0, 0);
            pnlTop.Name = "pnlTop";
            pnlTop.Size = new System.Drawing.Size(748, 53);
            pnlTop.TabIndex = 13;
            pnlTop.Text = "Demonstration of using themes in the grid. Themes enabled global changes of grid appearance in the entire application.";
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(grid);
            Controls.Add(panel1);
            Controls.Add(pnlTop);
            Name = "ThemesForm";
            Size = new System.Drawing.Size(748, 384);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((ISupportInitialize)(grid)).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Compares the ToString text of both items with String.Compare's culture-sensitive
        /// ordering; a null argument would throw.
        /// </summary>
        private class Comparer : IComparer {
            public int Compare(object x, object y) {
                return String.Compare(x.ToString(), y.ToString());
            }
        }
    }
}
