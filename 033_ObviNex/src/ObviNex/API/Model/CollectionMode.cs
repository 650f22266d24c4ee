/*
 * Selects full or incremental collection; Full is zero, so it is the default value.
 */
namespace ObviNex.API.Model
{
    public enum CollectionMode
    {
        Full = 0,

        Incremental
    }
}
