/*
 * Base for attributes that expose an IFormat through the abstract Format property.
 */
using System;

namespace Cysavan.Net.Formats
{
	public abstract class FormatBaseAttribute: Attribute
	{
		public abstract IFormat Format { get; }
	}
}
