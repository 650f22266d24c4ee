/*
 * Groups a security server's id, general data and message-security data into one urn:vdi object
 * serialized in that order. Each setter stores the reference and calls the inherited
 * RaisePropertyChanged.
 */
namespace HorizonViewAccessor.ViewApiService
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
	[global::System.SerializableAttribute()]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vdi")]
	public partial class SecurityServerInfo : DynamicData
	{
		
		private SecurityServerId idField;
		
		private SecurityServerGeneralData generalField;
		
		private SecurityServerMessageSecurityData messageSecurityField;
		
		public SecurityServerInfo()
		{

		}

		[global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
		public SecurityServerId id
		{
			get
			{
				return this.idField;
			}
			set
			{
				this.idField = value;
				this.RaisePropertyChanged("id");
			}
		}

		[global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
		public SecurityServerGeneralData general
		{
			get
			{
				return this.generalField;
			}
			set
			{
				this.generalField = value;
				this.RaisePropertyChanged("general");
			}
		}
		
		/// <summary>
		/// A null messageSecurity is omitted from the XML.
		/// </summary>
		[global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
		public SecurityServerMessageSecurityData messageSecurity
		{
			get
			{
				return this.messageSecurityField;
			}
			set
			{
				this.messageSecurityField = value;
				this.RaisePropertyChanged("messageSecurity");
			}
		}
	}
}
