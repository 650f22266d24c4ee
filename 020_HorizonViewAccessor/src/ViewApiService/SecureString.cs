using System;
using System.Xml.Serialization;

namespace HorizonViewAccessor.ViewApiService
{
    /// <summary>
    /// A password as the View API takes it at login: the text in UTF-8.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "urn:vdi")]
    public partial class SecureString : DynamicData
    {
        private string utf8StringField;

        [XmlElement(Order = 0)]
        public string utf8String
        {
            get
            {
                return utf8StringField;
            }
            set
            {
                utf8StringField = value;
                RaisePropertyChanged("utf8String");
            }
        }
    }
}
