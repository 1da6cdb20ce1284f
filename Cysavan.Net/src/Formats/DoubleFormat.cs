/*
 * Formats and parses double data-field values with the same scheme as the decimal formatter.
 * Setters rebuild a cached custom numeric pattern from the precision, and Format applies it to the
 * magnitude, writes the sign separately and optionally divides by a million or a billion, adding
 * an M or B. Parsing strips those letters back into a multiplier before an invariant-culture
 * parse. An instance with no provider uses the static default culture.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using Cysavan.Net.Data;
using Cysavan.Net.TypeConverters;
namespace Cysavan.Net.Formats
{
    [TypeConverter(typeof(DoubleFormatConverter))]
    public sealed class DoubleFormat : IFormat
    {
        /// <summary>
        /// Single shared default; DoubleFormatAttribute's default constructor copies it, so
        /// changing that attribute never alters this instance.
        /// </summary>
        private static readonly DoubleFormat _defaultFormat = new DoubleFormat();
        /// <summary>
        /// Read from the current culture at type initialization and kept until DefaultCulture is
        /// assigned.
        /// </summary>
        static IFormatProvider defaultCulture = CultureInfo.CurrentCulture;
        private const long Billion = 1000*Million;
        private const long Million = 1000*1000;
        private IFormatProvider _formatProvider;
        private int _precision;
        private bool _shortForm;
        private bool _showZero;
        /// <summary>
        /// Composite pattern such as "{0:0.#}" for precision 1, kept in step with _precision by
        /// BuildFormat.
        /// </summary>
        private string _strFormat;
        #region Constructors
        /// <summary>
        /// With no provider, formatting uses DefaultCulture; precision 2, plain form, zero shown.
        /// </summary>
        public DoubleFormat() : this(2, false, true, null)
        {
        }

        public DoubleFormat(IFormatProvider formatProvider) : this(2, false, true, formatProvider)
        {
        }

        public DoubleFormat(int precision) : this(precision, null)
        {
        }

        public DoubleFormat(int precision, IFormatProvider formatProvider) : this(precision, false, true, formatProvider)
        {
        }

        public DoubleFormat(int precision, bool shortForm, bool showZero) : this(precision, shortForm, showZero, null)
        {
        }

        public DoubleFormat(int precision, bool shortForm, bool showZero, IFormatProvider formatProvider)
        {
            _precision = precision;
            _shortForm = shortForm;
            _showZero = showZero;
            _formatProvider = formatProvider;
            BuildFormat();
        }

        /// <summary>
        /// Copies the cached pattern directly; it is the same string BuildFormat would produce for
        /// the copied precision.
        /// </summary>
        public DoubleFormat(DoubleFormat format)
        {
            if(format == null)
                throw new ArgumentNullException("format");
            _formatProvider = format._formatProvider;
            _precision = format._precision;
            _shortForm = format._shortForm;
            _showZero = format._showZero;
            _strFormat = format._strFormat;
        }

        #endregion

        #region Properties

        public IFormatProvider FormatProvider
        {
            get { return _formatProvider; }
            set { _formatProvider = value; }
        }

        public int Precision
        {
            get { return _precision; }
            set
            {
                _precision = value;
                BuildFormat();
            }
        }

        public bool ShortForm
        {
            get { return _shortForm; }
            set
            {
                _shortForm = value;
                BuildFormat();
            }
        }

        public bool ShowZero
        {
            get { return _showZero; }
            set
            {
                _showZero = value;
                BuildFormat();
            }
        }

        /// <summary>
        /// The pattern depends only on precision: each step adds an optional '#' digit, so
        /// precision 1 gives "{0:0.#}" and precision 0 gives "{0:0}", which rounds to a whole
        /// number.
        /// </summary>
        private void BuildFormat()
        {
            var builder = new StringBuilder();
            builder.Append("{0:0");
            if(_precision > 0)
            {
                builder.Append(".");
                for(int i = 0; i < _precision; i++)
                    builder.Append("#");
            }
            builder.Append("}");
            _strFormat = builder.ToString();
        }

        #endregion

        #region IFormat Members

        /// <summary>
        /// Returns null for a missing field or one not typed double, and an empty string for a null
        /// or DBNull value or for zero while ShowZero is off.
        /// </summary>
        public string Format(IDataField dataField)
        {
            if(dataField != null && typeof(double).Equals(dataField.FieldType))
            {
                var builder = new StringBuilder();
                object value = dataField.Value;
                if(value != null && !(value is DBNull))
                {
                    var dValue = (double) dataField.Value;
                    // Negative zero is not below zero, so it takes no sign and compares equal to
                    // 0.0, ending as "0" when ShowZero is on.
                    double adValue = dValue < 0 ? -dValue : dValue;
                    if(!adValue.Equals(0.0) || _showZero)
                    {
                        if(dValue < 0)
                            builder.Append("-");
                        IFormatProvider formatProvider = _formatProvider ?? defaultCulture;
                        // Bands by magnitude: at precision 1, 7,500,000 becomes 7.5 and is
                        // formatted with "{0:0.#}M" as "7.5M"; a billion and above are divided by
                        // 1,000,000,000 and end in "B".
                        if(_shortForm)
                        {
                            if(adValue < Million)
                                builder.Append(string.Format(formatProvider, _strFormat, adValue).Trim());
                            else if(adValue >= Billion)
                                builder.Append(string.Format(formatProvider, _strFormat + "B", adValue/Billion).Trim());
                            else
                                builder.Append(string.Format(formatProvider, _strFormat + "M", adValue/Million).Trim());
                        }
                        else
                        {
                            builder.Append(string.Format(formatProvider, _strFormat, adValue).Trim());
                        }
                        // Overrides the formatted text with a plain "0" so zero looks the same at
                        // every precision.
                        if(adValue.Equals(0.0) && _showZero)
                        {
                            builder = new StringBuilder();
                            builder.Append("0");
                        }
                    }
                }

                return builder.ToString();
            }
            return null;
        }

        /// <summary>
        /// Type of the field is not checked; any non-null field passes if the text parses.
        /// </summary>
        public bool CanParse(string text, IDataField dataField)
        {
            double dummy = 0;
            return (dataField != null) && TryParse(text, ref dummy);
        }

        /// <summary>
        /// A failed parse leaves the field's value untouched.
        /// </summary>
        public void Parse(string text, IDataField dataField)
        {
            double result = 0;
            if(dataField != null && TryParse(text, ref result))
                dataField.Value = result;
        }

        #endregion

        public static IFormatProvider DefaultCulture
        {
            get { return defaultCulture; }
            set { defaultCulture = value; }
        }

        public static DoubleFormat DefaultFormat { get { return _defaultFormat; } }

        /// <summary>
        /// The current culture's decimal separator is mapped to '.', so "3,5" under a culture using
        /// ',' reads as 3.5 in the invariant culture. M wins over B if both appear, all spaces go,
        /// and empty text becomes zero only when ShowZero is off. "1.2B" yields 1.2 × 1,000,000,000
        /// = 1,200,000,000.
        /// </summary>
        private bool TryParse(string text, ref double value)
        {
            bool success = false;
            if(text != null)
            {
                string trimmed = text.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
                long multiplier = 1;
                if(trimmed.Contains("M"))
                {
                    multiplier = Million;
                    trimmed = trimmed.Replace("M", "");
                }
                else if(trimmed.Contains("B"))
                {
                    multiplier = Billion;
                    trimmed = trimmed.Replace("B", "");
                }
                trimmed = trimmed.Replace(" ", "");
                trimmed.Trim();
                if(trimmed.Length == 0)
                {
                    if(!_showZero)
                    {
                        value = 0;
                        success = true;
                    }
                }
                else
                {
                    double d;
                    if(double.TryParse(trimmed, NumberStyles.Any, CultureInfo.InvariantCulture, out d))
                    {
                        d *= multiplier;
                        value = d;
                        success = true;
                    }
                }
            }
            return success;
        }
    }
}
