/*
 * Validates a file on disk against an expected checksum. Missing and empty files are rejected
 * before hashing, and the hash from HashProvider is compared to the given string. Each failure
 * logs its message and returns it through errorInfo.
 */
using System.IO;
using log4net;
using CalnoRix.ZalriVio.Client.Cache;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public class FileValidator : IFileValidator
    {
        private  readonly ILog _logger = LogManager.GetLogger(typeof(FileValidator));
        public FileValidator()
        {

        }

        public bool IsValid(string fileName, string checkSum, out string errorInfo)
        {
            if (!File.Exists(fileName))
            {
                errorInfo = $"File {fileName} doesn't exists";
                _logger.Error(errorInfo);
                return false;
            } 
            var fi = new FileInfo(fileName);
            // Length is in bytes, and only the zero case is rejected.
            var sizeMb = fi.Length;
            if (sizeMb == 0)
            {
                errorInfo = $"File {fileName} is empty";
                _logger.Error(errorInfo);
                return false;
            }

            var res = HashProvider.CalcHash(fileName);
            // Plain string equality is case-sensitive, so a checksum that differs only in letter
            // case fails.
            var result = res == checkSum;
            if (!result)
            {
                errorInfo = $"File {fileName} has invalid checksum";
                _logger.Error(errorInfo);
                return false;
            }
            // An out parameter must be assigned on every path, so success also sets a message.
            errorInfo = $"File {fileName} is valid";
            return result;
        }
    }
}
