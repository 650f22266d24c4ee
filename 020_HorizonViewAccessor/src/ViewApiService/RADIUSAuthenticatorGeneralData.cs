/*
 * Holds the display text for a RADIUS authenticator: its label, description and the labels used
 * for the user name and passcode prompts. All four are strings serialized in that order under the
 * urn:vdi namespace. Each setter stores the value before calling RaisePropertyChanged with the
 * property's name.
 */
namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
	public partial class RADIUSAuthenticatorGeneralData : DynamicData {
		
		private string labelField;
		
		private string descriptionField;
		
		private string userNameLabelField;
		
		private string passcodeLabelField;
		
		public RADIUSAuthenticatorGeneralData() {
		}
		
		/// <summary>
		/// Like the other strings here, a null label produces no element when serialized.
		/// </summary>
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
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
		public string userNameLabel {
			get {
				return this.userNameLabelField;
			}
			set {
				this.userNameLabelField = value;
				this.RaisePropertyChanged("userNameLabel");
			}
		}
		
		/// <summary>
		/// Order 3 places this element last; changing any Order value changes the element sequence
		/// in the XML.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
		public string passcodeLabel {
			get {
				return this.passcodeLabelField;
			}
			set {
				this.passcodeLabelField = value;
				this.RaisePropertyChanged("passcodeLabel");
			}
		}
	}
}
