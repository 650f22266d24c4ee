namespace CalnoRix.ZalriVio.CoreComponents.CommonConfig
{
    /// <summary>
    /// The script action rules of the common configuration.
    /// </summary>
    public interface ICommonScriptActionRulesComponent : ICommonDrilldownRulesComponent
    {
    }
}
