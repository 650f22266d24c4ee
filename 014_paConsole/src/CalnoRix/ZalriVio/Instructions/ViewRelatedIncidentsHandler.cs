using paConsole.UI;
using CalnoRix.ZalriVio.MonikerService;
using CalnoRix.ZalriVio.Client;
using System;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ViewRelatedIncidentsHandler : ConsoleSideAgentControlActionHandler
    {
        #region Constructors

        public ViewRelatedIncidentsHandler() { }

        #endregion

        #region ConsoleSideActionHandler Overriden Methods

        public override void Run(paAction oAction)
        {
            // Convert.ToString turns a missing filter into an empty string, which gives the bare
            // incidents URI.
            string searchFilter = Convert.ToString(oAction.GetProperty("searchFilter"));

            string[] arguments = { "Action", "zalrivio://Incidents/" + searchFilter };
            UIManager.InvokeMonikerOperation(new MonikerServiceRequest()
            {
                Argument = arguments
            });
        }
        #endregion
    }
}
