/*
 * Holds settings for unauthenticated access: an enabled flag, a default user or group, an idle
 * timeout, a client puzzle difficulty and whether unsupported clients are blocked, serialized in
 * that order under urn:vdi. enabled is always written. The three later value-type settings each
 * have an XmlIgnore'd bool that XmlSerializer treats as its Specified flag. Every setter stores
 * the value and then calls the inherited RaisePropertyChanged with the property name.
 */
namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
	public partial class UnauthenticatedAccessConfig : DynamicData {
		
		private bool enabledField;
		
		private UserOrGroupId defaultUserField;
		
		private int userIdleTimeoutField;
		
		/// <summary>
		/// Starts false, so a new object omits userIdleTimeout even after a value is assigned
		/// unless this flag is also set.
		/// </summary>
		private bool userIdleTimeoutFieldSpecified;
		
		private int clientPuzzleDifficultyField;
		
		private bool clientPuzzleDifficultyFieldSpecified;
		
		private bool blockUnsupportedClientsField;
		
		private bool blockUnsupportedClientsFieldSpecified;
		
		public UnauthenticatedAccessConfig() {
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public bool enabled {
			get {
				return this.enabledField;
			}
			set {
				this.enabledField = value;
				this.RaisePropertyChanged("enabled");
			}
		}
		
		/// <summary>
		/// A null defaultUser omits the element.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
		public UserOrGroupId defaultUser {
			get {
				return this.defaultUserField;
			}
			set {
				this.defaultUserField = value;
				this.RaisePropertyChanged("defaultUser");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
		public int userIdleTimeout {
			get {
				return this.userIdleTimeoutField;
			}
			set {
				this.userIdleTimeoutField = value;
				this.RaisePropertyChanged("userIdleTimeout");
			}
		}
		
		/// <summary>
		/// On deserialization, XmlSerializer sets this to true when a userIdleTimeout element is
		/// present, letting callers tell an absent value from a sent 0.
		/// </summary>
		[global::System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool userIdleTimeoutSpecified {
			get {
				return this.userIdleTimeoutFieldSpecified;
			}
			set {
				this.userIdleTimeoutFieldSpecified = value;
				this.RaisePropertyChanged("userIdleTimeoutSpecified");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
		public int clientPuzzleDifficulty {
			get {
				return this.clientPuzzleDifficultyField;
			}
			set {
				this.clientPuzzleDifficultyField = value;
				this.RaisePropertyChanged("clientPuzzleDifficulty");
			}
		}
		
		[global::System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool clientPuzzleDifficultySpecified {
			get {
				return this.clientPuzzleDifficultyFieldSpecified;
			}
			set {
				this.clientPuzzleDifficultyFieldSpecified = value;
				this.RaisePropertyChanged("clientPuzzleDifficultySpecified");
			}
		}
		
		/// <summary>
		/// Example: blockUnsupportedClients = false with blockUnsupportedClientsSpecified = true
		/// writes an explicit false; with the flag false, nothing is written.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
		public bool blockUnsupportedClients {
			get {
				return this.blockUnsupportedClientsField;
			}
			set {
				this.blockUnsupportedClientsField = value;
				this.RaisePropertyChanged("blockUnsupportedClients");
			}
		}
		
		[global::System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool blockUnsupportedClientsSpecified {
			get {
				return this.blockUnsupportedClientsFieldSpecified;
			}
			set {
				this.blockUnsupportedClientsFieldSpecified = value;
				this.RaisePropertyChanged("blockUnsupportedClientsSpecified");
			}
		}
	}
}
