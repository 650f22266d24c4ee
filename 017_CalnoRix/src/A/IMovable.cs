/*
 * Gives an object a settable flag that says whether it is movable.
 */
namespace A
{
    internal interface IMovable
    {
        bool IsMovable { get; set; }
    }
}
