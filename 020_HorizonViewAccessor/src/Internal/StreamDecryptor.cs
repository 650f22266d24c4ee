/*
 * Turns a stream into plain bytes by skipping a short header and reading a flag byte, then, by its
 * bits, DES-decrypting the rest, inflating it with Deflate, or both in that order. Results are
 * built in two static MemoryStreams shared by every call, so DecryptLocked runs each decode under
 * one lock. Decrypt tries that locked path first and, on any exception, calls DecryptCore
 * directly. When neither bit is set, the unread stream bytes are returned as they are.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
namespace HorizonViewAccessor.Internal {
	#pragma warning disable 1591
	internal class StreamDecryptor {
		/// <summary>
		/// Lock object for the two shared buffers, which every decode rewinds and writes into.
		/// </summary>
		private static readonly object syncRoot;
		private static readonly int decryptCapacity;
		private static readonly int inflateCapacity;
		private static readonly MemoryStream decryptBuffer;
		private static readonly MemoryStream inflateBuffer;
		static StreamDecryptor( ) {
			decryptBuffer = null;
			inflateBuffer = null;
			decryptCapacity = Int32.MaxValue;
			inflateCapacity = Int32.MinValue;
			decryptBuffer = new MemoryStream( 0 );
			inflateBuffer = new MemoryStream( 0 );
			syncRoot = new object( );
		}

		public StreamDecryptor( ) {
		}

		/// <summary>
		/// Takes the 16 hex digits after "PublicKeyToken=" in the assembly's full name as 8 bytes
		/// in text order, or returns null if the token is missing, starts with 'n' as in "null", or
		/// fails to parse.
		/// </summary>
		private static byte[ ] GetPublicKeyToken( Assembly assembly ) {
			try {
				string fullName = assembly.FullName;

				int index = fullName.IndexOf( "PublicKeyToken=" );
				if ( index < 0 ) {
					index = fullName.IndexOf( "publickeytoken=" );
					if ( index < 0 )
						return null;
				}
				// 15 is the length of "PublicKeyToken=", so index now points at the first hex
				// digit.
				index += 15;

				if ( fullName[ index ] == 'n' || fullName[ index ] == 'N' )
					return null;

				string tokenText = fullName.Substring( index, 16 );
				var token = Int64.Parse( tokenText, System.Globalization.NumberStyles.HexNumber );

				byte[ ] tokenBytes = BitConverter.GetBytes( token );
				// BitConverter gives the low byte first on little-endian machines, so reversing
				// puts the bytes back in the order they appear in the text.
				Array.Reverse( tokenBytes );

				return tokenBytes;
			}
			catch {
			}

			return null;
		}

		internal static byte[ ] DecryptLocked( Stream stream ) {
			byte[ ] result;
			lock ( syncRoot ) 
				result = DecryptCore( 97, stream );

			return result;
		}

		internal static byte[ ] Decrypt( long seed, Stream stream ) {
			try {
				return DecryptLocked( stream );
			}
			catch {
				return DecryptCore( 97, stream );
			}
		}

		internal static byte[ ] DecryptCore( long seed, object input ) {
			var source = input as Stream;
			Stream current = source;
			MemoryStream output = null;

			// Runs three times, discarding three header bytes before the flag byte.
			for ( int i = 1; i < 4; i ++ ) {
				source.ReadByte( );
			}

			ushort flags = ( ushort )source.ReadByte( );

			// Flags are stored inverted; after the complement, bit 2 selects DES and bit 8 selects
			// Deflate. For example, a stored 0xF5 becomes 0x0A in its low byte, so both steps run.
			flags = ( ushort )~flags;

			if ( ( flags & 2 ) != 0 ) {
				var des = new DESCryptoServiceProvider( );

				// After the flag byte the stream holds an 8-byte IV, then an 8-byte key.
				var iv = new byte[ 8 ];
				source.Read( iv, 0, 8 );
				des.IV = iv;

				var key = new byte[ 8 ];
				source.Read( key, 0, 8 );

				bool keyIsEmpty = true;
				foreach ( var b in key ) {
					if ( b != 0 ) {
						keyIsEmpty = false;
						break;
					}
				}
				if ( keyIsEmpty )
					key = GetPublicKeyToken( System.Reflection.Assembly.GetExecutingAssembly( ) );

				des.Key = key;

				if ( decryptBuffer == null ) {
					if ( decryptCapacity == int.MaxValue )
						decryptBuffer.Capacity = ( int )source.Length;
					else
						decryptBuffer.Capacity = decryptCapacity;
				}

				decryptBuffer.Position = 0;

				ICryptoTransform decryptor = des.CreateDecryptor( );

				var inputBlockSize = decryptor.InputBlockSize;

				var outputBlock = new byte[ decryptor.OutputBlockSize ];
				var inputBlock = new byte[ decryptor.InputBlockSize ];

				int position = ( int )source.Position;
				int written;
				// Stops while a final block is still left, so TransformFinalBlock can handle it
				// and remove padding. With 8-byte blocks, a start of 17 and a length of 49, blocks
				// at 17, 25 and 33 are decoded here and 41 to 49 goes to the final call.
				for ( ; position + inputBlockSize < source.Length; position += inputBlockSize ) {
					source.Read( inputBlock, 0, inputBlockSize );
					written = decryptor.TransformBlock( inputBlock, 0, inputBlockSize, outputBlock, 0 );
					decryptBuffer.Write( outputBlock, 0, written );
				}

				source.Read( inputBlock, 0, ( int )( source.Length - position ) );
				var finalBlock = decryptor.TransformFinalBlock( inputBlock, 0, ( int )( source.Length - position ) );
				decryptBuffer.Write( finalBlock, 0, finalBlock.Length );

				current = decryptBuffer;
				current.Position = 0;
				output = decryptBuffer;
			}

			if ( ( flags & 8 ) != 0 ) {
				if ( inflateBuffer == null ) {
					if ( inflateCapacity == int.MinValue )
						inflateBuffer.Capacity = ( int )current.Length * 2;
					else
						inflateBuffer.Capacity = inflateCapacity;
				}
				inflateBuffer.Position = 0;

				// Inflates either the decrypted buffer or, without DES, the original stream after
				// the header.
				var inflater = new System.IO.Compression.DeflateStream( current, System.IO.Compression.CompressionMode.Decompress );

				int chunkSize = 1000, read;
				var chunk = new byte[ chunkSize ];

				// Keeps reading only while a whole 1000-byte chunk comes back and stops at the
				// first shorter read.
				do {
					read = inflater.Read( chunk, 0, chunkSize );
					if ( read > 0 )
						inflateBuffer.Write( chunk, 0, read );
				} while ( read >= chunkSize );

				output = inflateBuffer;
			}

			if ( output != null )
				return output.ToArray( );

			var remaining = new byte[ source.Length - source.Position ];
			source.Read( remaining, 0, remaining.Length );
			return remaining;
		}
	}
	#pragma warning restore 1591
}
