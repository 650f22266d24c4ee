/*
 * Holds a connection server's LDAP backup settings and last-backup status as a urn:vdi XML type
 * for XmlSerializer. The serializer writes and reads the elements in the fixed sequence set by
 * each Order value. Every setter stores the value and then passes the property's own name to
 * RaisePropertyChanged, which is inherited from DynamicData. The value-type members
 * lastLdapBackupTime, isBackupInProgress and ldapBackupTimeOffset each pair with an XmlIgnore'd
 * bool that XmlSerializer reads as its Specified flag, so they are emitted only when that flag is
 * true.
 */
namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
	public partial class ConnectionServerBackupData : DynamicData {
		
		private string ldapBackupFrequencyTimeField;
		
		/// <summary>
		/// Has no Specified companion, so it is always written, as 0 when never assigned.
		/// </summary>
		private int ldapBackupMaxNumberField;
		
		private string ldapBackupFolderField;
		
		/// <summary>
		/// Defaults to DateTime.MinValue; without the companion flag below, that default could not
		/// be told apart from a real time.
		/// </summary>
		private System.DateTime lastLdapBackupTimeField;
		
		private bool lastLdapBackupTimeFieldSpecified;
		
		private string lastLdapBackupStatusField;
		
		private bool isBackupInProgressField;
		
		private bool isBackupInProgressFieldSpecified;
		
		private int ldapBackupTimeOffsetField;
		
		private bool ldapBackupTimeOffsetFieldSpecified;
		
		public ConnectionServerBackupData() {
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public string ldapBackupFrequencyTime {
			get {
				return this.ldapBackupFrequencyTimeField;
			}
			set {
				this.ldapBackupFrequencyTimeField = value;
				// RaisePropertyChanged runs on every assignment, including one that stores the
				// same value again.
				this.RaisePropertyChanged("ldapBackupFrequencyTime");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
		public int ldapBackupMaxNumber {
			get {
				return this.ldapBackupMaxNumberField;
			}
			set {
				this.ldapBackupMaxNumberField = value;
				this.RaisePropertyChanged("ldapBackupMaxNumber");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
		public string ldapBackupFolder {
			get {
				return this.ldapBackupFolderField;
			}
			set {
				this.ldapBackupFolderField = value;
				this.RaisePropertyChanged("ldapBackupFolder");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
		public System.DateTime lastLdapBackupTime {
			get {
				return this.lastLdapBackupTimeField;
			}
			set {
				this.lastLdapBackupTimeField = value;
				this.RaisePropertyChanged("lastLdapBackupTime");
			}
		}
		
		/// <summary>
		/// XmlSerializer matches this name to lastLdapBackupTime. When false, the element is left
		/// out on write, and on read it becomes true only if the element was present. Setting
		/// lastLdapBackupTime alone does not set this flag.
		/// </summary>
		[global::System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool lastLdapBackupTimeSpecified {
			get {
				return this.lastLdapBackupTimeFieldSpecified;
			}
			set {
				this.lastLdapBackupTimeFieldSpecified = value;
				this.RaisePropertyChanged("lastLdapBackupTimeSpecified");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
		public string lastLdapBackupStatus {
			get {
				return this.lastLdapBackupStatusField;
			}
			set {
				this.lastLdapBackupStatusField = value;
				this.RaisePropertyChanged("lastLdapBackupStatus");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
		public bool isBackupInProgress {
			get {
				return this.isBackupInProgressField;
			}
			set {
				this.isBackupInProgressField = value;
				this.RaisePropertyChanged("isBackupInProgress");
			}
		}
		
		[global::System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool isBackupInProgressSpecified {
			get {
				return this.isBackupInProgressFieldSpecified;
			}
			set {
				this.isBackupInProgressFieldSpecified = value;
				this.RaisePropertyChanged("isBackupInProgressSpecified");
			}
		}
		
		/// <summary>
		/// Example: assigning 30 here while ldapBackupTimeOffsetSpecified stays false writes no
		/// ldapBackupTimeOffset element at all.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=6)]
		public int ldapBackupTimeOffset {
			get {
				return this.ldapBackupTimeOffsetField;
			}
			set {
				this.ldapBackupTimeOffsetField = value;
				this.RaisePropertyChanged("ldapBackupTimeOffset");
			}
		}
		
		[global::System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ldapBackupTimeOffsetSpecified {
			get {
				return this.ldapBackupTimeOffsetFieldSpecified;
			}
			set {
				this.ldapBackupTimeOffsetFieldSpecified = value;
				this.RaisePropertyChanged("ldapBackupTimeOffsetSpecified");
			}
		}
	}
}
