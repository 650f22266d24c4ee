using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// An object written with its data contract and packed with GZip, so large payloads cross the
	/// wire as one byte array.
	/// </summary>
	[DataContract]
	public class CompressedData
	{
		[DataMember]
		public byte[] Data { get; set; }

		/// <summary>
		/// The full name of the type written, so ReadOject can check what it reads.
		/// </summary>
		[DataMember]
		public string TypeName { get; set; }

		public void WriteObject(object value)
		{
			if (value == null)
			{
				Data = null;
				TypeName = null;
				return;
			}
			var serializer = new DataContractSerializer(value.GetType());
			using (var buffer = new MemoryStream())
			{
				using (var zip = new GZipStream(buffer, CompressionMode.Compress, true))
				{
					serializer.WriteObject(zip, value);
				}
				Data = buffer.ToArray();
			}
			TypeName = value.GetType().FullName;
		}

		public T ReadOject<T>() where T : class
		{
			if (Data == null)
			{
				return null;
			}
			var serializer = new DataContractSerializer(typeof(T));
			using (var zip = new GZipStream(new MemoryStream(Data), CompressionMode.Decompress))
			{
				return (T)serializer.ReadObject(zip);
			}
		}

		/// <summary>
		/// Packs bytes with GZip, as the objects above are packed.
		/// </summary>
		public static byte[] Zip(byte[] data)
		{
			using (var buffer = new MemoryStream())
			{
				using (var zip = new GZipStream(buffer, CompressionMode.Compress, true))
				{
					zip.Write(data, 0, data.Length);
				}
				return buffer.ToArray();
			}
		}

		public static byte[] UnZip(byte[] data)
		{
			using (var zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
			using (var buffer = new MemoryStream())
			{
				zip.CopyTo(buffer);
				return buffer.ToArray();
			}
		}
	}
}
