/*
 * Enumerates the three change kinds, with Add as the default zero value.
 */
namespace NutanixAccessor
{
    public enum NutanixChangesType
    {
        Add,
        Update,
        Delete,
    }
}
