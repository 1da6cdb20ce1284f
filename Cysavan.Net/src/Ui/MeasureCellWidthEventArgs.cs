/*
 * Reports the widths measured for a cell's text, cell image and editor image, and lets a handler
 * replace their sum with its own total width for the cell.
 */
namespace Cysavan.Net.Ui
{
    using System;

    // ReSharper disable InconsistentNaming

    public sealed class MeasureCellWidthEventArgs : EventArgs
    {
        #region Fields

        private readonly Grid _grid;
        private readonly Cell _cell;
        private readonly int _editorImageWidth;
        private readonly int _cellImageWidth;
        private readonly int _textWidth;
        private int _totalWidth;

        #endregion Fields

        #region Constructors

        internal MeasureCellWidthEventArgs(Grid grid, Cell cell, int editorImageWidth, int cellImageWidth, int textWidth)
        {
            _grid = grid;
            _cell = cell;
            _editorImageWidth = editorImageWidth;
            _cellImageWidth = cellImageWidth;
            _textWidth = textWidth;
            // The total starts as the plain sum, for example text 40 + cell image 16 + editor
            // image 12 = 68. A handler may overwrite it through TotalWidth, and the three parts
            // stay unchanged.
            _totalWidth = textWidth + cellImageWidth + editorImageWidth;
        }

        #endregion Constructors

        #region Properties

        public Grid Grid
        {
            get { return _grid; }
        }

        public Cell Cell
        {
            get { return _cell; }
        }

        public int EditorImageWidth
        {
            get { return _editorImageWidth; }
        }

        public int CellImageWidth
        {
            get { return _cellImageWidth; }
        }

        public int TextWidth
        {
            get { return _textWidth; }
        }

        /// <summary>
        /// This is the only writable member, so any change a handler makes to the measured width
        /// happens here.
        /// </summary>
        public int TotalWidth
        {
            get { return _totalWidth; }
            set { _totalWidth = value; }
        }

        #endregion Properties
    }
}
