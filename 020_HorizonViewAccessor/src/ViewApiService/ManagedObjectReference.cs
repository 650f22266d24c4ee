using System;
using System.Xml.Serialization;

namespace HorizonViewAccessor.ViewApiService
{
    /// <summary>
    /// Names the server-side object an operation is called on: its type and its value, sent as
    /// the _this argument of every View API call.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "urn:vdi")]
    public partial class ManagedObjectReference
    {
        [XmlAttribute]
        public string type { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
