using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.General;
using System;
using System.Diagnostics;


namespace CalnoRix.ZalriVio.Instructions
{
    #region PsKillEventHandler
    public class PsKillEventHandler : SysinternalsUtilityEventHandler
    {
        public PsKillEventHandler() : base()
        {
        }

        /// <summary>
        /// The utility name selects which Sysinternals tool the base class runs.
        /// </summary>
        protected override string GetUtilityName()
        {
            return "psKill";
        }

        #region ActionEventHandler implementation

        /// <summary>
        /// When overridden in a derived class, prepare the default property bag.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag ActionBag = base.CreateDefaultActionPropertyBag();

            //tell the trigger the input parameter
            try
            {

                ActionProperty prop = new ActionProperty("pid", ActionPropertyType.String, false, "The process id to kill.");

                ActionBag.AddOrEdit(prop);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Critical, string.Format("Unexpected error occurred during prepare default bag for kill process by id worker.\r\nError: {0}", ex.Message));
            }
            return ActionBag;
        }

        /// <summary>
        /// Add the pid to the startup parameters
        /// </summary>
        /// <param name="e"></param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The cast result is used without a null check, so a non-process record throws when
            // the pid is read.
            paProcessRecord record = e.Record as paProcessRecord;

            //mark the new action to support interactive view
            ActionInteractionHandler.OnActionCreated(e);

            // The pid is stored as an int although the bag declares "pid" as a String property.
            e.Action.SetProperty("pid", record.oData.iPID);
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }

        #endregion

    }
    #endregion

}
