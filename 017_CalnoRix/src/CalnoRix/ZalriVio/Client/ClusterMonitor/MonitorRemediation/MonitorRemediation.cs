/*
 * Checks an uploaded remediation archive and defines the upload result type and a timestamp helper
 * used around it. ValidateZipFile runs three checks in order: the size limit, then the zip
 * signature together with a successful archive open, then the entry names. It throws
 * InvalidOperationException at the first failure and rewinds the stream before each step. The
 * private helpers log through an optional logger and return false on bad content, but
 * IsValidSignature throws on a stream it cannot read or seek.
 */
using log4net;
using System;
using System.IO.Compression;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation
{
    public class RemediationUploadResult
    {
        public string HttpResponseMessage { get; set; }
        public string UploadedFileName { get; set; }
        public bool IsSuccess { get; set; }
        public string Error { get; set; }
    }

    public static class RemediationZipFileValidator
    {
        /// <summary>
        /// 52428800 is 50 × 1024 × 1024 bytes; a length of exactly 52428800 still passes because
        /// the check is strictly greater-than.
        /// </summary>
        const long MaxFileSize = 52428800; // 50 MB Max file size
        public static void ValidateZipFile(Stream fileStream, string file, log4net.ILog log)
        {
            fileStream.Seek(0, SeekOrigin.Begin);
            // StreamContent reports ContentLength as the seekable stream's length minus its
            // position, which the rewind above makes the whole length.
            using (var streamContent = new StreamContent(fileStream))
            {
                ValidateZipFile(fileStream, streamContent.Headers.ContentLength, file, log);
                // The stream is closed here, and disposing StreamContent disposes it too, so the
                // caller cannot read it afterwards even though validation rewound it.
                fileStream.Close();
            }
        }
        /// <summary>
        /// A null contentLength skips the size check, because a lifted comparison of null with a
        /// number is false.
        /// </summary>
        public static void ValidateZipFile(Stream fileStream, long? contentLength, string file, ILog log)
        {
            if (IsExceeded(contentLength, file))
                throw new InvalidOperationException("The file size exceeds the limit of 50 MB");

            fileStream.Seek(0, SeekOrigin.Begin);
            if (!IsValidSignature(fileStream, new byte[] { 0x50, 0x4B, 0x03, 0x04 }, log))
                throw new InvalidOperationException("The file is not a valid zip file");


            fileStream.Seek(0, SeekOrigin.Begin);
            if (!IsExpectedZipFileContent(fileStream, log))
                throw new InvalidOperationException("The zip file does not contain the expected content");

            // The signature read and ZipArchive leave the position elsewhere, so each step starts
            // with a rewind, and this final seek returns the stream at its start for the next
            // reader.
            fileStream.Seek(0, SeekOrigin.Begin);
        }

        private static bool IsExpectedZipFileContent(Stream fileStream, ILog log)
        {
            try
            {
                // leaveOpen true keeps the caller's stream usable after the archive is disposed.
                using (var archive = new ZipArchive(fileStream, ZipArchiveMode.Read, true))
                {
                    // An archive with no entries passes, since the loop never runs.
                    foreach (var entry in archive.Entries)
                    {
                        // Step 3 - Ensure the file names match the expected pattern
                        var expectedPattern = @"^[^/\\:*?""<>|]+\.log(\.\d+)?$";
                        // For example, "agent.log.3" and "Agent.LOG" match, while "logs/agent.log"
                        // fails on its slash and "agent.txt" fails on its extension.
                        if (!Regex.IsMatch(entry.FullName, expectedPattern, RegexOptions.IgnoreCase))
                            return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // A corrupt archive raises its exception here and is reported as unexpected
                // content instead of being thrown.
                log?.Error($"IsExpectedZipFileContent failed. Exception = {e.Message}");
                return false;
            }
        }

        private static bool IsExceeded(long? fileSize, string fileContent)
        {
            if (fileSize > MaxFileSize)
                return true;

            return false;
        }

        private static bool IsValidSignature(Stream fileStream, byte[] expectedSignature, ILog log)
        {
            if (fileStream == null)
                throw new ArgumentNullException(nameof(fileStream));

            // This throws rather than returning false, so ValidateZipFile propagates a plain
            // Exception for such streams.
            if (!fileStream.CanRead || !fileStream.CanSeek)
            {
                var err = "Cannot access the filestream. The filestream fileStream must be readable and seekable.";
                log?.Error(err);

                throw new Exception(err);
            }

            try
            {
                if (expectedSignature != null)
                {
                    fileStream.Seek(0, SeekOrigin.Begin);
                    byte[] array1 = new byte[fileStream.Length];
                    int result = fileStream.Read(array1, 0, (int)fileStream.Length);

                    fileStream.Seek(0, SeekOrigin.Begin);
                    byte[] array = new byte[expectedSignature.Length];
                    // A stream shorter than the signature reads fewer bytes, so isRead is false
                    // and the method returns false.
                    bool isRead = fileStream.Read(array, 0, array.Length) == expectedSignature.Length;
                    bool isExpectedSignature = array.SequenceEqual(expectedSignature);
                    if (!(isRead && isExpectedSignature))
                    {
                        fileStream.Seek(0, SeekOrigin.Begin);
                        return false;
                    }

                    // Opening the archive parses its central directory, so a file with matching
                    // first bytes but a damaged or truncated body fails with InvalidDataException
                    // below.
                    fileStream.Seek(0, SeekOrigin.Begin);
                }

                // Compressed content must be in a zip file format.
                using (var archive = new ZipArchive(fileStream, ZipArchiveMode.Read, true))
                {
                    var msg = "Filestream fileStream zip file validation OK.";
                    log?.Debug(msg);
                }


                return true;
            }
            catch (InvalidDataException e)
            {
                var msg = $"InvalidDataException on filestream fileStream. Exception: {e.Message}";
                log?.Error(msg);
                return false;
            }
            catch (Exception exception)
            {
                var msg = $"InvalidDataException on filestream fileStream. Exception: {exception.Message}";
                log?.Error(msg);

                return false;
            }
        }
    }

    public static class DateTimeExtensions
    {
        public static string ToDateTimeStamp(this DateTime dateTime)
        {
            // The result always has nineteen characters with zero-padded fields and a 24-hour
            // clock, so stamps sort as text in time order.
            return dateTime.ToString("yyyy_MM_dd_HH_mm_ss");
        }
    }
}
