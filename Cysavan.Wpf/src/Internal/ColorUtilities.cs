using System;
using System.Windows.Media;

namespace Cysavan.Wpf.Internal
{
    internal static class ColorUtilities
    {
        /// <summary>
        /// Calculates the relative hue [0..360) of the specified color in
        /// the HSV color space.
        /// </summary>
        public static double GetHue(Color color)
        {
            double min = Math.Min(Math.Min(color.R, color.G), color.B);
            double numerator = Math.Max(Math.Max(color.R, color.G), color.B);
            double denomenator = numerator - min;
            double s;

            // Black would otherwise divide zero by zero.
            if (numerator == 0)
            {
                s = 0;
            }
            else
            {
                s = denomenator / numerator;
            }

            // Grey and black always report hue 0. Returning here also avoids dividing by a zero
            // spread below.
            if (s == 0)
            {
                return 0;
            }

            double h;

            // A tie for the largest channel is settled in R, G, B order, so yellow (255,255,0)
            // takes the red branch and gives hue 60.
            if (color.R == numerator)
            {
                // Byte operands widen to int before the subtraction, so G - B can go negative.
                // Dividing by the double keeps the fraction, giving a value in [-1, 1].
                h = (color.G - color.B) / denomenator;
            }
            else if (color.G == numerator)
            {
                h = 2 + ((color.B - color.R) / denomenator);
            }
            else if (color.B == numerator)
            {
                h = 4 + ((color.R - color.G) / denomenator);
            }
            else
            {
                //
                // unreachable
                //

                h = 0;
            }

            h *= 60;
            // Only the red sector can yield a negative hue. For example, (255,0,128) gives
            // -128/255*60 ≈ -30.1, which wraps to ≈ 329.9.
            if (h < 0)
            {
                h += 360;
            }

            return h;
        }

        /// <summary>
        /// Calculates the relative saturation [0..1] of the specified color in
        /// the HSV color space.
        /// </summary>
        public static double GetSaturation(Color color)
        {
            double min = Math.Min(Math.Min(color.R, color.G), color.B);
            double numerator = Math.Max(Math.Max(color.R, color.G), color.B);
            double denomenator = numerator - min;

            if (numerator == 0)
            {
                return 0;
            }
            else
            {
                return denomenator / numerator;
            }
        }

        /// <summary>
        /// Calculates the relative brightness [0..1] of the specified color in
        /// the HSV color space.
        /// </summary>
        public static double GetBrightness(Color color)
        {
            // Brightness is the largest channel scaled to 0..1, so pure red and white both give 1.
            return Math.Max(Math.Max(color.R, color.G), color.B) / 255.0;
        }

        /// <summary>
        /// Converts the color value from HSV to RGB with a fully opaque
        /// alpha channel.
        /// </summary>
        /// <param name="h">Hue (0, 360)</param>
        /// <param name="s">Saturation (0, 1)</param>
        /// <param name="v">Value (0, 1)</param>
        /// <returns>Converted color</returns>
        public static Color HsvToRgb(double h, double s, double v)
        {
            double r, g, b;

            if (s == 0)
            {
                //
                // This means that the color is some variant of gray(ish).
                //

                r = v;
                g = v;
                b = v;
            }
            else
            {
                //
                // Account for the circular nature of the hue variable.
                //
                if (h == 360)
                {
                    h = 0;
                }
                else
                {
                    h /= 60;
                }

                // i is the 60-degree sector index. For hue 90 it is 1 with f = 0.5; for hue 0 or
                // 360 it is 0.
                int i = (int)Math.Truncate(h);
                double f = h - i;
                double a = v * (1 - s);
                double c = v * (1 - (s * f));
                double d = v * (1 - (s * (1 - f)));

                switch (i)
                {
                    case 0:
                        r = v;
                        g = d;
                        b = a;
                        break;

                    case 1:
                        r = c;
                        g = v;
                        b = a;
                        break;

                    case 2:
                        r = a;
                        g = v;
                        b = d;
                        break;

                    case 3:
                        r = a;
                        g = c;
                        b = v;
                        break;

                    case 4:
                        r = d;
                        g = a;
                        b = v;
                        break;

                    // Also catches sector 5 (hue 300 up to 360).
                    default:
                        r = v;
                        g = a;
                        b = c;
                        break;
                }
            }

            // Casting truncates rather than rounds, so a channel reaches 255 only when its value
            // is exactly 1.
            return Color.FromArgb(255, (byte)(r * 255), (byte)(g * 255), (byte)(b * 255));
        }
    }
}
