namespace CalnoRix.ZalriVio.Client.Observables
{
    /// <summary>
    /// A DB observable that also keeps its running timing figures.
    /// </summary>
    public interface IBenchmarkedDBObservable : IDBObservable, IBenchmarked
    {
    }
}
