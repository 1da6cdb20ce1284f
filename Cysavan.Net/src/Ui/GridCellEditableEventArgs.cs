using System;
using System.Drawing.Design;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the <see cref="Grid.CellEditable"/> event.
    /// </summary>
    public sealed class GridCellEditableEventArgs : EventArgs
    {
        private readonly Cell _cell;
        private readonly Grid _grid;
        /// <summary>
        /// Starts as the value passed by the grid. Handlers set it to veto or allow editing.
        /// </summary>
        private bool _editable;

        private UITypeEditor _editor;

        /// <summary>
        /// Only the grid creates this, with the default editor and editability that handlers may
        /// then override.
        /// </summary>
        internal GridCellEditableEventArgs(
            Grid grid,
            Cell cell,
            UITypeEditor editor,
            bool editable)
        {
            _grid = grid;
            _cell = cell;
            _editor = editor;
            _editable = editable;
        }

        /// <summary>
        /// Gets the grid that editing cell belongs.
        /// </summary>
        public Grid Grid => _grid;

        /// <summary>
        /// Gets a <see cref="Cell"/> object that represents the editable cell.
        /// </summary>
        public Cell Cell => _cell;

        /// <summary>
        /// Gets or sets the <see cref="UITypeEditor"/> to use to edit a editing cell.
        /// </summary>
        /// <remarks>
        /// Use this property to replace cell's default editor.
        /// </remarks>
        public UITypeEditor Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        /// <summary>
        /// Gets a value that indicates whether a grid cell can be edited.
        /// </summary>
        public bool Editable
        {
            get { return _editable; }
            set { _editable = value; }
        }
    }
}
