/*
 * Carries the rectangle of a lasso drag, plus a Handled flag that a handler can set to tell the
 * raiser it took care of the selection.
 */
using System;
using System.Drawing;

namespace Cysavan.Net.Ui
{
    public sealed class LassoSelectionEventArgs : EventArgs
    {
        private bool _handled;
        private readonly Rectangle _lassoBounds;

        #region Constructors

        internal LassoSelectionEventArgs(Rectangle lassoBounds)
        {
            _lassoBounds = lassoBounds;
        }

        #endregion Constructors

        #region Properties
       
        /// <summary>
        /// Starts false and is the only member a handler can change.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }

        public Rectangle LassoBounds
        {
            get { return _lassoBounds; }
        }
        #endregion Properties
    }
}
