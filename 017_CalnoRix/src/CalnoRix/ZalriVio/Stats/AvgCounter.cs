namespace CalnoRix.ZalriVio.Stats
{
    /// <summary>
    /// The mean of the values appended since the last sample, and the last value appended. A
    /// struct kept in a field, so it needs no construction and Append changes it in place.
    /// </summary>
    public struct AvgCounter
    {
        private double _sum;
        private int _count;

        public double lastValue;

        public AvgCounter Append(double value)
        {
            _sum += value;
            _count++;
            lastValue = value;
            return this;
        }

        /// <summary>
        /// The mean since the last sample (0 when nothing was appended); starts the next period.
        /// </summary>
        public double Sample()
        {
            double mean = _count == 0 ? 0 : _sum / _count;
            _sum = 0;
            _count = 0;
            return mean;
        }
    }
}
