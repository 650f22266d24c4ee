using System;
using System.Xml.Serialization;

namespace HorizonViewAccessor.ViewApiService
{
    /// <summary>
    /// Base of the ids of the View API's entities: each carries the id string the server gave the
    /// entity.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "urn:vdi")]
    public partial class EntityId : DynamicData
    {
        private string idField;

        [XmlElement(Order = 0)]
        public string id
        {
            get
            {
                return idField;
            }
            set
            {
                idField = value;
                RaisePropertyChanged("id");
            }
        }
    }
}
