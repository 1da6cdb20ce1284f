/*
 * Renders integer field values as uppercase hexadecimal and parses hex text back into the field's
 * own integer type. ShowZero decides whether zero renders as empty, and ShowPrefix adds "0x".
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Cysavan.Net.Data;
using Cysavan.Net.TypeConverters;
namespace Cysavan.Net.Formats
{
    [TypeConverter(typeof(HexFormatConverter))]
    public class HexFormat : IFormat
    {
        private bool showZero;
        private bool showPrefix;
        #region Constructors

        public HexFormat() : this(true, false)
        {
        }

        public HexFormat(bool showZero, bool showPrefix)
        {
            this.showZero = showZero;
            this.showPrefix = showPrefix;
        }

        #endregion

        #region Properties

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

        #endregion

        #region IFormat Members

        public string Format(IDataField dataField)
        {
            // Convert.ToInt64 is used only for the zero test; the value itself is passed on to the
            // "X" format unchanged.
            if((!showZero) && (Convert.ToInt64(dataField.Value) == 0))
            {
                return string.Empty;
            }
            if(!showPrefix)
            {
                return string.Format("{0:X}", dataField.Value);
            }
            return string.Format("0x{0:X}", dataField.Value);
        }

        public bool CanParse(string text, IDataField dataField)
        {
            // Empty text, or text that is only "0x", counts as parseable, and Parse then stores
            // zero.
            text = text.Replace("0x", "");
            long dummy;
            return (string.IsNullOrEmpty(text)) ||
                   (long.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out dummy));
        }

        public void Parse(string text, IDataField dataField)
        {
            text = text.Replace("0x", "");
            if(string.IsNullOrEmpty(text))
            {
                dataField.Value = Convert.ChangeType(0, dataField.FieldType);
                return;
            }
            long value;
            if(long.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                // Maps hex digits onto signed fields by two's complement: for int, "FFFFFFFF"
                // parses as 4,294,967,295, which lies in [2^31, 2^32), so 2^32 is subtracted to
                // give -1. Without this, Convert.ChangeType would throw OverflowException for such
                // values; other types are converted as parsed.
                int bits = (dataField.FieldType == typeof(int)) ? 32 : (dataField.FieldType == typeof(short)) ? 16 : (dataField.FieldType == typeof(sbyte)) ? 8 : 0;
                if((bits > 0) && (value >= (1L << (bits - 1))) && (value < (1L << bits)))
                {
                    value -= 1L << bits;
                }
                dataField.Value = Convert.ChangeType(value, dataField.FieldType);
            }
        }

        #endregion
    }
}
