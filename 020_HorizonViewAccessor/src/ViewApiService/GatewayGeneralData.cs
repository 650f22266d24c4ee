/*
 * Describes a gateway by name, address, internal-zone flag, version and type as a urn:vdi XML
 * type. XmlSerializer orders its elements by their Order values 0 to 4. Each setter saves the
 * value and then hands the property's name to RaisePropertyChanged from DynamicData.
 */
namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
	public partial class GatewayGeneralData : DynamicData {
		
		private string nameField;
		
		private string addressField;
		
		private bool gatewayZoneInternalField;
		
		private string versionField;
		
		private string typeField;
		
		public GatewayGeneralData() {
		}
		
		/// <summary>
		/// A null string is left out of the serialized XML rather than written as an empty element.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public string name {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
				this.RaisePropertyChanged("name");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
		public string address {
			get {
				return this.addressField;
			}
			set {
				this.addressField = value;
				this.RaisePropertyChanged("address");
			}
		}
		
		/// <summary>
		/// Always written, since a bool has no null state and no Specified flag is defined for it.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
		public bool gatewayZoneInternal {
			get {
				return this.gatewayZoneInternalField;
			}
			set {
				this.gatewayZoneInternalField = value;
				this.RaisePropertyChanged("gatewayZoneInternal");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
		public string version {
			get {
				return this.versionField;
			}
			set {
				this.versionField = value;
				this.RaisePropertyChanged("version");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
		public string type {
			get {
				return this.typeField;
			}
			set {
				this.typeField = value;
				this.RaisePropertyChanged("type");
			}
		}
	}
}
