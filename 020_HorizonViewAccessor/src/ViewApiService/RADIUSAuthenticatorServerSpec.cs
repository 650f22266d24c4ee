/*
 * Describes one RADIUS server: host, authentication and accounting ports, and authentication type.
 * It also holds a shared secret as a System.Security SecureString, a timeout, a retry count, and a
 * realm prefix and suffix. XmlSerializer writes these in Order 0 to 8 under urn:vdi. Each setter
 * assigns the field and then passes the property's name to RaisePropertyChanged inherited from
 * DynamicData.
 */
using System.Security;
namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
	public partial class RADIUSAuthenticatorServerSpec : DynamicData {
		
		private string hostnameField;
		
		/// <summary>
		/// The int settings here have no Specified flags, so authenticationPort, accountingPort,
		/// serverTimeoutSeconds and maxAttempts are always serialized, as 0 when never set.
		/// </summary>
		private int authenticationPortField;
		
		private int accountingPortField;
		
		private string authenticationTypeField;
		
		/// <summary>
		/// The setter stores the caller's SecureString reference as given.
		/// </summary>
		private SecureString sharedSecretField;
		
		private int serverTimeoutSecondsField;
		
		private int maxAttemptsField;
		
		private string realmPrefixField;
		
		private string realmSuffixField;
		
		public RADIUSAuthenticatorServerSpec() {
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public string hostname {
			get {
				return this.hostnameField;
			}
			set {
				this.hostnameField = value;
				this.RaisePropertyChanged("hostname");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
		public int authenticationPort {
			get {
				return this.authenticationPortField;
			}
			set {
				this.authenticationPortField = value;
				this.RaisePropertyChanged("authenticationPort");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
		public int accountingPort {
			get {
				return this.accountingPortField;
			}
			set {
				this.accountingPortField = value;
				this.RaisePropertyChanged("accountingPort");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
		public string authenticationType {
			get {
				return this.authenticationTypeField;
			}
			set {
				this.authenticationTypeField = value;
				this.RaisePropertyChanged("authenticationType");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
		public SecureString sharedSecret {
			get {
				return this.sharedSecretField;
			}
			set {
				this.sharedSecretField = value;
				this.RaisePropertyChanged("sharedSecret");
			}
		}
		
		/// <summary>
		/// Stored without any range check, so a negative or zero value is serialized as is.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
		public int serverTimeoutSeconds {
			get {
				return this.serverTimeoutSecondsField;
			}
			set {
				this.serverTimeoutSecondsField = value;
				this.RaisePropertyChanged("serverTimeoutSeconds");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=6)]
		public int maxAttempts {
			get {
				return this.maxAttemptsField;
			}
			set {
				this.maxAttemptsField = value;
				this.RaisePropertyChanged("maxAttempts");
			}
		}
		
		/// <summary>
		/// A null realmPrefix or realmSuffix produces no element.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=7)]
		public string realmPrefix {
			get {
				return this.realmPrefixField;
			}
			set {
				this.realmPrefixField = value;
				this.RaisePropertyChanged("realmPrefix");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=8)]
		public string realmSuffix {
			get {
				return this.realmSuffixField;
			}
			set {
				this.realmSuffixField = value;
				this.RaisePropertyChanged("realmSuffix");
			}
		}
	}
}
