/*
 * Holds a color as hue, saturation and value, and converts between that form and System.Drawing
 * colors. The setters keep S and V within 0 to 1 and turn a hue of 360 or more into 0. The Color
 * constructor writes the fields directly, and ToRgb maps the values back to an opaque color.
 */
using System.Drawing;

namespace Cysavan.Net.Design.Ui
{
    internal class HsvColor
    {
        private double _h, _s, _v;

        public HsvColor(double h, double s, double v)
        {
            H = h;
            S = s;
            V = v;
        }

        public HsvColor(Color color)
        {
            int max = System.Math.Max(color.R, System.Math.Max(color.G, color.B));
            int min = System.Math.Min(color.R, System.Math.Min(color.G, color.B));
            _h = color.GetHue();
            // Saturation is 1 minus min/max, with black giving 0. For (255,128,0), max is 255 and
            // min is 0, so S is 1, V is 1 and GetHue gives 30.
            _s = max == 0 ? 0 : 1d - (1d * min / max);
            _v = max / 255d;
        }

        public double H
        {
            get { return _h; }
            set
            {
                _h = value;

                // Any value of 360 or more becomes 0 rather than wrapping, and values below 0 are
                // kept as given.
                if (_h >= 360)
                    _h = 0;
            }
        }

        public double S
        {
            get { return _s; }
            set
            {
                _s = value;
                _s = System.Math.Max(0, _s);
                _s = System.Math.Min(1, _s);

            }
        }

        public double V
        {
            get { return _v; }
            set
            {
                _v = value;
                _v = System.Math.Max(0, _v);
                _v = System.Math.Min(1, _v);

            }
        }

        public static Color ToRgb(double h, double s, double v)
        {
            // hi picks one of six 60-degree sectors and f is the position inside it. For h 30, s
            // 1, v 1: hi is 0, f is 0.5, p is 0, and t is 127.5, which Convert.ToInt32 rounds to
            // the even 128, giving (255,128,0).
            var hi = System.Convert.ToInt32(System.Math.Floor(h / 60)) % 6;
            var f = h / 60 - System.Math.Floor(h / 60);

            v *= 255;
            int iv = System.Convert.ToInt32(v);
            int p = System.Convert.ToInt32(v * (1 - s));
            int q = System.Convert.ToInt32(v * (1 - f * s));
            int t = System.Convert.ToInt32(v * (1 - (1 - f) * s));

            if (hi == 0)
                return Color.FromArgb(255, iv, t, p);
            if (hi == 1)
                return Color.FromArgb(255, q, iv, p);
            if (hi == 2)
                return Color.FromArgb(255, p, iv, t);
            if (hi == 3)
                return Color.FromArgb(255, p, q, iv);
            if (hi == 4)
                return Color.FromArgb(255, t, p, iv);

            return Color.FromArgb(255, iv, p, q);
        }

        public Color ToRgb()
        {
            return ToRgb(_h,_s,_v);
        }
    }
}
