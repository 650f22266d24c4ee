/*
 * Holds how a managed disk's content was created, as seven independent settable values, one of
 * them a nested ImageDiskReference. Nothing is checked or derived: each setter stores its value as
 * given and each getter returns it. Unset strings and the image reference read as null, and the
 * upload size reads as 0.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AzureCloud.API;
using AzureCloud.API.Utils;
using AzureCloud.API.Extensions;
using AzureCloud.API.Models.AppServices;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.SqlServers;
using AzureCloud.API.Models.Subscriptions;

namespace AzureCloud.API.Models.ManagedDisks
{
    public class CreationData
    {
        string _createOption;
        /// <summary>
        /// Null until assigned, so readers must check it before reading Id or Lun.
        /// </summary>
        ImageDiskReference _imageReference;
        string _sourceResourceId;
        string _sourceUniqueId;
        string _sourceUri;
        string _storageAccountId;
        /// <summary>
        /// A long, so sizes above the int range (about 2 GB) fit without overflow; it stays 0 when
        /// never set.
        /// </summary>
        long _uploadSizeBytes;

        public CreationData() {  }

        public string CreateOption
        {
            get { return _createOption; }
            set { _createOption = value; }
        }
        public ImageDiskReference ImageReference
        {
            get { return _imageReference; }
            set { _imageReference = value; }
        }

        public string SourceResourceId
        {
            get { return _sourceResourceId; }
            set { _sourceResourceId = value; }
        }

        public string SourceUniqueId
        {
            get { return _sourceUniqueId; }
            set { _sourceUniqueId = value; }
        }

        public string SourceUri
        {
            get { return _sourceUri; }
            set { _sourceUri = value; }
        }

        public string StorageAccountId
        {
            get { return _storageAccountId; }
            set { _storageAccountId = value; }
        }

        public long UploadSizeBytes
        {
            get { return _uploadSizeBytes; }
            set { _uploadSizeBytes = value; }
        }

        
    }
}
