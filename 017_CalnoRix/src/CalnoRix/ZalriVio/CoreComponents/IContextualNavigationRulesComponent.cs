namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The organization's contextual navigation (drill-down) rules.
    /// </summary>
    public interface IContextualNavigationRulesComponent : IBaseDrilldownConfigurationComponent
    {
    }
}
