namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    /// <summary>The last errors of an association's feeds or matches.</summary>
    public class LastErrorBuffer
    {
    }
}
