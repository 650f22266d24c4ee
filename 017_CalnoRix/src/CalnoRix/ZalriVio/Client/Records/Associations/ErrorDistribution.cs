namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    /// <summary>How the errors of an association's feeds and matches are spread.</summary>
    public class ErrorDistribution
    {
    }
}
