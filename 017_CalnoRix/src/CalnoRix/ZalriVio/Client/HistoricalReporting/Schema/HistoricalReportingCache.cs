using System;
using System.IO;
using log4net;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    /// <summary>
    /// One cached object of type T in one file under the persistent folder, named from the given
    /// postfix and written and read by the given serializer.
    /// </summary>
    public class HistoricalReportingCache<T> where T : class
    {
        private static readonly ILog _log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.HistoricalReporting.Schema.HistoricalReportingCache");
        private readonly IFileSerializer<T> _serializer;

        public HistoricalReportingCache(string uniqueFilePostFix, IFileSerializer<T> serializer)
        {
            _serializer = serializer;
            FilePath = Path.Combine(InstructionFactory.PersistentFolder, "HistoricalReportingCache" + uniqueFilePostFix + serializer.FileExtention);
        }

        public string FilePath { get; }

        /// <summary>
        /// The object last saved or loaded; it is kept when a load fails.
        /// </summary>
        public T Data { get; private set; }

        /// <summary>
        /// False when the file is missing or can't be read or validated.
        /// </summary>
        public bool TryLoad()
        {
            if (!File.Exists(FilePath))
                return false;
            try
            {
                Data = _serializer.Deserialize(FilePath);
                return true;
            }
            catch (Exception e)
            {
                _log.Error("Failed to load cache file '" + FilePath + "'.", e);
                return false;
            }
        }

        public void Save(T data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            _serializer.Serialize(data, FilePath);
            Data = data;
        }

        public void DeleteCache()
        {
            if (File.Exists(FilePath))
                File.Delete(FilePath);
            Data = null;
        }
    }
}
