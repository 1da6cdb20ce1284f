/*
 * Shows a byte count as whole kilobytes rounded up, with an empty string for zero. Parsing is not
 * supported.
 */
using System;
using Format = Cysavan.Net.Formats;
using Cysavan.Net.Data;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.FileExplorer
{
    public class SizeCustomFormat : Format.IFormat, ICloneable
    {
        public string Format(IDataField dataField)
        {
            decimal bytes = Convert.ToDecimal(dataField.Value);
            // Example: 1500 bytes gives 1.46..., which rounds up to 2 and shows "2 Ko"; only a
            // value that rounds to exactly zero is blank.
            bytes = decimal.Ceiling(bytes / (1024));
            if (bytes == decimal.Zero)
                return string.Empty;
            return string.Format("{0:n0} Ko", bytes);
        }

        public bool CanParse(string text, IDataField dataField)
        {
            return false;
        }
        public void Parse(string text, IDataField dataField)
        {
        }
        public object Clone()
        {
            return new SizeCustomFormat();
        }
    }
}
