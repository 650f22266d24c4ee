using ZalriVio.ConfigurationModels.Models.IncidentScheduleConfigs;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.CoreComponents;


namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// THis class handles the logic of managing incidents schedules
    /// </summary>
    public class IncidentScheduleCollection : SynchronizedDictionary<string, IncidentSchedule>
    {
        public IncidentScheduleCollection() : base()
        {
        }

        /// <summary>
        /// Called from configuration component in order to fill incident schedules
        /// </summary>
        /// <param name="manager">pointer to the manager instance that contain added schedules</param>
        public void FillCollection(IIncidentScheduleConfigsComponent manager)
        {
            // Each item is stored by its key, so a later item with the same key replaces an
            // earlier one; schedules already in the collection under other keys stay.
            foreach (var item in manager.Objects)
            {
                this[item.GetKey()] = new IncidentSchedule(item.ToLegacyModel());
            }
        }
    }
}
