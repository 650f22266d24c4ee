/*
 * Writes table text into a file opened through SecureStream, creating the file if it does not
 * exist. AutoFlush is off, so text stays buffered until Flush pushes it to the stream. Flush
 * updates DataSize and returns how many bytes that call added. Dispose does a final flush and then
 * closes the writer and the stream.
 */
using libSecureStream;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using System.IO;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
	public class DecryptedTableWriter : StreamTableWriter
	{
		public object writerLocker = new object();

		private object flushLocker = new object();

		public DecryptedTableWriter(TableWriterCreationArgs args)
			: base(args)
		{
			_baseStream = SecureStream.GetFileStream(args.FilePath, FileMode.OpenOrCreate);
			_writer = new StreamWriter(_baseStream);
			_writer.AutoFlush = false;
		}

		public override long Flush(bool writeToDisk)
		{
			lock (flushLocker)
			{
				// Length is read before and after the flush, so the result counts only this
				// flush's bytes; for example, 100 before and 160 after returns 60.
				long lastLength = _writer.BaseStream.Length;
				_writer.Flush();
				DataSize = _writer.BaseStream.Length;
				return _writer.BaseStream.Length - lastLength;
			}
		}

		public override void Dispose()
		{
			try
			{
				// Monitor locks are reentrant, so Flush can take flushLocker again here, and no
				// other Flush can slip in between the final flush and the disposal.
				lock (flushLocker)
				{
					long flushSize = Flush(writeToDisk: true);
					_writer.Dispose();
					_baseStream.Dispose();
				}
			}
			catch
			{
			}
		}
	}
}
