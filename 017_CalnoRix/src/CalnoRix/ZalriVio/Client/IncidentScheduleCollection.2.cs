using CalnoRix.Collections;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    ///  The incident schedule collection which is filled from the `ConfigurationModels` package
    /// </summary>
    public class IncidentScheduleCollection : SynchronizedDictionary<string, IncidentSchedule>
    {
        public IncidentScheduleCollection()
        {
        }
        
        /// <summary>
        /// Creates a new IncidentSchedule from each of the passed incoming models 
        /// </summary>
        /// <param name="manager"> The schedule configs component holding the models</param>
        public void FillCollection(IIncidentScheduleConfigsComponent manager)
        {
            foreach (var i in manager.Objects)
            {
                // Keyed by the model's own key. A repeated key overwrites the earlier entry
                // instead of throwing.
                this[i.GetKey()] = new IncidentSchedule(i.ToLegacyModel());
            }
        }
    }
}
