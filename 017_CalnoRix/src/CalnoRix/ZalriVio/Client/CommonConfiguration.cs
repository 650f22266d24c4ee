namespace CalnoRix.ZalriVio.Client
{
    using global::CalnoRix.Configuration;

    /// <summary>
    /// The configuration that the organization's consoles and monitors share: the incidents
    /// settings, the drill-down rules and the virtual expert's action rules. Persisted by the
    /// CalnoRix Configuration platform like the public configuration.
    /// </summary>
    [ConfigurationRoot("ZalriVio", StructureVersion = 1, Name = "CommonConfiguration")]
    public class CommonConfiguration
    {
        [ConfigElement(Category = "Incidents")]
        public IncidentsConfiguration IncidentsCommonConfiguration { get; set; }

        [ConfigElement(Category = "DrillDown")]
        public DrillDownConfiguration DrillDownCommonConfiguration { get; set; }

        [ConfigElement(Category = "VirtualExpertActions")]
        public DrillDownConfiguration VirtualExpertActionsCommonConfiguration { get; set; }
    }
}
