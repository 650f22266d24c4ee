namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The organization's script action rules, standard and custom.
    /// </summary>
    public interface IScriptActionRulesComponent : IBaseDrilldownConfigurationComponent
    {
    }
}
