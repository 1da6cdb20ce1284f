namespace Cysavan.Wpf.Properties {
    using System.Drawing;

    /// <summary>
    ///   The bitmaps shared by the grid's primitives, read from the assembly's embedded images.
    /// </summary>
    internal static class CommonResources {
        
        internal static Bitmap arrow_down {
            get { return GetBitmap("arrow_down"); }
        }
        
        internal static Bitmap arrow_left {
            get { return GetBitmap("arrow_left"); }
        }
        
        internal static Bitmap arrow_right {
            get { return GetBitmap("arrow_right"); }
        }
        
        internal static Bitmap arrow_up {
            get { return GetBitmap("arrow_up"); }
        }
        
        internal static Bitmap icon_delete {
            get { return GetBitmap("icon_delete"); }
        }
        
        /// <summary>
        ///   Each call returns a new bitmap, which the caller owns. The bitmap keeps reading from
        ///   its stream, so the stream is left open.
        /// </summary>
        private static Bitmap GetBitmap(string name) {
            var stream = typeof(CommonResources).Assembly.GetManifestResourceStream("Cysavan.Wpf.Resources." + name + ".png");
            return new Bitmap(stream);
        }
    }
}
