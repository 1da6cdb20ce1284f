/*
 * Maps long keys to values with a List of pairs kept sorted by key, so lookups, inserts and
 * removals all find the key by binary search. Access is serialised by swapping the list field with
 * null through Interlocked.Exchange. A caller that receives a non-null list owns it until it swaps
 * it back, and any other caller spins in its while loop meanwhile. Every public member follows the
 * same order: take the list, work on it, put it back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Cysavan.Net.Internal {
	internal class PropertyContainer<T> {
		
		private List<Pair> list = new List<Pair>();

		public PropertyContainer() {
		}

		#region Pair
		/// <summary>
		/// Equality and hashing look only at the key, so two pairs with the same key and different
		/// values count as equal.
		/// </summary>
		struct Pair {
			
			public readonly long key;
			public readonly T value;
			
			public Pair(long x, T value) {
				this.key = x;
				this.value = value;
			}
			
			public override bool Equals(object obj) {
				return this.key.Equals(((Pair)obj).key);
			}
			
			public override int GetHashCode() {
				return this.key.GetHashCode();
			}
			
			public override string ToString() {
				return string.Format("{0} = {1}", key, value);
			}
		}
		#endregion

		#region Comparer
		/// <summary>
		/// Orders pairs by ascending key; BinarySearch depends on this matching the order in which
		/// the list is kept.
		/// </summary>
		class Comparer : IComparer<Pair> {
			
			public int Compare(Pair x, Pair y) {
				if (x.key > y.key) return 1;
				else if (x.key == y.key) return 0;
				return -1;
			}
		}
		#endregion
		
		static readonly Comparer comparer = new Comparer();
		
		public bool ContainsKey(long key) {
			List<Pair> li;
			while ((li = Interlocked.Exchange(ref list, null)) == null);
			// The probe's value does not matter, because the comparer reads only keys.
			Pair pair = new Pair(key, default(T));
			int ix = li.BinarySearch(pair, comparer);
			bool res;
			if (ix < 0)
				res = false;
			else
				res = true;
			// Putting the list back releases it; until then every other member keeps spinning.
			Interlocked.Exchange(ref list, li);
			return res;
		}
		
		public bool GetValue(long key, out T value) {
			List<Pair> li;
			while ((li = Interlocked.Exchange(ref list, null)) == null);
			Pair pair = new Pair(key, default(T));
			int ix = li.BinarySearch(pair, comparer);
			bool res;
			if (ix < 0) {
				value = default(T);
				res = false;
			} else {
				value = li[ix].value;
				res = true;
			}
			Interlocked.Exchange(ref list, li);
			return res;
		}
		
		public void SetValue(long key, T value) {
			List<Pair> li;
			while ((li = Interlocked.Exchange(ref list, null)) == null);
			Pair pair = new Pair(key, value);
			int ix = li.BinarySearch(pair, comparer);
			// A negative result is the bitwise complement of the insertion point, so inserting at
			// ~ix keeps the list sorted. For example, with keys [2,5,9] a search for 7 returns ~2,
			// and 7 goes in at index 2. An existing key is overwritten in place, so keys stay
			// unique.
			if (ix < 0)
				li.Insert(~ix, pair);
			else
				li[ix] = pair;
			Interlocked.Exchange(ref list, li);
		}
		
		public void ResetValue(long key) {
			List<Pair> li;
			while ((li = Interlocked.Exchange(ref list, null)) == null);
			Pair pair = new Pair(key, default(T));
			int ix = li.BinarySearch(pair, comparer);
			if (ix >= 0)
				li.RemoveAt(ix);
			Interlocked.Exchange(ref list, li);
		}
		
		public bool IsEmpty {
			get {
				List<Pair> li;
				while ((li = Interlocked.Exchange(ref list, null)) == null);
				bool res = li.Count == 0;
				Interlocked.Exchange(ref list, li);
				return res;
			}
		}
		
		public void Clear() {
			List<Pair> li;
			while ((li = Interlocked.Exchange(ref list, null)) == null);
			li.Clear();
			Interlocked.Exchange(ref list, li);
		}
	}
}
