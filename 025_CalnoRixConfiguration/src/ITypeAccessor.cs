/*
 * Describes one target type for the configuration layer. It creates instances, lists and finds
 * property accessors and the key property, and reports unique restrictions. It can also check
 * whether an object lacks properties.
 */
using System.Collections.Generic;
using System;

namespace CalnoRix.Configuration
{
	public interface ITypeAccessor
	{
		object CreateInstance();

		IEnumerable<IPropertyAccessor> Properties { get; }

		bool HasNotNullRestrictions { get; set; }

		bool HasKeyProperty { get; set; }

		Type GetGenericParamType();

		IPropertyAccessor GetKeyProperty();

		IPropertyAccessor GetProperty(string name);

		Type GetTargetType();

		List<UniqueRestrictionAttribute> GetUniqueRestrictions();

		bool HasMissingProperties(object ret);
	}
}
