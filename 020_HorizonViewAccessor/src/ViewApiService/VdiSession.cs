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
    public class SessionGlobalSummaryView : DynamicData
    {
        private SessionId idField;

        private SessionGlobalNamesData namesDataField;

        private SessionGlobalReferenceData referenceDataField;

        private SessionData sessionDataField;

        public SessionGlobalSummaryView()
        {
        }

        [XmlElement(Order = 0)]
        public SessionId id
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

        [XmlElement(Order = 1)]
        public SessionGlobalNamesData namesData
        {
            get
            {
                return namesDataField;
            }
            set
            {
                namesDataField = value;
                RaisePropertyChanged("namesData");
            }
        }

        [XmlElement(Order = 2)]
        public SessionGlobalReferenceData referenceData
        {
            get
            {
                return referenceDataField;
            }
            set
            {
                referenceDataField = value;
                RaisePropertyChanged("referenceData");
            }
        }

        [XmlElement(Order = 3)]
        public SessionData sessionData
        {
            get
            {
                return sessionDataField;
            }
            set
            {
                sessionDataField = value;
                RaisePropertyChanged("sessionData");
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class SessionId : EntityId
    {
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class SessionGlobalNamesData : DynamicData
    {
        private SessionNamesData baseNamesField;

        private string entitlementNameField;

        private string[] applicationEntitlementNamesField;

        private string siteNameField;

        private string brokeringPodNameField;

        private string podNameField;

        public SessionGlobalNamesData()
        {
        }

        [XmlElement(Order = 0)]
        public SessionNamesData baseNames
        {
            get
            {
                return baseNamesField;
            }
            set
            {
                baseNamesField = value;
                RaisePropertyChanged("baseNames");
            }
        }

        [XmlElement(Order = 1)]
        public string entitlementName
        {
            get
            {
                return entitlementNameField;
            }
            set
            {
                entitlementNameField = value;
                RaisePropertyChanged("entitlementName");
            }
        }

        [XmlElement("applicationEntitlementNames", Order = 2)]
        public string[] applicationEntitlementNames
        {
            get
            {
                return applicationEntitlementNamesField;
            }
            set
            {
                applicationEntitlementNamesField = value;
                RaisePropertyChanged("applicationEntitlementNames");
            }
        }

        [XmlElement(Order = 3)]
        public string siteName
        {
            get
            {
                return siteNameField;
            }
            set
            {
                siteNameField = value;
                RaisePropertyChanged("siteName");
            }
        }

        [XmlElement(Order = 4)]
        public string brokeringPodName
        {
            get
            {
                return brokeringPodNameField;
            }
            set
            {
                brokeringPodNameField = value;
                RaisePropertyChanged("brokeringPodName");
            }
        }

        [XmlElement(Order = 5)]
        public string podName
        {
            get
            {
                return podNameField;
            }
            set
            {
                podNameField = value;
                RaisePropertyChanged("podName");
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class SessionNamesData : DynamicData
    {
        private string userNameField;

        private string machineOrRDSServerNameField;

        private string machineOrRDSServerDNSField;

        private string agentVersionField;

        private string desktopPoolCNField;

        private string desktopNameField;

        private string desktopTypeField;

        private string desktopSourceField;

        private string farmNameField;

        private string clientLocationIDField;

        private string clientTypeField;

        private string clientAddressField;

        private string clientNameField;

        private string clientVersionField;

        private string securityGatewayDNSField;

        private string securityGatewayAddressField;

        private string securityGatewayLocationField;

        private string[] applicationNamesField;

        public SessionNamesData()
        {
        }

        [XmlElement(Order = 0)]
        public string userName
        {
            get
            {
                return userNameField;
            }
            set
            {
                userNameField = value;
                RaisePropertyChanged("userName");
            }
        }

        [XmlElement(Order = 1)]
        public string machineOrRDSServerName
        {
            get
            {
                return machineOrRDSServerNameField;
            }
            set
            {
                machineOrRDSServerNameField = value;
                RaisePropertyChanged("machineOrRDSServerName");
            }
        }

        [XmlElement(Order = 2)]
        public string machineOrRDSServerDNS
        {
            get
            {
                return machineOrRDSServerDNSField;
            }
            set
            {
                machineOrRDSServerDNSField = value;
                RaisePropertyChanged("machineOrRDSServerDNS");
            }
        }

        [XmlElement(Order = 3)]
        public string agentVersion
        {
            get
            {
                return agentVersionField;
            }
            set
            {
                agentVersionField = value;
                RaisePropertyChanged("agentVersion");
            }
        }

        [XmlElement(Order = 4)]
        public string desktopPoolCN
        {
            get
            {
                return desktopPoolCNField;
            }
            set
            {
                desktopPoolCNField = value;
                RaisePropertyChanged("desktopPoolCN");
            }
        }

        [XmlElement(Order = 5)]
        public string desktopName
        {
            get
            {
                return desktopNameField;
            }
            set
            {
                desktopNameField = value;
                RaisePropertyChanged("desktopName");
            }
        }

        [XmlElement(Order = 6)]
        public string desktopType
        {
            get
            {
                return desktopTypeField;
            }
            set
            {
                desktopTypeField = value;
                RaisePropertyChanged("desktopType");
            }
        }

        [XmlElement(Order = 7)]
        public string desktopSource
        {
            get
            {
                return desktopSourceField;
            }
            set
            {
                desktopSourceField = value;
                RaisePropertyChanged("desktopSource");
            }
        }

        [XmlElement(Order = 8)]
        public string farmName
        {
            get
            {
                return farmNameField;
            }
            set
            {
                farmNameField = value;
                RaisePropertyChanged("farmName");
            }
        }

        [XmlElement(Order = 9)]
        public string clientLocationID
        {
            get
            {
                return clientLocationIDField;
            }
            set
            {
                clientLocationIDField = value;
                RaisePropertyChanged("clientLocationID");
            }
        }

        [XmlElement(Order = 10)]
        public string clientType
        {
            get
            {
                return clientTypeField;
            }
            set
            {
                clientTypeField = value;
                RaisePropertyChanged("clientType");
            }
        }

        [XmlElement(Order = 11)]
        public string clientAddress
        {
            get
            {
                return clientAddressField;
            }
            set
            {
                clientAddressField = value;
                RaisePropertyChanged("clientAddress");
            }
        }

        [XmlElement(Order = 12)]
        public string clientName
        {
            get
            {
                return clientNameField;
            }
            set
            {
                clientNameField = value;
                RaisePropertyChanged("clientName");
            }
        }

        [XmlElement(Order = 13)]
        public string clientVersion
        {
            get
            {
                return clientVersionField;
            }
            set
            {
                clientVersionField = value;
                RaisePropertyChanged("clientVersion");
            }
        }

        [XmlElement(Order = 14)]
        public string securityGatewayDNS
        {
            get
            {
                return securityGatewayDNSField;
            }
            set
            {
                securityGatewayDNSField = value;
                RaisePropertyChanged("securityGatewayDNS");
            }
        }

        [XmlElement(Order = 15)]
        public string securityGatewayAddress
        {
            get
            {
                return securityGatewayAddressField;
            }
            set
            {
                securityGatewayAddressField = value;
                RaisePropertyChanged("securityGatewayAddress");
            }
        }

        [XmlElement(Order = 16)]
        public string securityGatewayLocation
        {
            get
            {
                return securityGatewayLocationField;
            }
            set
            {
                securityGatewayLocationField = value;
                RaisePropertyChanged("securityGatewayLocation");
            }
        }

        [XmlElement("applicationNames", Order = 17)]
        public string[] applicationNames
        {
            get
            {
                return applicationNamesField;
            }
            set
            {
                applicationNamesField = value;
                RaisePropertyChanged("applicationNames");
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class SessionGlobalReferenceData : DynamicData
    {
        private UserOrGroupId userField;

        private UserOrGroupId brokerUserField;

        private GlobalEntitlementId globalEntitlementField;

        private GlobalApplicationEntitlementId globalApplicationEntitlementField;

        private GlobalApplicationEntitlementId[] globalApplicationEntitlementsField;

        private SiteId siteField;

        private PodId brokeringPodField;

        private PodId podField;

        private SessionLocalReferenceData localReferenceDataField;

        public SessionGlobalReferenceData()
        {
        }

        [XmlElement(Order = 0)]
        public UserOrGroupId user
        {
            get
            {
                return userField;
            }
            set
            {
                userField = value;
                RaisePropertyChanged("user");
            }
        }

        [XmlElement(Order = 1)]
        public UserOrGroupId brokerUser
        {
            get
            {
                return brokerUserField;
            }
            set
            {
                brokerUserField = value;
                RaisePropertyChanged("brokerUser");
            }
        }

        [XmlElement(Order = 2)]
        public GlobalEntitlementId globalEntitlement
        {
            get
            {
                return globalEntitlementField;
            }
            set
            {
                globalEntitlementField = value;
                RaisePropertyChanged("globalEntitlement");
            }
        }

        [XmlElement(Order = 3)]
        public GlobalApplicationEntitlementId globalApplicationEntitlement
        {
            get
            {
                return globalApplicationEntitlementField;
            }
            set
            {
                globalApplicationEntitlementField = value;
                RaisePropertyChanged("globalApplicationEntitlement");
            }
        }

        [XmlElement("globalApplicationEntitlements", Order = 4)]
        public GlobalApplicationEntitlementId[] globalApplicationEntitlements
        {
            get
            {
                return globalApplicationEntitlementsField;
            }
            set
            {
                globalApplicationEntitlementsField = value;
                RaisePropertyChanged("globalApplicationEntitlements");
            }
        }

        [XmlElement(Order = 5)]
        public SiteId site
        {
            get
            {
                return siteField;
            }
            set
            {
                siteField = value;
                RaisePropertyChanged("site");
            }
        }

        [XmlElement(Order = 6)]
        public PodId brokeringPod
        {
            get
            {
                return brokeringPodField;
            }
            set
            {
                brokeringPodField = value;
                RaisePropertyChanged("brokeringPod");
            }
        }

        [XmlElement(Order = 7)]
        public PodId pod
        {
            get
            {
                return podField;
            }
            set
            {
                podField = value;
                RaisePropertyChanged("pod");
            }
        }

        [XmlElement(Order = 8)]
        public SessionLocalReferenceData localReferenceData
        {
            get
            {
                return localReferenceDataField;
            }
            set
            {
                localReferenceDataField = value;
                RaisePropertyChanged("localReferenceData");
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class UserOrGroupId : EntityId
    {
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class GlobalEntitlementId : EntityId
    {
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class GlobalApplicationEntitlementId : EntityId
    {
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class SiteId : EntityId
    {
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class PodId : EntityId
    {
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class SessionLocalReferenceData : DynamicData
    {
        private UserOrGroupId userField;

        private UserOrGroupId brokerUserField;

        private UserOrGroupId[] groupsField;

        private AccessGroupId accessGroupField;

        private DesktopId desktopField;

        private FarmId farmField;

        private MachineId machineField;

        private RDSServerId rdsServerField;

        public SessionLocalReferenceData()
        {
        }

        [XmlElement(Order = 0)]
        public UserOrGroupId user
        {
            get
            {
                return userField;
            }
            set
            {
                userField = value;
                RaisePropertyChanged("user");
            }
        }

        [XmlElement(Order = 1)]
        public UserOrGroupId brokerUser
        {
            get
            {
                return brokerUserField;
            }
            set
            {
                brokerUserField = value;
                RaisePropertyChanged("brokerUser");
            }
        }

        [XmlElement("groups", Order = 2)]
        public UserOrGroupId[] groups
        {
            get
            {
                return groupsField;
            }
            set
            {
                groupsField = value;
                RaisePropertyChanged("groups");
            }
        }

        [XmlElement(Order = 3)]
        public AccessGroupId accessGroup
        {
            get
            {
                return accessGroupField;
            }
            set
            {
                accessGroupField = value;
                RaisePropertyChanged("accessGroup");
            }
        }

        [XmlElement(Order = 4)]
        public DesktopId desktop
        {
            get
            {
                return desktopField;
            }
            set
            {
                desktopField = value;
                RaisePropertyChanged("desktop");
            }
        }

        [XmlElement(Order = 5)]
        public FarmId farm
        {
            get
            {
                return farmField;
            }
            set
            {
                farmField = value;
                RaisePropertyChanged("farm");
            }
        }

        [XmlElement(Order = 6)]
        public MachineId machine
        {
            get
            {
                return machineField;
            }
            set
            {
                machineField = value;
                RaisePropertyChanged("machine");
            }
        }

        [XmlElement(Order = 7)]
        public RDSServerId rdsServer
        {
            get
            {
                return rdsServerField;
            }
            set
            {
                rdsServerField = value;
                RaisePropertyChanged("rdsServer");
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class AccessGroupId : EntityId
    {
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class DesktopId : EntityId
    {
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class FarmId : EntityId
    {
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class MachineId : EntityId
    {
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class RDSServerId : EntityId
    {
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class SessionData : DynamicData
    {
        private string sessionTypeField;

        private string sessionProtocolField;

        private string sessionStateField;

        private DateTime startTimeField;

        private bool startTimeFieldSpecified;

        private DateTime disconnectTimeField;

        private bool disconnectTimeFieldSpecified;

        private long lastSessionDurationMSField;

        private bool lastSessionDurationMSFieldSpecified;

        private bool brokeredRemotelyField;

        private bool brokeredRemotelyFieldSpecified;

        private bool resourcedRemotelyField;

        private bool unauthenticatedField;

        private bool unauthenticatedFieldSpecified;

        private long idleDurationField;

        private bool idleDurationFieldSpecified;

        public SessionData()
        {
        }

        [XmlElement(Order = 0)]
        public string sessionType
        {
            get
            {
                return sessionTypeField;
            }
            set
            {
                sessionTypeField = value;
                RaisePropertyChanged("sessionType");
            }
        }

        [XmlElement(Order = 1)]
        public string sessionProtocol
        {
            get
            {
                return sessionProtocolField;
            }
            set
            {
                sessionProtocolField = value;
                RaisePropertyChanged("sessionProtocol");
            }
        }

        [XmlElement(Order = 2)]
        public string sessionState
        {
            get
            {
                return sessionStateField;
            }
            set
            {
                sessionStateField = value;
                RaisePropertyChanged("sessionState");
            }
        }

        [XmlElement(Order = 3)]
        public DateTime startTime
        {
            get
            {
                return startTimeField;
            }
            set
            {
                startTimeField = value;
                RaisePropertyChanged("startTime");
            }
        }

        [XmlIgnore]
        public bool startTimeSpecified
        {
            get
            {
                return startTimeFieldSpecified;
            }
            set
            {
                startTimeFieldSpecified = value;
                RaisePropertyChanged("startTimeSpecified");
            }
        }

        [XmlElement(Order = 4)]
        public DateTime disconnectTime
        {
            get
            {
                return disconnectTimeField;
            }
            set
            {
                disconnectTimeField = value;
                RaisePropertyChanged("disconnectTime");
            }
        }

        [XmlIgnore]
        public bool disconnectTimeSpecified
        {
            get
            {
                return disconnectTimeFieldSpecified;
            }
            set
            {
                disconnectTimeFieldSpecified = value;
                RaisePropertyChanged("disconnectTimeSpecified");
            }
        }

        [XmlElement(Order = 5)]
        public long lastSessionDurationMS
        {
            get
            {
                return lastSessionDurationMSField;
            }
            set
            {
                lastSessionDurationMSField = value;
                RaisePropertyChanged("lastSessionDurationMS");
            }
        }

        [XmlIgnore]
        public bool lastSessionDurationMSSpecified
        {
            get
            {
                return lastSessionDurationMSFieldSpecified;
            }
            set
            {
                lastSessionDurationMSFieldSpecified = value;
                RaisePropertyChanged("lastSessionDurationMSSpecified");
            }
        }

        [XmlElement(Order = 6)]
        public bool brokeredRemotely
        {
            get
            {
                return brokeredRemotelyField;
            }
            set
            {
                brokeredRemotelyField = value;
                RaisePropertyChanged("brokeredRemotely");
            }
        }

        [XmlIgnore]
        public bool brokeredRemotelySpecified
        {
            get
            {
                return brokeredRemotelyFieldSpecified;
            }
            set
            {
                brokeredRemotelyFieldSpecified = value;
                RaisePropertyChanged("brokeredRemotelySpecified");
            }
        }

        [XmlElement(Order = 7)]
        public bool resourcedRemotely
        {
            get
            {
                return resourcedRemotelyField;
            }
            set
            {
                resourcedRemotelyField = value;
                RaisePropertyChanged("resourcedRemotely");
            }
        }

        [XmlElement(Order = 8)]
        public bool unauthenticated
        {
            get
            {
                return unauthenticatedField;
            }
            set
            {
                unauthenticatedField = value;
                RaisePropertyChanged("unauthenticated");
            }
        }

        [XmlIgnore]
        public bool unauthenticatedSpecified
        {
            get
            {
                return unauthenticatedFieldSpecified;
            }
            set
            {
                unauthenticatedFieldSpecified = value;
                RaisePropertyChanged("unauthenticatedSpecified");
            }
        }

        [XmlElement(Order = 9)]
        public long idleDuration
        {
            get
            {
                return idleDurationField;
            }
            set
            {
                idleDurationField = value;
                RaisePropertyChanged("idleDuration");
            }
        }

        [XmlIgnore]
        public bool idleDurationSpecified
        {
            get
            {
                return idleDurationFieldSpecified;
            }
            set
            {
                idleDurationFieldSpecified = value;
                RaisePropertyChanged("idleDurationSpecified");
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [XmlType(Namespace = "urn:vdi")]
    public class SessionLocalSummaryView : DynamicData
    {
        private SessionId idField;

        private SessionNamesData namesDataField;

        private SessionLocalReferenceData referenceDataField;

        private SessionData sessionDataField;

        public SessionLocalSummaryView()
        {
        }

        [XmlElement(Order = 0)]
        public SessionId id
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

        [XmlElement(Order = 1)]
        public SessionNamesData namesData
        {
            get
            {
                return namesDataField;
            }
            set
            {
                namesDataField = value;
                RaisePropertyChanged("namesData");
            }
        }

        [XmlElement(Order = 2)]
        public SessionLocalReferenceData referenceData
        {
            get
            {
                return referenceDataField;
            }
            set
            {
                referenceDataField = value;
                RaisePropertyChanged("referenceData");
            }
        }

        [XmlElement(Order = 3)]
        public SessionData sessionData
        {
            get
            {
                return sessionDataField;
            }
            set
            {
                sessionDataField = value;
                RaisePropertyChanged("sessionData");
            }
        }
    }
}
