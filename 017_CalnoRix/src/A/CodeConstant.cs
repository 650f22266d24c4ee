/*
 * Exposes the fixed integer 1012 through a static read-only property.
 */
namespace A;

internal class CodeConstant
{
    public static int Value
    {
        get
        {
            return 1012;
        }
    }
}
