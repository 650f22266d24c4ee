namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The outputs of a finished action as an action event handler reports them.
    /// </summary>
    public interface IActionOutputResult
    {
    }
}
