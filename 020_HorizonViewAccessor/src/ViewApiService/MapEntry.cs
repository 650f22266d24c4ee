using System;
using System.Xml.Serialization;

namespace HorizonViewAccessor.ViewApiService
{
    /// <summary>
    /// One key and value of an update list: the key is the dotted path of the setting, the value
    /// its new value.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "urn:vdi")]
    public partial class MapEntry : DynamicData
    {
        private string keyField;

        private object valueField;

        [XmlElement(Order = 0)]
        public string key
        {
            get
            {
                return keyField;
            }
            set
            {
                keyField = value;
                RaisePropertyChanged("key");
            }
        }

        [XmlElement(Order = 1)]
        public object value
        {
            get
            {
                return valueField;
            }
            set
            {
                valueField = value;
                RaisePropertyChanged("value");
            }
        }
    }
}
