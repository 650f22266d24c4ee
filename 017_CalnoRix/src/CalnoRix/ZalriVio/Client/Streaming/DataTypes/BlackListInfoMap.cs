/*
 * Bundles a link value with field-name/value arrays and thresholds for serialization. Json.NET
 * leaves out any property still at its default, so null arrays are not written.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class BlackListInfoMap
	{
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
		public LinkEnum Link { get; set; }

		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
		public FieldName2Values[] FieldName2Value { get; set; }

		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
		public ThresholdInfo[] Thresholds { get; set; }
	}
}
