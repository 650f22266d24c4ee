/*
 * Holds two string settings, triggerMode then passwordMode, for certificate SSO on a SAML
 * authenticator, serialized as urn:vdi elements. Each setter stores the value and calls
 * RaisePropertyChanged with the property name.
 */
namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
	public partial class SAMLAuthenticatorCertificateSSOData : DynamicData {
		
		private string triggerModeField;
		
		private string passwordModeField;
		
		public SAMLAuthenticatorCertificateSSOData() {
		}
		
		/// <summary>
		/// Kept as a free string; this class accepts any value, and null omits the element.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public string triggerMode {
			get {
				return this.triggerModeField;
			}
			set {
				this.triggerModeField = value;
				this.RaisePropertyChanged("triggerMode");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
		public string passwordMode {
			get {
				return this.passwordModeField;
			}
			set {
				this.passwordModeField = value;
				this.RaisePropertyChanged("passwordMode");
			}
		}
	}
}
