/*
 * Pairs a GatewayId with its GatewayGeneralData so a gateway's identity and details serialize
 * together as one urn:vdi element, id first and general data second.
 */
namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
	public partial class GatewayInfo : DynamicData {
		
		private GatewayId idField;
		
		private GatewayGeneralData generalDataField;
		
		public GatewayInfo() {
		}
		
		/// <summary>
		/// Holds a reference to the assigned object; later changes made inside that object do not
		/// pass through this setter, so no change notice is raised here for them.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public GatewayId id {
			get {
				return this.idField;
			}
			set {
				this.idField = value;
				this.RaisePropertyChanged("id");
			}
		}
		
		[global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
		public GatewayGeneralData generalData {
			get {
				return this.generalDataField;
			}
			set {
				this.generalDataField = value;
				this.RaisePropertyChanged("generalData");
			}
		}
	}
}
