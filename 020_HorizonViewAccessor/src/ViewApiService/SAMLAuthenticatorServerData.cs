/*
 * Holds a SAML authenticator's type plus its metadata URL, administrator URL and static metadata.
 * All are strings serialized in that order as urn:vdi elements, and each setter stores the value
 * and then calls the inherited RaisePropertyChanged.
 */
namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
	public partial class SAMLAuthenticatorServerData : DynamicData {
		
		private string authenticatorTypeField;
		
		private string metadataURLField;
		
		private string administratorURLField;
		
		private string staticMetadataField;
		
		public SAMLAuthenticatorServerData() {
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public string authenticatorType {
			get {
				return this.authenticatorTypeField;
			}
			set {
				this.authenticatorTypeField = value;
				this.RaisePropertyChanged("authenticatorType");
			}
		}
		
		/// <summary>
		/// Stored as a plain string; nothing here parses or checks it as a URL.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
		public string metadataURL {
			get {
				return this.metadataURLField;
			}
			set {
				this.metadataURLField = value;
				this.RaisePropertyChanged("metadataURL");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
		public string administratorURL {
			get {
				return this.administratorURLField;
			}
			set {
				this.administratorURLField = value;
				this.RaisePropertyChanged("administratorURL");
			}
		}
		
		/// <summary>
		/// Any null string among these four yields no element when serialized.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
		public string staticMetadata {
			get {
				return this.staticMetadataField;
			}
			set {
				this.staticMetadataField = value;
				this.RaisePropertyChanged("staticMetadata");
			}
		}
	}
}
