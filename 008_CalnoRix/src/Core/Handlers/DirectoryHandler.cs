using System.IO;

namespace CalnoRix.Core.Handlers
{
    public class DirectoryHandler : IDirectoryHandler
    {
        public DirectoryHandler()
        {
        }

        /// <summary>
        /// Check if the path is a folder or not
        /// </summary>
        /// <param name="path">path to validate</param>
        public bool IsExist(string path)
        {
            return Directory.Exists(path);
        }
    }
}
