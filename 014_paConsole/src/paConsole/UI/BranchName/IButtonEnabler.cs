/*
 * Exposes one read-write boolean, Enable, that implementers get and set.
 */
namespace paConsole.UI.BranchName
{
    public interface IButtonEnabler
    {
        bool Enable { get; set; }
    }
}
