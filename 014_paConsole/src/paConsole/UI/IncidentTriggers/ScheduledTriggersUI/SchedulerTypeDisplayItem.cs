using ZalriVio.Common.Enums;

namespace paConsole.UI.IncidentTriggers.ScheduledTriggersUI
{
    /// <summary>
    /// One entry of the schedule type box: the text shown (its DisplayMember) and the schedule type
    /// it stands for (its ValueMember).
    /// </summary>
    public class SchedulerTypeDisplayItem
    {
        public string Description { get; set; }

        public SchedulerType Value { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
