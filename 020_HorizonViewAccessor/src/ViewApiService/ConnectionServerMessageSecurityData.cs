/*
 * Carries a connection server's message-security settings, router SSL thumbprints and public key
 * as a urn:vdi XML type. Each setter stores the value and then calls the inherited
 * RaisePropertyChanged with the property's name.
 */
namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
	public partial class ConnectionServerMessageSecurityData : DynamicData {
		
		private bool messageSecurityEnhancedModeSupportedField;
		
		private string[] routerSslThumbprintsField;
		
		private string msgSecurityPublicKeyField;
		
		public ConnectionServerMessageSecurityData() {
		}
		
		/// <summary>
		/// A bool with no Specified companion, so false is still written.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public bool messageSecurityEnhancedModeSupported {
			get {
				return this.messageSecurityEnhancedModeSupportedField;
			}
			set {
				this.messageSecurityEnhancedModeSupportedField = value;
				this.RaisePropertyChanged("messageSecurityEnhancedModeSupported");
			}
		}
		
		/// <summary>
		/// Naming the array element this way makes XmlSerializer write each thumbprint as its own
		/// routerSslThumbprints element directly inside the parent, with no wrapping element.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute("routerSslThumbprints", Order=1)]
		public string[] routerSslThumbprints {
			get {
				return this.routerSslThumbprintsField;
			}
			set {
				this.routerSslThumbprintsField = value;
				this.RaisePropertyChanged("routerSslThumbprints");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
		public string msgSecurityPublicKey {
			get {
				return this.msgSecurityPublicKeyField;
			}
			set {
				this.msgSecurityPublicKeyField = value;
				this.RaisePropertyChanged("msgSecurityPublicKey");
			}
		}
	}
}
