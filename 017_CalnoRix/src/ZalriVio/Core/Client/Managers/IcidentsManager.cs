namespace ZalriVio.Core.Client.Managers
{
    /// <summary>
    /// Holds the conditions of a single trigger
    /// </summary>
    internal class IcidentsManager
    {
        /// <summary>
        /// Every trigger gets this many conditions, and callers index Conditions by position, so
        /// changing it moves the valid index range.
        /// </summary>
        private const int ConditionsCount = 36;

        private readonly TriggersManager manager;
        private readonly string triggerId;

        /// <summary>
        /// The array is created once in the constructor, and a condition's position in it is the
        /// index it was created with.
        /// </summary>
        public TriggerCondition[] Conditions;

        public IcidentsManager(string triggerId, TriggersManager manager)
        {
            this.triggerId = triggerId;
            this.manager = manager;
            Conditions = new TriggerCondition[ConditionsCount];
            for (int index = 0; index < Conditions.Length; index++)
            {
                // Each condition receives its own index and this owner, which lets it report back
                // through TriggerOnAction.
                Conditions[index] = new TriggerCondition(index, this);
            }
        }

        /// <summary>
        /// Resets all conditions of the trigger
        /// </summary>
        public void ResetConditions()
        {
            Conditions.ForEach(p => p.ResetConditions());
        }

        /// <summary>
        /// Reports an action applied to this trigger
        /// </summary>
        internal void TriggerOnAction(int triggerCode)
        {
            // The trigger id is added here, so conditions only need to supply the action code.
            manager.TriggerOnAction(triggerId, triggerCode);
        }
    }
}
