/*
 * Declares a read-write flag telling whether an item may be moved.
 */
namespace A
{
    internal interface IMovable
    {
        bool IsMovable { get; set; }
    }
}
