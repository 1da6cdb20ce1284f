using System;
using System.Windows.Media;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Provides arguments for event <see cref="GridControl.RowBrushRequest"/> that occurres when new brush is requested for row.
    /// </summary>
    public class GridControlRowBrushEventArgs : EventArgs
    {
        private readonly GridControl _grid;
        private readonly bool _isAlternating;
        private readonly bool _isGroup;
        private readonly Row _row;
        
        /// <summary>
        /// Brush is passed in as the brush the row would otherwise use. Handlers may replace it,
        /// and the grid reads it back after the event.
        /// </summary>
        public GridControlRowBrushEventArgs(GridControl grid, Row row, bool isAlternating,  bool isGroup, Brush brush)
        {
            _grid = grid;
            _row = row;
            _isAlternating = isAlternating;
            _isGroup = isGroup;
            Brush = brush;
        }
        
        /// <summary>
        /// Gets the instance of <see cref="GridControl"/> that rases event.
        /// </summary>
        /// <value>
        /// The <see cref="GridControl"/>.
        /// </value>
        public GridControl Grid
        {
            get { return _grid; }
        }
        
        /// <summary>
        /// Gets row requested new brush.
        /// </summary>
        /// <value>
        /// The <see cref="Row"/>.
        /// </value>
        public Row Row
        {
            get { return _row; }
        }
        
        /// <summary>
        /// Gets a value indicating whether row is alternating.
        /// </summary>
        /// <value>
        ///   <c>true</c> if  row is alternating; otherwise, <c>false</c>.
        /// </value>
        public bool IsAlternating
        {
            get { return _isAlternating; }
        }

        /// <summary>
        /// Gets a value indicating whether row is group.
        /// </summary>
        /// <value>
        /// <c>true</c> if row is group; otherwise, <c>false</c>.
        /// </value>
        public bool IsGroup
        {
            get { return _isGroup; }
        }

        /// <summary>
        /// Gets or sets a brush that will be used as a background of the row.
        /// </summary>
        /// <value>
        /// The <see cref="Brush"/>.
        /// </value>
        public Brush Brush
        {
            // This is the only settable member, so it is the single value a handler returns.
            // Setting it to null is not rejected here.
            get;
            set;
        }
    }
}
