namespace CalnoRix.ZalriVio.CoreComponents.CommonConfig
{
    /// <summary>
    /// The contextual navigation rules of the common configuration.
    /// </summary>
    public interface ICommonContextualNavigationRulesComponent : ICommonDrilldownRulesComponent
    {
    }
}
