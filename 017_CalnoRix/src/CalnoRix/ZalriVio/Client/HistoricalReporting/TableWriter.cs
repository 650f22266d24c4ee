/*
 * Writes CSV rows through a chain of streams: StreamWriter, then GZip, then A.OMW, then an
 * encryption stream from the factory, and finally the file. The first Append writes a header line
 * built from the table's columns. Flush pushes buffered data down the chain and reports how much
 * it grew at the A.OMW layer, and Dispose closes the layers from the outside in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using A;
using CalnoRix.ZalriVio.Uploader;
using InputColumnMap = CalnoRix.ZalriVio.Client.Streaming.DataTypes.InputColumnMap;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
  public class TableWriter : IDisposable
  {
    /// <summary>
    /// Filled once, when the header is written, and kept sorted by column Order.
    /// </summary>
    private readonly List<InputColumnMap> _writtenColumns = new List<InputColumnMap>();

    #region Fields
    private readonly string _file;
    protected Stream baseStream;
    private GZipStream _gzipStream;
    private A.OMW _authStream;
    protected StreamWriter writer;
    private Stream _fileCrpytoStream;
    protected long count;
    private long _dataSize = 0;
    private string _alias;
    #endregion

    #region Properties
    public long DataSize
    {
      get { return _dataSize; }
      protected set { _dataSize = value; }
    }

    public string Alias
    {
      get
      {
        return _alias;
      }
      protected set
      {
        _alias = value;
      }
    }
    #endregion

    /// <summary>
    /// Sets only the path, so a derived class that uses this constructor must open its own streams
    /// and override Flush and Dispose.
    /// </summary>
    public TableWriter(string path)
    {
      _file = path;
    }

    public TableWriter(TableWriterCreationArgs args)
    {
      _file = args.FilePath;
      baseStream = new FileStream(_file, FileMode.OpenOrCreate);
      _fileCrpytoStream = args.Factory.GetEncryptoCryptoStream(baseStream);
      _authStream = new A.OMW(_fileCrpytoStream);
      // leaveOpen is true, so disposing the gzip stream leaves _authStream open for Dispose to
      // close separately.
      _gzipStream = new GZipStream(_authStream, CompressionMode.Compress, true);
      writer = new StreamWriter(_gzipStream);
      writer.AutoFlush = false;
      Alias = args.Alias;
    }

    /// <summary>
    /// Each layer is flushed outer to inner so the bytes reach the next stream before it flushes.
    /// The return value is the growth of _authStream during this call, in compressed bytes, and the
    /// file is flushed only when writeToDisk is true.
    /// </summary>
    public virtual long Flush(bool writeToDisk)
    {
      long start = _authStream.Length;
      writer.Flush();
      _gzipStream.Flush();
      DataSize = _authStream.Length;
      _fileCrpytoStream.Flush();
      if (writeToDisk)
      {
        baseStream.Flush();
      }

      return _authStream.Length - start;
    }

    public virtual void Append(UpdateEntryBase update)
    {
      // count is zero only before the first row, so the header is written once per writer.
      if (count == 0)
      {
        WriteHeader(update.Table);
      }

      // Puts commas only between values, so ItemsArray of length 3 gives "a,b,c" with no trailing
      // comma.
      int lastAllowedIndex = update.ItemsArray.Length - 1;
      for (int i = 0; i < update.ItemsArray.Length; i++)
      {
        writer.Write(update.GetFormattedValue(i));
        if (i < lastAllowedIndex)
          writer.Write(',');
      }
      writer.WriteLine();
      count++;
    }

    private static bool ShouldConvertToUtc(UpdateEntryBase update, int tableColumn, object value)
    {
      bool convert = false;
      if (update.IsTimeColumn(tableColumn) && value is DateTime)
      {
        if (((DateTime)value).Kind != DateTimeKind.Utc)
        {
          convert = true;
        }
      }
      return convert;
    }

    private void WriteHeader(InputTable table)
    {
      _writtenColumns.AddRange(table.DBColumns.Values);
      _writtenColumns.Sort((i, y) => i.Order.CompareTo(y.Order));
      var headerBuilder = new StringBuilder();
      foreach (var column in _writtenColumns)
      {
        headerBuilder.Append(column.DBField).Append(',');
      }
      // Drops the trailing comma, so columns X and Y give "X,Y". With no columns the header is an
      // empty line.
      if (headerBuilder.Length > 0)
        headerBuilder.Length -= 1;
      writer.WriteLine(headerBuilder.ToString());
    }

    public virtual void Dispose()
    {
      Flush(true);
      writer.Dispose();
      _gzipStream.Dispose();
      _authStream.Dispose();
      // Read again after gzip has been disposed, so DataSize includes the final compressed block
      // it writes.
      DataSize = _authStream.Length;
      _fileCrpytoStream.Dispose();
      baseStream.Dispose();
    }
  }
}
