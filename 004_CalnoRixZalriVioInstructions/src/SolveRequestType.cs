/*
 * Four solve request kinds, numbered 0 to 3, with no serialization attributes.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public enum SolveRequestType
    {
        Login = 0,
        Settings = 1,
        SupportLogin = 2,
        QuaviVia = 3,
    }
}
