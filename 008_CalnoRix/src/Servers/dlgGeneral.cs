namespace CalnoRix.Servers
{
    /// <summary>
    /// A call with no arguments and no result: the handler of a plain notification, or a method
    /// handed to a UI thread to run.
    /// </summary>
    public delegate void dlgGeneral();
}
