namespace CalnoRix.Configuration
{
	/// <summary>
	/// Serializes the elements of one configuration map; the adapter makes one per map it loads.
	/// </summary>
	public class ElementSerializer
	{
		public ElementSerializer(ConfigurationMap map)
		{
			Map = map;
		}

		public ConfigurationMap Map { get; private set; }
	}
}
