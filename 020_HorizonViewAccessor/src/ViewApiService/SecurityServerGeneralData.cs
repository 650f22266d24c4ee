/*
 * Describes a security server: name, address, and the connection server it is tied to, both by id
 * and by name. It also records the version, whether the PCoIP secure gateway is installed, several
 * external URLs and an auxiliary IPv4 address. XmlSerializer writes the ten members in Order 0 to
 * 9 under urn:vdi. Each setter assigns the field and then passes the property's name to
 * RaisePropertyChanged from DynamicData.
 */
namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
	public partial class SecurityServerGeneralData : DynamicData {
		
		private string nameField;
		
		private string serverAddressField;
		
		/// <summary>
		/// connectionServer and connectionServerName are set separately; nothing in this class
		/// keeps them in step.
		/// </summary>
		private ConnectionServerId connectionServerField;
		
		private string versionField;
		
		private string connectionServerNameField;
		
		/// <summary>
		/// A bool with no Specified flag, so it is always written, false included.
		/// </summary>
		private bool pcoipSecureGatewayInstalledField;
		
		private string externalURLField;
		
		private string externalPCoIPURLField;
		
		private string auxillaryExternalPCoIPIPv4AddressField;
		
		private string externalAppblastURLField;
		
		public SecurityServerGeneralData() {
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public string name {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
				this.RaisePropertyChanged("name");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
		public string serverAddress {
			get {
				return this.serverAddressField;
			}
			set {
				this.serverAddressField = value;
				this.RaisePropertyChanged("serverAddress");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
		public ConnectionServerId connectionServer {
			get {
				return this.connectionServerField;
			}
			set {
				this.connectionServerField = value;
				this.RaisePropertyChanged("connectionServer");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
		public string version {
			get {
				return this.versionField;
			}
			set {
				this.versionField = value;
				this.RaisePropertyChanged("version");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
		public string connectionServerName {
			get {
				return this.connectionServerNameField;
			}
			set {
				this.connectionServerNameField = value;
				this.RaisePropertyChanged("connectionServerName");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
		public bool pcoipSecureGatewayInstalled {
			get {
				return this.pcoipSecureGatewayInstalledField;
			}
			set {
				this.pcoipSecureGatewayInstalledField = value;
				this.RaisePropertyChanged("pcoipSecureGatewayInstalled");
			}
		}
		
		/// <summary>
		/// External addresses are held as strings and stored without validation.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=6)]
		public string externalURL {
			get {
				return this.externalURLField;
			}
			set {
				this.externalURLField = value;
				this.RaisePropertyChanged("externalURL");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=7)]
		public string externalPCoIPURL {
			get {
				return this.externalPCoIPURLField;
			}
			set {
				this.externalPCoIPURLField = value;
				this.RaisePropertyChanged("externalPCoIPURL");
			}
		}
		
		/// <summary>
		/// The element name follows the property spelling exactly, so renaming the property would
		/// change the XML element name unless an explicit name is given in the attribute.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=8)]
		public string auxillaryExternalPCoIPIPv4Address {
			get {
				return this.auxillaryExternalPCoIPIPv4AddressField;
			}
			set {
				this.auxillaryExternalPCoIPIPv4AddressField = value;
				this.RaisePropertyChanged("auxillaryExternalPCoIPIPv4Address");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=9)]
		public string externalAppblastURL {
			get {
				return this.externalAppblastURLField;
			}
			set {
				this.externalAppblastURLField = value;
				this.RaisePropertyChanged("externalAppblastURL");
			}
		}
	}
}
