using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Reflection;

/// <summary>
/// The constructor argument is discarded; the attribute holds no state.
/// </summary>
internal class AssemblyInfoAttribute : System.Attribute
{
	public AssemblyInfoAttribute(string str)
	{
	}
}

// Used for decrypting embedded resources at run time.
internal class ResourceResolver
{
    private readonly static Assembly currentAssembly;

    /// <summary>
    /// The handlers must be attached before the Assembly.Load below. That name carries the suffix,
    /// so it matches no file, and loading it raises AssemblyResolve, which DomainAssembliesResolve
    /// answers from the embedded resource.
    /// </summary>
    static ResourceResolver()
    {
        AppDomain.CurrentDomain.ResourceResolve += DomainResourcesResolve;
        AppDomain.CurrentDomain.AssemblyResolve += DomainAssembliesResolve;
        Assembly executingAssembly = Assembly.GetExecutingAssembly();
        string assemblyShortName = GetAssemblyShortName(executingAssembly);
        currentAssembly = Assembly.Load(assemblyShortName);
    }

    public ResourceResolver()
    {
    }
    /// <summary>
    /// Dummy function, used for force load of class.
    /// </summary>
    internal static void NullCall()
    {
    }

    /// <summary>
    /// Handles only names starting with this assembly's short name plus suffix, loading the
    /// resource of that name from its decoded bytes. Returning null leaves the request to other
    /// handlers or to the default failure.
    /// </summary>
    private static Assembly DomainAssembliesResolve(object sender, ResolveEventArgs args)
    {
        Assembly executingAssembly = Assembly.GetExecutingAssembly();
        string assemblyShortName = GetAssemblyShortName(executingAssembly);
        if (args.Name.StartsWith(assemblyShortName))
        {
            Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(assemblyShortName);
            byte[] array = ResourceDecryptor.GetData(97L, manifestResourceStream);
            return Assembly.Load(array);
        }
        return null;
    }
    /// <summary>
    /// Cut culture and other information from assembly name and append the resource suffix.
    /// </summary>
    private static string GetAssemblyShortName(Assembly assembly)
    {
        string text = assembly.FullName;
        int num = text.IndexOf(',');
        if (num >= 0)
        {
            text = text.Substring(0, num);
        }
        return text + "&&";
    }

