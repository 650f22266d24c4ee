namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The part of an instruction that interacts with the user where the action was started: it
    /// is told when the action is created, started, answered with a message, done or aborted.
    /// </summary>
    public interface IActionInteractionHandler
    {
        string InstructionId { get; }

        void OnActionCreated(ActionCreatedEventArgs e);

        void OnActionStarted(paAction action);

        void OnMessageReceived(paAction oMessage);

        void OnActionDone(paAction oAction);

        void Abort(paAction oAction);
    }
}
