using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using Cysavan.Net.Data;
using Cysavan.Net.TypeConverters;

namespace Cysavan.Net.Formats
{
	/// <summary>
	/// Uses <see cref="String.Format(IFormatProvider,String,object[])" /> to format values.
	/// </summary>
	[TypeConverter(typeof(StringFormatConverter))]
	public class StringFormat : IFormat
	{
		private string _format;
		private string _prefix;
		private string _suffix;
		private IFormatProvider _formatProvider;
		private string _resultingFormat;
		/// <summary>
		/// Captured once from the culture current when the type is first used; later changes to the
		/// thread culture are not picked up.
		/// </summary>
		private static IFormatProvider defaultCulture = CultureInfo.CurrentCulture;

		/// <summary>
		/// Initializes a new instance of StringFormat using properties defined by another StringFormat. 
		/// Output of this StringFormat is identical to the output of the specified StringFormat.
		/// </summary>
		/// <param name="originalFormat">The StringFormat whose properties are copied to create a new StringFormat.</param>
		public StringFormat(StringFormat originalFormat)
		{
			// Copies the format string, prefix, suffix, built pattern and provider.
			this._format = originalFormat._format;
			this._prefix = originalFormat._prefix;
			this._suffix = originalFormat._suffix;
			this._resultingFormat = originalFormat._resultingFormat;
			this._formatProvider = originalFormat._formatProvider;
		}

		/// <summary>
		/// Initializes a new instance of StringFormat according to formatProvider.
		/// </summary>
		public StringFormat(IFormatProvider formatProvider)
		{
			this._formatProvider = formatProvider;
			BuildFormat(null, null, null);
		}

		/// <summary>
		/// Initializes a new instance of StringFormat according to formatString.
		/// </summary>
		/// <param name="formatString">Format string applied to values. If this parameter is an empty string or null, values are formatted without a format string.</param>
		public StringFormat(string formatString)
		{
			// The format provider stays null here, so Format falls back to DefaultCulture.
			BuildFormat(formatString, null, null);
		}

		/// <summary>
		/// Initializes a new instance of StringFormat according to formatString and formatProvider.
		/// </summary>
		/// <param name="formatString">Format string applied to values. If this parameter is an empty string or null, values are formatted without a format string.</param>
		public StringFormat(string formatString, IFormatProvider formatProvider) : this(formatString)
		{
			// Runs after the chained constructor has built the pattern; the provider does not
			// affect the pattern.
			this._formatProvider = formatProvider;
		}

		/// <summary>
		/// Initializes a new instance of StringFormat according to formatString.
		/// </summary>
		/// <param name="formatString">Format string applied to values. If this parameter is an empty string or null, values are formatted without a format string.</param>
		/// <param name="prefix">Format prefix.</param>
		/// <param name="suffix">Format suffix.</param>
		public StringFormat(string formatString, string prefix, string suffix)
		{
			BuildFormat(formatString, prefix, suffix);
		}

		/// <summary>
		/// Initializes a new instance of StringFormat according to formatString and formatProvider.
		/// </summary>
		/// <param name="formatString">Format string applied to values. If this parameter is an empty string or null, values are formatted without a format string.</param>
		/// <param name="prefix">Format prefix.</param>
		/// <param name="suffix">Format suffix.</param>
		public StringFormat(string formatString, string prefix, string suffix, IFormatProvider formatProvider) : this(formatString, prefix, suffix)
		{
			this._formatProvider = formatProvider;
		}


		/// <summary>
		/// Gets or sets the format string as defined in <see cref="string.Format(string,object)" /> method.
		/// </summary>
		public string FormatString
		{
			get { return _format; }
			set
			{
				_format = value;
				// Every text setter rebuilds the cached pattern; setting a field directly would
				// leave _resultingFormat stale.
				BuildFormat(_format, _prefix, _suffix);
			}
		}

		/// <summary>
		/// Gets or sets format prefix.
		/// </summary>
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
		/// Gets or sets format suffix.
		/// </summary>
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
		/// Gets or sets the format provider using to format values.
		/// </summary>
		public IFormatProvider FormatProvider
		{
			get { return _formatProvider; }
			set { _formatProvider = value; }
		}

		#region IFormat Members

		public string Format(IDataField dataField)
		{
			// A null field or a null value gives an empty string, never the prefix or suffix
			// alone.
			var value = dataField == null ? null : dataField.Value;
			if (value == null)
			{
				return string.Empty;
			}
			// A per-instance provider wins over the shared DefaultCulture.
			return string.Format(_formatProvider ?? defaultCulture, _resultingFormat, value);
		}

		public bool CanParse(string text, IDataField dataField)
		{
			return false;
		}


        public void Parse(string text, IDataField dataField)
        {
		
		}
		#endregion

		/// <summary>
		/// Gets or sets to the default format provider using to format values.
		/// </summary>
		public static IFormatProvider DefaultCulture
		{
			get { return defaultCulture; }
			set { defaultCulture = value; }
		}

		/// <summary>
		/// Builds prefix + "{0:format}" + suffix. Example: prefix "$", format "N2", suffix " USD"
		/// give "${0:N2} USD", so 1234.5 shows as "$1,234.50 USD" in en-US.
		/// </summary>
		private void BuildFormat(string format, string prefix, string suffix)
		{
			_prefix = prefix;
			_suffix = suffix;
			_format = format;
			var sb = new StringBuilder();
			if (!string.IsNullOrEmpty(prefix))
			{
				sb.Append(prefix.Replace("{", "{{").Replace("}", "}}"));
			}
			// Braces in the prefix and suffix are doubled, so string.Format shows them as written.
			sb.Append(string.IsNullOrEmpty(format) ? "{0}" : string.Format("{{0:{0}}}", format));
			if (!string.IsNullOrEmpty(suffix))
			{
				sb.Append(suffix.Replace("{", "{{").Replace("}", "}}"));
			}

			_resultingFormat = sb.ToString();
		}

		public bool Equals(StringFormat format)
		{
			if (ReferenceEquals(null, format))
			{
				return false;
			}
			if (ReferenceEquals(this, format))
			{
				return true;
			}
			return Equals(format._format, _format) && Equals(format._prefix, _prefix) && Equals(format._suffix, _suffix) &&
				Equals(format._formatProvider, _formatProvider);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			// An exact type match is required, so a subclass is never equal to a StringFormat
			// here.
			if (obj.GetType() != typeof(StringFormat))
			{
				return false;
			}
			return Equals((StringFormat) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Hashes the same four fields Equals compares, so equal instances get equal
				// hashes.
				int result = (_format != null ? _format.GetHashCode() : 0);
				result = (result*397) ^ (_prefix != null ? _prefix.GetHashCode() : 0);
				result = (result*397) ^ (_suffix != null ? _suffix.GetHashCode() : 0);
				result = (result*397) ^ (_formatProvider != null ? _formatProvider.GetHashCode() : 0);
				return result;
			}
		}
	}

}
