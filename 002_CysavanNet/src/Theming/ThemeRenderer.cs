using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Cysavan.Net.Ui;

namespace Cysavan.Net.Theming
{
    /// <summary>
    /// Provides a render which supplies renderers used to paint
    /// concrete grid elements.
    /// </summary>
    public class ThemeRenderer
    {
        private readonly RoundButtonRenderer _roundButtonRenderer;
        private readonly GridRenderer _gridRenderer;

        /// <summary>
        /// Create theme renderer subordinated by the specified
        /// appearance.
        /// </summary>
        /// <param name="gridRenderer">Grid renderer instance.</param>
        /// <param name="roundButtonRenderer">Round button renderer instance.</param>
        /// <seealso cref="Theme"/>
        public ThemeRenderer(GridRenderer gridRenderer, RoundButtonRenderer roundButtonRenderer)
        {
            // Both renderers are required. The getters are virtual so that a subclass can supply
            // different renderers.
            if (gridRenderer == null)
            {
                throw new ArgumentNullException("gridRenderer");
            }

            if (roundButtonRenderer == null)
            {
                throw new ArgumentNullException("roundButtonRenderer");
            }

            _gridRenderer = gridRenderer;
            _roundButtonRenderer = roundButtonRenderer;
        }

        /// <summary>
        /// Gets grid renderer instance.
        /// </summary>
        public virtual GridRenderer GridRenderer
        {
            get { return _gridRenderer; }
        }

        /// <summary>
        /// Gets round button renderer instance.
        /// </summary>
        public virtual RoundButtonRenderer RoundButtonRenderer
        {
            get { return _roundButtonRenderer; }
        }
    }
}
