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
    public class AdminUserOrGroupLoginView : DynamicData
    {
        private UserOrGroupId idField;

        private AdminUserOrGroupPrivilegesInfo[] privilegesInfoField;

        private bool helpdeskAdminField;

        private bool helpdeskAdminFieldSpecified;

        public AdminUserOrGroupLoginView()
        {
        }

        [XmlElement(Order = 0)]
        public UserOrGroupId id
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

        [XmlElement("privilegesInfo", Order = 1)]
        public AdminUserOrGroupPrivilegesInfo[] privilegesInfo
        {
            get
            {
                return privilegesInfoField;
            }
            set
            {
                privilegesInfoField = value;
                RaisePropertyChanged("privilegesInfo");
            }
        }

        [XmlElement(Order = 2)]
        public bool helpdeskAdmin
        {
            get
            {
                return helpdeskAdminField;
            }
            set
            {
                helpdeskAdminField = value;
                RaisePropertyChanged("helpdeskAdmin");
            }
        }

        [XmlIgnore]
        public bool helpdeskAdminSpecified
        {
            get
            {
                return helpdeskAdminFieldSpecified;
            }
            set
            {
                helpdeskAdminFieldSpecified = value;
                RaisePropertyChanged("helpdeskAdminSpecified");
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class AdminUserOrGroupPrivilegesInfo : DynamicData
    {
        private AccessGroupId accessGroupIdField;

        private string accessGroupNameField;

        private string[] privilegesField;

        private AccessGroupSummaryView[] childrenField;

        public AdminUserOrGroupPrivilegesInfo()
        {
        }

        [XmlElement(Order = 0)]
        public AccessGroupId accessGroupId
        {
            get
            {
                return accessGroupIdField;
            }
            set
            {
                accessGroupIdField = value;
                RaisePropertyChanged("accessGroupId");
            }
        }

        [XmlElement(Order = 1)]
        public string accessGroupName
        {
            get
            {
                return accessGroupNameField;
            }
            set
            {
                accessGroupNameField = value;
                RaisePropertyChanged("accessGroupName");
            }
        }

        [XmlElement("privileges", Order = 2)]
        public string[] privileges
        {
            get
            {
                return privilegesField;
            }
            set
            {
                privilegesField = value;
                RaisePropertyChanged("privileges");
            }
        }

        [XmlElement("children", Order = 3)]
        public AccessGroupSummaryView[] children
        {
            get
            {
                return childrenField;
            }
            set
            {
                childrenField = value;
                RaisePropertyChanged("children");
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class AccessGroupSummaryView : DynamicData
    {
        private string nameField;

        private AccessGroupId idField;

        public AccessGroupSummaryView()
        {
        }

        [XmlElement(Order = 0)]
        public string name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
                RaisePropertyChanged("name");
            }
        }

        [XmlElement(Order = 1)]
        public AccessGroupId id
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

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class ADUserChangePasswordSpec : DynamicData
    {
        private string domainField;

        private string usernameField;

        private SecureString oldPasswordField;

        private SecureString newPasswordField;

        private string protectedPasswordKeyField;

        private string keyIdField;

        public ADUserChangePasswordSpec()
        {
        }

        [XmlElement(Order = 0)]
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
        public SecureString oldPassword
        {
            get
            {
                return oldPasswordField;
            }
            set
            {
                oldPasswordField = value;
                RaisePropertyChanged("oldPassword");
            }
        }

        [XmlElement(Order = 3)]
        public SecureString newPassword
        {
            get
            {
                return newPasswordField;
            }
            set
            {
                newPasswordField = value;
                RaisePropertyChanged("newPassword");
            }
        }

        [XmlElement(Order = 4)]
        public string protectedPasswordKey
        {
            get
            {
                return protectedPasswordKeyField;
            }
            set
            {
                protectedPasswordKeyField = value;
                RaisePropertyChanged("protectedPasswordKey");
            }
        }

        [XmlElement(Order = 5)]
        public string keyId
        {
            get
            {
                return keyIdField;
            }
            set
            {
                keyIdField = value;
                RaisePropertyChanged("keyId");
            }
        }
    }
}
