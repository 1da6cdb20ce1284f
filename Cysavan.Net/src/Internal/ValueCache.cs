/*
 * Wraps a value for sorting so that only value types and strings are compared; any other object,
 * like null, is held as null, sorts before every non-null value, and two nulls compare equal.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Cysavan.Net.Data;
using Cysavan.Net.Ui;

#pragma warning disable 1591

namespace Cysavan.Net.Internal
{
	internal struct ValueCache : IComparable
	{
		internal IComparable value;

		public ValueCache(object value)
		{
			if (value != null)
			{
				if (value is ValueType || value is string)
				{
					this.value = value as IComparable;
					return;
				}
			}
			this.value = null;
		}

		public int CompareTo(object obj)
		{
			ValueCache second = (ValueCache)obj;
			if (this.value != null && second.value != null)
			{
				return this.value.CompareTo(second.value);
			}
			if (this.value != null && second.value == null)
			{
				return 1;
			}
			if (this.value == null && second.value != null)
			{
				return -1;
			}
			return 0;
		}
	}
}
