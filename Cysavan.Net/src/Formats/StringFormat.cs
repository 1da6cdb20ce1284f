/*
 * Formats a field's value through a composite format string made from an optional prefix, a format
 * specifier and an optional suffix. BuildFormat sets all three fields and the resulting pattern
 * together, so every setter passes the current values back through it. Formatting uses the
 * instance provider or else the static default culture; parsing is not supported. Equality and
 * hashing cover the three parts and the provider.
 */
using System;
using System.ComponentModel;
using System.Text;
using Cysavan.Net.Data;
using Cysavan.Net.TypeConverters;
namespace Cysavan.Net.Formats
{
    [TypeConverter(typeof(StringFormatConverter))]
    public class StringFormat : IFormat
    {
        static IFormatProvider defaultCulture = System.Globalization.CultureInfo.CurrentCulture;
        private string _format;
        private string _prefix;
        private string _suffix;
        private IFormatProvider _formatProvider;
        /// <summary>
        /// Derived from the other fields and not part of equality; for format "n2", prefix "$" and
        /// suffix " USD" it holds "${0:n2} USD".
        /// </summary>
        private string _resultingFormat;
        public StringFormat(StringFormat originalFormat)
        {
            _format = originalFormat._format;
            _prefix = originalFormat._prefix;
            _suffix = originalFormat._suffix;
            _resultingFormat = originalFormat._resultingFormat;
            _formatProvider = originalFormat._formatProvider;

        }

        /// <summary>
        /// Provider-only instance: no specifier, so values format as plain "{0}".
        /// </summary>
        public StringFormat(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
            BuildFormat(null, null, null);
        }

        public StringFormat(string formatString)
        {
            BuildFormat(formatString, null, null);
        }

        /// <summary>
        /// Sets the provider after the chained constructor has built the pattern; the provider does
        /// not affect the pattern itself.
        /// </summary>
        public StringFormat(string formatString, IFormatProvider formatProvider) : this(formatString)
        {
            _formatProvider = formatProvider;
        }

        public StringFormat(string formatString, string prefix, string suffix)
        {
            BuildFormat(formatString, prefix, suffix);
        }

        public StringFormat(string formatString, string prefix, string suffix, IFormatProvider formatProvider)
            : this(formatString, prefix, suffix)
        {
            _formatProvider = formatProvider;
        }

        public string FormatString
        {
            get { return _format; }
            set
            {
                _format = value;
                BuildFormat(_format, _prefix, _suffix);
            }
        }

        public string Prefix
        {
            get { return _prefix; }
            set
            {
                _prefix = value;
                BuildFormat(_format, _prefix, _suffix);
            }
        }

        public string Suffix
        {
            get { return _suffix; }
            set
            {
                _suffix = value;
                BuildFormat(_format, _prefix, _suffix);
            }
        }

        public IFormatProvider FormatProvider
        {
            get { return _formatProvider; }
            set { _formatProvider = value; }
        }

        #region IFormat Members

        /// <summary>
        /// A null field or null value gives an empty string; anything else goes through the
        /// composite pattern, so 5.4321 with "n2" and a culture using '.' gives "5.43".
        /// </summary>
        public string Format(IDataField dataField)
        {
            object value = dataField != null ? dataField.Value : null;
            if(value == null)
            {
                return string.Empty;
            }
            return string.Format(_formatProvider ?? defaultCulture, _resultingFormat, value);
        }

        /// <summary>
        /// Always false and Parse does nothing, so this format only produces text.
        /// </summary>
        public bool CanParse(string text, IDataField dataField)
        {
            return false;
        }

        public void Parse(string text, IDataField dataField)
        {
        }

        #endregion

        public static IFormatProvider DefaultCulture
        {
            get { return defaultCulture; }
            set { defaultCulture = value; }
        }

        /// <summary>
        /// Braces in the prefix and suffix are doubled so string.Format prints them literally:
        /// prefix "{x}" becomes "{{x}}" and renders "{x}". A null or empty specifier yields "{0}";
        /// otherwise "{0:spec}" is built.
        /// </summary>
        private void BuildFormat(string format, string prefix, string suffix)
        {
            _prefix = prefix;
            _suffix = suffix;
            _format = format;
            var sb = new StringBuilder();
            if(!string.IsNullOrEmpty(prefix))
                sb.Append(prefix.Replace("{", "{{").Replace("}", "}}"));
            sb.Append(string.IsNullOrEmpty(format) ? "{0}" : string.Format("{{0:{0}}}", format));
            if(!string.IsNullOrEmpty(suffix))
                sb.Append(suffix.Replace("{", "{{").Replace("}", "}}"));
            _resultingFormat = sb.ToString();
        }

        /// <summary>
        /// Compares the four inputs rather than the derived pattern, since the pattern follows from
        /// them.
        /// </summary>
        public bool Equals(StringFormat format)
        {
            if(ReferenceEquals(null, format)) return false;
            if(ReferenceEquals(this, format)) return true;
            return Equals(format._format, _format) && Equals(format._prefix, _prefix) && Equals(format._suffix, _suffix) && Equals(format._formatProvider, _formatProvider);
        }

        public override bool Equals(object obj)
        {
            if(ReferenceEquals(null, obj)) return false;
            if(ReferenceEquals(this, obj)) return true;
            // Requires the exact runtime type, so an instance of a derived class is never equal to
            // a StringFormat.
            if(obj.GetType() != typeof(StringFormat)) return false;
            return Equals((StringFormat)obj);
        }

        /// <summary>
        /// Combines the same four fields that Equals compares, with null counted as 0 and 397 as
        /// the multiplier, so equal instances hash equally; unchecked lets the multiplication wrap.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = _format != null ? _format.GetHashCode() : 0;
                result = (result * 397) ^ (_prefix != null ? _prefix.GetHashCode() : 0);
                result = (result * 397) ^ (_suffix != null ? _suffix.GetHashCode() : 0);
                result = (result * 397) ^ (_formatProvider != null ? _formatProvider.GetHashCode() : 0);
                return result;
            }
        }
    }
}
