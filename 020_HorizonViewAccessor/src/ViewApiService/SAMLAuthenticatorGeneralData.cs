/*
 * Carries a SAML authenticator's label, description and nested certificate SSO settings,
 * serialized in that order under urn:vdi. Setters store the value and call the inherited
 * RaisePropertyChanged.
 */
namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
	public partial class SAMLAuthenticatorGeneralData : DynamicData {
		
		private string labelField;
		
		private string descriptionField;
		
		private SAMLAuthenticatorCertificateSSOData certificateSSODataField;
		
		public SAMLAuthenticatorGeneralData() {
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public string label {
			get {
				return this.labelField;
			}
			set {
				this.labelField = value;
				this.RaisePropertyChanged("label");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
		public string description {
			get {
				return this.descriptionField;
			}
			set {
				this.descriptionField = value;
				this.RaisePropertyChanged("description");
			}
		}
		
		/// <summary>
		/// Replacing the whole nested object raises a change for certificateSSOData; edits inside
		/// the existing object go through that object's own setters instead.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
		public SAMLAuthenticatorCertificateSSOData certificateSSOData {
			get {
				return this.certificateSSODataField;
			}
			set {
				this.certificateSSODataField = value;
				this.RaisePropertyChanged("certificateSSOData");
			}
		}
	}
}
