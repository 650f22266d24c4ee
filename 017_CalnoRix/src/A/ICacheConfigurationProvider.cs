/*
 * Supplies a cache configuration's name and the serializer used to store it.
 */
namespace A
{
    internal interface ICacheConfigurationProvider
    {
        string GetName();

        ICacheConfigurationSerializer GetSerializer();
    }
}
