namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class GlobalSettingsGeneralData : DynamicData {
        
        private string clientMaxSessionTimePolicyField;
        
        private int clientMaxSessionTimeMinutesField;
        
        private bool clientMaxSessionTimeMinutesFieldSpecified;
        
        private string clientIdleSessionTimeoutPolicyField;
        
        private int clientIdleSessionTimeoutMinutesField;
        
        private bool clientIdleSessionTimeoutMinutesFieldSpecified;
        
        private int clientSessionTimeoutMinutesField;
        
        private string desktopSSOTimeoutPolicyField;
        
        private int desktopSSOTimeoutMinutesField;
        
        private bool desktopSSOTimeoutMinutesFieldSpecified;
        
        private string applicationSSOTimeoutPolicyField;
        
        private int applicationSSOTimeoutMinutesField;
        
        private bool applicationSSOTimeoutMinutesFieldSpecified;
        
        private int viewAPISessionTimeoutMinutesField;
        
        private bool displayPreLoginMessageField;
        
        private bool displayPreLoginMessageFieldSpecified;
        
        private string preLoginMessageField;
        
        private bool displayWarningBeforeForcedLogoffField;
        
        private int forcedLogoffTimeoutMinutesField;
        
        private bool forcedLogoffTimeoutMinutesFieldSpecified;
        
        private string forcedLogoffMessageField;
        
        private bool enableServerInSingleUserModeField;
        
        private bool storeCALOnBrokerField;
        
        private bool storeCALOnBrokerFieldSpecified;
        
        private bool storeCALOnClientField;
        
        private bool storeCALOnClientFieldSpecified;
        
        private bool enableUIUsernameCachingField;
        
        private bool enableUIUsernameCachingFieldSpecified;
        
        private int consoleSessionTimeoutMinutesField;
        
        private bool consoleSessionTimeoutMinutesFieldSpecified;
        
        private bool enableAutomaticStatusUpdatesField;
        
        private bool enableAutomaticStatusUpdatesFieldSpecified;
        
        private bool sendDomainListField;
        
        private bool sendDomainListFieldSpecified;
        
        private bool enableCredentialCleanupForHTMLAccessField;
        
        private bool enableCredentialCleanupForHTMLAccessFieldSpecified;
        
        private bool hideServerInformationInClientField;
        
        private bool hideServerInformationInClientFieldSpecified;
        
        private bool hideDomainListInClientField;
        
        private bool hideDomainListInClientFieldSpecified;
        
        private bool enableMultiFactorReAuthField;
        
        private bool enableMultiFactorReAuthFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string clientMaxSessionTimePolicy {
            get {
                return this.clientMaxSessionTimePolicyField;
            }
            set {
                this.clientMaxSessionTimePolicyField = value;
                this.RaisePropertyChanged("clientMaxSessionTimePolicy");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int clientMaxSessionTimeMinutes {
            get {
                return this.clientMaxSessionTimeMinutesField;
            }
            set {
                this.clientMaxSessionTimeMinutesField = value;
                this.RaisePropertyChanged("clientMaxSessionTimeMinutes");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool clientMaxSessionTimeMinutesSpecified {
            get {
                return this.clientMaxSessionTimeMinutesFieldSpecified;
            }
            set {
                this.clientMaxSessionTimeMinutesFieldSpecified = value;
                this.RaisePropertyChanged("clientMaxSessionTimeMinutesSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string clientIdleSessionTimeoutPolicy {
            get {
                return this.clientIdleSessionTimeoutPolicyField;
            }
            set {
                this.clientIdleSessionTimeoutPolicyField = value;
                this.RaisePropertyChanged("clientIdleSessionTimeoutPolicy");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int clientIdleSessionTimeoutMinutes {
            get {
                return this.clientIdleSessionTimeoutMinutesField;
            }
            set {
                this.clientIdleSessionTimeoutMinutesField = value;
                this.RaisePropertyChanged("clientIdleSessionTimeoutMinutes");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool clientIdleSessionTimeoutMinutesSpecified {
            get {
                return this.clientIdleSessionTimeoutMinutesFieldSpecified;
            }
            set {
                this.clientIdleSessionTimeoutMinutesFieldSpecified = value;
                this.RaisePropertyChanged("clientIdleSessionTimeoutMinutesSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int clientSessionTimeoutMinutes {
            get {
                return this.clientSessionTimeoutMinutesField;
            }
            set {
                this.clientSessionTimeoutMinutesField = value;
                this.RaisePropertyChanged("clientSessionTimeoutMinutes");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string desktopSSOTimeoutPolicy {
            get {
                return this.desktopSSOTimeoutPolicyField;
            }
            set {
                this.desktopSSOTimeoutPolicyField = value;
                this.RaisePropertyChanged("desktopSSOTimeoutPolicy");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int desktopSSOTimeoutMinutes {
            get {
                return this.desktopSSOTimeoutMinutesField;
            }
            set {
                this.desktopSSOTimeoutMinutesField = value;
                this.RaisePropertyChanged("desktopSSOTimeoutMinutes");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool desktopSSOTimeoutMinutesSpecified {
            get {
                return this.desktopSSOTimeoutMinutesFieldSpecified;
            }
            set {
                this.desktopSSOTimeoutMinutesFieldSpecified = value;
                this.RaisePropertyChanged("desktopSSOTimeoutMinutesSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string applicationSSOTimeoutPolicy {
            get {
                return this.applicationSSOTimeoutPolicyField;
            }
            set {
                this.applicationSSOTimeoutPolicyField = value;
                this.RaisePropertyChanged("applicationSSOTimeoutPolicy");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public int applicationSSOTimeoutMinutes {
            get {
                return this.applicationSSOTimeoutMinutesField;
            }
            set {
                this.applicationSSOTimeoutMinutesField = value;
                this.RaisePropertyChanged("applicationSSOTimeoutMinutes");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool applicationSSOTimeoutMinutesSpecified {
            get {
                return this.applicationSSOTimeoutMinutesFieldSpecified;
            }
            set {
                this.applicationSSOTimeoutMinutesFieldSpecified = value;
                this.RaisePropertyChanged("applicationSSOTimeoutMinutesSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public int viewAPISessionTimeoutMinutes {
            get {
                return this.viewAPISessionTimeoutMinutesField;
            }
            set {
                this.viewAPISessionTimeoutMinutesField = value;
                this.RaisePropertyChanged("viewAPISessionTimeoutMinutes");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public bool displayPreLoginMessage {
            get {
                return this.displayPreLoginMessageField;
            }
            set {
                this.displayPreLoginMessageField = value;
                this.RaisePropertyChanged("displayPreLoginMessage");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool displayPreLoginMessageSpecified {
            get {
                return this.displayPreLoginMessageFieldSpecified;
            }
            set {
                this.displayPreLoginMessageFieldSpecified = value;
                this.RaisePropertyChanged("displayPreLoginMessageSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string preLoginMessage {
            get {
                return this.preLoginMessageField;
            }
            set {
                this.preLoginMessageField = value;
                this.RaisePropertyChanged("preLoginMessage");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public bool displayWarningBeforeForcedLogoff {
            get {
                return this.displayWarningBeforeForcedLogoffField;
            }
            set {
                this.displayWarningBeforeForcedLogoffField = value;
                this.RaisePropertyChanged("displayWarningBeforeForcedLogoff");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public int forcedLogoffTimeoutMinutes {
            get {
                return this.forcedLogoffTimeoutMinutesField;
            }
            set {
                this.forcedLogoffTimeoutMinutesField = value;
                this.RaisePropertyChanged("forcedLogoffTimeoutMinutes");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool forcedLogoffTimeoutMinutesSpecified {
            get {
                return this.forcedLogoffTimeoutMinutesFieldSpecified;
            }
            set {
                this.forcedLogoffTimeoutMinutesFieldSpecified = value;
                this.RaisePropertyChanged("forcedLogoffTimeoutMinutesSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string forcedLogoffMessage {
            get {
                return this.forcedLogoffMessageField;
            }
            set {
                this.forcedLogoffMessageField = value;
                this.RaisePropertyChanged("forcedLogoffMessage");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public bool enableServerInSingleUserMode {
            get {
                return this.enableServerInSingleUserModeField;
            }
            set {
                this.enableServerInSingleUserModeField = value;
                this.RaisePropertyChanged("enableServerInSingleUserMode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public bool storeCALOnBroker {
            get {
                return this.storeCALOnBrokerField;
            }
            set {
                this.storeCALOnBrokerField = value;
                this.RaisePropertyChanged("storeCALOnBroker");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool storeCALOnBrokerSpecified {
            get {
                return this.storeCALOnBrokerFieldSpecified;
            }
            set {
                this.storeCALOnBrokerFieldSpecified = value;
                this.RaisePropertyChanged("storeCALOnBrokerSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public bool storeCALOnClient {
            get {
                return this.storeCALOnClientField;
            }
            set {
                this.storeCALOnClientField = value;
                this.RaisePropertyChanged("storeCALOnClient");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool storeCALOnClientSpecified {
            get {
                return this.storeCALOnClientFieldSpecified;
            }
            set {
                this.storeCALOnClientFieldSpecified = value;
                this.RaisePropertyChanged("storeCALOnClientSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public bool enableUIUsernameCaching {
            get {
                return this.enableUIUsernameCachingField;
            }
            set {
                this.enableUIUsernameCachingField = value;
                this.RaisePropertyChanged("enableUIUsernameCaching");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enableUIUsernameCachingSpecified {
            get {
                return this.enableUIUsernameCachingFieldSpecified;
            }
            set {
                this.enableUIUsernameCachingFieldSpecified = value;
                this.RaisePropertyChanged("enableUIUsernameCachingSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public int consoleSessionTimeoutMinutes {
            get {
                return this.consoleSessionTimeoutMinutesField;
            }
            set {
                this.consoleSessionTimeoutMinutesField = value;
                this.RaisePropertyChanged("consoleSessionTimeoutMinutes");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool consoleSessionTimeoutMinutesSpecified {
            get {
                return this.consoleSessionTimeoutMinutesFieldSpecified;
            }
            set {
                this.consoleSessionTimeoutMinutesFieldSpecified = value;
                this.RaisePropertyChanged("consoleSessionTimeoutMinutesSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public bool enableAutomaticStatusUpdates {
            get {
                return this.enableAutomaticStatusUpdatesField;
            }
            set {
                this.enableAutomaticStatusUpdatesField = value;
                this.RaisePropertyChanged("enableAutomaticStatusUpdates");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enableAutomaticStatusUpdatesSpecified {
            get {
                return this.enableAutomaticStatusUpdatesFieldSpecified;
            }
            set {
                this.enableAutomaticStatusUpdatesFieldSpecified = value;
                this.RaisePropertyChanged("enableAutomaticStatusUpdatesSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public bool sendDomainList {
            get {
                return this.sendDomainListField;
            }
            set {
                this.sendDomainListField = value;
                this.RaisePropertyChanged("sendDomainList");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sendDomainListSpecified {
            get {
                return this.sendDomainListFieldSpecified;
            }
            set {
                this.sendDomainListFieldSpecified = value;
                this.RaisePropertyChanged("sendDomainListSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public bool enableCredentialCleanupForHTMLAccess {
            get {
                return this.enableCredentialCleanupForHTMLAccessField;
            }
            set {
                this.enableCredentialCleanupForHTMLAccessField = value;
                this.RaisePropertyChanged("enableCredentialCleanupForHTMLAccess");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enableCredentialCleanupForHTMLAccessSpecified {
            get {
                return this.enableCredentialCleanupForHTMLAccessFieldSpecified;
            }
            set {
                this.enableCredentialCleanupForHTMLAccessFieldSpecified = value;
                this.RaisePropertyChanged("enableCredentialCleanupForHTMLAccessSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public bool hideServerInformationInClient {
            get {
                return this.hideServerInformationInClientField;
            }
            set {
                this.hideServerInformationInClientField = value;
                this.RaisePropertyChanged("hideServerInformationInClient");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hideServerInformationInClientSpecified {
            get {
                return this.hideServerInformationInClientFieldSpecified;
            }
            set {
                this.hideServerInformationInClientFieldSpecified = value;
                this.RaisePropertyChanged("hideServerInformationInClientSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public bool hideDomainListInClient {
            get {
                return this.hideDomainListInClientField;
            }
            set {
                this.hideDomainListInClientField = value;
                this.RaisePropertyChanged("hideDomainListInClient");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hideDomainListInClientSpecified {
            get {
                return this.hideDomainListInClientFieldSpecified;
            }
            set {
                this.hideDomainListInClientFieldSpecified = value;
                this.RaisePropertyChanged("hideDomainListInClientSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=25)]
        public bool enableMultiFactorReAuth {
            get {
                return this.enableMultiFactorReAuthField;
            }
            set {
                this.enableMultiFactorReAuthField = value;
                this.RaisePropertyChanged("enableMultiFactorReAuth");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enableMultiFactorReAuthSpecified {
            get {
                return this.enableMultiFactorReAuthFieldSpecified;
            }
            set {
                this.enableMultiFactorReAuthFieldSpecified = value;
                this.RaisePropertyChanged("enableMultiFactorReAuthSpecified");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class GlobalSettingsSecurityData : DynamicData {
        
        private bool reauthSecureTunnelAfterInterruptionField;
        
        private string messageSecurityModeField;
        
        private string messageSecurityStatusField;
        
        private bool enableIPSecForSecurityServerPairingField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool reauthSecureTunnelAfterInterruption {
            get {
                return this.reauthSecureTunnelAfterInterruptionField;
            }
            set {
                this.reauthSecureTunnelAfterInterruptionField = value;
                this.RaisePropertyChanged("reauthSecureTunnelAfterInterruption");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string messageSecurityMode {
            get {
                return this.messageSecurityModeField;
            }
            set {
                this.messageSecurityModeField = value;
                this.RaisePropertyChanged("messageSecurityMode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string messageSecurityStatus {
            get {
                return this.messageSecurityStatusField;
            }
            set {
                this.messageSecurityStatusField = value;
                this.RaisePropertyChanged("messageSecurityStatus");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool enableIPSecForSecurityServerPairing {
            get {
                return this.enableIPSecForSecurityServerPairingField;
            }
            set {
                this.enableIPSecForSecurityServerPairingField = value;
                this.RaisePropertyChanged("enableIPSecForSecurityServerPairing");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class GlobalSettingsMirageConfiguration : DynamicData {
        
        private bool enabledField;
        
        private string urlField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
                this.RaisePropertyChanged("enabled");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string url {
            get {
                return this.urlField;
            }
            set {
                this.urlField = value;
                this.RaisePropertyChanged("url");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class GlobalSettingsDataRecoveryPasswordData : DynamicData {
        
        private byte[] recoveryPasswordSHA256Field;
        
        private string recoveryPasswordHintField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=0)]
        public byte[] recoveryPasswordSHA256 {
            get {
                return this.recoveryPasswordSHA256Field;
            }
            set {
                this.recoveryPasswordSHA256Field = value;
                this.RaisePropertyChanged("recoveryPasswordSHA256");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string recoveryPasswordHint {
            get {
                return this.recoveryPasswordHintField;
            }
            set {
                this.recoveryPasswordHintField = value;
                this.RaisePropertyChanged("recoveryPasswordHint");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class GlobalSettingsJmpConfiguration : DynamicData {
        
        private string urlField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string url {
            get {
                return this.urlField;
            }
            set {
                this.urlField = value;
                this.RaisePropertyChanged("url");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class GlobalSettingsClientRestrictionConfiguration : DynamicData {
        
        private GlobalSettingsClientData[] clientDataField;
        
        private string messageField;
        
        private bool blockAdditionalClientsField;
        
        private bool blockAdditionalClientsFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("clientData", Order=0)]
        public GlobalSettingsClientData[] clientData {
            get {
                return this.clientDataField;
            }
            set {
                this.clientDataField = value;
                this.RaisePropertyChanged("clientData");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
                this.RaisePropertyChanged("message");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool blockAdditionalClients {
            get {
                return this.blockAdditionalClientsField;
            }
            set {
                this.blockAdditionalClientsField = value;
                this.RaisePropertyChanged("blockAdditionalClients");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool blockAdditionalClientsSpecified {
            get {
                return this.blockAdditionalClientsFieldSpecified;
            }
            set {
                this.blockAdditionalClientsFieldSpecified = value;
                this.RaisePropertyChanged("blockAdditionalClientsSpecified");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class GlobalSettingsClientData : DynamicData {
        
        private string typeField;
        
        private string versionField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
                this.RaisePropertyChanged("type");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
                this.RaisePropertyChanged("version");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class EventSummaryView : DynamicData {
        private int eventIdField;
        
        private EventData dataField;
        private EventNamesData namesDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int eventId {
            get {
                return this.eventIdField;
            }
            set {
                this.eventIdField = value;
                this.RaisePropertyChanged("eventId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public EventData data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
                this.RaisePropertyChanged("data");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public EventNamesData namesData {
            get {
                return this.namesDataField;
            }
            set {
                this.namesDataField = value;
                this.RaisePropertyChanged("namesData");
            }
        }
    }
}
