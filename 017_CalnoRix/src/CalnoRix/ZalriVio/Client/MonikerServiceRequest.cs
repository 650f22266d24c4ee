namespace CalnoRix.ZalriVio.Client
{
    /// <summary>The arguments of a moniker request, as given on a command line.</summary>
    public class MonikerServiceRequest
    {
        public string[] Argument { get; set; }
    }
}
