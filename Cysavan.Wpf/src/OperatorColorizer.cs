/*
 * Decompresses a block-structured, Huffman-coded stream, and also defines IntList, a growable list
 * of integers. Inflater.Decompress pumps fixed-size chunks from a Reader into the output stream
 * until Read returns 0. Reader pulls block headers and symbols through a BitReader and turns the
 * symbols into literal bytes or back-references. It writes every byte it emits into an
 * OutputWindow, from which later back-references copy. The block type, the remaining stored bytes
 * and any half-finished copy live in Reader fields, so Read can stop at any buffer boundary and
 * resume on the next call.
 */
using System;
using System.IO;

/// <summary>
/// Growable list of integers.
/// </summary>
internal class IntList {
	/// <summary>
	/// This is the backing store, and only the first count slots hold added values.
	/// </summary>
	private int[] items;
	private int count;

	public int Count {
		get { return count; }
	}

	public int this[int index] {
		get { return items[index]; }
	}

	public IntList( ) {
		items = new int[16];
	}

	/// <summary>
	/// Appends a value and returns the new item's index. A full array doubles first, so the 17th
	/// Add copies 16 items into a 32-slot array.
	/// </summary>
	public int Add( int value ) {
		if( count == items.Length ) {
			int[] grown = new int[count * 2];
			Array.Copy( items, 0, grown, 0, count );
			items = grown;
		}
		items[count] = value;
		return count++;
	}

	public int[] ToArray( ) {
		int[] result = new int[count];
		Array.Copy( items, 0, result, 0, count );
		return result;
	}
}

/// <summary>
/// Node of a Huffman decoding tree.
/// </summary>
internal sealed class HuffmanNode {
	/// <summary>
	/// A leaf carries Symbol, while an internal node sends a 0 bit to Zero and a 1 bit to One. A
	/// null child marks a bit sequence that DecodeSymbol rejects.
	/// </summary>
	internal bool IsLeaf;
	internal ushort Symbol;
	internal HuffmanNode Zero;
	internal HuffmanNode One;
}

/// <summary>
/// Literal/length tree and distance tree of a compressed block.
/// </summary>
internal sealed class HuffmanTrees {
	internal HuffmanNode Literals;
	internal HuffmanNode Distances;
}

/// <summary>
/// Holds the bit pattern and bit count of one symbol's code. ReadDynamicTrees fills only Length and
/// leaves Code to HuffmanTables.AssignCodes.
/// </summary>
internal struct HuffmanCode {
	public int Code;
	public int Length;
}

/// <summary>
/// Decompresses data written in a deflate-like block format.
/// </summary>
internal sealed class Inflater {
	private const int BufferSize = 4096;

	/// <summary>
	/// Read fills the whole buffer unless the last block ends, so a return of 0 marks the end of
	/// the data.
	/// </summary>
	public static void Decompress( Stream input, Stream output ) {
		byte[] buffer = new byte[BufferSize];
		Reader reader = new Reader( input );

		while( true ) {
			int read = reader.Read( buffer, 0, buffer.Length );
			if( read <= 0 )
				break;
			output.Write( buffer, 0, read );
		}
	}

	public sealed class Reader {
		private const int FixedBlock = 2;
		private const int DynamicBlock = 3;
		private const int StoredBlock = 5;
		private const int StoredLengthMask = 0x6A75;
		private const int EndOfBlock = 256;
		private const int MaxLengthSymbol = 285;
		private const int WindowSize = 32769;

		private BitReader input;
		private HuffmanTrees trees;
		private bool lastBlock;
		private int storedRemaining;
		private long blockStart;
		private long blockEnd;
		private bool finished;
		/// <summary>
		/// Counts the bytes still owed by a back-reference that the caller's buffer cut short.
		/// ReadBlock finishes that copy, using copyDistance, before it decodes any more symbols.
		/// </summary>
		private int copyLength;
		private bool endOfBlock;
		private OutputWindow window = new OutputWindow( WindowSize );
		/// <summary>
		/// A value of -1 means no block is active. Read then loads a header before decoding, and it
		/// sets the field back to -1 whenever ReadBlock returns nothing.
		/// </summary>
		private int blockType = -1;
		private int copyDistance = -1;

		public Reader( Stream stream ) {
			input = new BitReader( stream );
		}

		/// <summary>
		/// Fills buffer until count bytes are produced or the last block ends. An empty ReadBlock
		/// result means the current block is done, so the next pass reads a new header. Once
		/// finished is set, every later call returns 0.
		/// </summary>
		public int Read( byte[] buffer, int offset, int count ) {
			if( count == 0 || finished )
				return 0;

			int total = 0;

			while( total < count ) {
				while( blockType < 0 && !finished )
					finished = !ReadBlockHeader( );

				if( finished )
					break;

				int read = ReadBlock( buffer, offset + total, count - total );
				if( read > 0 )
					total += read;
				else
					blockType = -1;
			}

			return total;
		}

