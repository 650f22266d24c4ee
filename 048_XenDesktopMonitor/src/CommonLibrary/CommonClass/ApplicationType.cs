namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// Whether a published resource is a whole desktop or a single application.
    /// </summary>
    public enum ApplicationType
    {
        Desktop,
        Application
    }
}
