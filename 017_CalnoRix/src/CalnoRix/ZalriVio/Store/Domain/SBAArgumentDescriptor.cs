using System.Runtime.Serialization;
using System.Xml.Serialization;
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio.Store.Domain
{
	/// <summary>
	/// One argument of a script action: where its value comes from, its place on the command line,
	/// its default and validation, and what to do when it is empty. Keyed by ArgumentId.
	/// </summary>
	[DataContract]
	public class SBAArgumentDescriptor : IKeyedItem
	{
		[DataMember, ConfigAttribute]
		public string ArgumentId { get; set; }

		[DataMember, ConfigAttribute]
		public string Name { get; set; }

		[DataMember, ConfigAttribute]
		public string ArgumentName { get; set; }

		[DataMember, ConfigAttribute]
		public int ArgumentNumber { get; set; }

		[DataMember, ConfigAttribute]
		public ushort ArgumentType { get; set; }

		[DataMember, ConfigAttribute(AuditValTranslator = typeof(ArgumentMaskTypedTranslator))]
		public string DefaultValue { get; set; }

		[DataMember, ConfigAttribute]
		public string ValidationString { get; set; }

		[DataMember, ConfigAttribute]
		public string ValidationError { get; set; }

		[DataMember, ConfigAttribute]
		public bool MaskTypedCharacters { get; set; }

		[DataMember, ConfigAttribute]
		public long EntityType { get; set; }

		[DataMember, ConfigAttribute]
		public ushort EmptyBehavior { get; set; }

		[DataMember, ConfigAttribute]
		public string SharedCredentialsId { get; set; }

		/// <summary>
		/// Typed view over ArgumentType; kept out of XML so only the number is written.
		/// </summary>
		[XmlIgnore]
		public global::ZalriVio.Common.Enums.ScriptArgumentType eArgumentType
		{
			get { return (global::ZalriVio.Common.Enums.ScriptArgumentType)ArgumentType; }
			set { ArgumentType = (ushort)value; }
		}

		/// <summary>
		/// Typed view over EmptyBehavior.
		/// </summary>
		[XmlIgnore]
		public global::ZalriVio.Common.Enums.EmptyBehavior eEmptyBehavior
		{
			get { return (global::ZalriVio.Common.Enums.EmptyBehavior)EmptyBehavior; }
			set { EmptyBehavior = (ushort)value; }
		}

		public string GetKey()
		{
			return ArgumentId;
		}
	}
}
