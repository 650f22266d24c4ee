/*
 * Supplies the cloud IO pieces: an S3FileUploader for files and an EncryptedTableWriter for
 * tables, each built from its args.
 */
using CalnoRix.ZalriVio.ClusterUploader;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.IOProvider;

public class CloudIOProviderFactory : IIOProviderFactory
{
	public virtual IFileUploader CreateFileUploader(FileUploaderCreationArgs args)
	{
		return new S3FileUploader(args);
	}

	public TableWriterBase CreateTableWriter(TableWriterCreationArgs args)
	{
		return new EncryptedTableWriter(args);
	}
}
