using System;

namespace Cysavan.Wpf.Internal
{
	/// <summary>
	/// A sort value taken from a field. Only value types and strings are kept; any other value
	/// sorts like null, and null sorts first.
	/// </summary>
	internal struct ValueCache : IComparable
	{
		internal readonly IComparable _value;

		public ValueCache(object value)
		{
			_value = value is ValueType || value is string ? value as IComparable : null;
		}

		public int CompareTo(object obj)
		{
			var second = (ValueCache)obj;
			if (_value != null && second._value != null)
			{
				return _value.CompareTo(second._value);
			}
			if (_value != null)
			{
				return 1;
			}
			return second._value != null ? -1 : 0;
		}
	}
}
