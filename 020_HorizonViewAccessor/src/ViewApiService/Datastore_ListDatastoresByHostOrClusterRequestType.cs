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
    public class Datastore_ListDatastoresByHostOrClusterRequestType : INotifyPropertyChanged
    {
        private ManagedObjectReference _thisField;

        private HostOrClusterId hostOrClusterField;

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
        public HostOrClusterId hostOrCluster
        {
            get => hostOrClusterField;
            set
            {
                hostOrClusterField = value;
                RaisePropertyChanged("hostOrCluster");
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
