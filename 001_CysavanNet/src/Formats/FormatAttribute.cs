/*
 * Lets a member carry a display format as an attribute, built from a format string (with optional
 * prefix and suffix) or from an IFormat type. Each constructor creates the format once, and Format
 * returns that same instance on every read.
 */
using System;

namespace Cysavan.Net.Formats
{
	public class FormatAttribute : FormatBaseAttribute
	{
		readonly IFormat format;

		public FormatAttribute(String formatString)
		{
			format = new StringFormat(formatString);
		}

		public FormatAttribute(Type formatType)
		{
			if (formatType == null)
			{
				throw new ArgumentNullException("formatType");
			}

			var ctor = formatType.GetConstructor(new Type[] { });

			if (ctor == null)
			{
				throw new ArgumentException(String.Format("{0} does not have a parameterless constructor", formatType), "formatType");
			}

			// The as-cast gives null instead of throwing for a type that is not an IFormat, so the
			// check below can report it as an ArgumentException.
			format = ctor.Invoke(new object[] { }) as IFormat;

			if (format == null)
			{
				throw new ArgumentException(String.Format("{0} does not implements interface {1}", formatType, typeof(IFormat).FullName), "formatType");
			}
		}

		public FormatAttribute(String formatString, String prefix, String suffix)
		{
			format = new StringFormat(formatString, prefix, suffix);
		}

		public override IFormat Format { get { return format; } }
	}
}
