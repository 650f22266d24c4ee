/*
 * Restriction scopes that can be serialized, plus aliases for the parent-element scope.
 */
using System.Runtime.Serialization;

namespace CalnoRix.Configuration
{
	[DataContract]
	public enum RestrictionScope
	{
		[EnumMember]
		ParentElement,
		[EnumMember]
		All,
		[EnumMember]
		Explicit,
		/// <summary>
		/// These aliases share ParentElement's value and carry no EnumMember attribute, so they
		/// compare and serialize as ParentElement.
		/// </summary>
		Collection = ParentElement,
		Folder = ParentElement,
		Parent = ParentElement,
		Clone = ParentElement,
		Section = ParentElement
	}
}
