/*
 * Writes table text straight to a file, with no compression or encryption layer, and guards
 * flushing and disposal with a private lock.
 */
using System.IO;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
  public class OnPremTableWriter : TableWriter
  {

    #region AccesLock

    private readonly object accesLock = new object();

    #endregion

    /// <summary>
    /// The base constructor used here only stores the path, so the base's gzip, auth and crypto
    /// streams stay null and only this class's overrides may touch the streams.
    /// </summary>
    public OnPremTableWriter(TableWriterCreationArgs args)
      : base(args.FilePath)
    {
      Alias = args.Alias;
      baseStream = new FileStream(args.FilePath, FileMode.OpenOrCreate);
      writer = new StreamWriter(baseStream);
      writer.AutoFlush = false;
    }

    /// <summary>
    /// Ignores writeToDisk and returns how many bytes the file grew while the buffered text was
    /// flushed.
    /// </summary>
    public override long Flush(bool writeToDisk)
    {
      lock (accesLock)
      {
        long start = writer.BaseStream.Length;
        writer.Flush();
        DataSize = writer.BaseStream.Length;
        long end = writer.BaseStream.Length;
        return (end - start);
      }
    }

    /// <summary>
    /// Monitor locks are reentrant, so Flush can take the same lock again inside this one, and any
    /// exception during disposal is swallowed.
    /// </summary>
    public override void Dispose()
    {
      try
      {
        lock (accesLock)
        {
          Flush(true);
          writer.Dispose();
          baseStream.Dispose();
        }
      }
      catch
      {
      }
    }

  }
}
