using System;
using System.Windows.Forms;
using Cysavan.Net.Ui;
using Cysavan.Net.Data;
using System.ComponentModel;

namespace Cysavan.Net.Ui
{
    public partial class Grid :
        System.Windows.Forms.Control, ISupportInitialize
    {
        #region Events
        /// <summary>
        /// Sent when the RowExpansionChanged value has changed.
        /// </summary>
        public event EventHandler<GridRowEventArgs> RowExpansionChanged;
        /// <summary>
        /// Sent immediately before the RowExpansionChanged value has changed.
        /// </summary>
        public event EventHandler<GridRowExpansionEventArgs> RowExpansionChanging;
        /// <summary>
        /// Sent immediately before the Selection value has changed.
        /// </summary>
        public event EventHandler<GridRowSelectionEventArgs> SelectionChanging;
        /// <summary>
        /// Sent when the Selection value has changed.
        /// </summary>
        public event EventHandler<GridRowEventArgs> SelectionChanged;
        /// <summary>
        /// Sent when a node row is added.
        /// </summary>
        public event EventHandler<GridRowEventArgs> RowAdded;
        /// <summary>
        /// Sent immediately before a new row is added to the grid.
        /// </summary>
        public event EventHandler<GridRowAddingEventArgs> RowAdding;
        /// <summary>
        /// Sent immediately before a row is removed from the grid.
        /// </summary>
        public event EventHandler<GridRowEventArgs> RowRemoving;
        /// <summary>
        /// Sent when a row has been removed from the grid.
        /// </summary>
        public event EventHandler<GridRowEventArgs> RowRemoved;
        /// <summary>
        /// Sent when a row's positon has been changed in the table.
        /// </summary>
        public event EventHandler<GridRowEventArgs> RowMoved;
        /// <summary>
        /// Sent when grid's appearance is changed.
        /// </summary>
        public event EventHandler<EventArgs> RenderChanged;
        /// <summary>
        /// Sent when a row has been updated.
        /// </summary>
        public event EventHandler<GridRowUpdateEventArgs> RowUpdated;
        /// <summary>
        /// Sent immediately before a cell is clicked.
        /// </summary>
        public event EventHandler<GridCellEventArgs> CellClicking;
        /// <summary>
        /// Sent when the editor of a cell is requested.
        /// </summary>
        public event EventHandler<GridCellEditableEventArgs> CellEditor;
        /// <summary>
        /// Sent immediately before the edit operation are applied.
        /// </summary>
        public event EventHandler<GridCellBeginEditEventArgs> CellBeginEdit;
        /// <summary>
        /// Sent when the edit operation are over.
        /// </summary>
        public event EventHandler<GridCellEndEditEventArgs> CellEndEdit;
        /// <summary>
        /// Sent when a row's cell has been clicked
        /// </summary>
        public event EventHandler<GridCellEventArgs> CellClicked;
        /// <summary>
        /// Sent when a row's cell has gotten the input focus.
        /// </summary>
        public event EventHandler<GridCellEventArgs> CellEnter;
        /// <summary>
        /// Sent when a row's cell is no longer focused.
        /// </summary>
        public event EventHandler<GridCellEventArgs> CellLeave;
        /// <summary>
        /// Sent when a cell's apperance has been changed
        /// </summary>
        public event EventHandler<GridCellEventArgs> CellAppearanceChanged;
        /// <summary>
        /// Sent when a cell's image has been changed
        /// </summary>
        public event EventHandler<GridCellEventArgs> CellImageChanged;
        /// <summary>
        /// Sent when a cell's format has been applied
        /// </summary>
        public event EventHandler<GridCellEventArgs> CellFormatChanged;
        /// <summary>
        /// Sent when a header is added.
        /// </summary>
        public event EventHandler<GridHeaderEventArgs> HeaderAdded;
        /// <summary>
        /// Sent when a header is about to be removed.
        /// </summary>
        public event EventHandler<GridHeaderEventArgs> HeaderRemoving;
        /// <summary>
        /// Sent when a header was removed.
        /// </summary>
        public event EventHandler<GridHeaderEventArgs> HeaderRemoved;
        /// <summary>
        /// Sent when a header's visibility has changed.
        /// </summary>
        public event EventHandler<GridHeaderEventArgs> HeaderVisibilityChanged;
        /// <summary>
        /// Sent when a header's height has changed.
        /// </summary>
        public event EventHandler<GridHeaderEventArgs> HeaderHeightChanged;
        /// <summary>
        /// Sent when grid's grouping order is changed.
        /// </summary>
        public event EventHandler<GridHeaderEventArgs> GroupingChanged;
        /// <summary>
        /// Sent immediately after the specified column is added to the grid.
        /// </summary>
        public event EventHandler<GridColumnEventArgs> ColumnAdded;
        #endregion
    }
}
