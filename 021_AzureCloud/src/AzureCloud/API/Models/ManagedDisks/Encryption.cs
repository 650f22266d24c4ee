/*
 * Holds a disk's encryption choice as two strings, an encryption set id and a type, each stored
 * unchanged. Nothing ties them together, so any id can be paired with any type, and both start as
 * null.
 */
using System;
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
    public class Encryption
    {
        string _diskEncryptionSetId;
        string _type;

        public Encryption() {  }

        public string DiskEncryptionSetId
        {
            get { return _diskEncryptionSetId; }
            set { _diskEncryptionSetId = value; }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        
    }
}
