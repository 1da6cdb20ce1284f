using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using Cysavan.Net.Data;
using Cysavan.Net.TypeConverters;

namespace Cysavan.Net.Formats
{
    /// <summary>
    ///     Represents an invariant format based a format string.
    /// </summary>
    [TypeConverter(typeof(StringFormatConverter))]
    public class StringFormat : IFormat
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="StringFormat" /> class.
        /// </summary>
        /// <param name="originalFormat">The original format.</param>
        public StringFormat(StringFormat originalFormat)
        {
            _format = originalFormat._format;
            _prefix = originalFormat._prefix;
            _suffix = originalFormat._suffix;
            _resultingFormat = originalFormat._resultingFormat;
            _formatProvider = originalFormat._formatProvider;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="StringFormat" /> class.
        /// </summary>
        /// <param name="formatProvider">The format provider.</param>
        public StringFormat(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
            BuildFormat(null, null, null);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="StringFormat" /> class.
        /// </summary>
        /// <param name="formatString">The format string.</param>
        public StringFormat(string formatString)
        {
            BuildFormat(formatString, null, null);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="StringFormat" /> class.
        /// </summary>
        /// <param name="formatString">The format string.</param>
        /// <param name="formatProvider">The format provider.</param>
        public StringFormat(string formatString, IFormatProvider formatProvider)
            : this(formatString)
        {
            _formatProvider = formatProvider;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="StringFormat" /> class.
        /// </summary>
        /// <param name="formatString">The format string.</param>
        /// <param name="prefix">The prefix.</param>
        /// <param name="suffix">The suffix.</param>
        public StringFormat(string formatString, string prefix, string suffix)
        {
            BuildFormat(formatString, prefix, suffix);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="StringFormat" /> class.
        /// </summary>
        /// <param name="formatString">The format string.</param>
        /// <param name="prefix">The prefix.</param>
        /// <param name="suffix">The suffix.</param>
        /// <param name="formatProvider">The format provider.</param>
        public StringFormat(string formatString, string prefix, string suffix, IFormatProvider formatProvider)
            : this(formatString, prefix, suffix)
        {
            _formatProvider = formatProvider;
        }

        /// <summary>
        ///     Formats the specified data field using the associated format string
        /// </summary>
        /// <param name="dataField"> The data field.</param>
        /// <returns>
        ///     The formatted string.
        /// </returns>
        public string Format(IDataField dataField)
        {
            object value;
            if (dataField == null)
                value = null;
            else
                value = dataField.Value;

            return value != null ? string.Format(_formatProvider ?? defaultCulture, _resultingFormat, value)
                    : string.Empty;
        }

        /// <summary>
        ///     Determines whether this instance can parse the specified text
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="dataField"> The data field.</param>
        /// <returns>
        ///     Always false
        /// </returns>
        public bool CanParse(string text, IDataField dataField)
        {
            return false;
        }

        /// <summary>
        ///     Parses the specified text. and stores the result in the specified data field
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="dataField"> The data field.</param>
        public void Parse(string text, IDataField dataField)
        {
        }

        /// <summary>
        ///     Default culture to be used by StringFormat instances that don't explicitly specifies one.
        /// </summary>
        public static IFormatProvider DefaultCulture
        {
            get { return defaultCulture; }
            set { defaultCulture = value; }
        }

        public bool Equals(StringFormat format)
        {
            if (ReferenceEquals(null, format))
                return false;
            if (ReferenceEquals(this, format))
                return true;
            return Equals(format._format, _format) && Equals(format._prefix, _prefix) && Equals(format._suffix, _suffix) && Equals(format._formatProvider, _formatProvider);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != typeof(StringFormat))
                return false;
            return Equals((StringFormat) obj);
        }

        public override int GetHashCode()
        {
            int result = (_format != null) ? _format.GetHashCode() : 0;
            result = (result * 397) ^ ((_prefix != null) ? _prefix.GetHashCode() : 0);
            result = (result * 397) ^ ((_suffix != null) ? _suffix.GetHashCode() : 0);
            result = (result * 397) ^ ((_formatProvider != null) ? _formatProvider.GetHashCode() : 0);
            return result;
        }

        /// <summary>
        ///     Gets or sets the format string.
        /// </summary>
        /// <value>
        ///     The format string.
        /// </value>
        public string FormatString
        {
            get { return _format; }
            set
            {
                _format = value;
                BuildFormat(_format, _prefix, _suffix);
            }
        }

        /// <summary>
        ///     Gets or sets the prefix.
        /// </summary>
        /// <value>
        ///     The text used as formatted string prefix.
        /// </value>
        public string Prefix
        {
            get { return _prefix; }
            set
            {
                _prefix = value;
                BuildFormat(_format, _prefix, _suffix);
            }
        }

        /// <summary>
        ///     Gets or sets the suffix.
        /// </summary>
        /// <value>
        ///     The text used as formatted string suffix.
        /// </value>
        public string Suffix
        {
            get { return _suffix; }
            set
            {
                _suffix = value;
                BuildFormat(_format, _prefix, _suffix);
            }
        }

        /// <summary>
        ///     Gets or sets the format provider.
        /// </summary>
        /// <value>
        ///     The <see cref="IFormatProvider" /> that will be used to format the text.
        ///     <para>
        ///         <see cref="CultureInfo.CurrentCulture" />  of current thread will be used if null is specified.
        ///     </para>
        /// </value>
        public IFormatProvider FormatProvider
        {
            get { return _formatProvider; }
            set { _formatProvider = value; }
        }

        #region Private members

        private string _format;
        private string _prefix;
        private string _suffix;
        private static IFormatProvider defaultCulture = CultureInfo.CurrentCulture;
        private IFormatProvider _formatProvider;
        private string _resultingFormat;

        private void BuildFormat(string format, string prefix, string suffix)
        {
            _prefix = prefix;
            _suffix = suffix;
            _format = format;

            var formatBuilder = new StringBuilder();
            if (!string.IsNullOrEmpty(prefix))
                formatBuilder.Append(prefix.Replace("{", "{{").Replace("}", "}}"));

            formatBuilder.Append(string.IsNullOrEmpty(format) ? "{0}" : string.Format("{{0:{0}}}", format));

            if (!string.IsNullOrEmpty(suffix))
                formatBuilder.Append(suffix.Replace("{", "{{").Replace("}", "}}"));

            _resultingFormat = formatBuilder.ToString();
        }

        #endregion
    }
}
