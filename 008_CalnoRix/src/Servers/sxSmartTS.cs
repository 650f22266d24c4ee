namespace CalnoRix.Servers
{
    /// <summary>
    /// A terminal server entry of an sxSmartTSCollection.
    /// </summary>
    public class sxSmartTS
    {
    }
}
