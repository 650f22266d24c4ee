/*
 * Describes how values are formatted: a converter type, omitted from JSON when it equals
 * ConverterType.Default, and a value map, omitted when null.
 */
using System.Collections.ObjectModel;
using System.Runtime;
using System.ComponentModel;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class FormatterInfo
	{
		public FormatterInfo()
		{
		}

		[DefaultValue(ConverterType.Default)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
		public ConverterType ConverterType { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public Collection<ValueMappingInfo> ValuesMap { get; set; }
	}
}
