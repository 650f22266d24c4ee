/*
 * Groups a RADIUS authenticator's id, general data and two server specs into one urn:vdi object,
 * serialized in that order. Every setter stores a reference and then calls the inherited
 * RaisePropertyChanged with the property name.
 */
namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
	public partial class RADIUSAuthenticatorInfo : DynamicData {
		
		private RADIUSAuthenticatorId idField;
		
		private RADIUSAuthenticatorGeneralData generalField;
		
		private RADIUSAuthenticatorServerSpec primaryServerField;
		
		private RADIUSAuthenticatorServerSpec secondaryServerField;
		
		public RADIUSAuthenticatorInfo() {
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public RADIUSAuthenticatorId id {
			get {
				return this.idField;
			}
			set {
				this.idField = value;
				this.RaisePropertyChanged("id");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
		public RADIUSAuthenticatorGeneralData general {
			get {
				return this.generalField;
			}
			set {
				this.generalField = value;
				this.RaisePropertyChanged("general");
			}
		}
		
		/// <summary>
		/// primaryServer and secondaryServer share the RADIUSAuthenticatorServerSpec type and
		/// differ only by element name and position.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
		public RADIUSAuthenticatorServerSpec primaryServer {
			get {
				return this.primaryServerField;
			}
			set {
				this.primaryServerField = value;
				this.RaisePropertyChanged("primaryServer");
			}
		}
		
		/// <summary>
		/// A null secondaryServer is simply omitted from the XML.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
		public RADIUSAuthenticatorServerSpec secondaryServer {
			get {
				return this.secondaryServerField;
			}
			set {
				this.secondaryServerField = value;
				this.RaisePropertyChanged("secondaryServer");
			}
		}
	}
}
