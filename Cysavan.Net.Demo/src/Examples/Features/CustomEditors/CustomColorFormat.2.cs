/*
 * Formats a Color cell value as the name of the first non-system known color with the same red,
 * green and blue, plus its opacity as a percentage. When no name matches, it falls back to the
 * text from the standard Color type converter. CanParse always returns false, so the format is
 * display-only.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Cysavan.Net.Formats;
using Cysavan.Net.Data;

namespace Cysavan.Net.Demo.Examples.Features.CustomEditors
{
    internal class CustomColorFormat : IFormat
    {
        #region IFormat Members

        public string Format(IDataField dataField)
        {
            Color color = (Color)dataField.Value;
            string text = null;
            foreach (KnownColor knownColor in Enum.GetValues(typeof(KnownColor)))
            {
                Color known = Color.FromKnownColor(knownColor);
                // Alpha plays no part in the match, so a half-transparent red still finds a named
                // red.
                if (known.R == color.R && known.G == color.G && known.B == color.B && !known.IsSystemColor)
                {
                    // Alpha 0..255 becomes 0..100; for example A = 128 gives 50.2, shown as 50%.
                    double alpha = (100.0 * color.A) / 255.0;
                    text = string.Format("{0} [{1:0}%]", knownColor, alpha);
                    break;
                }
            }

            if (string.IsNullOrEmpty(text))
            {
                // Reached when no known non-system color has these RGB values, for instance an
                // arbitrary mix.
                text = (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(color, typeof(string));
            }
            return text;
        }

        public bool CanParse(string text, IDataField dataField)
        {
            return false;
        }

        public void Parse(string text, IDataField dataField)
        {
        }

        #endregion
    }
}
