namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// A record that can name the key it is stored under in the repository tables.
    /// </summary>
    public interface IKeyedDef
    {
        string FetchKey();
    }
}
