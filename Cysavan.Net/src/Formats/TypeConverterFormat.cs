using System;
using System.ComponentModel;
using Cysavan.Net.Data;
namespace Cysavan.Net.Formats
{
    /// <summary>
    /// This format permits using a type converter to handle formatting for a data field.
    /// It will use the converter to parse and format from a text if it can.
    /// </summary>
    internal class TypeConverterFormat : IFormat
    {
        private readonly bool canFormat;
        private readonly bool canParse;
        private readonly TypeConverter converter;

        public TypeConverterFormat(TypeConverter converter)
        {
            if(converter == null)
                throw new ArgumentNullException("converter");
            this.converter = converter;
            canParse = converter.CanConvertFrom(typeof(string));
            canFormat = converter.CanConvertTo(typeof(string));
        }

        #region IFormat Members

        public string Format(IDataField dataField)
        {
            object value = dataField != null ? dataField.Value : null;
            if(value != null)
            {
                if(canFormat && converter.IsValid(value))
                {
                    return (string)converter.ConvertTo(value, typeof(string));
                }
                return string.Format("{0}", value);
            }

            return string.Empty;
        }

        public bool CanParse(string text, IDataField dataField)
        {
            return canParse;
        }

        public void Parse(string text, IDataField dataField)
        {
            if(canParse)
            {
                dataField.Value = converter.ConvertFrom(text);
            }
        }

        #endregion
    }
}
