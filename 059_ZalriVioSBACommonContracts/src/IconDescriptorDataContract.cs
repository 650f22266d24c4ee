using System.Runtime.Serialization;

namespace ZalriVio.SBA.Common.Contracts
{
    /// <summary>
    /// The icon of a script action: its encoded data and the kind of data it holds.
    /// </summary>
    [DataContract]
    public class IconDescriptorDataContract
    {
        [DataMember(Order = 1)]
        public string IconData { get; set; }

        [DataMember(Order = 2)]
        public ushort IconType { get; set; }
    }
}
