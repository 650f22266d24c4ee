/*
 * Carries one requested weight change for a machine record: an id, the machine, and the new
 * preferred weight, with the size of the change derived on demand.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.ConfigurationChanges
{
    public class AgentWeightConfigurationRequest
    {
        private string _id;
        private Records.paMachineRecord _machine;
        private double _preferredWeight;

        public AgentWeightConfigurationRequest()
        {

        }

        public string Id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        public Records.paMachineRecord Machine
        {
            get
            {
                return _machine;
            }

            set
            {
                _machine = value;
            }
        }

        /// <summary>
        /// Recomputed on every read, so it follows later edits to either side; e.g. 30 requested
        /// against 20 configured gives 10, and 15 gives -5. Machine must be set before this is
        /// read.
        /// </summary>
        public double WeightChange
        {
            get
            {
                return this.PreferredWeight - this.Machine.TreeItemConfiguration.PreferredWeight;
            }
        }

        public double PreferredWeight
        {
            get
            {
                return _preferredWeight;
            }

            set
            {
                _preferredWeight = value;
            }
        }


    }
}
