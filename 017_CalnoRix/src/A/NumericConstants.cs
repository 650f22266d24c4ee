/*
 * Exposes three fixed integers, 10, 11 and 12, as static read-only properties.
 */
namespace A;

internal static class NumericConstants
{
    public static int First
    {
        get
        {
            return 10;
        }
    }

    public static int Second
    {
        get
        {
            return 11;
        }
    }

    public static int Third
    {
        get
        {
            return 12;
        }
    }
}
