namespace CalnoRix.Configuration
{
	/// <summary>
	/// A message whose payload can travel packed in a CompressedData.
	/// </summary>
	public interface ICompressesData
	{
		CompressedData CompressedData { get; set; }

		void Compress();

		void Decompress();
	}
}
