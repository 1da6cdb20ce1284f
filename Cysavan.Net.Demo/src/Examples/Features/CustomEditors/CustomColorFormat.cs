/*
 * Formats a Color cell value for display only. A known, non-system color with the same RGB is
 * shown as its KnownColor name plus its opacity in percent. Any other color falls back to the
 * Color TypeConverter text. CanParse is always false, so the text is never read back.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using Cysavan.Net.Data;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Demo.Examples.Features.CustomEditors {
    internal class CustomColorFormat : IFormat, ICloneable {
        public object Clone() {
            return new CustomColorFormat();
        }

        public string Format(IDataField dataField) {
            // The unboxing cast requires dataField.Value to hold a Color and throws on anything
            // else.
            Color c = (Color)dataField.Value;
            TypeConverter tc = TypeDescriptor.GetConverter(typeof(Color));
            string result = null;
            foreach (KnownColor kc in Enum.GetValues(typeof(KnownColor))) {
                Color col = Color.FromKnownColor(kc);
                if (col.R == c.R && col.G == c.G && col.B == c.B && !col.IsSystemColor) {
                    // Alpha 128 gives 100*128/255 ≈ 50.2, which the "0" format shows as "50%".
                    double p = 100.0 * c.A / 255.0;
                    result = string.Format("{0} [{1:0}%]", kc, p);
                    break;
                }
            }
            if (string.IsNullOrEmpty(result)) {
                result = (string)tc.ConvertTo(c, typeof(string));
            }
            return result;
        }

        public bool CanParse(string text, IDataField dataField) {
            return false;
        }

        public void Parse(string text, IDataField dataField) {
        }
    }
}
