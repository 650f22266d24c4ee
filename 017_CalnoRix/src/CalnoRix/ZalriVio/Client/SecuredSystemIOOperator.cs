using libSecureStream;
using log4net;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// The class encapsulated all untrusted api operations like access to file system for ZalriVio execution context.
    /// This class is basically a wrapper to that unprotected operations.
    /// </summary>
    public class SecuredSystemIOOperator : ISecuredSystemIOOperator
    {

        /// <summary>
        /// Upper bound on write attempts in both write methods; each failed attempt waits one
        /// second before the next.
        /// </summary>
        public const int NumOfTriesToWrite = 3;
        private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.SecuredSystemIOOperator");

        /// <summary>
        /// This method calls the SecureStream class to write data to file
        /// </summary>
        /// <param name="fileInfo">The file to write to</param>
        /// <param name="stream">The data to write</param>
        /// <returns>Number of bytes written</returns>
        public async Task<long> WriteToFileSystemAsync(FileInfo fileInfo, MemoryStream stream)
        {
            // Stays 0 when every attempt fails, so callers see 0 rather than an exception.
            long writenLength = 0;
            for (int i = 0; i < SecuredSystemIOOperator.NumOfTriesToWrite; i++)
            {
                try
                {
                    // The directory is created on every attempt, so a folder removed between
                    // retries is recreated.
                    if (!Directory.Exists(fileInfo.DirectoryName))
                    {
                        SecureStream.CreateDirectory(fileInfo.DirectoryName);
                    }

                    // OpenOrCreate does not truncate, so writing fewer bytes than the file already
                    // holds leaves its old tail in place.
                    using (FileStream fileStream = SecureStream.GetFileStream(fileInfo.FullName, FileMode.OpenOrCreate))
                    {
                        // WriteTo copies the whole buffer no matter where the memory stream's
                        // position is, so the caller need not rewind it.
                        stream.WriteTo(fileStream);
                        // Position after the write is the byte count, since OpenOrCreate starts at
                        // offset 0; with 3 tries and one success this equals the stream length.
                        writenLength += fileStream.Position;
                    }
                    log.Debug(string.Format("WriteToFileSystemAsync wrote {0} bytes to file {1} successfully", writenLength, fileInfo.FullName));
                  

                    // Leaves the loop after the first successful write; later attempts run only
                    // after an exception.
                    break;
                }
                catch (Exception exception)
                {
                    log.Warn(string.Format("Failed to Write data to {0} in try number {1}/{2}", fileInfo.FullName, i + 1, SecuredSystemIOOperator.NumOfTriesToWrite), exception);
                    // Awaited delay so the calling thread is not blocked between attempts.
                    await Task.Delay(1000);
                }
            }

            return writenLength;
        }

        /// <summary>
        /// Synchronous twin of WriteToFileSystemAsync with the same retry count, open mode and
        /// 0-on-failure result.
        /// </summary>
        public long WriteToFileSystem(string fullFileName, MemoryStream stream)
        {
            var fileInfo = new FileInfo(fullFileName);
            long writenLength = 0;
            for (int i = 0; i < SecuredSystemIOOperator.NumOfTriesToWrite; i++)
            {
                try
                {
                    if (!Directory.Exists(fileInfo.DirectoryName))
                    {
                        SecureStream.CreateDirectory(fileInfo.DirectoryName);
                    }

                    using (FileStream fileStream = SecureStream.GetFileStream(fileInfo.FullName, FileMode.OpenOrCreate))
                    {
                        stream.WriteTo(fileStream);
                        writenLength += fileStream.Position;
                    }
                    log.Debug(string.Format("WriteToFileSystemAsync wrote {0} bytes to file {1} successfully", writenLength, fileInfo.FullName));

                    break;
                }
                catch (Exception exception)
                {
                    log.Warn(string.Format("Failed to Write data to {0} in try number {1}/{2}", fileInfo.FullName, i + 1, SecuredSystemIOOperator.NumOfTriesToWrite), exception);
                    // Blocks the calling thread for one second between attempts.
                    System.Threading.Thread.Sleep(1000);
                }
            }
            return writenLength;
        }
        /// <summary>
        /// The method attempt to delete a folder from the given path (trying twice)
        /// </summary>
        /// <param name="folderPath">The folder to delete</param>
        /// <param name="isRecursive">Indicates whether to delete folder data recursively</param>
        public bool TryRemoveFolder(string folderPath, bool isRecursive = false)
        {
            // Declared outside the loop only so the warning can report the attempt index, which
            // starts at 0.
            int tries;
            for (tries = 0; tries < 2; tries++)
            {
                try
                {
                    // Delete the directory.
                    SecureStream.DeleteDirectory(folderPath, isRecursive);
                    log.Debug("TryRemoveFolder deleted folder " + folderPath + " successfully");
                    return true;
                }
                catch (System.IO.IOException ioExp)
                {
                    // Attempt numbers are logged as 0 and 1, unlike the 1-based count in the write
                    // methods.
                    log.Warn(string.Format("TryRemoveFolder failed to delete folder {0} number of tries:{1}. {2}", folderPath, tries, ioExp));
                    // The folder might be read-only, we clear the read-only flag and try again.
                    RemoveReadonlyFileAttribute(folderPath, FileAttributes.ReadOnly);
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }
                catch (Exception ex)
                {
                    // Any non-IO failure stops retrying at once and the method returns false.
                    log.Error("TryRemoveFolder failed to delete folder", ex);
                    break;
                }
            }
            // Reached after two IO failures or one other failure.
            return false;
        }

        public void RemoveFile(string fileName)
        {
            // Two attempts; after the second IO failure the method returns without deleting the
            // file and without throwing.
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    SecureStream.DeleteFile(fileName);
                    log.Debug("RemoveFile deleted file " + fileName + " successfully");
                    return;
                }

                // Once exception occur we check if the exception was about a read only file
                // if so, we remove the readonly attribute and delete it
                catch (System.IO.IOException ioExp)
                {
                    log.Warn(string.Format("RemoveFile failed to delete file {0} number of tries:{1}. {2}", fileName, i, ioExp));
                    // The file might be read-only, we clear the read-only flag and try again.
                    RemoveReadonlyFileAttribute(fileName, FileAttributes.ReadOnly);
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }
            }
        }

        /// <summary>
        /// Clears only the given attribute bits and keeps all others, for example Hidden.
        /// </summary>
        private void RemoveReadonlyFileAttribute(string path, FileAttributes attributes)
        {
            FileAttributes oldAttributes = File.GetAttributes(path);
            File.SetAttributes(path, oldAttributes & ~attributes);
        }
    }
}
