/*
 * A PerfCounter that carries a settable time-span resolution, which starts at milliseconds.
 */
namespace CalnoRix.ZalriVio.Performance
{
    public class TimeSpanPerfCounter : PerfCounter
    {
        public TimeSpanPerfCounter()
        {
            TimeSpanResolution = TimeSpanResolution.Milliseconds;
        }

        public TimeSpanResolution TimeSpanResolution { get; set; }
    }
}
