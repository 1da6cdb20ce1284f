/*
 * Stores values of type T keyed by long in a list sorted by key, so each lookup, insert and
 * removal finds its place by binary search. Each member takes the list by swapping the field to
 * null, spins while another caller holds it, and then swaps it back. The null field therefore acts
 * as a lock shared by every member, and each member must restore the list before returning or
 * later callers spin forever.
 */
namespace Cysavan.Net.Internal
{
	using System.Collections.Generic;
	using System.Threading;

	internal class PropertyContainer<T>
	{


		private List<Pair> list = new List<Pair>();

		public bool ContainsKey(long key)
		{
			List<Pair> ls;
			while ((ls = Interlocked.Exchange(ref list, null)) == null)
			{
			}
			bool result;
			Pair k = new Pair(key, default(T));
			// The comparer looks only at keys, so the default(T) in the probe pair never affects
			// the search.
			int index = ls.BinarySearch(k, comparer);
			if (index >= 0)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			Interlocked.Exchange(ref list, ls);

			return result;
		}

		public bool GetValue(long key, out T value)
		{
			List<Pair> ls;
			while ((ls = Interlocked.Exchange(ref list, null)) == null)
			{
			}
			bool result;
			Pair k = new Pair(key, default(T));
			int index = ls.BinarySearch(k, comparer);
			if (index >= 0)
			{
				value = ls[index].value;
				result = true;
			}
			else
			{
				value = default(T);
				result = false;
			}
			Interlocked.Exchange(ref list, ls);

			return result;
		}

		public void SetValue(long key, T value)
		{
			List<Pair> ls;
			while ((ls = Interlocked.Exchange(ref list, null)) == null)
			{
			}
			var f = new Pair(key, value);
			int index = ls.BinarySearch(f, comparer);
			// A miss returns the bitwise complement of the insertion point. With keys 2, 5, 9,
			// searching for 7 returns -3, and ~(-3) = 2 inserts it between 5 and 9. A hit
			// overwrites the pair, so keys stay unique.
			if (index < 0)
			{
				ls.Insert(~index, f);
			}
			else
			{
				ls[index] = f;
			}

			Interlocked.Exchange(ref list, ls);
		}

		public void ResetValue(long key)
		{
			List<Pair> ls;
			while ((ls = Interlocked.Exchange(ref list, null)) == null)
			{
			}
			Pair k = new Pair(key, default(T));
			int index = ls.BinarySearch(k, comparer);
			if (index >= 0)
			{
				ls.RemoveAt(index);
			}

			Interlocked.Exchange(ref list, ls);
		}

		public bool IsEmpty
		{
			get
			{
				List<Pair> ls;
				while ((ls = Interlocked.Exchange(ref list, null)) == null)
				{
				}
				bool result = ls.Count == 0;
				Interlocked.Exchange(ref list, ls);

				return result;
			}
		}

		public void Clear()
		{
			List<Pair> ls;
			while ((ls = Interlocked.Exchange(ref list, null)) == null)
			{
			}
			ls.Clear();

			Interlocked.Exchange(ref list, ls);
		}

		private struct Pair
		{
			public readonly long key;
			public readonly T value;

			public Pair(long x, T value)
			{
				key = x;
				this.value = value;
			}

			public override bool Equals(object obj)
			{
				return key.Equals(((Pair)obj).key);
			}

			public override int GetHashCode()
			{
				return key.GetHashCode();
			}

			public override string ToString()
			{
				return string.Format("{0}={1}", key, value);
			}
		}

		private class Comparer : IComparer<Pair>
		{
			#region IComparer<Pair> Members

			/// <summary>
			/// Compares rather than subtracts, so keys that are far apart cannot overflow into the
			/// wrong sign.
			/// </summary>
			public int Compare(Pair x, Pair y)
			{
				if (x.key > y.key)
				{
					return 1;
				}
				if (x.key != y.key)
				{
					return -1;
				}

				return 0;
			}
			#endregion
		}

		private static readonly Comparer comparer = new Comparer();
	}
}