		/// <summary>
		/// Reads a 1-bit last-block flag and a 3-bit type, then sets up the state for that type. It
		/// returns false once the block flagged as last has already been started, which ends the
		/// stream. Any unknown type value throws InvalidDataException.
		/// </summary>
		private bool ReadBlockHeader( ) {
			if( lastBlock )
				return false;

			blockStart = input.Position;
			lastBlock = input.ReadBits( 1 ) > 0;
			blockType = input.ReadBits( 3 );

			if( blockType == StoredBlock ) {
				input.AlignToByte( );
				// Stored blocks start on a byte boundary, and their 16-bit length is XORed with
				// StoredLengthMask. endOfBlock is set because no end symbol follows the stored
				// bytes.
				storedRemaining = input.ReadBits( 16 ) ^ StoredLengthMask;
				trees = null;
				endOfBlock = true;
			} else if( blockType == FixedBlock ) {
				storedRemaining = 0;
				trees = HuffmanTables.FixedTrees;
				endOfBlock = false;
			} else if( blockType == DynamicBlock ) {
				HuffmanCode[] literalCodes, distanceCodes;
				ReadDynamicTrees( input, out literalCodes, out distanceCodes );
				storedRemaining = 0;
				trees = HuffmanTables.CreateTrees( literalCodes, distanceCodes );
				endOfBlock = false;
			} else {
				throw new InvalidDataException( "Unknown block type." );
			}

			blockEnd = input.Position;
			return true;
		}

		/// <summary>
		/// Returns how many bytes it wrote, and 0 tells Read the block is finished. Stored data is
		/// copied raw, while coded data is decoded symbol by symbol until count runs out or the end
		/// symbol appears.
		/// </summary>
		private int ReadBlock( byte[] buffer, int offset, int count ) {
			int start = offset;

			if( blockType == StoredBlock ) {
				if( storedRemaining > 0 ) {
					int length = Math.Min( count, storedRemaining );
					input.ReadBytes( buffer, offset, length );
					// The raw bytes also go into the window so that later back-references can
					// reach them.
					window.Write( buffer, offset, length );
					storedRemaining -= length;
					offset += length;
				}
			} else if( !endOfBlock ) {
				// A copy left over from the previous call is finished first, which keeps the
				// output in order.
				if( copyLength > 0 )
					CopyFromWindow( buffer, ref offset, ref count );

				while( count > 0 ) {
					int symbol = DecodeSymbol( input, trees.Literals );
					endOfBlock = symbol == EndOfBlock;
					if( endOfBlock )
						break;

					// Symbols below 256 are literal bytes, 256 ends the block, and symbols up to
					// MaxLengthSymbol start a length/distance pair.
					if( symbol < EndOfBlock ) {
						buffer[offset++] = (byte)symbol;
						window.Write( (byte)symbol );
						count--;
					} else if( symbol <= MaxLengthSymbol ) {
						int length = ReadLength( input, symbol );
						int distance = ReadDistance( input, trees.Distances );
						// A distance must lie inside the window and must not reach before the
						// first byte ever written.
						if( distance < 1 || distance > window.Size || distance > window.TotalWritten )
							throw new InvalidDataException( "Invalid back-reference distance." );
						copyDistance = distance;
						copyLength = length;
						CopyFromWindow( buffer, ref offset, ref count );
					}
				}
			}

			blockEnd = input.Position;
			return offset - start;
		}

		/// <summary>
		/// Copies min(copyLength, count) bytes from copyDistance back. When the distance is shorter
		/// than the length, the history chunk repeats: with the window ending in "ab", distance 2
		/// and length 5 give history "ab" and output "ab", "ab", "a", which is "ababa". Each chunk
		/// is also written to the window, so a copy resumed on the next call reads the continuing
		/// pattern.
		/// </summary>
		private void CopyFromWindow( byte[] buffer, ref int offset, ref int count ) {
			int length = Math.Min( copyLength, count );
			byte[] history = window.Read( copyDistance, Math.Min( length, copyDistance ) );

			count -= length;
			copyLength -= length;

			while( length > history.Length ) {
				Array.Copy( history, 0, buffer, offset, history.Length );
				offset += history.Length;
				length -= history.Length;
				window.Write( history, 0, history.Length );
			}

			Array.Copy( history, 0, buffer, offset, length );
			offset += length;
			window.Write( history, 0, length );
		}

		/// <summary>
		/// Discards up to count decoded bytes. It returns true if all of them were skipped and
		/// false if the data ended first.
		/// </summary>
		public bool Skip( int count ) {
			byte[] buffer = new byte[1024];
			int read;

			while( count > 0 && ( read = Read( buffer, 0, Math.Min( 1024, count ) ) ) > 0 ) {
				count -= read;
			}

			return count <= 0;
		}

