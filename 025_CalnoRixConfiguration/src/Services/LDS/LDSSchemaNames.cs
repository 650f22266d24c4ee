/*
 * Directory schema names used by the configuration store: object classes, element flags, data
 * payloads, instance state and revisions. Lookups and writes must use these exact strings.
 */
namespace CalnoRix.Configuration.Services.LDS
{
	public static class LDSSchemaNames
	{
		public const string ElementClassName = "sx-Configuration-Element";
		public const string RootClassName = "sx-Configuration-Root";
		public const string InstanceClassName = "sx-Configuration-Instance";
		public const string CustomElementClass = "sx-Configuration-CustomElement";

		public const string VersionAttribute = "sx-Configuration-ConfigVersion";

		public const string TypeNameAttribute = "sx-Configuration-TypeName";
		public const string IsAttributeAttribute = "sx-Configuration-IsAttribute";
		public const string IsContainterAttribute = "sx-Configuration-IsContainter";
		public const string IsPsuadoKeyAttribute = "sx-Configuration-IsPsuadoKey";
		public const string IsDeletedAttribute = "sx-Configuration-IsDeleted";


		public const string DataBytesAttribute = "sx-Configuration-DataBytes";
		public const string DataStringAttribute = "sx-Configuration-DataString";
		/// <summary>
		/// The values on these lines are common directory attribute names rather than
		/// sx-Configuration schema names: cn here, distinguishedName on 471, objectGuid on 473 and
		/// adspath on 484.
		/// </summary>
		public const string NameAttribute = "cn";
		/// <summary>
		/// These two values have no hyphens, unlike the other sx-Configuration names, so they must
		/// not be rebuilt from a pattern.
		/// </summary>
		public const string UniqueValueAttribute = "sxConfigurationUniqueValue";
		public const string RestrictionsAttribute = "sxConfigurationRestrictions";

		public const string StructuralVersionAttribute = "sx-Configuration-StructuralVersion";
		public const string DistinguishedNameAttribute = "distinguishedName";

		public const string InstanceGUID = "objectGuid";
		public const string IsReadyAttribute = "sx-Configuration-IsReady";
		public const string InstanceTimestampAttribute = "sx-Configuration-InstanceTimestamp";
		public const string SyncMinVersionAttribute = "sx-Configuration-SyncMinVersion";
		public const string DismissedVersionAttribute = "sx-Configuration-DismissedVersion";
		public const string PublishProgressAttribute = "sx-Configuration-PublishProgress";

		/// <summary>
		/// The stored attribute name differs from the constant name, so code reading or writing the
		/// checksum must go through this constant.
		/// </summary>
		public const string InstanceChecksum = "sx-Configuration-ConnectionString";

		public const string CustomObjectLastDirtyAttrib = "sx-Configuration-LastAttributeChange";

		public const string AdsPathAttribute = "adspath";

		public const string DesiredRevision = "sx-Configuration-DesiredRevision";
		public const string InstanceRevision = "sx-Configuration-InstanceRevision";
		public const string RDSAlias = "sx-Configuration-RDSAlias";
		public const string Excluded = "sx-Configuration-Excluded";
	}
}