    /// <summary>
    /// Returns the loaded assembly only if it holds a resource whose name matches exactly, case
    /// included.
    /// </summary>
    private static Assembly DomainResourcesResolve(object sender, ResolveEventArgs args)
    {
        if (ResourceResolver.currentAssembly != null)
        {
            string[] manifestResourceNames = ResourceResolver.currentAssembly.GetManifestResourceNames();
            string[] array = manifestResourceNames;
            foreach (string text in array)
            {
                if (text == args.Name)
                {
                    return ResourceResolver.currentAssembly;
                }
            }
            return null;
        }
        return ResourceResolver.currentAssembly;
    }
}
/// <summary>
/// Class for run-time decrypting of resources.
/// </summary>
internal class ResourceDecryptor
{
    /// <summary>
    /// Readonly field for locking.
    /// </summary>
    private readonly static object syncObject;
    /// <summary>
    /// Readonly field to store maximum capacity of memory stream.
    /// </summary>
    private readonly static int MemoryStreamMaximumCapacity;
    /// <summary>
    /// Readonly field to store minimum capacity of memory stream.
    /// </summary>
    private readonly static int MemoryStreamMinimumCapacity;
    /// <summary>
    /// Temp memory stream used for decrypting incoming data, crypted with algorythm "DES/CBC/PKCS7Padding".
    /// </summary>
    private readonly static MemoryStream decryptionStream;
    /// <summary>
    /// Temp memory stream used for decompressing incoming data, compressed with algorythm "Deflate".
    /// </summary>
    private readonly static MemoryStream decompressionStream;
    /// <summary>
    /// Readonly initializer.
    /// </summary>
    static ResourceDecryptor()
    {
        decryptionStream = null;
        decompressionStream = null;
        MemoryStreamMaximumCapacity = int.MaxValue;
        MemoryStreamMinimumCapacity = int.MinValue;
        decryptionStream = new MemoryStream(0);
        decompressionStream = new MemoryStream(0);
        syncObject = new object();
    }
    /// <summary>
    /// Constructor.
    /// </summary>
    public ResourceDecryptor()
    {
    }
    /// <summary>
    /// Function to obtain public key from assembly manifest in byte array format.
    /// </summary>
    /// <param name="assembly">Assembly instance.</param>
    /// <returns>Array of bytes, which contains assembly public key extracted from manifest.</returns>
    private static byte[] GetAssemblyPublicKeyToken(Assembly assembly)
    {
        // Parses the 16 hex digits after PublicKeyToken= into 8 bytes. Any failure, including a
        // short name that makes Substring throw, yields null.
        try
        {
            string fullName = assembly.FullName;
            int num = fullName.IndexOf("PublicKeyToken=");
            if (num < 0)
            {
                num = fullName.IndexOf("publickeytoken=");
            }
            if (num < 0)
            {
                return null;
            }
            num += "PublicKeyToken=".Length;
            // A token of "null" means the name is unsigned, so there are no key bytes.
            if (fullName[num] == 'n' || fullName[num] == 'N')
            {
                return null;
            }
            string value = fullName.Substring(num, 16);
            long value2 = long.Parse(value, System.Globalization.NumberStyles.HexNumber);
            byte[] array = BitConverter.GetBytes(value2);
            // On a little-endian machine this restores text order: token 0011223344556677 gives
            // bytes 00 11 22 33 44 55 66 77.
            Array.Reverse(array);
            return array;
        }
        catch
        {
        }
        return null;
    }
    /// <summary>
    /// Thread-safe wrapper of procedure DecodeData(long, object).
    /// </summary>
    /// <param name="dataStream">Stream instance.</param>
    /// <returns>Array of bytes, which contains data from passed stream.</returns>
    internal static byte[] GetData(Stream dataStream)
    {
        byte[] result;
        // The lock is needed because DecodeData writes into the static decryption and
        // decompression streams that all callers share.
        lock (syncObject)
        {
            result = ResourceDecryptor.DecodeData(97L, dataStream);
        }
        return result;
    }
    /// <summary>
    /// Reads data through the thread-safe wrapper, falling back to an unsynchronized read on failure.
    /// </summary>
    internal static byte[] GetData(long blockMaximumDecryptedSize, Stream dataStream)
    {
        try
        {
            return GetData(dataStream);
        }
        catch
        {
            return DecodeData(97L, dataStream);
        }
    }
    /// <summary>
    /// Function to decrypt and decompress incoming data with algorythm "DES/CBC/PKCS7Padding" and "Deflate".
    /// </summary>
    /// <param name="dataObject">Stream instance.</param>
    /// <returns>Array of bytes, which contains data.</returns>
    internal static byte[] DecodeData(long blockMaximumDecryptedSize, object dataObject)
    {
        Stream stream = dataObject as Stream;
        Stream stream2 = stream;
        MemoryStream memoryStream = null;
        // Skips three header bytes; only the fourth one is used.
        for (int i = 1; i < 4; i++)
        {
            int num = stream.ReadByte();
        }
        ushort num2 = (ushort)stream.ReadByte();
        // The flag byte is stored inverted. After complementing, bit value 2 selects DES
        // decryption and bit value 8 Deflate decompression. At end of stream ReadByte gives -1,
        // which complements to 0, so no step runs.
        num2 = (ushort)(~num2);
        if ((num2 & 2) != 0)
        {
            DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
            byte[] array = new byte[8];
            // After the flag come an 8-byte IV and an 8-byte key, then ciphertext to the end of
            // the stream.
            int num3 = stream.Read(array, 0, 8);
            dESCryptoServiceProvider.IV = array;
            byte[] array2 = new byte[8];
            int num4 = stream.Read(array2, 0, 8);
            bool flag = true;
            byte[] array3 = array2;
            foreach (byte b in array3)
            {
                if (b != 0)
                {
                    flag = false;
                    break;
                }
            }
            // A key of eight zero bytes means the key is taken from the assembly's public key
            // token instead.
            if (flag)
            {
                array2 = ResourceDecryptor.GetAssemblyPublicKeyToken(Assembly.GetExecutingAssembly());
            }
            dESCryptoServiceProvider.Key = array2;
            if (decryptionStream == null)
            {
                if (ResourceDecryptor.MemoryStreamMaximumCapacity == int.MaxValue)
                {
                    decryptionStream.Capacity = (int)stream.Length;
                }
                else
                {
                    decryptionStream.Capacity = ResourceDecryptor.MemoryStreamMaximumCapacity;
                }
            }
            decryptionStream.Position = 0L;
            ICryptoTransform cryptoTransform = dESCryptoServiceProvider.CreateDecryptor();
            int inputBlockSize = cryptoTransform.InputBlockSize;
            byte[] array4 = new byte[cryptoTransform.OutputBlockSize];
            byte[] array5 = new byte[cryptoTransform.InputBlockSize];
            int num5 = (int)stream.Position;
            int num6;
            // The loop stops while at least one byte remains, so the last, padded block always
            // goes to TransformFinalBlock. Example: with data starting at 20 and length 60, four
            // blocks pass through the loop and the last 8 bytes are finalized.
            for (; num5 + inputBlockSize < stream.Length; num5 += inputBlockSize)
            {
                int num7 = stream.Read(array5, 0, inputBlockSize);
                num6 = cryptoTransform.TransformBlock(array5, 0, inputBlockSize, array4, 0);
                decryptionStream.Write(array4, 0, num6);
            }
            stream.Read(array5, 0, (int)(stream.Length - num5));
            byte[] array6 = cryptoTransform.TransformFinalBlock(array5, 0, (int)(stream.Length - num5));
            decryptionStream.Write(array6, 0, array6.Length);
            // The decrypted bytes become the input for the optional Deflate step.
            stream2 = decryptionStream;
            stream2.Position = 0L;
            memoryStream = decryptionStream;
        }
        if ((num2 & 8) != 0)
        {
            if (decompressionStream == null)
            {
                if (ResourceDecryptor.MemoryStreamMinimumCapacity == int.MinValue)
                {
                    decompressionStream.Capacity = (int)stream2.Length * 2;
                }
                else
                {
                    decompressionStream.Capacity = ResourceDecryptor.MemoryStreamMinimumCapacity;
                }
            }
            decompressionStream.Position = 0L;
            // stream2 holds the decrypted data if bit 2 was set, otherwise the original stream
            // after the flag byte.
            DeflateStream deflateStream = new DeflateStream(stream2, CompressionMode.Decompress);
            int num8 = 1000;
            byte[] array7 = new byte[num8];
            int num9;
            do
            {
                num9 = deflateStream.Read(array7, 0, num8);
                if (num9 > 0)
                {
                    decompressionStream.Write(array7, 0, num9);
                }
            }
            while (num9 >= num8);
            memoryStream = decompressionStream;
        }
        if (memoryStream != null)
        {
            return memoryStream.ToArray();
        }
        // When neither step ran, the rest of the input is returned unchanged.
        byte[] array8 = new byte[stream.Length - stream.Position];
        stream.Read(array8, 0, array8.Length);
        return array8;
    }
}
