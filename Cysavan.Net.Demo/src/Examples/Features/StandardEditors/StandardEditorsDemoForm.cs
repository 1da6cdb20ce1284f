/*
 * Demo control that fills a grid with 20 random rows and binds a panel of check boxes and a color
 * button to the grid's edit-in-place settings. The constructor builds the designer layout,
 * restyles the color column, makes the first column a checkbox editor and loads the rows. Only
 * then does it copy the grid's current settings into the controls. After that, each handler writes
 * one control's value back to one setting.
 */
using Cysavan.Net.Editors;
using Cysavan.Net.Ui;

using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Demo.Examples.Features.StandardEditors {
    [Internal.Example("Standard editors", "Features", "//content/StandardEditors")]
    public partial class StandardEditorsDemoForm : UserControl {
        private readonly Random random = new Random();

        public StandardEditorsDemoForm() {
            InitializeComponent();
            grid.Headers[0]["Id5"].Appearance.CellTextAlignment = ContentAlignment.MiddleLeft;
            grid.Headers[0]["Id5"].Appearance.CellTextSettings.Padding = new Padding(4, 0, 2, 0);
            // Index 0 is the first column the designer added, the "Check boxes" column with id
            // Id1.
            grid.Headers[0][0].Editor = new CheckBoxEditor();

            PopulateGrid();

            // If an assignment here changes a check box, it raises CheckedChanged. That event
            // writes the same value straight back, so the initial sync leaves the grid settings
            // unchanged.
            cbHotFrame.Checked = grid.EditInPlace.HotFrameEnabled;
            btnHotFrameColor.Color = grid.EditInPlace.HotFrameColor;

            cbEnabled.Checked = grid.EditInPlace.Enabled;
            cbShowDropButtons.Checked = grid.EditInPlace.AlwaysShowDropButtons;
            cbAdjust.Checked = grid.EditInPlace.AdjustAfterEdit;
            cbTextEditor.Checked = grid.EditInPlace.DropDownTextEditor;
        }

        private void PopulateGrid() {
            for (var i = 0; i < 20; i++) {
                grid.Rows.Add(new DataObject(random));
            }
        }

        private void OnHotFrameEnabled(object sender, EventArgs e) {
            grid.EditInPlace.HotFrameEnabled = cbHotFrame.Checked;
        }

        private void OnHotFrameColorChanged(object sender, EventArgs e) {
            grid.EditInPlace.HotFrameColor = btnHotFrameColor.Color;
        }

        private void OnEnabledChanged(object sender, EventArgs e) {
            grid.EditInPlace.Enabled = cbEnabled.Checked;
        }

        private void OnShowDropButtonsChanged(object sender, EventArgs e) {
            grid.EditInPlace.AlwaysShowDropButtons = cbShowDropButtons.Checked;
        }

        private void OnAdjustChanged(object sender, EventArgs e) {
            grid.EditInPlace.AdjustAfterEdit = cbAdjust.Checked;
        }

        private void OnTextEditorChanged(object sender, EventArgs e) {
            grid.EditInPlace.DropDownTextEditor = cbTextEditor.Checked;
        }
    }
}
