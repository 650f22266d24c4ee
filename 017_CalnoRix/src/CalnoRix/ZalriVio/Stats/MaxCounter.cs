namespace CalnoRix.ZalriVio.Stats
{
    /// <summary>
    /// Keeps the largest value appended since the last sample; a sample gives it as "#.##" text
    /// (empty when nothing was appended) and starts over.
    /// </summary>
    public class MaxCounter
    {
        private double? _max;
        private readonly object _lock = new object();

        public void Append(double value)
        {
            lock (_lock)
            {
                if (_max == null || value > _max)
                    _max = value;
            }
        }

        public string Sample()
        {
            lock (_lock)
            {
                string result = _max?.ToString("#.##") ?? string.Empty;
                _max = null;
                return result;
            }
        }
    }
}
