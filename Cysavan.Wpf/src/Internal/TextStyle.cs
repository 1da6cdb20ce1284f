/*
 * Combinable bit flags; for example, TextWrapping (1) plus VerticalOrientation (4) gives 5.
 */
using System;

namespace Cysavan.Wpf.Internal {
    [Flags]
    enum TextStyle : byte {
        TextWrapping = 1,
        RightToLeft = 2,
        VerticalOrientation = 4
    }
}
