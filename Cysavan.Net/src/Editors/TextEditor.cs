using System;
using System.Windows.Forms;

namespace Cysavan.Net.Editors
{
    /// <summary>
    /// Text box that edits a cell's text in place and ends the edit through the grid editor service:
    /// Enter, Tab/Shift+Tab (when navigation is allowed) and loss of focus stop the edit.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class TextEditor : TextBox
    {
        private readonly IGridEditorService _service;

        /// <summary>
        /// Creates the text editor.
        /// </summary>
        /// <param name="service">Service that hosts the editor over the cell.</param>
        public TextEditor(IGridEditorService service)
        {
            _service = service;
            BorderStyle = BorderStyle.None;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Return:
                    _service.CloseCellControl(StopEditReason.Enter);
                    return true;
                case Keys.Tab:
                    if (_service.AllowNavigation)
                    {
                        _service.CloseCellControl((keyData & Keys.Shift) != 0 ? StopEditReason.ShiftTab : StopEditReason.Tab);
                        return true;
                    }
                    break;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            _service.CloseCellControl(StopEditReason.KillFocus);
        }
    }
}
