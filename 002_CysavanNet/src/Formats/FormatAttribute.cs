using System;
using System.Reflection;

namespace Cysavan.Net.Formats
{
	/// <summary>
	/// Represents the attribute for defining format.
	/// </summary>
	public class FormatAttribute : FormatBaseAttribute
	{
        private readonly IFormat format;

		/// <summary>
		/// Creates <see cref="FormatAttribute" /> by <see cref="StringFormat" /> format string.
		/// </summary>
		/// <param name="formatString">Format string</param>
		public FormatAttribute(string formatString)
		{
			// Only the format string is set, so the culture comes from StringFormat.DefaultCulture
			// when formatting.
			format = new StringFormat(formatString);
		}

		/// <summary>
		/// Creates a <see cref="FormatAttribute" /> by formatType
		/// </summary>
		/// <param name="formatType">Type of IFormat</param>
		public FormatAttribute(Type formatType)
		{
			if (formatType == null)
			{
				throw new ArgumentNullException("formatType");
			}
			// The type must have a public parameterless constructor; it is created once, when the
			// attribute is constructed.
			ConstructorInfo ci = formatType.GetConstructor(new Type[0]);
			if (ci == null)
			{
				throw new ArgumentException(
					string.Format("The format {0} does not have the parameterless public constructor", formatType), "formatType");
			}
			// A type that builds but does not implement IFormat gives null from the cast and is
			// rejected below.
			format = ci.Invoke(new object[0]) as IFormat;
			if (format == null)
			{
				throw new ArgumentException(
					string.Format("The format {0} does implements the {1} interface", formatType, typeof(IFormat).FullName), "formatType");
			}
		}

		/// <summary>
		/// Creates <see cref="FormatAttribute" /> by <see cref="StringFormat" /> format string, prefix and suffix
		/// </summary>
		public FormatAttribute(string formatString, string prefix, string suffix)
		{
			format = new StringFormat(formatString, prefix, suffix);
		}

		public override IFormat Format
		{
			get { return format; }
		}
	}
}
