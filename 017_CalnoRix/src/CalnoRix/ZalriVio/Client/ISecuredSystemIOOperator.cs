/*
 * File-system operations: remove a file or folder, and write a memory stream to a file
 * synchronously or asynchronously.
 */
using System.IO;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Plugin;

namespace CalnoRix.ZalriVio.Client
{
    public interface ISecuredSystemIOOperator
    {
        void RemoveFile(string fileName);
        long WriteToFileSystem(string fullFileName, MemoryStream stream);
        Task<long> WriteToFileSystemAsync(FileInfo fileInfo, MemoryStream stream);
        /// <summary>
        /// isRecursive defaults to false.
        /// </summary>
        bool TryRemoveFolder(string folderPath, bool isRecursive = false);
    }
}
