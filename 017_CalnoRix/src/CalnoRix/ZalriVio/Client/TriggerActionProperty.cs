/*
 * Describes one named action property of a trigger, keyed by its name, with a value that can be
 * updated from another instance.
 */
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client
{
    public class TriggerActionProperty : IKeyedItem
    {
        public TriggerActionProperty()
        { }

        /// <summary>
        /// Audited values pass through the follow-up action translator type named here.
        /// </summary>
        [ConfigAttribute(AuditValTranslator = typeof(IFollowUpActionTranslator))]
        [IncludeIntoTriggersExport]
        public string Value { get; set; }

        [IncludeIntoTriggersExport]
        [ConfigAttribute(IsCollectionKey = true, NotNull = true)]
        public string Name { get; set; }

        /// <summary>
        /// Get Key for configuration item
        /// </summary>
        public string GetKey()
        {
            return Name;
        }

        public void Synchronize(TriggerActionProperty newActionProperty)
        {
            // The comparison ignores case, so a change in letter case alone, such as "yes" to
            // "YES", leaves Value as it was.
            if (string.Compare(Value, newActionProperty.Value, true) != 0)
            {
                Value = newActionProperty.Value;
            }
        }
    }
}
