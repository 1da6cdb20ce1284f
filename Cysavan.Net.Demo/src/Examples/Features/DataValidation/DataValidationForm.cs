/*
 * Grid validation demo that fills the grid with 100 rows of consecutive integers. When a cell
 * fails validation, it rewrites the error text and picks the edit action from the toolbar
 * controls.
 */
using System;
using System.Windows.Forms;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Editors;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.DataValidation
{
    [Example("Data validation", "Features")]
    public partial class DataValidationForm : UserControl
    {
        public DataValidationForm()
        {
            InitializeComponent();

            // val keeps counting across rows, so row 0 holds 0–7, row 1 holds 8–15, and the last
            // row ends at 799.
            int val = 0;
            for (int i = 0; i < 100; i++)
            {
                grid.Rows.Add(new int[] {val++,val++,val++,val++,val++,val++,val++,val++});
            }
        }

        private void OnDisplayErrorsCheckedChanged(object sender, EventArgs e)
        {
            rbDefaultMessages.Enabled = cbDisplayErrors.Checked;
            rbCustomMessage.Enabled = cbDisplayErrors.Checked;
            tbMessage.Enabled = cbDisplayErrors.Checked;
        }

        private void OnValidateCell(object sender, ValidateCellEventArgs e)
        {
            // A cell fails when the grid reports an exception or non-empty error text; cells that
            // pass are left untouched.
            bool valid = e.Exception == null && string.IsNullOrEmpty(e.ErrorText);

            if (!valid)
            {
                // With display on and default messages chosen, the grid's own text is kept; with
                // display off, the text is blanked.
                if (cbDisplayErrors.Checked)
                {
                    if (rbCustomMessage.Checked)
                        e.ErrorText = tbMessage.Text;
                }
                else
                    e.ErrorText = string.Empty;

                if(rbRestart.Checked)
                    e.Action = ValidateCellAction.RestartEdit;

                if (rbCancel.Checked)
                    e.Action = ValidateCellAction.StopEdit;
                else if (rbStop.Checked)
                    e.Action = ValidateCellAction.StopEdit;
            }
        }
    }
}
