/*
 * Settings for the weight regulator, each initialised to a default. The registry provider uses
 * these defaults as the fallback for any value it does not find.
 * WeightRegulatorConfigProviderManager returns a fresh default instance whenever the registry
 * yields nothing.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.Data
{
    public class WeightRegulatorConfig
    {
        /// <summary>
        /// Zero by default, so defensive-mode points count for nothing unless configured.
        /// </summary>
        private int _pointsForDefensiveMode = 0;
        /// <summary>
        /// Both margins default to 10 and can be overridden separately.
        /// </summary>
        private double _significantMarginAbove = 10d;
        private double _significantMarginBelow = 10d;
        /// <summary>
        /// 5 * 60 gives 300 seconds, five minutes.
        /// </summary>
        private int _peakValueIncreasedTimeSlotInSeconds = 5 * 60;
        /// <summary>
        /// 60 * 60 gives 3600 seconds, one hour, twelve times the increased slot.
        /// </summary>
        private int _peakValueDecreasedTimeSlotInSeconds = 60 * 60;
        /// <summary>
        /// Defaults to three consecutive failures.
        /// </summary>
        private int _consecutiveFailuresCount = 3;
        /// <summary>
        /// The loop defaults to 5 minutes and the elapsed span to 60, so one elapsed span covers
        /// twelve loops.
        /// </summary>
        private int _changeConfigurationLoopInMinutes = 5;
        private int _changeConfigurationElapsedInMinutes = 60;

        public WeightRegulatorConfig()
        {

        }

        /// <summary>
        /// None of the setters validate, so zero or negative values from the registry are stored as
        /// read.
        /// </summary>
        public double SignificantMarginAbove
        {
            get
            {
                return _significantMarginAbove;
            }

            set
            {
                _significantMarginAbove = value;
            }
        }

        public double SignificantMarginBelow
        {
            get
            {
                return _significantMarginBelow;
            }

            set
            {
                _significantMarginBelow = value;
            }
        }

        public int PeakValueIncreasedTimeSlotInSeconds
        {
            get
            {
                return _peakValueIncreasedTimeSlotInSeconds;
            }

            set
            {
                _peakValueIncreasedTimeSlotInSeconds = value;
            }
        }

        public int PeakValueDecreasedTimeSlotInSeconds
        {
            get
            {
                return _peakValueDecreasedTimeSlotInSeconds;
            }

            set
            {
                _peakValueDecreasedTimeSlotInSeconds = value;
            }
        }

        public int ConsecutiveFailuresCount
        {
            get
            {
                return _consecutiveFailuresCount;
            }

            set
            {
                _consecutiveFailuresCount = value;
            }
        }

        public int ChangeConfigurationLoopInMinutes
        {
            get
            {
                return _changeConfigurationLoopInMinutes;
            }

            set
            {
                _changeConfigurationLoopInMinutes = value;
            }
        }

        public int ChangeConfigurationElapsedInMinutes
        {
            get
            {
                return _changeConfigurationElapsedInMinutes;
            }

            set
            {
                _changeConfigurationElapsedInMinutes = value;
            }
        }

        public int PointsForDefensiveMode
        {
            get
            {
                return _pointsForDefensiveMode;
            }

            set
            {
                _pointsForDefensiveMode = value;
            }
        }
    }
}