		/// <summary>
		/// Decodes and discards all of the remaining output.
		/// </summary>
		public void ReadToEnd( ) {
			byte[] buffer = new byte[1024];
			while( Read( buffer, 0, 1024 ) > 0 ) {
			}
		}

		/// <summary>
		/// Walks from the root one bit per level until it reaches a leaf. A missing child means the
		/// bits match no code, so InvalidDataException is thrown.
		/// </summary>
		private static int DecodeSymbol( BitReader reader, HuffmanNode node ) {
			while( node != null && !node.IsLeaf ) {
				node = reader.ReadBits( 1 ) > 0 ? node.One : node.Zero;
			}
			if( node == null )
				throw new InvalidDataException( "Invalid Huffman code." );
			return node.Symbol;
		}

		/// <summary>
		/// A length symbol maps to a base length plus an optional number of extra bits read
		/// straight from the input.
		/// </summary>
		private static int ReadLength( BitReader reader, int symbol ) {
			int baseLength, extraBits;
			HuffmanTables.GetLengthInfo( symbol, out baseLength, out extraBits );
			if( extraBits > 0 )
				return baseLength + reader.ReadBits( extraBits );
			return baseLength;
		}

		private static int ReadDistance( BitReader reader, HuffmanNode tree ) {
			int symbol = DecodeSymbol( reader, tree );
			int baseDistance = HuffmanTables.DistanceBase[symbol];
			int extraBits = HuffmanTables.DistanceExtraBits[symbol];
			if( extraBits > 0 )
				return baseDistance + reader.ReadBits( extraBits );
			return baseDistance;
		}

		/// <summary>
		/// The header gives 257 plus 5 bits literal/length codes (257 to 288), 1 plus 5 bits
		/// distance codes (1 to 32), and 4 plus 4 bits code-length codes (4 to 19). The 3-bit
		/// lengths of the code-length codes arrive in CodeLengthOrder, and any slots not sent stay
		/// 0.
		/// </summary>
		private void ReadDynamicTrees( BitReader reader, out HuffmanCode[] literalCodes, out HuffmanCode[] distanceCodes ) {
			int literalCount = reader.ReadBits( 5 ) + 257;
			int distanceCount = reader.ReadBits( 5 ) + 1;
			int codeLengthCount = reader.ReadBits( 4 ) + 4;
			int[] order = HuffmanTables.CodeLengthOrder;
			int[] codeLengthLengths = new int[19];

			for( int i = 0; i < codeLengthCount; i++ )
				codeLengthLengths[order[i]] = reader.ReadBits( 3 );

			HuffmanNode codeLengthTree = HuffmanTables.CreateTree( HuffmanTables.CreateCodes( codeLengthLengths ) );
			// Literal and distance lengths are read as one sequence, so a repeat run may cross
			// from the literal part into the distance part.
			int[] lengths = ReadCodeLengths( reader, codeLengthTree, literalCount + distanceCount );

			literalCodes = new HuffmanCode[literalCount];
			for( int i = 0; i < literalCount; i++ )
				literalCodes[i].Length = lengths[i];
			HuffmanTables.AssignCodes( literalCodes );

			distanceCodes = new HuffmanCode[distanceCount];
			for( int i = 0; i < distanceCount; i++ )
				distanceCodes[i].Length = lengths[i + literalCount];
			HuffmanTables.AssignCodes( distanceCodes );
		}

		private static int[] ReadCodeLengths( BitReader reader, HuffmanNode tree, int count ) {
			int[] lengths = new int[count];
			int i = 0;

			while( i < count ) {
				int symbol = DecodeSymbol( reader, tree );

				// Symbols 0 to 15 are lengths themselves, and 16 repeats the previous length 3 to
				// 6 times. Symbols 17 and 18 leave 3 to 10 and 11 to 138 zero lengths, relying on
				// the array starting zeroed. A run past count, or a 16 at the start, throws.
				if( symbol < 16 ) {
					lengths[i] = symbol;
				} else if( symbol == 16 ) {
					int repeat = reader.ReadBits( 2 ) + 3;
					if( i == 0 || i + repeat > count )
						throw new InvalidDataException( "Invalid code length repeat." );
					for( int j = 0; j < repeat; j++ )
						lengths[i + j] = lengths[i - 1];
					// The step is one short because the i++ below also advances.
					i += repeat - 1;
				} else if( symbol == 17 ) {
					int zeros = reader.ReadBits( 3 ) + 3;
					if( i + zeros > count )
						throw new InvalidDataException( "Invalid code length repeat." );
					i += zeros - 1;
				} else if( symbol == 18 ) {
					int zeros = reader.ReadBits( 7 ) + 11;
					if( i + zeros > count )
						throw new InvalidDataException( "Invalid code length repeat." );
					i += zeros - 1;
				}

				i++;
			}

			return lengths;
		}
	}

