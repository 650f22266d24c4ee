/*
 * Supplies a version number as a float.
 */
namespace A
{
    internal interface IVersionSource
    {
        float GetVersion();
    }
}
