/*
 * Handles a generic script action that has a UI component. OnActionCreated resolves the target
 * record through the engine of the stored "uiManager" object and writes entityType, tableName and
 * recordGuid into the action. CreateDefaultActionPropertyBag declares those three together with
 * script and output. OnActionDone reads the output and appends it, keyed by record id, to one
 * report dialog. That dialog is created and initialised with the engine on the first completion
 * only, so later completions add to the same dialog.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using log4net;
using paConsole.UI;
using paConsole.UI.ActionsUIComponents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Instructions
{
    public class PShellGenericEventHandler : ActionEventHandler
    {
        public PShellGenericEventHandler()
        {  }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            IRecordsDB oDB = (InstructionFactory.CreateFactory().GetStoredObject("uiManager") as ZalriVioUIManager).Engine.GetProvider<IRecordsDB>();
            paRecord selectedRecord = oDB.GetRecordByObjectId(e.Action.RecordId);

            if (selectedRecord == null)
            {
                // Raised when the action's record id resolves to no record, so no properties are
                // written for it.
                throw new Exception("No suitable record was found");
            }

            // The entity type is stored as its unsigned integer value.
            e.Action.SetProperty("entityType",(uint)selectedRecord.EntityType);
            
            //Get the tableName and guid
            string recordGuid =string.Empty;
            // Only folder, machine, session and process records set tableName here. Any other type
            // sets no tableName and keeps recordGuid empty. Machines contribute their agent GUID;
            // sessions and processes contribute their ResourceGuid.
            switch (selectedRecord.EntityType)
            {
                case eEntityType.Folder:
                    recordGuid = (selectedRecord as paFolderRecord).oGuid.ToString();
                    e.Action.SetProperty("tableName", "Folders");
                    break;

                case eEntityType.Machine:
                    e.Action.SetProperty("tableName", "Computers");
                    recordGuid = (selectedRecord as paMachineRecord).GetAgentGuid().ToString();
                    break;

                case eEntityType.Session:
                    e.Action.SetProperty("tableName", "Sessions");
                    recordGuid = (selectedRecord as paSessionRecord).ResourceGuid.ToString();
                    break;

                case eEntityType.Process:
                    e.Action.SetProperty("tableName", "Processes");
                    recordGuid = (selectedRecord as paProcessRecord).ResourceGuid.ToString();
                    break;
            }

            e.Action.SetProperty("recordGuid", recordGuid);

        }

        /// <summary>
        /// Starts from the base bag and adds or replaces the five properties this handler relies
        /// on; OnActionCreated fills three of them and OnActionDone reads output.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = base.CreateDefaultActionPropertyBag();

            ActionProperty oScript = new ActionProperty("script", ActionPropertyType.String, true, "Users script.");
            oPropertyBag.AddOrEdit(oScript);

            ActionProperty oOutput = new ActionProperty("output", ActionPropertyType.Object, true, "The Output.");
            oPropertyBag.AddOrEdit(oOutput);

            ActionProperty oEntityType = new ActionProperty("entityType", ActionPropertyType.Int, true, "The record entity.");
            oPropertyBag.AddOrEdit(oEntityType);

            ActionProperty oTableName = new ActionProperty("tableName", ActionPropertyType.Int, true, "The record table.");
            oPropertyBag.AddOrEdit(oTableName);

            ActionProperty oRecordGuid = new ActionProperty("recordGuid", ActionPropertyType.Int, true, "The record guid.");
            oPropertyBag.AddOrEdit(oRecordGuid);

            return oPropertyBag;
        }

        public override void OnActionDone(paAction oAction)
        {
            // Convert.ToString turns a null output into an empty string, so a report item is still
            // added.
            string output = Convert.ToString(oAction.GetProperty("output"));
            int recordId = oAction.RecordId;

            PShellGenericOutputReportDialog _oReportForm = (base.GetReportForm() as PShellGenericOutputReportDialog);

            // The report form is shared across completions, so outputs from several records gather
            // in one dialog; Init with the engine runs only when the form is first shown.
            if (_oReportForm == null)
            {
                base.ShowReportForm<PShellGenericOutputReportDialog>();
                _oReportForm = (base.GetReportForm() as PShellGenericOutputReportDialog);
                
                if (_oReportForm != null)
                {
                    ZalriVioUIManager oUIManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as ZalriVioUIManager;
                    _oReportForm.Init(oUIManager.Engine);
                }
            }
            

            _oReportForm.AddReportItem(recordId, output);
        }

        public override IActionUIComponent GetUIComponent()
        {
            return new ucPShellGeneric();
        }

        public override bool HasUIComponent
        {
            get { return true; }
        }

    }
}
