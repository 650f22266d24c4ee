/*
 * Exposes a name and creates ICacheConfigurationSerializer instances.
 */
namespace FolderTreeSync
{
    internal interface ICacheSerializerProvider
    {
        string GetName();

        ICacheConfigurationSerializer CreateCacheSerializer();
    }
}
