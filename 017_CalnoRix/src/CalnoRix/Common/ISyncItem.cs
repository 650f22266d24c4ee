namespace CalnoRix.Common
{
    /// <summary>
    /// An item that is synchronised between stores, matched by its key.
    /// </summary>
    public interface ISyncItem
    {
        string GetKey();
    }
}
