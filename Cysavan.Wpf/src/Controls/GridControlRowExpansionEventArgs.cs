/*
 * Carries the grid, the row and the requested expansion state to a handler. Cancel is the only
 * settable member, so it is how a handler reports back to the code raising the event.
 */
using System;

namespace Cysavan.Wpf.Controls
{
    public sealed class GridControlRowExpansionEventArgs : EventArgs
    {
        private readonly GridControl _grid;
        private readonly Row _row;
        private readonly bool _newValue;
        
        public GridControlRowExpansionEventArgs(GridControl grid, Row row, bool newValue)
        {
            _grid = grid;
            _row = row;
            _newValue = newValue;
        }
            
        public bool NewValue { get { return _newValue; } }

        public bool Cancel { get; set; }

        public GridControl Grid { get { return _grid; } }

        public Row Row { get { return _row; } }
    }
}
