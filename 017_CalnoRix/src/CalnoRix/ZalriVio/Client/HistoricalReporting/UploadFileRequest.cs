using System.IO;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    /// <summary>
    /// One file for an IFileUploader: the file's description, its content, the caller's state and
    /// the folder it is written to.
    /// </summary>
    public class UploadFileRequest
    {
        public InputFileForUpload File { get; set; }
        public Stream Stream { get; set; }
        public object State { get; set; }
        public string TargetPath { get; set; }
    }
}
