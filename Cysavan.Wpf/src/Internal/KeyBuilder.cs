using System.Collections.Generic;
using System.Threading;

namespace Cysavan.Wpf.Internal
{
	/// <summary>
	/// Builds unique keys for columns and cells.
	/// </summary>
	internal static class KeyBuilder
	{
		private static long _fieldKey = 1L;
		private static Dictionary<string, long> _keys = new Dictionary<string, long>();

		/// <summary>
		/// Every column id maps to one key for the life of the process, so columns with the same
		/// id in different headers share it.
		/// </summary>
		internal static long GetOrCreateColumnKeyById(string id)
		{
			Dictionary<string, long> map = Interlocked.Exchange(ref _keys, null);
			while (map == null)
			{
				map = Interlocked.Exchange(ref _keys, null);
			}

			long key;
			try
			{
				if (!map.TryGetValue(id, out key))
				{
					key = Interlocked.Increment(ref _fieldKey);
					map.Add(id, key);
				}
			}
			finally
			{
				Interlocked.Exchange(ref _keys, map);
			}
			return key;
		}

		/// <summary>
		/// Combines a node key with a column key: the column key's hex digits are reversed into
		/// the high bits and the node key fills the low bits.
		/// </summary>
		internal static long GetCellKey(Node node, long columnId)
		{
			ulong column = (ulong)columnId;
			ulong reversed = 0UL;
			int shift = 64;
			for (; column > 0UL && shift >= 0; column >>= 4, shift -= 4)
			{
				reversed <<= 4;
				reversed |= column & 0xFUL;
			}
			reversed <<= shift;
			reversed &= 0xFFFFFFFFFFFFFFFEUL;
			return (long)reversed | node._key << 1;
		}
	}
}
