namespace CalnoRix.Configuration
{
    /// <summary>
    /// An item of a keyed configuration collection, which files it under GetKey().
    /// </summary>
    public interface IKeyedItem
    {
        string GetKey();
    }
}
