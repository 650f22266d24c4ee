/*
 * Points at an image by a string Id plus an integer Lun, and is the type held by
 * CreationData.ImageReference. Id starts as null and Lun as 0, so an unset Lun cannot be told
 * apart from a real 0.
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
    public class ImageDiskReference
    {
        string _id;
        int _lun;

        public ImageDiskReference() {  }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int Lun
        {
            get { return _lun; }
            set { _lun = value; }
        }

        
    }
}
