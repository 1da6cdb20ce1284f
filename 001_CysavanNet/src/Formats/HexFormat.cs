/*
 * Shows integer field values as uppercase hexadecimal, with an optional 0x prefix and optional
 * blank output for zero. It parses hex text back into the field's own integer type.
 */
using System;
using System.Globalization;
using Cysavan.Net.Data;

namespace Cysavan.Net.Formats
{
	public class HexFormat : IFormat, ICloneable
	{
		bool showZero;
		bool showPrefix;

		public HexFormat() : this(true, false)
		{
		}

		public HexFormat(bool showZero, bool showPrefix)
		{
			this.showZero = showZero;
			this.showPrefix = showPrefix;
		}

		public bool ShowZero
		{
			get { return showZero; }
			set { showZero = value; }
		}

		public bool ShowPrefix
		{
			get { return showPrefix; }
			set { showPrefix = value; }
		}

		public string Format(IDataField dataField)
		{
			if (!this.showZero && Convert.ToInt64(dataField.Value) == 0)
			{
				return String.Empty;
			}

			if (!this.showPrefix)
			{
				return String.Format("{0:X}", dataField.Value);
			}

			return String.Format("0x{0:X}", dataField.Value);
		}


		public bool CanParse(string text, IDataField dataField)
		{
			// Removing every "0x" lets both prefixed and bare input be accepted. Empty text counts
			// as parsable because Parse turns it into zero.
			text = text.Replace("0x", "");
			long v;
			return string.IsNullOrEmpty(text) || long.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v);
		}

		public void Parse(string text, IDataField dataField)
		{
      text = text.Replace("0x", "");
      if (string.IsNullOrEmpty(text))
			{
				dataField.Value = Convert.ChangeType(0, dataField.FieldType);
				return;
			}

			long r;
			if (long.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out r))
			{
				// For a signed int, short or sbyte, hex text is read as the unsigned bit pattern.
				// For a short, "FFFF" gives 65535, which lies in [32768, 65536) and becomes 65535
				// - 65536 = -1. Other types leave bits at zero and take the value unchanged.
				int bits = dataField.FieldType == typeof(int) ? 32 : dataField.FieldType == typeof(short) ? 16 : dataField.FieldType == typeof(sbyte) ? 8 : 0;
				if (bits > 0 && r >= (1L << (bits - 1)) && r < (1L << bits))
				{
					r -= 1L << bits;
				}
				dataField.Value = Convert.ChangeType(r, dataField.FieldType);
			}
		}

		public object Clone()
		{
			return new HexFormat(this.showZero, this.showPrefix);
		}
	}
}
