/*
 * Returns a string value for a given string key.
 */
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director
{
    public interface IURLProvider
    {
        string GetValueByKey(string key);
    }
}
