/*
 * Mutable status record for a weight configuration change, holding a weight difference, two
 * counters, a commit flag and upper and lower margins, with no logic beyond field access.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.ConfigurationChanges
{
    public class ConfigurationChangesReportStatus
    {
        /// <summary>
        /// A new instance starts with every number at zero and IsCommitted false, because the
        /// constructor sets nothing.
        /// </summary>
        private double _nodeWeighDiffFromConfig;
        /// <summary>
        /// Neither counter is incremented here; the caller must read, adjust and write back each
        /// value itself.
        /// </summary>
        private int _bufferChangesCount;
        private int _consecutiveErrorCount;
        private bool _isCommitted;
        /// <summary>
        /// Both margins are stored as plain doubles with no check that they are positive or that
        /// one exceeds the other.
        /// </summary>
        private double _marginAbove;
        private double _marginBelow;

        public ConfigurationChangesReportStatus()
        {

        }

        public double NodeWeighDiffFromConfig
        {
            get
            {
                return _nodeWeighDiffFromConfig;
            }

            set
            {
                _nodeWeighDiffFromConfig = value;
            }
        }

        public int BufferChangesCount
        {
            get
            {
                return _bufferChangesCount;
            }

            set
            {
                _bufferChangesCount = value;
            }
        }

        public int ConsecutiveErrorCount
        {
            get
            {
                return _consecutiveErrorCount;
            }

            set
            {
                _consecutiveErrorCount = value;
            }
        }

        /// <summary>
        /// Like the other setters this one only assigns, so toggling the flag triggers nothing
        /// else.
        /// </summary>
        public bool IsCommitted
        {
            get
            {
                return _isCommitted;
            }

            set
            {
                _isCommitted = value;
            }
        }

        public double MarginAbove
        {
            get
            {
                return _marginAbove;
            }

            set
            {
                _marginAbove = value;
            }
        }

        public double MarginBelow
        {
            get
            {
                return _marginBelow;
            }

            set
            {
                _marginBelow = value;
            }
        }
    }
}
