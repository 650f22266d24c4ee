/*
 * Holds one allowed entity type as a serializable ulong, with a typed eEntityType view over the
 * same value. GetKey turns that value into a string key.
 */
using System;
using System.Runtime.Serialization;
using CalnoRix.Core.Auditing;
using CalnoRix.Configuration;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Store.Domain
{
	[DataContract]
	public class SBAAllowedEntityType : IKeyedItem
	{
		[DataMember]
		[ConfigAttribute(AuditValTranslator = typeof(IEntityTypeTranslator), AuditName = "Entity Type")]
		public ulong EntityType { get; set; }

		[XmlIgnore]
		public eEntityType eEntityType
		{
			// Casting through long keeps the bit pattern in an unchecked context, so the ulong and
			// enum views convert back and forth without loss.
			get { return (eEntityType)(long)EntityType; }
			set { EntityType = (ulong)(long)value; }
		}
		public string GetKey()
		{
			return eEntityType.ToEntityTypeKey();
		}
	}

	public static class EntityTypeExtensions
	{
		public static string ToEntityTypeKey(this eEntityType entityType)
		{
			// A value with no named enum member gives its number as text, so such values still get
			// a key.
			return entityType.ToString();
		}
	}
}
