using System.IO;

namespace CalnoRix.FSData
{
    /// <summary>
    /// Opens files on disk: a connection string is a file path.
    /// </summary>
    public class FileStreamFactory : IStreamFactory
    {
        public static readonly FileStreamFactory Default = new FileStreamFactory();

        public Stream OpenStream(string connectionString)
        {
            return new FileStream(connectionString, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
        }

        public bool CheckExistance(string connectionString)
        {
            return File.Exists(connectionString);
        }
    }
}
