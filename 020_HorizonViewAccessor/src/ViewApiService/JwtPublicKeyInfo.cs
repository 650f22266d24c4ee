/*
 * Lists the JWT public keys reported for one connection server, serializing the server name before
 * the key strings. Each setter calls the inherited RaisePropertyChanged.
 */
namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
	public partial class JwtPublicKeyInfo : DynamicData {
		
		private string connectionServerNameField;
		
		private string[] keysField;
		
		public JwtPublicKeyInfo() {
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public string connectionServerName {
			get {
				return this.connectionServerNameField;
			}
			set {
				this.connectionServerNameField = value;
				this.RaisePropertyChanged("connectionServerName");
			}
		}
		
		/// <summary>
		/// Each key becomes a separate keys element next to connectionServerName; a null array
		/// writes no keys elements.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute("keys", Order=1)]
		public string[] keys {
			get {
				return this.keysField;
			}
			set {
				this.keysField = value;
				this.RaisePropertyChanged("keys");
			}
		}
	}
}
