/*
 * Enum of configuration content kinds: None=0, Complete=1, Link=2.
 */
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions
{
    public enum ConfigurationContentType
    {
        None = 0,
        Complete ,
        Link
    }
}
