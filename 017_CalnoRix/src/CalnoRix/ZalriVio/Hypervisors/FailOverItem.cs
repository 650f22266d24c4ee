using System.Xml.Serialization;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Hypervisors
{
    /// <summary>
    /// One server of a site connection's fail-over list: its DNS name (the key), whether it is in
    /// use, and its place in the order the servers are tried (lowest first). Name and Address are
    /// the DNS name, IsEnabled is IsUse and Priority is Order, under the names other callers use.
    /// </summary>
    public class FailOverItem : IKeyedItem
    {
        public FailOverItem()
        {
        }

        public FailOverItem(string dns, bool isUse, int order)
        {
            DNS = dns;
            IsUse = isUse;
            Order = order;
        }

        [ConfigAttribute(NotNull = true, IsCollectionKey = true)]
        public string DNS { get; set; }

        [ConfigAttribute]
        public bool IsUse { get; set; }

        [ConfigAttribute]
        public int Order { get; set; }

        [XmlIgnore]
        public string Name => DNS;

        [XmlIgnore]
        public string Address => DNS;

        [XmlIgnore]
        public bool IsEnabled => IsUse;

        [XmlIgnore]
        public int Priority => Order;

        public string GetKey()
        {
            return DNS;
        }

        public void SynchronizeChanges(FailOverItem copy)
        {
            DNS = copy.DNS;
            IsUse = copy.IsUse;
            Order = copy.Order;
        }
    }
}
