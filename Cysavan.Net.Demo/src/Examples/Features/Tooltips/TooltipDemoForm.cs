/*
 * Grid tooltip demo that fills a 10×10 grid with random values and wires toolbar controls straight
 * to grid.Tooltips settings. The constructor copies the grid's current tooltip colors and flags
 * into the controls. It then seeds cell messages by calling the checkbox handler directly.
 * Entering a cell shows the text box's custom message only on cells that have no message of their
 * own.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.Tooltips
{
    [Example("Tooltips", "Features")]
    public partial class TooltipDemoForm : UserControl
    {
        public TooltipDemoForm()
        {
            InitializeComponent();

            Random rnd = new Random();
            for(int i = 0; i < 10; i++)
            {
                int[] vals = new int[10];
                for (int j = 0; j < vals.Length; j++)
                    vals[j] = rnd.Next() % 1000;
                grid.Rows.Add(vals);
            }
            
            btnTooltipColor.Color = grid.Tooltips.TooltipColor;
            btnCellFrameColor.Color = grid.Tooltips.CellFrameColor;
            cbEnableCellFrame.Checked = grid.Tooltips.CellFrameEnabled;
            cbEnableTooltip.Checked = grid.Tooltips.TooltipEnabled;

            // The designer sets cbErrors.Checked before attaching this handler, so it must be
            // called here to create the initial messages.
            OnCbErrorsCheckedChanged(this, EventArgs.Empty);
            grid.Select();
        }

        private void OnGridCellEnter(object sender, GridCellEventArgs e)
        {
            if(!string.IsNullOrEmpty(tbMessage.Text) && string.IsNullOrEmpty(e.Cell.TooltipMessage))
                e.Cell.ShowTooltip(tbMessage.Text, TimeSpan.FromSeconds(10));
        }

        private void OnCbBalloonCheckedChanged(object sender, EventArgs e)
        {
            grid.Tooltips.IsBalloon = cbBalloon.Checked;
        }

        private void OnCbErrorsCheckedChanged(object sender, EventArgs e)
        {
            grid.Tooltips.ClearCellMessages();
            if (cbErrors.Checked)
            {
                // Guards the modulo below against division by zero when the grid has no rows or
                // columns.
                if (grid.Rows.Count > 0 && grid.Headers[0].Count > 0)
                {
                    Random rnd = new Random();
                    for (int i = 0; i < 10; i++)
                    {
                        // Random picks can repeat, so fewer than ten distinct cells may get
                        // messages; drawing row 3, column 5 twice overwrites the same message.
                        Cell cell = grid.Rows[rnd.Next() % grid.Rows.Count][rnd.Next() % grid.Headers[0].Count];
                        cell.TooltipMessage = string.Format("Cell[{0},{1}]: Some tooltip message", cell.Row.VisibleIndex, cell.Column.VisibleIndex);
                    }
                }
            }
        }

        private void OnBtnTooltipColorColorChanged(object sender, EventArgs e)
        {
            grid.Tooltips.TooltipColor = btnTooltipColor.Color;
        }

        private void OnBtnCellFrameColorColorChanged(object sender, EventArgs e)
        {
            grid.Tooltips.CellFrameColor = btnCellFrameColor.Color;
        }

        private void OnCbEnableCellFrameCheckedChanged(object sender, EventArgs e)
        {
            grid.Tooltips.CellFrameEnabled = cbEnableCellFrame.Checked;
        }

        private void OnCbEnableTooltipCheckedChanged(object sender, EventArgs e)
        {
            grid.Tooltips.TooltipEnabled = cbEnableTooltip.Checked;
        }
    }
}
