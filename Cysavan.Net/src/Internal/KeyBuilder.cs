using System.Collections.Generic;
using System.Threading;

namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Builds unique keys for columns and cells.
	/// </summary>
	internal static class KeyBuilder
	{
		private static long fieldKey = 1L;
		private static Dictionary<string, long> keys = new Dictionary<string, long>();

		internal static long GetOrCreateColumnKeyById( string id )
		{
			Dictionary<string, long> map = Interlocked.Exchange( ref keys, null );
			while( map == null )
			{
				map = Interlocked.Exchange( ref keys, null );
			}

			long key;
			try
			{
				if( !map.TryGetValue( id, out key ) )
				{
					key = Interlocked.Increment( ref fieldKey );
					map.Add( id, key );
				}
			}
			finally
			{
				Interlocked.Exchange( ref keys, map );
			}
			return key;
		}

		internal static long GetCellKey( Node node, long columnId )
		{
			ulong column = (ulong)columnId;
			ulong reversed = 0UL;
			int shift = 64;
			for( ; column > 0UL && shift >= 0; column >>= 4, shift -= 4 )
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
