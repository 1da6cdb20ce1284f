/*
 * Formats a field value with String.Format, using a composite string built from a .NET format
 * specifier plus literal prefix and suffix text. BuildFormat rebuilds that string whenever the
 * specifier, prefix or suffix changes. Format then applies it with the instance's provider or,
 * when none is set, the shared DefaultCulture. CanParse reports false, so this format is used for
 * output only.
 */
using System;
using System.Globalization;
using System.Text;
using Cysavan.Net.Data;

namespace Cysavan.Net.Formats
{
	/// <summary>
	/// Формат, основанный на <see cref="String.Format(IFormatProvider,String,object[])">String.Format</see>
	/// </summary>
	public class StringFormat : IFormat, ICloneable
	{
		/// <summary>
		/// A static initializer runs once, so this holds the culture that was current when the type
		/// was first used. Later culture changes take effect only through the DefaultCulture
		/// setter.
		/// </summary>
		private static IFormatProvider defaultCulture = CultureInfo.CurrentCulture;
		string _format;
		string _prefix;
		string _suffix;

		System.IFormatProvider _formatProvider;
		string _resultingFormat;

	
		/// <summary>
		/// Also copies the already built composite string, so the copy formats identically without
		/// calling BuildFormat.
		/// </summary>
		public StringFormat(StringFormat originalFormat)
		{
			this._format = originalFormat._format;
			this._prefix = originalFormat._prefix;
			this._suffix = originalFormat._suffix;
			this._resultingFormat = originalFormat._resultingFormat;
			this._formatProvider = originalFormat._formatProvider;
		}

		public StringFormat(IFormatProvider formatProvider)
		{
			this._formatProvider = formatProvider;
			// With no specifier, prefix or suffix, the composite string is plain "{0}".
			this.BuildFormat(null, null, null);
		}

		public StringFormat(String formatString)
		{
			this.BuildFormat(formatString, null, null);
		}

		public StringFormat(String formatString, IFormatProvider formatProvider) : this(formatString)
		{
			this._formatProvider = formatProvider;
		}

		public StringFormat(String formatString, String prefix, String suffix)
		{
			this.BuildFormat(formatString, prefix, suffix);
		}

		public StringFormat(String formatString, String prefix, String suffix, IFormatProvider formatProvider) : this(formatString, prefix, suffix)
		{
			this._formatProvider = formatProvider;
		}


		public string FormatString
		{
			get { return this._format; }
			set
			{
				this._format = value;
				this.BuildFormat(this._format, this._prefix, this._suffix);
			}
		}

		public string Prefix
		{
			get { return this._prefix; }
			set
			{
				this._prefix = value;
				this.BuildFormat(this._format, this._prefix, this._suffix);
			}
		}

		public string Suffix
		{
			get { return this._suffix; }
			set
			{
				this._suffix = value;
				this.BuildFormat(this._format, this._prefix, this._suffix);
			}
		}

		public IFormatProvider FormatProvider
		{
			get { return this._formatProvider; }
			// No rebuild is needed here because the provider is only looked up when Format runs.
			set { this._formatProvider = value; }
		}


		public string Format(IDataField dataField)
		{
			// A null field or null value yields an empty string rather than the prefix and suffix
			// text alone.
			var obj = dataField == null ? null : dataField.Value;
			if (obj == null)
			{
				return String.Empty;
			}

			return string.Format(this._formatProvider ?? defaultCulture, this._resultingFormat, obj);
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
			return new StringFormat(this);
		}

    /// <summary>
    /// Формат провайдер по умолчанию, используемый при форматировании
    /// </summary>
    /// <value>
    /// <see cref="System.Globalization.CultureInfo.CurrentCulture">CultureInfo.CurrentCulture</see>
    /// </value>
		public static IFormatProvider DefaultCulture
		{
			get { return StringFormat.defaultCulture; }
			set { StringFormat.defaultCulture = value; }
		}

		void BuildFormat(string format, string prefix, string suffix)
		{
			this._format = format;
			this._prefix = prefix;
			this._suffix = suffix;
			var sb = new StringBuilder();

			if (!string.IsNullOrEmpty(prefix))
			{
				// Braces in the prefix and suffix are doubled so that String.Format treats them as
				// literal text instead of placeholders.
				sb.Append(prefix.Replace("{", "{{").Replace("}", "}}"));
			}

			// For example, prefix "$", specifier "N2" and suffix " USD" build "${0:N2} USD", which
			// formats 1234.5 as "$1,234.50 USD" under the invariant culture.
			sb.Append(string.IsNullOrEmpty(format) ? "{0}" : String.Format("{{0:{0}}}", format));

			if (!string.IsNullOrEmpty(suffix))
			{
				sb.Append(suffix.Replace("{", "{{").Replace("}", "}}"));
			}

			this._resultingFormat = sb.ToString();
		}
	}
}
