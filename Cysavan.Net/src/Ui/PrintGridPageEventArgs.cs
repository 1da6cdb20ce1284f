/*
 * Carries one page's printing context to event handlers: the grid, page settings, page and margin
 * rectangles, the drawing surface, and the page number and page count. Every value is fixed at
 * construction except HasMorePages.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace Cysavan.Net.Ui
{
    public class PrintGridPageEventArgs : EventArgs
    {
        private readonly Grid _grid;
        private readonly PageSettings _pageSettings;
        private readonly Rectangle _pageBounds;
        private readonly Rectangle _marginBounds;
        private readonly Graphics _graphics;
        private readonly int _pageNumber;
        private readonly int _pagesCount;
        private bool _hasMorePages;

        /// <summary>
        /// Stores each argument as given, with no null or range checks, so the page number and page
        /// count follow whatever numbering the caller used.
        /// </summary>
        internal PrintGridPageEventArgs( Grid grid, PageSettings pageSettings, Rectangle pageBounds, Rectangle marginBounds, Graphics graphics, int pageNumber, int pagesCount, bool hasMorePages )
        {
            _grid = grid;
            _pageSettings = pageSettings;
            _pageBounds = pageBounds;
            _marginBounds = marginBounds;
            _graphics = graphics;
            _pageNumber = pageNumber;
            _pagesCount = pagesCount;
            _hasMorePages = hasMorePages;
        }

        public Grid Grid
        {
            get { return _grid; }
        }

        public PageSettings PageSettings
        {
            get { return _pageSettings; }
        }

        public Rectangle PageBounds
        {
            get { return _pageBounds; }
        }

        public Rectangle MarginBounds
        {
            get { return _marginBounds; }
        }

        public Graphics Graphics
        {
            get { return _graphics; }
        }

        public int PageNumber
        {
            get { return _pageNumber; }
        }

        public int PagesCount
        {
            get { return _pagesCount; }
        }

        /// <summary>
        /// Starts as the constructor argument and is the only member a handler can change, leaving
        /// the new value for the code holding this object to read afterwards.
        /// </summary>
        public bool HasMorePages
        {
            get { return _hasMorePages; }
            set { _hasMorePages = value; }
        }
    }
}
