/*
 * Holds a fixed set of three counts (triggers, templates, schedules) for one batch of porting
 * data; the import-result helpers compare two of these to build their messages.
 */
namespace paConsole.UI.IncidentTriggers.TriggersPorting
{
    public class TriggersPortingInfo
    {
        private readonly int _triggersCount;
        private readonly int _templatesCount;
        private readonly int _schedulesCount;

        public TriggersPortingInfo(int triggersCount, int templatesCount, int schedulesCount)
        {
            _triggersCount = triggersCount;
            _templatesCount = templatesCount;
            _schedulesCount = schedulesCount;
        }

        public int TriggersCount => _triggersCount;

        public int TemplatesCount => _templatesCount;

        public int SchedulesCount => _schedulesCount;
    }
}
