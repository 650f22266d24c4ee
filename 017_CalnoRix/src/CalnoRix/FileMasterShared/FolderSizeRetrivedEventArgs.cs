using System;
using Dashboards.Shared;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// The size of one folder of one machine, as the machine reported it for a folder size request.
    /// </summary>
    public class FolderSizeRetrivedEventArgs : EventArgs
    {
        public FolderSizeRetrivedEventArgs()
        {
        }

        public FolderSizeRetrivedEventArgs(FolderSizeRequest request, string folderRelativePath, long size, ProviderDescriptor descriptor)
        {
            Request = request;
            FolderRelativePath = folderRelativePath;
            Size = size;
            Descriptor = descriptor;
        }

        public FolderSizeRequest Request { get; set; }

        public ProviderDescriptor Descriptor { get; set; }

        public string FolderRelativePath { get; set; }

        public long Size { get; set; }
    }
}
