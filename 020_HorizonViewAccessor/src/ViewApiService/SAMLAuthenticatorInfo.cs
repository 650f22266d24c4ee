/*
 * Groups a SAML authenticator's id, general data, server data and a certificate thumbprint
 * override into one urn:vdi object that XmlSerializer writes in Order 0 to 3. Each setter stores
 * the reference and calls RaisePropertyChanged with the property name.
 */
namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
	public partial class SAMLAuthenticatorInfo : DynamicData {
		
		private SAMLAuthenticatorId idField;
		
		private SAMLAuthenticatorGeneralData generalField;
		
		private SAMLAuthenticatorServerData serverField;
		
		private CertificateThumbprint certificateOverrideField;
		
		public SAMLAuthenticatorInfo() {
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public SAMLAuthenticatorId id {
			get {
				return this.idField;
			}
			set {
				this.idField = value;
				this.RaisePropertyChanged("id");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
		public SAMLAuthenticatorGeneralData general {
			get {
				return this.generalField;
			}
			set {
				this.generalField = value;
				this.RaisePropertyChanged("general");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
		public SAMLAuthenticatorServerData server {
			get {
				return this.serverField;
			}
			set {
				this.serverField = value;
				this.RaisePropertyChanged("server");
			}
		}
		
		/// <summary>
		/// Left null, the certificateOverride element is omitted from the serialized XML.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
		public CertificateThumbprint certificateOverride {
			get {
				return this.certificateOverrideField;
			}
			set {
				this.certificateOverrideField = value;
				this.RaisePropertyChanged("certificateOverride");
			}
		}
	}
}
