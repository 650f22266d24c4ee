using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace HorizonViewAccessor.ViewApiService
{
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:vdi")]
    public class Datastore_GetUsageRequestType : INotifyPropertyChanged
    {
        private ManagedObjectReference _thisField;

        private DatastoreId idField;

        public event PropertyChangedEventHandler PropertyChanged;

        [XmlElement(Order = 0)]
        public ManagedObjectReference _this
        {
            get => _thisField;
            set
            {
                _thisField = value;
                RaisePropertyChanged("_this");
            }
        }

        [XmlElement(Order = 1)]
        public DatastoreId id
        {
            get => idField;
            set
            {
                idField = value;
                RaisePropertyChanged("id");
            }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
