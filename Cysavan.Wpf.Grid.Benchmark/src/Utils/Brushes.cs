/*
 * Builds two radial gradient brushes once, in the static constructor, and exposes them read-only.
 * Each property returns that same instance on every call.
 */
using System.Windows.Media;

namespace Cysavan.Wpf.Grid.Benchmark.Utils
{
    static class Brushes
    {
        private static readonly Brush _red;
        private static readonly Brush _green;

        static Brushes()
        {
            // Each brush is fully opaque at the centre (offset 0), has alpha 0xC8 at offset 0.6
            // and is fully transparent at offset 1. The red brush uses only the red channel and
            // the green brush only the green.
            _red = new RadialGradientBrush(new GradientStopCollection
                                               {
                                                   new GradientStop(Color.FromArgb(0, 0xff, 0, 0), 1),
                                                   new GradientStop(Color.FromArgb(0xC8, 0xff, 0, 0), 0.6),
                                                   new GradientStop(Color.FromArgb(0xff, 0xff, 0, 0), 0)
                                               });
            _green = new RadialGradientBrush(new GradientStopCollection
                                               {
                                                   new GradientStop(Color.FromArgb(0, 0, 0xff, 0), 1),
                                                   new GradientStop(Color.FromArgb(0xC8, 0, 0xff, 0), 0.6),
                                                   new GradientStop(Color.FromArgb(0xff, 0, 0xff, 0), 0)
                                               });
        }

        public static Brush Red
        {
            get
            {
                return _red;
            }
        }

        public static Brush Green
        {
            get
            {
                return _green;
            }
        }
    }
}
