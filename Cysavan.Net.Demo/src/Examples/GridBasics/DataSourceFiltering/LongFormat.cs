/*
 * Formats a long field's value as digits grouped in threes with spaces, and parses such text back
 * into a long. Text that is empty or fails to parse becomes 0.
 */
using System;
using System.Globalization;
using Cysavan.Net.Data;

namespace Cysavan.Net.Demo.Examples.GridBasics.DataSourceFiltering
{
    using Formats;

    public class LongFormat : IFormat
    {
        public string Format(IDataField dataField)
        {
            string result = string.Empty;
            if (dataField.Value != null)
            {
                // Each space in the pattern is a literal, so placeholders with no digit leave
                // leading spaces, which Trim removes; 1234567 becomes "1 234 567".
                result = string.Format(CultureInfo.InvariantCulture, "{0:### ### ### ### ### ### ### ###}", dataField.Value).Trim();
            }
            return result;
        }

        public bool CanParse(string text, IDataField dataField)
        {
            return true;
        }

        public void Parse(string text, IDataField dataField)
        {
            long result = 0;

            // Removing spaces first lets the text produced by Format parse again.
            text = text.Replace(" ", "");
            text = text.Replace(",", ".");
            text = text.Trim();

            if (!string.IsNullOrEmpty(text))
            {
                if (!long.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out result))
                {
                    result = 0;
                }
            }

            // Empty or unparsable input stores 0, never null.
            dataField.Value = result;
        }
    }
}
