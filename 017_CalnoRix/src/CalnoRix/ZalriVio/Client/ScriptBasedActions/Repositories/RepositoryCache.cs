using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Store.Domain;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories
{
    /// <summary>
    /// A repository's cache file: its store descriptor and its script descriptors, written as one
    /// data contract. A file that does not exist yet opens as an empty cache.
    /// </summary>
    [DataContract]
    public class RepositoryCache
    {
        private readonly string _path;

        public RepositoryCache(string path)
        {
            _path = path;
            SBACollection = new SBADescriptorCollection();
        }

        [DataMember]
        public StoreDescriptor StoreDescriptor { get; private set; }

        [DataMember]
        public SBADescriptorCollection SBACollection { get; private set; }

        public void Open()
        {
            if (!File.Exists(_path))
                return;

            using (var stream = File.OpenRead(_path))
            {
                var stored = (RepositoryCache)new DataContractSerializer(typeof(RepositoryCache)).ReadObject(stream);
                StoreDescriptor = stored.StoreDescriptor;
                SBACollection = stored.SBACollection ?? new SBADescriptorCollection();
            }
        }

        public void Fill(StoreDescriptor storeDescriptor, IEnumerable<SBADescriptor> descriptors)
        {
            StoreDescriptor = storeDescriptor;
            SBACollection = new SBADescriptorCollection(new List<SBADescriptor>(descriptors));
        }

        public void Save()
        {
            using (var stream = File.Create(_path))
            {
                new DataContractSerializer(typeof(RepositoryCache)).WriteObject(stream, this);
            }
        }
    }
}
