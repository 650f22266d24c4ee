/*
 * Base for agent control actions. It adds a Text opCode property to the inherited bag and, after
 * the base creation step, stores the integer value of GetOpCode on each created action.
 */
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ConsoleSideAgentControlActionEventHandler : EngineActionEventHandler
    {
        public ConsoleSideAgentControlActionEventHandler()
        {
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);

            // Set after the base call, so this value wins over anything the base assigns to
            // ShowInProgressOnlyOnError.
            e.Operation.ShowInProgressOnlyOnError = true;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            base.OnActionCreated(e);

            e.Action.SetProperty("opCode", (int)GetOpCode());
        }

        protected virtual AgentOperations GetOpCode()
        {
            // Subclasses must override this; without an override, OnActionCreated throws.
            throw new System.Exception("Not implemented");
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var properties = base.CreateDefaultActionPropertyBag();
            var p = new ActionProperty("opCode", ActionPropertyType.Text, false, "Agent Control Type");
            properties[p.Name] = p;

            return properties;
        }

        public override bool HasUIComponent { get => false; }
    }
}
