namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Sends an action of a procedure to where it runs.
    /// </summary>
    public interface ISendActions
    {
        void SendAction(paAction oAction);
    }
}
