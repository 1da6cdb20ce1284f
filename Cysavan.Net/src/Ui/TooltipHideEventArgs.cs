using System;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Provides data for the <see cref="ToolTip.Hide"/> event.
    /// </summary>
    public sealed class TooltipHideEventArgs : EventArgs
    {
        private bool _keepVisible;

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip stays visible.
        /// </summary>
        public bool KeepVisible
        {
            get { return _keepVisible; }
            set { _keepVisible = value; }
        }
    }
}
