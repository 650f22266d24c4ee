/*
 * Serves as the base for agent-control actions that run with no UI. When an action is created, it
 * stamps an integer opCode taken from GetOpCode. It also adds an opCode entry to the default bag.
 * On invocation, progress is shown only when an error occurs.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;

    public class ConsoleSideAgentControlActionEventHandler : EngineActionEventHandler
    {      
      
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        { 
            base.OnActionInvokedOnSelectedRecords(e);           

            e.Operation.ShowInProgressOnlyOnError = true;           
        }   

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            base.OnActionCreated(e);
            // The opCode is set after the base call. It comes from GetOpCode, which each subclass
            // must override, because the base version throws.
            e.Action.SetProperty("opCode", (int)this.GetOpCode());
        }

        protected virtual AgentOperations GetOpCode()
        {
            throw new Exception("Not implemented");
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = base.CreateDefaultActionPropertyBag();
            ActionProperty opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "Agent Control Type");

            // Using the indexer replaces any opCode entry the base bag may already hold.
            bag[opCode.Name] = opCode;           

            return bag;
        }

        public override bool HasUIComponent { get { return false; } }
    }

}
