/*
 * Fills a two-level grid with random sample objects, then copies the grid's current settings into
 * the check boxes and colour buttons beside it; each control's change handler then writes its new
 * value straight back into the grid. Headers[0] is used for the root rows and Headers[1] for their
 * child rows throughout. The constructor's order matters: InitializeComponent creates the grid and
 * both headers, PopulateDataObjects fills them, and UpdateControls then reads the finished grid.
 * No state is kept outside the grid and the controls.
 */
namespace Cysavan.Net.Demo.Examples.GridBasics.FirstLook {
    using System;
    using System.Windows.Forms;
    using Ui;
    using Demo.Internal;
    using DataBinding.Populating;

    /// <summary>
    /// Grid demo form.
    /// </summary>
    [Example("First look", ".Net Grid basics")]
    public partial class GridBasicsForm : UserControl {
        /// <summary>
        /// When UpdateControls changes a check box's Checked value, CheckedChanged fires and the
        /// matching handler writes that same value back to the grid.
        /// </summary>
        public GridBasicsForm() {
            this.InitializeComponent();
            this.PopulateDataObjects();
            this.UpdateControls();
        }

        /// <summary>
        /// Populates rows with data from objects but does not invokes <see cref="Grid.DataBind()"/>.
        /// </summary>
        private void PopulateDataObjects() {
            // Builds 20 root rows, each expanded and holding 10 child rows, for 220 rows in all.
            Random rnd = new Random();
            for (int i = 0; i < 20; i++) {
                // rnd.Next(5) yields 0 to 4. The parity of rnd.Next() picks Internal or External
                // with about equal odds.
                object rootObject = new RootClass(rnd.NextDouble(), rnd.Next(5), "Item " + i, rnd.Next() % 2 == 0 ? RootClass.EnumExample.Internal : RootClass.EnumExample.External);
                // Adding the object returns its Row, which then receives the child objects
                // directly.
                Row rootRow = grid.Rows.Add(rootObject);
                rootRow.Expanded = true;
                for (int j = 0; j < 10; j++) {
                    // The date offset is 10^12 ticks (100,000 seconds, about 27.8 hours) times 0
                    // to 999, so up to about 1,156 days ahead. The long literal keeps the product
                    // from overflowing int. The period is rnd.Next() ticks, at most about 214.7
                    // seconds.
                    object childObject = new ChildClass(DateTime.Now + new TimeSpan(1000000000000 * (rnd.Next() % 1000)), rnd.Next(5), new TimeSpan(rnd.Next()));
                    rootRow.Add(childObject);
                }
            }
            // Both headers are adjusted only after every row has been added.
            grid.Headers[0].AdjustColumns(true, false);
            grid.Headers[1].AdjustColumns(true, false);
        }

        private void UpdateControls() {
            // Uses the same header indexes as the handlers: 0 for root rows, 1 for child rows.
            Header topHeader = grid.Headers[0];
            Header childHeader = grid.Headers[1];
            cbTopHeader.Checked = topHeader.Visible;
            cbChildHeader.Checked = childHeader.Visible;
            cbHierarchicalLines.Checked = grid.Hierarchy.EnableHierarchicalLines;
            // Any behaviour other than HideAlways counts as checked. The handler writes back
            // only HideWhenNoChildren or HideAlways.
            cbExpansionButton.Checked = grid.Hierarchy.ButtonBehaviour != ExpansionButtonBehaviour.HideAlways;
            // Copies the live row and header colours into the buttons, so the buttons start from
            // what the grid shows.
            this.btnRootEvenColor.Color = topHeader.Appearance.EvenRows.BackColor;
            this.btnRootOddColor.Color = topHeader.Appearance.OddRows.BackColor;
            this.btnChildEvenColor.Color = childHeader.Appearance.EvenRows.BackColor;
            this.btnChildOddColor.Color = childHeader.Appearance.OddRows.BackColor;
            this.btnRootHeaderStartColor.Color = topHeader.Appearance.ColumnPanel.BackColor;
            this.btnRootHeaderEndColor.Color = topHeader.Appearance.ColumnPanel.GradientEndBackColor;
            this.btnChildHeaderStartColor.Color = childHeader.Appearance.ColumnPanel.BackColor;
            this.btnChildHeaderEndColor.Color = childHeader.Appearance.ColumnPanel.GradientEndBackColor;
        }

