namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Called with each action of a procedure as the procedure is copied.
    /// </summary>
    public delegate void ActionCloneCallBack(paAction oCloneChild);
}