	/// <summary>
	/// Reads the input stream bit by bit, least significant bit first.
	/// </summary>
	private sealed class BitReader {
		/// <summary>
		/// bits holds the loaded input with the oldest bit at bit 0. consumed counts the bits
		/// already returned from it, and available counts the bits loaded into it.
		/// </summary>
		private uint bits;
		private int consumed;
		private int available;
		private Stream stream;
		/// <summary>
		/// Tracks the bit offset in the compressed input, advanced by every read and by alignment.
		/// </summary>
		internal long Position;

		internal BitReader( Stream stream ) {
			this.stream = stream;
		}

		/// <summary>
		/// Loads whole bytes above the buffered bits until count bits are present, then masks them
		/// off. For example, with available 8 and consumed 5, ReadBits(6) needs 3 more bits, so it
		/// loads one byte (available 16), returns bits 5 to 10 and leaves consumed at 11. At end of
		/// input ReadByte returns -1, and the checked cast throws OverflowException.
		/// </summary>
		internal int ReadBits( int count ) {
			Position += count;
			int missing = count - ( available - consumed );

			while( missing > 0 ) {
				bits |= checked( (uint)stream.ReadByte( ) ) << available;
				available += 8;
				missing -= 8;
			}

			int result = (int)( bits >> consumed ) & ( ( 1 << count ) - 1 );
			consumed += count;

			if( available == consumed ) {
				available = consumed = 0;
				bits = 0u;
				return result;
			}

			// Shifting out the used bits once a byte's worth is consumed keeps the unread bits
			// near bit 0, so newly loaded bytes fit in the 32-bit buffer.
			if( consumed >= 8 ) {
				bits >>= consumed;
				available -= consumed;
				consumed = 0;
			}

			return result;
		}

		/// <summary>
		/// Discards the unread bits of the current byte, always fewer than 8 because bytes are
		/// loaded only as needed, and counts them in Position.
		/// </summary>
		internal void AlignToByte( ) {
			if( available != consumed )
				Position += available - consumed;
			available = consumed = 0;
			bits = 0u;
		}

		/// <summary>
		/// Reads from the stream directly and bypasses the bit buffer, so callers align first, as
		/// the stored-block path does.
		/// </summary>
		internal void ReadBytes( byte[] buffer, int offset, int count ) {
			int read = stream.Read( buffer, offset, count );
			Position += read << 3;
		}
	}

	/// <summary>
	/// Circular buffer of the most recently produced bytes.
	/// </summary>
	private sealed class OutputWindow {
		/// <summary>
		/// position is the next slot to write. TotalWritten counts every byte ever written, which
		/// lets Reader reject distances that reach before the start of the output.
		/// </summary>
		private byte[] buffer;
		private int position;
		internal int Size;
		internal long TotalWritten;

		internal OutputWindow( int size ) {
			Size = size;
			buffer = new byte[size];
		}

		internal void Write( byte value ) {
			buffer[position++] = value;
			if( position >= Size )
				position = 0;
			TotalWritten++;
		}

		internal void Write( byte[] source, int offset, int count ) {
			TotalWritten += count;

			// A write as large as the window replaces all of it with the last Size bytes of the
			// source and leaves position at 0.
			if( count >= Size ) {
				Array.Copy( source, offset + count - Size, buffer, 0, Size );
				position = 0;
				return;
			}

			// The write wraps: the first part fills the buffer to its end and the rest starts
			// again at slot 0.
			if( position + count > Size ) {
				int head = Size - position;
				int tail = position + count - Size;
				Array.Copy( source, offset, buffer, position, head );
				Array.Copy( source, offset + head, buffer, 0, tail );
				position = tail;
				return;
			}

			Array.Copy( source, offset, buffer, position, count );
			position += count;
			if( position == Size )
				position = 0;
		}

		/// <summary>
		/// Returns count bytes starting distance bytes before position, and count must not exceed
		/// distance. For example, Size 10, position 3, distance 5 and count 4 give tail 2, so slots
		/// 8 and 9 are followed by slots 0 and 1.
		/// </summary>
		internal byte[] Read( int distance, int count ) {
			byte[] result = new byte[count];

			if( position < distance ) {
				int tail = distance - position;
				if( tail < count ) {
					Array.Copy( buffer, Size - tail, result, 0, tail );
					Array.Copy( buffer, 0, result, tail, count - tail );
				} else {
					Array.Copy( buffer, Size - tail, result, 0, count );
				}
			} else {
				Array.Copy( buffer, position - distance, result, 0, count );
			}

			return result;
		}
	}
}
