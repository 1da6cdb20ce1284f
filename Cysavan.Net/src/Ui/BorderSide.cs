using System;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Specifies the sides of a border.
    /// </summary>
    [Flags]
    public enum BorderSide
    {
        /// <summary>
        /// The left side.
        /// </summary>
        Left = 1,
        /// <summary>
        /// The top side.
        /// </summary>
        Top = 2,
        /// <summary>
        /// The right side.
        /// </summary>
        Right = 4,
        /// <summary>
        /// The bottom side.
        /// </summary>
        Bottom = 8,
        /// <summary>
        /// The left and the right sides.
        /// </summary>
        Vertical = Left | Right,
        /// <summary>
        /// All sides.
        /// </summary>
        All = Left | Top | Right | Bottom
    }
}
