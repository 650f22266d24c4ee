/*
 * Holds a pairing password as a SecureString and a timeout in minutes, exposed as urn:vdi XML
 * elements in that order. Each setter stores the value and then calls the inherited
 * RaisePropertyChanged with the property name.
 */
using System.Security;

namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
	public partial class ConnectionServerSecurityServerPairingData : DynamicData {
		
		private SecureString pairingPasswordField;
		
		private int timeoutMinutesField;
		
		public ConnectionServerSecurityServerPairingData() {
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public SecureString pairingPassword {
			get {
				return this.pairingPasswordField;
			}
			set {
				this.pairingPasswordField = value;
				this.RaisePropertyChanged("pairingPassword");
			}
		}
		
		/// <summary>
		/// Always serialized, as 0 if never assigned, since there is no Specified flag.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
		public int timeoutMinutes {
			get {
				return this.timeoutMinutesField;
			}
			set {
				this.timeoutMinutesField = value;
				this.RaisePropertyChanged("timeoutMinutes");
			}
		}
	}
}
