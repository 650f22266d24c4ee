using AzureCloud.API.Interfaces;

namespace App
{
    /// <summary>
    /// The retries of throttled requests: the client's retry policy increases it, and the
    /// collection reads how many there were in the past hour.
    /// </summary>
    internal sealed class RequestIncrementer : IIncreasable, IErrorCounter
    {
        private readonly CounterSource _counterSource;

        public RequestIncrementer(CounterSource counterSource)
        {
            _counterSource = counterSource;
        }

        public void Increase() => _counterSource.Add();

        public int GetCount() => _counterSource.Count;
    }
}
