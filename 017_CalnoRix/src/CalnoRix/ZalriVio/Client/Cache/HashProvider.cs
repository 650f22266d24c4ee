using libSecureStream;
using System;
using System.IO;
using System.Security.Cryptography;

namespace CalnoRix.ZalriVio.Client.Cache
{
    /// <summary>
    /// A wrapper around <see cref="SHA256.Create"/>.
    /// </summary>
    public static class HashProvider
    {
        /// <summary>
        /// Compute the hash value for a given file.
        /// </summary>
        /// <remarks>
        /// The returned hash is a Base64 encoded value.
        /// Remember: File content change -> file hash change.
        /// </remarks>
        public static string CalcHash(string fileName)
        {
            using (var sha256 = SHA256.Create())
            {
                // Both overloads make and dispose their own SHA256 instance, so concurrent calls
                // do not share hashing state.
                return ComputeHash(new FileInfo(fileName), sha256);
            }
        }

        /// <summary>
        /// Compute the hash value for a given file. The returned hash is a Base64 encoded value.
        /// </summary>
        public static string CalcHash(FileInfo fileInfo)
        {
            using (var sha256 = SHA256.Create())
            {
                return ComputeHash(fileInfo, sha256);
            }
        }

        private static string ComputeHash(FileInfo fileInfo, HashAlgorithm algorithm)
        {
            // Reads the file through SecureStream; any IO error goes to the caller, not handled
            // here.
            using (var file = SecureStream.OpenReadFileInfo(fileInfo))
            {
                //compute the hash of the file content
                var hashedBytes = algorithm.ComputeHash(file);
                // Rewinds the stream after hashing; the stream is disposed right after, so this
                // does not affect the returned value.
                file.Seek(0, SeekOrigin.Begin);
                // Return the Base64 string of the computed hash value.
                return Convert.ToBase64String(hashedBytes);
            }
        }
    }
}
