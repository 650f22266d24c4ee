/*
 * Configuration content kinds; None is 0, the default value.
 */
namespace ZalriVio.Common.Enums
{
    public enum ConfigurationContentType
    {
        None,
        Complete,
        Link
    }
}
