using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace HorizonViewAccessor.ViewApiService
{
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class GlobalEntitlement_GetSummaryViewRequestType : INotifyPropertyChanged
    {
        private ManagedObjectReference _thisField;

        private GlobalEntitlementId idField;

        [XmlElement(Order = 0)]
        public ManagedObjectReference _this
        {
            get
            {
                return _thisField;
            }
            set
            {
                _thisField = value;
                RaisePropertyChanged("_this");
            }
        }

        [XmlElement(Order = 1)]
        public GlobalEntitlementId id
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

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
