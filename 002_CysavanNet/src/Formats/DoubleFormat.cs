using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

using Cysavan.Net.Data;
using Cysavan.Net.TypeConverters;

namespace Cysavan.Net.Formats
{
	/// <summary>
	/// Format for an object of type Double
	/// </summary>
	[TypeConverter(typeof(DoubleFormatConverter))]
	public sealed class DoubleFormat 
		: IFormat
	{
		#region Constants
		/// <summary>
		/// Shared by Format, which divides by these for the " M" and " B" forms, and by TryParse,
		/// which multiplies by them.
		/// </summary>
		const long billion = 1000 * 1000 * 1000;
		const long million = 1000 * 1000;
		#endregion

		#region Public static
		/// <summary>
		/// Static format that may be used.
		/// </summary>
		private static readonly DoubleFormat defaultFormat = new DoubleFormat();
		
		/// <summary>
		/// This is read once, when the type is initialized, so a later change of the thread culture
		/// has no effect here. Assign DefaultCulture to change it.
		/// </summary>
		private static IFormatProvider defaultCulture = CultureInfo.CurrentCulture;
		#endregion

		#region Private fields
		private IFormatProvider formatProvider;
		private int precision;
		private bool shortForm;
		private bool showZero;
		private string strFormat;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="DoubleFormat"/> class.
		/// </summary>
		public DoubleFormat()
		: this(2, false, true, null)
		{}
		/// <summary>
		/// Initializes a new instance of the <see cref="DoubleFormat"/> class.
		/// </summary>
		/// <param name="formatProvider">The format provider.</param>
		public DoubleFormat(IFormatProvider formatProvider)
			: this(2, false, true,  formatProvider)
		{}
		/// <summary>
		/// Initializes a new instance of the <see cref="DoubleFormat"/> class.
		/// </summary>
		/// <param name="precision">Number of digits after the decimal point.</param>
		public DoubleFormat(int precision)
			: this(precision, null)
		{}
		/// <summary>
		/// Initializes a new instance of the <see cref="DoubleFormat"/> class.
		/// </summary>
		/// <param name="precision">Number of digits after the decimal point.</param>
		/// <param name="formatProvider">The format provider.</param>
		public DoubleFormat(int precision, IFormatProvider formatProvider)
			: this(precision, false, true, formatProvider)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="DoubleFormat"/> class.
		/// </summary>
		/// <param name="precision">Number of digits after the decimal point.</param>
		/// <param name="shortForm">Whether a number should be represented in a short form. 
		/// If it is true then numbers greater or equal to 1000000 will be represented
		/// like 123.12 M, 123123123123 will be represented like 123.12 B.</param>
		/// <param name="showZero">Show a zero value as 0</param>
		public DoubleFormat(int precision, bool shortForm, bool showZero)
			: this(precision, shortForm, showZero, null)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="DoubleFormat"/> class.
		/// </summary>
		/// <param name="precision">The precision.</param>
		/// <param name="shortForm">if set to <c>true</c> [short form].</param>
		/// <param name="showZero">if set to <c>true</c> [show zero].</param>
		public DoubleFormat(int precision, bool shortForm, bool showZero, IFormatProvider formatProvider)
		{
			this.precision = precision;
			this.shortForm = shortForm;
			this.showZero = showZero;
			this.formatProvider = formatProvider;
			BuildFormat();
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="DoubleFormat"/> class.
		/// </summary>
		/// <param name="format">The format.</param>
		public DoubleFormat(DoubleFormat format)
		{
			if(format == null)
			{
				throw new ArgumentNullException("format");
			}

			formatProvider = format.formatProvider;
			precision = format.precision;
			shortForm = format.shortForm;
			showZero = format.showZero;
			// strFormat is copied as is rather than rebuilt, so the copy keeps the same pattern as
			// the source.
			strFormat = format.strFormat;
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the format provider.
		/// </summary>
		/// <value>The format provider.</value>
		public IFormatProvider FormatProvider
		{
			get
			{
				return formatProvider;
			}
			set
			{
				formatProvider = value;
			}
		}
		/// <summary>
		/// Gets or sets the precision.
		/// </summary>
		/// <value>The precision. The number of digits after the decimal point. </value>
		public int Precision
		{
			get
			{
				return precision;
			}
			set
			{
				precision = value;
				BuildFormat();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether it is short form.
		/// </summary>
		/// <value><c>true</c> if short form; otherwise, <c>false</c>.</value>
		public bool ShortForm
		{
			get
			{
				return shortForm;
			}
			set
			{
				shortForm = value;
				BuildFormat();
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether a zero value is shown.
		/// </summary>
		/// <value><c>true</c> if a zero value is shown as 0; otherwise, <c>false</c>.</value>
		public bool ShowZero
		{
			get
			{
				return showZero;
			}
			set
			{
				showZero = value;
				BuildFormat();
			}
		}

		#endregion

		#region BuildFormat
		/// <summary>
		/// Builds a custom numeric pattern from '#' placeholders. With precision 2 it is "{0:###
		/// ### ### ### ### ### ### ###.##}", so 1234567.891 renders as "1 234 567.89" plus unused
		/// leading literals. The decimal mark comes from the provider. Trailing fractional zeros
		/// are dropped, and a zero value renders no digits.
		/// </summary>
		private void BuildFormat()
		{
			StringBuilder sb = new StringBuilder();
			// The spaces are literal characters. They can leave padding in front of short numbers,
			// which is why every Format result is trimmed.
			sb.Append("{0:### ### ### ### ### ### ### ###");
			
			if(precision > 0)
			{
				sb.Append(".");
			}
			
			for(int i = 0; i < precision; i++)
			{
				sb.Append("#");
			}
			sb.Append("}");
			strFormat = sb.ToString();
		}

		#endregion

		#region Format
		/// <summary>
		/// Formats information from the DataField object 
		/// to its string representation.
		/// </summary>
		/// <param name="dataField">DataField that contains information. Should not be null.</param>
		/// <returns>String representation that should be shown.</returns>
		public string Format(IDataField dataField)
		{
			// Returns null for a null field or a field that is not double. A null or DBNull value
			// gives an empty string.
			if(dataField != null && typeof(double).Equals(dataField.FieldType))
			{
				StringBuilder result = new StringBuilder();
				object val = dataField.Value;
				if(val != null && !(val is DBNull))
				{
					double v =(double)dataField.Value;
					// The absolute value is formatted and the sign is added in front, so the '-'
					// stays ahead of the padding that Trim removes and ahead of the M/B scaling.
					double v1 = v >= 0 ? v : -v;
					
					// When showZero is false, zero yields an empty string. TryParse maps an empty
					// string back to zero under the same setting.
					if(!v1.Equals(0.0) || showZero)
					{
						if(v < 0)
						{
							result.Append("-");
						}

						IFormatProvider provider = formatProvider ?? defaultCulture;
						// Under one million the number is shown plainly. From one billion up it is
						// divided and suffixed " B", otherwise " M". For example, 1500000 gives
						// "1.5 M" and 2000000000 gives "2 B" with precision 2.
						if(shortForm)
						{
							if(v1 < million)
							{
								result.Append(String.Format(provider, 
								                             strFormat, v1).Trim());
							}
							else if(v1 >= billion)
							{
								result.Append(String.Format(provider, 
								                             strFormat
								                             + " B", (v1/billion)).Trim());
							}
							else
							{
								result.Append(String.Format(provider, 
								                             strFormat
								                             + " M", (v1/million)).Trim());
							}
						}
						else
						{
							result.Append(String.Format(provider, 
							                             strFormat, v1).Trim());
						}

						// The '#' placeholders print nothing for 0, so the result is replaced with
						// a literal "0".
						if(result.Length == 0 || (result.Length == 1 && result[0] == '-'))
						{
							result = new StringBuilder();
							result.Append("0");
						}
					}
				}

				return result.ToString();
			}
			return null;
		}
		#endregion

		#region CanParse
		/// <summary>
		/// Check whether the string representation may be parsed 
		/// and put in the parameter.
		/// </summary>
		/// <param name="text">String representation. May be null.</param>
		/// <param name="dataField">The instance of the <see cref="DataField"/> 
		/// to check whether the string representation may be put</param>
		/// <returns>True is the string representation may be parsed and put in the parameter.</returns>
		public bool CanParse(string text, IDataField dataField)
		{
			// This checks only that the field is not null and the text parses. The field type is
			// not checked.
			double t = 0;
			return dataField != null
				&& TryParse(text, ref t);
		}
		#endregion

		#region Parse
		/// <summary>
		/// Parses a string representation and put value to the parameter.
		/// </summary>
		/// <param name="text">String representation. May not be null.</param>
		/// <param name="dataField">The instance of the <see cref="DataField"/> 
		/// to put a value.</param>
		public void Parse(string text, IDataField dataField)
		{
			double t = 0;
			// Text that cannot be parsed leaves the field unchanged, and no error is raised.
			if(dataField != null
				&& TryParse(text, ref t))
			{
				dataField.Value = t;
			}
		}
		#endregion

		#region Default Format
		/// <summary>
		/// Gets the default format for the type..
		/// </summary>
		/// <value>The default format.</value>
		public static DoubleFormat DefaultFormat
		{
			get { return defaultFormat; }
		}
		#endregion
		
		#region Custom methods
		/// <summary>
		/// Checks whether the string may be converted to the double.
		/// </summary>
		/// <param name="text">The text to convert.</param>
		/// <param name="value">Receives the converted value when the conversion succeeds.</param>
		/// <returns>True if the text was converted.</returns>
		private bool TryParse(string text, ref double value)
		{
			bool result = false;
			if(text != null)
			{
				// Both ',' and '.' are accepted as the decimal mark, and parsing uses the
				// invariant culture. This means a ',' typed as a group separator also becomes a
				// decimal point.
				string tempText = text.Replace(",", ".");
				long multiplyValue = 1;

				// "M" is checked before "B", so only one multiplier applies. For example, "1,5 M"
				// parses as 1500000.
				if(tempText.Contains("M"))
				{
					multiplyValue = million;
					tempText = tempText.Replace("M", "");
				}
				else if(tempText.Contains("B"))
				{
					multiplyValue = billion;
					tempText = tempText.Replace("B", "");
				}
				// The spaces that Format inserts between digit groups are removed before parsing.
				tempText = tempText.Replace(" ", "");
				tempText.Trim();
				
				// Empty text is accepted as zero only when showZero is false, which matches the
				// empty string Format produces for zero in that case.
				if(tempText.Length == 0)
				{
					if(!showZero)
					{
						value = 0;
						result = true;
					}
				}
				else
				{
					double v;
					if(double.TryParse(tempText, 
					                   NumberStyles.Any, 
					                   CultureInfo.InvariantCulture.NumberFormat, out v))
					{
						v *= multiplyValue;

						value = v;
						result = true;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the default culture info.
		/// </summary>
		/// <value>The default culture.</value>
		public static IFormatProvider DefaultCulture
		{
			get
			{
				return defaultCulture;
			}
			set
			{
				defaultCulture = value;
			}
		}
		#endregion
	}
}
