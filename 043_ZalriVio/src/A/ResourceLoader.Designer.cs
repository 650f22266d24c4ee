using System;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;

namespace A
{
    /// <summary>
    /// Contains methods to access embedded resources of a .NET assembly.
    /// Encapsulates decompression, decryption and assembly preloading if it is necessary at all.
	/// </summary>
	class ResourceLoader
	{
        /// <summary>
        /// Synchronization object.
        /// </summary>
        static readonly object SyncRoot = new object();

        /// <summary>
        /// Stream for decrypted data. It is reused to reduce heap fragmentation,
        /// because a memory steam keeps its memory always as a single array.
        /// </summary>
        static readonly MemoryStream DecryptedStream = new MemoryStream(0);

        /// <summary>
        /// This stream is used to decompress a resource.
        /// It is used to reduce heap fragmentation.
        /// </summary>
        static readonly MemoryStream DecompressedStream = new MemoryStream(0);

		/// <summary>
		/// Return a file name without the path from the assembly's full name.
		/// </summary>
		/// <param name="assembly">Assembly</param>
		/// <returns>File name</returns>
		static string GetFileName(Assembly assembly)
		{
			string name = assembly.FullName;
			int pos = name.IndexOf(',');
			if (pos >= 0) 
				name = name.Substring(0, pos);
			return name;
		}

		/// <summary>
		/// Gets the public key token from the assembly's full name.
		/// </summary>
		/// <param name="assembly">Assembly</param>
		/// <returns>Public key token or null</returns>
		static byte[] GetPublicKeyToken(Assembly assembly)
		{
			try
			{
				string fullName = assembly.FullName;
				int pos = fullName.IndexOf("PublicKeyToken="); 
                if (pos < 0)
                    pos = fullName.IndexOf("publickeytoken=");
				if (pos < 0) return null;
					
				pos += "PublicKeyToken=".Length;
				if (fullName[pos] == 'n' || fullName[pos] == 'N') 
					return null; // PublicKeyToken=null

				string tokenText = fullName.Substring(pos, 16); // 8 bytes, each as two hex digits
                ulong tokenValue = ulong.Parse(tokenText, System.Globalization.NumberStyles.HexNumber); 
                byte[] token = BitConverter.GetBytes(tokenValue); 
				Array.Reverse(token); 
				return token;
			}
			catch {} // Ignore any exceptions while parsing the full name
			return null;
		}

        /// <summary>
        /// Decompresses and decrypts the specified data.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns>Decrypted and decompressed data.</returns>
        internal static byte[] Load(
			Stream stream)
		{
			lock (SyncRoot)
				return Decode(97, stream);
		}

		/// <summary>
		/// Decompresses and decrypts the specified data. Attempts to predict the length
		/// of uncompressed data.
		/// </summary>
		/// <param name="key">Decryption key</param>
		/// <param name="stream"></param>
		/// <returns>Decrypted and decompressed data.</returns>
		internal static byte[] LoadWithFallback(
			long key, Stream stream)
		{
			try
			{
				return Load(stream); // Process normal data
			}
			catch {} // In case of an error, try the alternative
			return Decode(key, stream); // Alternative processing
		}

        /// <summary>
        /// Decompresses and decrypts the specified data.
        /// </summary>
        /// <param name="key">Decryption key</param>
        /// <param name="input">An initialized stream</param>
        /// <returns>Decrypted and decompressed data.</returns>
        internal static byte[] Decode(
			long key, 
			object input)
		{
			// Common declarations for all sections
			Stream source = input as Stream; // Create a stream from the specified input
            Stream current = source;
			MemoryStream result = null;

			// Skip the first 3 bytes of the header
			for (int i = 1; i < 4; i++) 
				source.ReadByte();

			// Read flags
			ushort flags = (ushort)source.ReadByte(); 
			flags = (ushort)~flags;
				
			// Encryption
			if ((flags & 0x2) != 0) 
			{ 
				// Decrypt the data (DES)
				DESCryptoServiceProvider des = new DESCryptoServiceProvider(); // Create the decryptor

				// Read the initialisation vector
				byte[] iv = new byte[8];
				int ivRead = source.Read(iv, 0, 8);
				des.IV = iv;

				// Read the public key token of the current assembly
				byte[] keyBytes = new byte[8];
				int keyRead = source.Read(keyBytes, 0, 8);
				
				// If the read buffer contains only 0, extract and use the public key token
				// from the containing assembly
				bool allZero = true;
				foreach (byte value in keyBytes)
					if (value != 0) 
						{ allZero = false; break; }
					if (allZero) 
						keyBytes = GetPublicKeyToken(Assembly.GetExecutingAssembly());
					des.Key = keyBytes;
					
				DecryptedStream.Position = 0;
					
					// Decrypt the data
				{
					ICryptoTransform decryptor = des.CreateDecryptor();
					int inputBlockSize = decryptor.InputBlockSize;
					int outputBlockSize = decryptor.OutputBlockSize;
					byte[] outputBlock = new byte[decryptor.OutputBlockSize];
					byte[] inputBlock = new byte[decryptor.InputBlockSize];
					int position = (int)source.Position;
					int transformed;
					int bytesRead;
					while (position + inputBlockSize < source.Length) 
					{ 
						bytesRead = source.Read(inputBlock, 0, 
							inputBlockSize);
						transformed = decryptor.TransformBlock(inputBlock, 0, 
							inputBlockSize, outputBlock, 0);
						DecryptedStream.Write(outputBlock, 0, transformed);
						position += inputBlockSize;
					}
					int lastRead = source.Read(inputBlock, 0, (int)(source.Length - position)); 
					byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0,
						 (int)(source.Length - position)); 
					DecryptedStream.Write(finalBlock, 0, finalBlock.Length);
						
					// Create the input stream
					current = DecryptedStream;
					current.Position = 0;
					result = DecryptedStream;
				}
			}

				// Decompression
			if ((flags & 0x8) != 0) 
			{
				DecompressedStream.Position = 0;
					
				// Decompress the data
				System.IO.Compression.DeflateStream deflate = new System.IO.Compression.DeflateStream(
					current, System.IO.Compression.CompressionMode.Decompress); 
				const int czCopyChunk = 1000;
				int count;
				byte[] buffer = new byte[czCopyChunk];

				do 
				{
					count = 
						deflate.Read(buffer, 0, czCopyChunk);
					if (count > 0) 
						DecompressedStream.Write(buffer, 0, count);
				} 
				while (count >= czCopyChunk); 

				result = DecompressedStream; 
			}

				// Return data from a memory stream
			if (result != null) 
				return result.ToArray();

				// Return raw data
			byte[] raw = new byte[source.Length - source.Position];
			int
				rawRead = source.Read(raw, 0, 
				raw.Length); 
			return raw;
		}
	}
}
