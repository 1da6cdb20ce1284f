/*
 * Adapts a TypeConverter to IFormat. The constructor rejects a null converter and records once
 * whether it converts from and to string, and Format and Parse rely on those flags. Format gives
 * an empty string for a null field or value, and Parse writes to the field only when conversion
 * from string is supported.
 */
using System;
using System.ComponentModel;
using Cysavan.Net.Data;

namespace Cysavan.Net.Formats
{
    internal class TypeConverterFormat : IFormat
    {
        public TypeConverterFormat(TypeConverter converter)
        {
            if (converter == null)
                throw new ArgumentNullException("converter");

            this.converter = converter;

            canParse = converter.CanConvertFrom(typeof (string));
            canFormat = converter.CanConvertTo(typeof (string));
        }

        public string Format(IDataField dataField)
        {
            object value;
            if (dataField == null)
                value = null;
            else
                value = dataField.Value;

            if (value != null)
            {
                // Values the converter reports as invalid, and all values when it cannot produce
                // strings, fall back to composite formatting with the current culture.
                if (canFormat && converter.IsValid(value))
                    return (string) converter.ConvertTo(value, typeof (string));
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
            if (canParse)
                dataField.Value = converter.ConvertFrom(text);
        }

        #region Private members

        private readonly bool canFormat;
        private readonly bool canParse;
        private readonly TypeConverter converter;

        #endregion
    }
}
