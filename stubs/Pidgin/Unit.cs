// Stands in for Pidgin's Unit: the value of a parser that returns nothing of use.
namespace Pidgin
{
    public struct Unit
    {
        public static Unit Value => default(Unit);
    }
}
