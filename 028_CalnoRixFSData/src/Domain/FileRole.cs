namespace CalnoRix.FSData.Domain
{
    /// <summary>
    /// What a file holds; stored in two bytes at the start of its header.
    /// </summary>
    public enum FileRole : short
    {
        Table = 1,
        Catalog = 2,
    }
}
