namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Takes moniker requests: a program address (such as the incidents view with a search
    /// filter) that a view or handler opens.
    /// </summary>
    public interface IMonikerService
    {
        void InvokeMonikerOperation(MonikerServiceRequest request);
    }
}
