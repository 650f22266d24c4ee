/*
 * Holds a site's id, name, description and global flag. It uses only data-contract attributes, so
 * property names are the wire names.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Sites.Data
{
    [DataContract]
    public class Site
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool IsGlobal { get; set; }        
    }
}
