/*
 * Base for external-utility handlers whose executable is downloaded over HTTPS when it is missing
 * locally. ObtainMissingFile builds the download address from GetUtilityName, and
 * DownloadVersionUsingHttp streams the response into the given path. GetDirectoryToSave places
 * these files in a Sysinternals subfolder of the base save directory.
 */
using System;
using System.IO;
using System.Net;

namespace CalnoRix.ZalriVio.Instructions
{
    public abstract class SysinternalsUtilityEventHandler : ExternalUtilityEventHandler
    {
        protected SysinternalsUtilityEventHandler()
        {

        }

        protected override void ObtainMissingFile(string path)
        {
            // The OR adds TLS 1.2 to the process-wide ServicePointManager setting without removing
            // protocols already enabled, before the request below is made.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            DownloadVersionUsingHttp(path,
                string.Format(@"https://live.sysinternals.com/{0}.exe",
                                GetUtilityName()));
        }

        #region HTTP
        protected string DownloadVersionUsingHttp(string path, string uri)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(uri);
                HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();

                // If the response has no Content-length header, Get returns null and double.Parse
                // throws; the catch below wraps that failure.
                double totalBytes = double.Parse(response.Headers.Get("Content-length"));
                FileInfo downloadedFileInfo = new FileInfo(path);

                // The parent directory is created first, because the FileStream below cannot open
                // a file in a folder that does not exist.
                if (!Directory.Exists(downloadedFileInfo.DirectoryName))
                    Directory.CreateDirectory(downloadedFileInfo.DirectoryName);

                using (Stream smRespStream = response.GetResponseStream())
                {
                    long fileSize = 0;
                    const int bufferSize = 2048;
                    byte[] byBuffer = new byte[bufferSize];
                    using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate))
                    {
                        int actualLength;
                        // Copies in 2048-byte chunks until Read returns 0 at the end of the
                        // response stream.
                        while ((actualLength = smRespStream.Read(byBuffer, 0, bufferSize)) > 0)
                        {
                            fs.Write(byBuffer, 0, actualLength);
                            fileSize += actualLength;
                        }
                        fs.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether from the network, the header or the disk, is rethrown as
                // one Exception naming the target path, with the original kept as the inner
                // exception.
                throw new Exception(string.Format("Failed copying the file to: {0}\r\n", path), ex);
            }

            return path;
        }

        protected override string GetDirectoryToSave()
        {
            string directory = base.GetDirectoryToSave();
            directory += @"\Sysinternals";
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            return directory;
        }

        #endregion
    }
}