        private void OnChildHeaderEndColorColorChanged(object sender, EventArgs e) {
            grid.Headers[1].Appearance.ColumnPanel.GradientEndBackColor = this.btnChildHeaderEndColor.Color;
            // Assigns the edited column-panel appearance to the group panel as well, so both
            // panels of this header show the same colours. The other three header-colour handlers
            // do the same.
            grid.Headers[1].Appearance.GroupPanel = grid.Headers[1].Appearance.ColumnPanel;
        }

        private void OnChildHeaderStartColorColorChanged(object sender, EventArgs e) {
            grid.Headers[1].Appearance.ColumnPanel.BackColor = this.btnChildHeaderStartColor.Color;
            grid.Headers[1].Appearance.GroupPanel = grid.Headers[1].Appearance.ColumnPanel;
        }

        private void OnRootHeaderEndColorColorChanged(object sender, EventArgs e) {
            grid.Headers[0].Appearance.ColumnPanel.GradientEndBackColor = this.btnRootHeaderEndColor.Color;
            grid.Headers[0].Appearance.GroupPanel = grid.Headers[0].Appearance.ColumnPanel;
        }

        private void OnRootHeaderStartColorColorChanged(object sender, EventArgs e) {
            grid.Headers[0].Appearance.ColumnPanel.BackColor = this.btnRootHeaderStartColor.Color;
            grid.Headers[0].Appearance.GroupPanel = grid.Headers[0].Appearance.ColumnPanel;
        }

        private void OnChildOddColorColorChanged(object sender, EventArgs e) {
            // Row colours only set BackColor; the group panel is not touched here.
            grid.Headers[1].Appearance.OddRows.BackColor = this.btnChildOddColor.Color;
        }

        private void OnChildEvenColorColorChanged(object sender, EventArgs e) {
            grid.Headers[1].Appearance.EvenRows.BackColor = this.btnChildEvenColor.Color;
        }

        private void OnRootOddColorColorChanged(object sender, EventArgs e) {
            grid.Headers[0].Appearance.OddRows.BackColor = this.btnRootOddColor.Color;
        }

        private void OnRootEvenColorColorChanged(object sender, EventArgs e) {
            grid.Headers[0].Appearance.EvenRows.BackColor = this.btnRootEvenColor.Color;
        }

        private void OnTopHeaderCheckedChanged(object sender, EventArgs e) {
            grid.Headers[0].Visible = cbTopHeader.Checked;
        }

        private void OnChildHeaderCheckedChanged(object sender, EventArgs e) {
            grid.Headers[1].Visible = cbChildHeader.Checked;
        }

        private void OnRowSelectorCheckedChanged(object sender, EventArgs e) {
            grid.RowSelector.Visible = cbRowSelector.Checked;
        }

        private void OnHierarchicalLinesCheckedChanged(object sender, EventArgs e) {
            grid.Hierarchy.EnableHierarchicalLines = cbHierarchicalLines.Checked;
        }

        private void OnExpansionButtonCheckedChanged(object sender, EventArgs e) {
            grid.Hierarchy.ButtonBehaviour = cbExpansionButton.Checked ? ExpansionButtonBehaviour.HideWhenNoChildren : ExpansionButtonBehaviour.HideAlways;
        }

        private void OnGroupPanelCheckedChanged(object sender, EventArgs e) {
            // Grouping is switched only on the root header; the child header is left as it is.
            grid.Headers[0].GroupingEnabled = cbGroupPanel.Checked;
        }
    }
}
