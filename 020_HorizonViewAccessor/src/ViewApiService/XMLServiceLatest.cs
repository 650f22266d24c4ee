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
    public class AuthenticationManager_LoginByTokenRequestType : INotifyPropertyChanged
    {
        private ManagedObjectReference _thisField;

        private JwtTokenData dataField;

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
        public JwtTokenData data
        {
            get
            {
                return dataField;
            }
            set
            {
                dataField = value;
                RaisePropertyChanged("data");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class AuthenticationManager_LoginRequestType : INotifyPropertyChanged
    {
        private ManagedObjectReference _thisField;

        private SecureString passwordField;

        private string usernameField;

        private string domainField;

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
        public string username
        {
            get
            {
                return usernameField;
            }
            set
            {
                usernameField = value;
                RaisePropertyChanged("username");
            }
        }

        [XmlElement(Order = 2)]
        public SecureString password
        {
            get
            {
                return passwordField;
            }
            set
            {
                passwordField = value;
                RaisePropertyChanged("password");
            }
        }

        [XmlElement(Order = 3)]
        public string domain
        {
            get
            {
                return domainField;
            }
            set
            {
                domainField = value;
                RaisePropertyChanged("domain");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlInclude(typeof(LogCollectorFault))]
    [XmlInclude(typeof(PartialFailureFault))]
    [XmlType(Namespace = "urn:vdi")]
    public class ViewServerFault : MethodFault
    {
        private string errorMessageField;

        [XmlElement(Order = 0)]
        public string errorMessage
        {
            get
            {
                return errorMessageField;
            }
            set
            {
                errorMessageField = value;
                RaisePropertyChanged("errorMessage");
            }
        }
    }
}
