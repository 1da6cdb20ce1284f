using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Editors
{
    /// <summary>
    /// Service the grid gives to cell editors: it hosts an edit control over the cell and ends the edit.
    /// </summary>
    public interface IGridEditorService
    {
        /// <summary>
        /// Gets a value indicating whether Tab and Shift+Tab may move the edit to another cell.
        /// </summary>
        bool AllowNavigation { get; }

        /// <summary>
        /// Gets the cell being edited.
        /// </summary>
        Cell EditingCell { get; }

        /// <summary>
        /// Gets or sets the reason the edit stopped.
        /// </summary>
        StopEditReason StopEditReason { get; set; }

        /// <summary>
        /// Shows the control over the cell bounds and returns when editing in it ends.
        /// </summary>
        /// <param name="control">The edit control.</param>
        /// <param name="bounds">Bounds of the control in grid coordinates.</param>
        /// <param name="reason">Why the edit started.</param>
        /// <returns>Why the edit stopped.</returns>
        StopEditReason CellEditControl(Control control, Rectangle bounds, StartEditReason reason);

        /// <summary>
        /// Ends editing in the control shown by <see cref="CellEditControl"/>.
        /// </summary>
        /// <param name="reason">Why the edit stops; kept only when no reason is set yet.</param>
        void CloseCellControl(StopEditReason reason);
    }
}
