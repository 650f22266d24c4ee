namespace ZalriVio.WCFConnector.Engines
{
    /// <summary>
    /// The trial extension offered with an expiring licence; the licence converter sends none.
    /// </summary>
    public class TrialExtensionMessageInfo
    {
    }
}
