/*
 * Hands out process-wide column keys per id and packs them with node keys into cell keys. The
 * dictionary is swapped out and back in, so one caller uses it at a time.
 */
namespace Cysavan.Net.Internal {
	using System.Collections.Generic;
	using System.Threading;

	internal static class KeyBuilder {
		private static long fieldKey = 1;
		private static Dictionary<string, long> keys = new Dictionary<string, long>();

		internal static long GetOrCreateColumnKeyById(string id) {
			Dictionary<string, long> dic;

			// lock free thread safety
			while ((dic = Interlocked.Exchange(ref keys, null)) == null) ;
			long result;
			try {
				if (!dic.TryGetValue(id, out result)) {
					result = Interlocked.Increment(ref fieldKey);
					dic.Add(id, result);
				}
			} finally {
				Interlocked.Exchange(ref keys, dic);
			}

			return result;
		}

		/// <summary>
		/// Reverses the column id's hex digits into the top bits and ORs in the node key shifted
		/// left one. For example, 0x12 becomes 0x21 shifted left 56 bits.
		/// </summary>
		internal static long GetCellKey(Node node, long columnId) {
			unchecked {
				ulong key = (ulong)columnId;
				ulong reverseKey = 0;
				int count = sizeof(ulong) * 8;
				while (key > 0 && count >= 0) {
					reverseKey <<= 4;
					reverseKey |= key & 15;
					key >>= 4;
					count -= 4;
				}
				reverseKey <<= count;
				reverseKey = reverseKey & (ulong.MaxValue ^ 1);	// clear last bit

				return (long)reverseKey | (long)((node._key) << 1);
			}
		}
	}
}
