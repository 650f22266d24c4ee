namespace CalnoRix.ZalriVio.Client.InformationSources
{
    /// <summary>
    /// How many items stand at each stress level, or what share of them does once divided by the
    /// item count and scaled.
    /// </summary>
    public class StressDistribution
    {
        public double Low;
        public double Medium;
        public double High;
        public double Critical;

        /// <summary>
        /// Adds the other distribution's count at each level to this one.
        /// </summary>
        public void Append(StressDistribution stress)
        {
            Low += stress.Low;
            Medium += stress.Medium;
            High += stress.High;
            Critical += stress.Critical;
        }

        /// <summary>
        /// Each level divided by the count; a count of zero gives all zeros.
        /// </summary>
        public StressDistribution Devide(double count)
        {
            if (count == 0)
                return new StressDistribution();
            return Multiply(1d / count);
        }

        public StressDistribution Multiply(double factor)
        {
            return new StressDistribution
            {
                Low = Low * factor,
                Medium = Medium * factor,
                High = High * factor,
                Critical = Critical * factor
            };
        }
    }
}
