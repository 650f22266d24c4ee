namespace paConsole.UI
{
    /// <summary>
    /// The console's toolbar operations, one collection for each toolbar group.
    /// </summary>
    public class ToolBarOperations
    {
        public ToolBarOperationCollection<eToolBarHomeOperations> HomeOperations { get; } = new ToolBarOperationCollection<eToolBarHomeOperations>();

        public ToolBarOperationCollection<eToolBarMenuOperations> MenuOperations { get; } = new ToolBarOperationCollection<eToolBarMenuOperations>();

        public ToolBarOperationCollection<eToolBarEventsOperations> EventsOperations { get; } = new ToolBarOperationCollection<eToolBarEventsOperations>();

        public ToolBarOperationCollection<eToolBarRDPOperations> RDPOperations { get; } = new ToolBarOperationCollection<eToolBarRDPOperations>();

        public ToolBarOperationCollection<eToolBarIncidentsOperations> IncidentsOperations { get; } = new ToolBarOperationCollection<eToolBarIncidentsOperations>();

        public ToolBarOperationCollection<eToolBarInsightsOperations> InsightsOperations { get; } = new ToolBarOperationCollection<eToolBarInsightsOperations>();

        public ToolBarOperationCollection<eToolBarQuaviviaOperations> QuaviviaOperations { get; } = new ToolBarOperationCollection<eToolBarQuaviviaOperations>();

        public ToolBarOperationCollection<eToolBarSecurityOperations> SecurityOperations { get; } = new ToolBarOperationCollection<eToolBarSecurityOperations>();

        public ToolBarOperationCollection<eToolBarStressSettingsOperations> StressSettingsOperations { get; } = new ToolBarOperationCollection<eToolBarStressSettingsOperations>();

        public ToolBarOperationCollection<eToolBarControllerOperations> ControllersOperations { get; } = new ToolBarOperationCollection<eToolBarControllerOperations>();

        public ToolBarOperationCollection<eToolBarActionsOperations> ActionsOperations { get; } = new ToolBarOperationCollection<eToolBarActionsOperations>();
    }
}
