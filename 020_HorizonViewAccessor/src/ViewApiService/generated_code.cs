namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class ConnectionServerWorkspaceOneData : DynamicData {
        
        private bool workspaceOneModeEnabledField;
        
        private bool workspaceOneModeEnabledFieldSpecified;
        
        private string workspaceOneHostNameField;
        
        private bool workspaceOneBlockOldClientsField;
        
        private bool workspaceOneBlockOldClientsFieldSpecified;
        
        public ConnectionServerWorkspaceOneData() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool workspaceOneModeEnabled {
            get {
                return this.workspaceOneModeEnabledField;
            }
            set {
                this.workspaceOneModeEnabledField = value;
                this.RaisePropertyChanged("workspaceOneModeEnabled");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool workspaceOneModeEnabledSpecified {
            get {
                return this.workspaceOneModeEnabledFieldSpecified;
            }
            set {
                this.workspaceOneModeEnabledFieldSpecified = value;
                this.RaisePropertyChanged("workspaceOneModeEnabledSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string workspaceOneHostName {
            get {
                return this.workspaceOneHostNameField;
            }
            set {
                this.workspaceOneHostNameField = value;
                this.RaisePropertyChanged("workspaceOneHostName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool workspaceOneBlockOldClients {
            get {
                return this.workspaceOneBlockOldClientsField;
            }
            set {
                this.workspaceOneBlockOldClientsField = value;
                this.RaisePropertyChanged("workspaceOneBlockOldClients");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool workspaceOneBlockOldClientsSpecified {
            get {
                return this.workspaceOneBlockOldClientsFieldSpecified;
            }
            set {
                this.workspaceOneBlockOldClientsFieldSpecified = value;
                this.RaisePropertyChanged("workspaceOneBlockOldClientsSpecified");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class ConnectionServerSAMLData : DynamicData {
        
        private string samlSupportField;
        
        private SAMLAuthenticatorId samlAuthenticatorField;
        
        private SAMLAuthenticatorId[] samlAuthenticatorsField;
        
        private ConnectionServerWorkspaceOneData workspaceOneDataField;
        
        public ConnectionServerSAMLData() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string samlSupport {
            get {
                return this.samlSupportField;
            }
            set {
                this.samlSupportField = value;
                this.RaisePropertyChanged("samlSupport");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public SAMLAuthenticatorId samlAuthenticator {
            get {
                return this.samlAuthenticatorField;
            }
            set {
                this.samlAuthenticatorField = value;
                this.RaisePropertyChanged("samlAuthenticator");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("samlAuthenticators", Order=2)]
        public SAMLAuthenticatorId[] samlAuthenticators {
            get {
                return this.samlAuthenticatorsField;
            }
            set {
                this.samlAuthenticatorsField = value;
                this.RaisePropertyChanged("samlAuthenticators");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public ConnectionServerWorkspaceOneData workspaceOneData {
            get {
                return this.workspaceOneDataField;
            }
            set {
                this.workspaceOneDataField = value;
                this.RaisePropertyChanged("workspaceOneData");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class ConnectionServerRADIUSData : DynamicData {
        
        private bool radiusEnabledField;
        
        private RADIUSAuthenticatorId radiusAuthenticatorField;
        
        private bool radiusNameMappingField;
        
        private bool radiusNameMappingFieldSpecified;
        
        private bool radiusSSOField;
        
        private bool radiusSSOFieldSpecified;
        
        public ConnectionServerRADIUSData() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool radiusEnabled {
            get {
                return this.radiusEnabledField;
            }
            set {
                this.radiusEnabledField = value;
                this.RaisePropertyChanged("radiusEnabled");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public RADIUSAuthenticatorId radiusAuthenticator {
            get {
                return this.radiusAuthenticatorField;
            }
            set {
                this.radiusAuthenticatorField = value;
                this.RaisePropertyChanged("radiusAuthenticator");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool radiusNameMapping {
            get {
                return this.radiusNameMappingField;
            }
            set {
                this.radiusNameMappingField = value;
                this.RaisePropertyChanged("radiusNameMapping");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool radiusNameMappingSpecified {
            get {
                return this.radiusNameMappingFieldSpecified;
            }
            set {
                this.radiusNameMappingFieldSpecified = value;
                this.RaisePropertyChanged("radiusNameMappingSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool radiusSSO {
            get {
                return this.radiusSSOField;
            }
            set {
                this.radiusSSOField = value;
                this.RaisePropertyChanged("radiusSSO");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool radiusSSOSpecified {
            get {
                return this.radiusSSOFieldSpecified;
            }
            set {
                this.radiusSSOFieldSpecified = value;
                this.RaisePropertyChanged("radiusSSOSpecified");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class ConnectionServerRSASecureIdData : DynamicData {
        
        private bool secureIdEnabledField;
        
        private bool nameMappingField;
        
        private bool nameMappingFieldSpecified;
        
        private bool clearNodeSecretField;
        
        private bool clearNodeSecretFieldSpecified;
        
        private byte[] securityFileDataField;
        
        private bool securityFileUploadedField;
        
        public ConnectionServerRSASecureIdData() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool secureIdEnabled {
            get {
                return this.secureIdEnabledField;
            }
            set {
                this.secureIdEnabledField = value;
                this.RaisePropertyChanged("secureIdEnabled");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool nameMapping {
            get {
                return this.nameMappingField;
            }
            set {
                this.nameMappingField = value;
                this.RaisePropertyChanged("nameMapping");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nameMappingSpecified {
            get {
                return this.nameMappingFieldSpecified;
            }
            set {
                this.nameMappingFieldSpecified = value;
                this.RaisePropertyChanged("nameMappingSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool clearNodeSecret {
            get {
                return this.clearNodeSecretField;
            }
            set {
                this.clearNodeSecretField = value;
                this.RaisePropertyChanged("clearNodeSecret");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool clearNodeSecretSpecified {
            get {
                return this.clearNodeSecretFieldSpecified;
            }
            set {
                this.clearNodeSecretFieldSpecified = value;
                this.RaisePropertyChanged("clearNodeSecretSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=3)]
        public byte[] securityFileData {
            get {
                return this.securityFileDataField;
            }
            set {
                this.securityFileDataField = value;
                this.RaisePropertyChanged("securityFileData");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool securityFileUploaded {
            get {
                return this.securityFileUploadedField;
            }
            set {
                this.securityFileUploadedField = value;
                this.RaisePropertyChanged("securityFileUploaded");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class ConnectionServerAuthenticationData : DynamicData {
        
        private string smartCardSupportField;
        
        private bool enableSmartCardUserNameHintField;
        
        private bool enableSmartCardUserNameHintFieldSpecified;
        
        private bool logoffWhenRemoveSmartCardField;
        
        private string smartCardSupportForAdminField;
        
        private ConnectionServerRSASecureIdData rsaSecureIdConfigField;
        
        private ConnectionServerRADIUSData radiusConfigField;
        
        private ConnectionServerSAMLData samlConfigField;
        
        private UnauthenticatedAccessConfig unauthenticatedAccessConfigField;
        
        public ConnectionServerAuthenticationData() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string smartCardSupport {
            get {
                return this.smartCardSupportField;
            }
            set {
                this.smartCardSupportField = value;
                this.RaisePropertyChanged("smartCardSupport");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool enableSmartCardUserNameHint {
            get {
                return this.enableSmartCardUserNameHintField;
            }
            set {
                this.enableSmartCardUserNameHintField = value;
                this.RaisePropertyChanged("enableSmartCardUserNameHint");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enableSmartCardUserNameHintSpecified {
            get {
                return this.enableSmartCardUserNameHintFieldSpecified;
            }
            set {
                this.enableSmartCardUserNameHintFieldSpecified = value;
                this.RaisePropertyChanged("enableSmartCardUserNameHintSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool logoffWhenRemoveSmartCard {
            get {
                return this.logoffWhenRemoveSmartCardField;
            }
            set {
                this.logoffWhenRemoveSmartCardField = value;
                this.RaisePropertyChanged("logoffWhenRemoveSmartCard");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string smartCardSupportForAdmin {
            get {
                return this.smartCardSupportForAdminField;
            }
            set {
                this.smartCardSupportForAdminField = value;
                this.RaisePropertyChanged("smartCardSupportForAdmin");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ConnectionServerRSASecureIdData rsaSecureIdConfig {
            get {
                return this.rsaSecureIdConfigField;
            }
            set {
                this.rsaSecureIdConfigField = value;
                this.RaisePropertyChanged("rsaSecureIdConfig");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public ConnectionServerRADIUSData radiusConfig {
            get {
                return this.radiusConfigField;
            }
            set {
                this.radiusConfigField = value;
                this.RaisePropertyChanged("radiusConfig");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public ConnectionServerSAMLData samlConfig {
            get {
                return this.samlConfigField;
            }
            set {
                this.samlConfigField = value;
                this.RaisePropertyChanged("samlConfig");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public UnauthenticatedAccessConfig unauthenticatedAccessConfig {
            get {
                return this.unauthenticatedAccessConfigField;
            }
            set {
                this.unauthenticatedAccessConfigField = value;
                this.RaisePropertyChanged("unauthenticatedAccessConfig");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class ConnectionServerGeneralData : DynamicData {
        
        private string nameField;
        
        private string serverAddressField;
        
        private bool enabledField;
        
        private string[] tagsField;
        
        private string externalURLField;
        
        private string externalPCoIPURLField;
        
        private bool hasPCoIPGatewaySupportField;
        
        private bool hasPCoIPGatewaySupportFieldSpecified;
        
        private bool hasBlastGatewaySupportField;
        
        private bool hasBlastGatewaySupportFieldSpecified;
        
        private string auxillaryExternalPCoIPIPv4AddressField;
        
        private string externalAppblastURLField;
        
        private bool localConnectionServerField;
        
        private bool localConnectionServerFieldSpecified;
        
        private bool bypassTunnelField;
        
        private bool bypassPCoIPGatewayField;
        
        private bool bypassAppBlastGatewayField;
        
        private bool directHTMLABSGField;
        
        private bool directHTMLABSGFieldSpecified;
        
        private string versionField;
        
        private string ipModeField;
        
        private bool fipsModeEnabledField;
        
        private bool fipsModeEnabledFieldSpecified;
        
        private string fqhnField;
        
        private string clusterNameField;
        
        private bool discloseServicePrincipalNameField;
        
        private bool discloseServicePrincipalNameFieldSpecified;
        
        public ConnectionServerGeneralData() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("name");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string serverAddress {
            get {
                return this.serverAddressField;
            }
            set {
                this.serverAddressField = value;
                this.RaisePropertyChanged("serverAddress");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
                this.RaisePropertyChanged("enabled");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("tags", Order=3)]
        public string[] tags {
            get {
                return this.tagsField;
            }
            set {
                this.tagsField = value;
                this.RaisePropertyChanged("tags");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string externalURL {
            get {
                return this.externalURLField;
            }
            set {
                this.externalURLField = value;
                this.RaisePropertyChanged("externalURL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string externalPCoIPURL {
            get {
                return this.externalPCoIPURLField;
            }
            set {
                this.externalPCoIPURLField = value;
                this.RaisePropertyChanged("externalPCoIPURL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public bool hasPCoIPGatewaySupport {
            get {
                return this.hasPCoIPGatewaySupportField;
            }
            set {
                this.hasPCoIPGatewaySupportField = value;
                this.RaisePropertyChanged("hasPCoIPGatewaySupport");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hasPCoIPGatewaySupportSpecified {
            get {
                return this.hasPCoIPGatewaySupportFieldSpecified;
            }
            set {
                this.hasPCoIPGatewaySupportFieldSpecified = value;
                this.RaisePropertyChanged("hasPCoIPGatewaySupportSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public bool hasBlastGatewaySupport {
            get {
                return this.hasBlastGatewaySupportField;
            }
            set {
                this.hasBlastGatewaySupportField = value;
                this.RaisePropertyChanged("hasBlastGatewaySupport");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hasBlastGatewaySupportSpecified {
            get {
                return this.hasBlastGatewaySupportFieldSpecified;
            }
            set {
                this.hasBlastGatewaySupportFieldSpecified = value;
                this.RaisePropertyChanged("hasBlastGatewaySupportSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string auxillaryExternalPCoIPIPv4Address {
            get {
                return this.auxillaryExternalPCoIPIPv4AddressField;
            }
            set {
                this.auxillaryExternalPCoIPIPv4AddressField = value;
                this.RaisePropertyChanged("auxillaryExternalPCoIPIPv4Address");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string externalAppblastURL {
            get {
                return this.externalAppblastURLField;
            }
            set {
                this.externalAppblastURLField = value;
                this.RaisePropertyChanged("externalAppblastURL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public bool localConnectionServer {
            get {
                return this.localConnectionServerField;
            }
            set {
                this.localConnectionServerField = value;
                this.RaisePropertyChanged("localConnectionServer");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool localConnectionServerSpecified {
            get {
                return this.localConnectionServerFieldSpecified;
            }
            set {
                this.localConnectionServerFieldSpecified = value;
                this.RaisePropertyChanged("localConnectionServerSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public bool bypassTunnel {
            get {
                return this.bypassTunnelField;
            }
            set {
                this.bypassTunnelField = value;
                this.RaisePropertyChanged("bypassTunnel");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public bool bypassPCoIPGateway {
            get {
                return this.bypassPCoIPGatewayField;
            }
            set {
                this.bypassPCoIPGatewayField = value;
                this.RaisePropertyChanged("bypassPCoIPGateway");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public bool bypassAppBlastGateway {
            get {
                return this.bypassAppBlastGatewayField;
            }
            set {
                this.bypassAppBlastGatewayField = value;
                this.RaisePropertyChanged("bypassAppBlastGateway");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public bool directHTMLABSG {
            get {
                return this.directHTMLABSGField;
            }
            set {
                this.directHTMLABSGField = value;
                this.RaisePropertyChanged("directHTMLABSG");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool directHTMLABSGSpecified {
            get {
                return this.directHTMLABSGFieldSpecified;
            }
            set {
                this.directHTMLABSGFieldSpecified = value;
                this.RaisePropertyChanged("directHTMLABSGSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
                this.RaisePropertyChanged("version");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string ipMode {
            get {
                return this.ipModeField;
            }
            set {
                this.ipModeField = value;
                this.RaisePropertyChanged("ipMode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public bool fipsModeEnabled {
            get {
                return this.fipsModeEnabledField;
            }
            set {
                this.fipsModeEnabledField = value;
                this.RaisePropertyChanged("fipsModeEnabled");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fipsModeEnabledSpecified {
            get {
                return this.fipsModeEnabledFieldSpecified;
            }
            set {
                this.fipsModeEnabledFieldSpecified = value;
                this.RaisePropertyChanged("fipsModeEnabledSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string fqhn {
            get {
                return this.fqhnField;
            }
            set {
                this.fqhnField = value;
                this.RaisePropertyChanged("fqhn");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string clusterName {
            get {
                return this.clusterNameField;
            }
            set {
                this.clusterNameField = value;
                this.RaisePropertyChanged("clusterName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public bool discloseServicePrincipalName {
            get {
                return this.discloseServicePrincipalNameField;
            }
            set {
                this.discloseServicePrincipalNameField = value;
                this.RaisePropertyChanged("discloseServicePrincipalName");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool discloseServicePrincipalNameSpecified {
            get {
                return this.discloseServicePrincipalNameFieldSpecified;
            }
            set {
                this.discloseServicePrincipalNameFieldSpecified = value;
                this.RaisePropertyChanged("discloseServicePrincipalNameSpecified");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class ConnectionServerInfo : DynamicData {
        
        private ConnectionServerId idField;
        
        private ConnectionServerGeneralData generalField;
        
        private ConnectionServerAuthenticationData authenticationField;
        
        private ConnectionServerBackupData backupField;
        
        private ConnectionServerSecurityServerPairingData securityServerPairingField;
        
        private ConnectionServerMessageSecurityData messageSecurityField;
        
        public ConnectionServerInfo() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ConnectionServerId id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
                this.RaisePropertyChanged("id");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ConnectionServerGeneralData general {
            get {
                return this.generalField;
            }
            set {
                this.generalField = value;
                this.RaisePropertyChanged("general");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ConnectionServerAuthenticationData authentication {
            get {
                return this.authenticationField;
            }
            set {
                this.authenticationField = value;
                this.RaisePropertyChanged("authentication");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public ConnectionServerBackupData backup {
            get {
                return this.backupField;
            }
            set {
                this.backupField = value;
                this.RaisePropertyChanged("backup");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ConnectionServerSecurityServerPairingData securityServerPairing {
            get {
                return this.securityServerPairingField;
            }
            set {
                this.securityServerPairingField = value;
                this.RaisePropertyChanged("securityServerPairing");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public ConnectionServerMessageSecurityData messageSecurity {
            get {
                return this.messageSecurityField;
            }
            set {
                this.messageSecurityField = value;
                this.RaisePropertyChanged("messageSecurity");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class CertificateSSOEnrollmentServerData : DynamicData {
        
        private string nameField;
        
        private string networkAddressField;
        
        private string versionField;
        
        private string statusField;
        
        private CertificateSSOConnectorId[] connectorsField;
        
        private CertificateSSOCertificateDomainData[] domainsField;
        
        public CertificateSSOEnrollmentServerData() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("name");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string networkAddress {
            get {
                return this.networkAddressField;
            }
            set {
                this.networkAddressField = value;
                this.RaisePropertyChanged("networkAddress");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
                this.RaisePropertyChanged("version");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
                this.RaisePropertyChanged("status");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("connectors", Order=4)]
        public CertificateSSOConnectorId[] connectors {
            get {
                return this.connectorsField;
            }
            set {
                this.connectorsField = value;
                this.RaisePropertyChanged("connectors");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("domains", Order=5)]
        public CertificateSSOCertificateDomainData[] domains {
            get {
                return this.domainsField;
            }
            set {
                this.domainsField = value;
                this.RaisePropertyChanged("domains");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class CertificateSSOConnectorId : EntityId {
        
        public CertificateSSOConnectorId() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class CertificateSSOCertificateDomainData : DynamicData {
        
        private ADDomainId domainField;
        
        private string dnsNameField;
        
        private string forestDnsNameField;
        
        private string domainStatusField;
        
        private string domainStatusReasonField;
        
        private string replicationStatusField;
        
        private string replicationStatusReasonField;
        
        private string enrollmentCertificateStatusField;
        
        private CertificateSSOCertificateServerData[] certificateServersField;
        
        private CertificateSSOTemplateData[] templatesField;
        
        public CertificateSSOCertificateDomainData() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ADDomainId domain {
            get {
                return this.domainField;
            }
            set {
                this.domainField = value;
                this.RaisePropertyChanged("domain");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string dnsName {
            get {
                return this.dnsNameField;
            }
            set {
                this.dnsNameField = value;
                this.RaisePropertyChanged("dnsName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string forestDnsName {
            get {
                return this.forestDnsNameField;
            }
            set {
                this.forestDnsNameField = value;
                this.RaisePropertyChanged("forestDnsName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string domainStatus {
            get {
                return this.domainStatusField;
            }
            set {
                this.domainStatusField = value;
                this.RaisePropertyChanged("domainStatus");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string domainStatusReason {
            get {
                return this.domainStatusReasonField;
            }
            set {
                this.domainStatusReasonField = value;
                this.RaisePropertyChanged("domainStatusReason");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string replicationStatus {
            get {
                return this.replicationStatusField;
            }
            set {
                this.replicationStatusField = value;
                this.RaisePropertyChanged("replicationStatus");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string replicationStatusReason {
            get {
                return this.replicationStatusReasonField;
            }
            set {
                this.replicationStatusReasonField = value;
                this.RaisePropertyChanged("replicationStatusReason");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string enrollmentCertificateStatus {
            get {
                return this.enrollmentCertificateStatusField;
            }
            set {
                this.enrollmentCertificateStatusField = value;
                this.RaisePropertyChanged("enrollmentCertificateStatus");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("certificateServers", Order=8)]
        public CertificateSSOCertificateServerData[] certificateServers {
            get {
                return this.certificateServersField;
            }
            set {
                this.certificateServersField = value;
                this.RaisePropertyChanged("certificateServers");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("templates", Order=9)]
        public CertificateSSOTemplateData[] templates {
            get {
                return this.templatesField;
            }
            set {
                this.templatesField = value;
                this.RaisePropertyChanged("templates");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class CertificateSSOCertificateServerData : DynamicData {
        
        private string nameField;
        
        private string networkAddressField;
        
        private string connectionStatusField;
        
        private string connectionStatusReasonField;
        
        private string certificateStatusField;
        
        private string[] templateNamesField;
        
        public CertificateSSOCertificateServerData() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("name");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string networkAddress {
            get {
                return this.networkAddressField;
            }
            set {
                this.networkAddressField = value;
                this.RaisePropertyChanged("networkAddress");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string connectionStatus {
            get {
                return this.connectionStatusField;
            }
            set {
                this.connectionStatusField = value;
                this.RaisePropertyChanged("connectionStatus");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string connectionStatusReason {
            get {
                return this.connectionStatusReasonField;
            }
            set {
                this.connectionStatusReasonField = value;
                this.RaisePropertyChanged("connectionStatusReason");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string certificateStatus {
            get {
                return this.certificateStatusField;
            }
            set {
                this.certificateStatusField = value;
                this.RaisePropertyChanged("certificateStatus");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("templateNames", Order=5)]
        public string[] templateNames {
            get {
                return this.templateNamesField;
            }
            set {
                this.templateNamesField = value;
                this.RaisePropertyChanged("templateNames");
            }
        }
    }
}
