/*
 * Plain mutable holder for two process counts, agent and extension counts, and two flags; it has
 * no logic of its own, and each property only reads or writes its backing field.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.CapacityTracker
{
    public class WeightCapacityData
    {
        private int _currentsProcesses;
        private int _processesFromExtensions;
        /// <summary>
        /// Defaults to false, as do the other fields, so a new instance reads as zero processes,
        /// zero agents and extensions, and no defensive mode until a caller sets them.
        /// </summary>
        private bool _isDefensiveMode;
        private int _agentCount;
        private int _extensionCount;
        /// <summary>
        /// Kept here as a true/false flag, while WeightRegulatorConfig holds a value of the same
        /// name as an int.
        /// </summary>
        private bool _pointsForDefensiveMode;

        public WeightCapacityData()
        {
        }

        /// <summary>
        /// Setters apply no bounds, so a negative or overflowed count is stored exactly as given.
        /// </summary>
        public int CurrentProcesses
        {
            get
            {
                return _currentsProcesses;
            }

            set
            {
                _currentsProcesses = value;
            }
        }

        public int ProcessesFromExtensions
        {
            get
            {
                return _processesFromExtensions;
            }

            set
            {
                _processesFromExtensions = value;
            }
        }

        public bool IsDefensiveMode
        {
            get
            {
                return _isDefensiveMode;
            }

            set
            {
                _isDefensiveMode = value;
            }
        }

        public int AgentCount
        {
            get
            {
                return _agentCount;
            }

            set
            {
                _agentCount = value;
            }
        }

        public int ExtensionCount
        {
            get
            {
                return _extensionCount;
            }

            set
            {
                _extensionCount = value;
            }
        }

        public bool PointsForDefensiveMode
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
