/*
 * Shared base for the Horizon instruction handlers: it defines the action's property bag, asks the
 * user to confirm before an action on selected records goes ahead, and fills a created action's
 * ids from the selected record. When records are selected, OnActionInvokedOnSelectedRecords shows
 * a Yes/No prompt worded from the instruction id and aborts by exception on any answer but Yes.
 * Subclasses call GetActionProperties first in their OnActionCreated. It resolves the connection
 * record, sets ConnectionId and the target agent, and writes whichever Horizon id the record's
 * entity type carries. Each subclass adds only its Command string and a title.
 */
using paActions = ZalriVio.Client.BLL.Business.paActions;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.XenDesktop;
using log4net;

namespace CalnoRix.ZalriVio.Instructions
{
    public class HorizonActionEventHandler : ActionEventHandler
    {
        #region Private Static Fields

        /// <summary>
        /// One logger for the class, named from the declaring type found by reflection, so
        /// subclasses log under this class's name.
        /// </summary>
        private static readonly ILog c_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the nine Horizon string properties, all declared with the same false flag, and
        /// then adds the base handler's defaults. If anything throws, the error is logged and the
        /// bag is returned with whatever it held by then, so callers may get a partial bag rather
        /// than an exception.
        /// </summary>
        public override paActions.ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            paActions.ActionPropertyBag oPropertyBag = new paActions.ActionPropertyBag();

            try
            {
                paActions.ActionProperty oProperty = new paActions.ActionProperty("Command", paActions.ActionPropertyType.String, false, "The command to run.");
                oPropertyBag.AddOrEdit(oProperty);
                oProperty = new paActions.ActionProperty("ConnectionId", paActions.ActionPropertyType.String, false, "The connection to run the command with.");
                oPropertyBag.AddOrEdit(oProperty);
                oProperty = new paActions.ActionProperty("MachineId", paActions.ActionPropertyType.String, false, "The machine id to run the command with.");
                oPropertyBag.AddOrEdit(oProperty);
                oProperty = new paActions.ActionProperty("DesktopId", paActions.ActionPropertyType.String, false, "The desktop id to run the command with.");
                oPropertyBag.AddOrEdit(oProperty);
                oProperty = new paActions.ActionProperty("SessionId", paActions.ActionPropertyType.String, false, "The session id to run the command with.");
                oPropertyBag.AddOrEdit(oProperty);
                oProperty = new paActions.ActionProperty("ConnectionServerId", paActions.ActionPropertyType.String, false, "The connection server id to run the command with.");
                oPropertyBag.AddOrEdit(oProperty);
                oProperty = new paActions.ActionProperty("RdsServerId", paActions.ActionPropertyType.String, false, "The RDS server id to run the command with.");
                oPropertyBag.AddOrEdit(oProperty);
                oProperty = new paActions.ActionProperty("FarmId", paActions.ActionPropertyType.String, false, "The farm id to run the command with.");
                oPropertyBag.AddOrEdit(oProperty);
                oProperty = new paActions.ActionProperty("ApplicationId", paActions.ActionPropertyType.String, false, "The application id to run the command with.");
                oPropertyBag.AddOrEdit(oProperty);

                // The presence check uses the lowercased name, so a base default is added only
                // when the bag holds no entry under that lowercased key; the Horizon entries above
                // are never replaced by base ones.
                foreach (paActions.ActionProperty oDefaultProperty in base.CreateDefaultActionPropertyBag().Values)
                    if (!oPropertyBag.ContainsKey(oDefaultProperty.Name.ToLower()))
                        oPropertyBag.AddOrEdit(oDefaultProperty);
            }
            catch (Exception e)
            {
                c_Logger.Error("Unexpected error occurred during create property bag for Horizon due to " + e.Message);
            }

            return oPropertyBag;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Uses only the first selected record as a null check, then prompts and, unless the prompt
        /// aborts by throwing, hands the event to the base handler. With no selection, or a
        /// selection that is not an ICollection of paRecord, it returns before the prompt and
        /// without calling the base.
        /// </summary>
        public override void OnActionInvokedOnSelectedRecords(paActions.ActionInvokedOnSelectedRecordsEventArgs e)
        {
            ICollection<paRecord> oRecordHost = e.SelectedRecords as ICollection<paRecord>;

            if (null == oRecordHost || oRecordHost.Count <= 0) return;

            paRecord oRecord = oRecordHost.First();

            if (null == oRecord) return;

            GetUserValidation(e, oRecord);

            base.OnActionInvokedOnSelectedRecords(e);
        }

        /// <summary>
        /// Builds "Are you sure you want to" plus a verb and a noun phrase picked by the
        /// instruction id, then shows a Yes/No box. For one selected farm and the enable-farm id
        /// the text is "Are you sure you want to enable this Horizon Farm?"; with three selected it
        /// becomes "these Horizon Farms?". It returns true after a Yes, throws
        /// ActionAbortedException after any other answer, and returns false without prompting for
        /// an unknown id.
        /// </summary>
        protected virtual bool GetUserValidation(paActions.ActionInvokedOnSelectedRecordsEventArgs e, paRecord record)
        {
            String sMessage = "Are you sure you want to";

            // Counts by enumerating the whole selection as objects, so it works whatever the
            // collection's element type; any count other than one picks the plural wording.
            bool bSingle = e.SelectedRecords.Cast<object>().Count() == 1;

            // Only the application pool phrase adds a second line after a newline, so only those
            // prompts carry the extra note.
            string sApplicationPool = (bSingle ? " this" : " these") + " Horizon Application Pool" + (bSingle ? "?" : "s?") + "\nPlease note, this action is not available and not noticeable through the Horizon Administrator/Console.";
            string sPool = (bSingle ? " this" : " these") + " Horizon Pool" + (bSingle ? "?" : "s?");
            string sFarm = (bSingle ? " this" : " these") + " Horizon Farm" + (bSingle ? "?" : "s?");
            string sPoolProvision = " provisioning on" + (bSingle ? " this" : " these") + " Horizon Pool" + (bSingle ? "?" : "s?");
            string sFarmProvision = " provisioning on" + (bSingle ? " this" : " these") + " Horizon Farm" + (bSingle ? "?" : "s?");
            string sMaintenance = " maintenance mode on" + (bSingle ? " this" : " these") + " machine" + (bSingle ? "?" : "s?");
            string sMachine = (bSingle ? " this" : " these") + " machine" + (bSingle ? "?" : "s?");
            string sSession = (bSingle ? " this" : " these") + " session" + (bSingle ? "?" : "s?");
            string sConnectionServer = (bSingle ? " this" : " these") + " Horizon Connection Server" + (bSingle ? "?" : "s?");

            // The ids are compared as exact strings, so letter case must match the instruction id
            // supplied by the operation.
            switch (e.Operation.InstructionId)
            {
                case "5F13E9F8-0928-4FE9-B658-A8336E27484F": //Enable Horizon Application Pool
                    sMessage += " enable" + sApplicationPool;
                    break;
                case "A035D2ED-0C72-4C16-A8A2-829C210564D3": //Disable Horizon Application Pool
                    sMessage += " disable" + sApplicationPool;
                    break;
                case "57CFF320-DAEB-44BC-BAE4-95330FEC2409": //Enable Horizon Farm
                    sMessage += " enable" + sFarm;
                    break;
                case "5CBC2D52-A355-4A8C-909C-835E44F6A8D9": //Disable Horizon Farm
                    sMessage += " disable" + sFarm;
                    break;
                case "076AFD0D-4211-4525-B25A-2D4CB14D95BD": //Enable Horizon Farm Provisioning
                    sMessage += " enable" + sFarmProvision;
                    break;
                case "4DC35A5E-141E-4134-905B-B8D32BCF70D7": //Disable Horizon Farm Provisioning
                    sMessage += " disable" + sFarmProvision;
                    break;
                case "755A57D2-BC49-415B-81FD-E59AFA48E685": //Enable RDS Server
                    sMessage += " enable" + sMachine;
                    break;
                case "938C3DA1-E811-4222-8788-70BAFD29F872": //Disable RDS Server
                    sMessage += " disable" + sMachine;
                    break;
                case "7E019046-F707-40C4-9EEF-BE135D2FD71B": //Enable Horizon Pool
                    sMessage += " enable" + sPool;
                    break;
                case "8F6565FD-DE88-432C-B5E0-D4F234660E78": //Disable Horizon Pool
                    sMessage += " disable" + sPool;
                    break;
                // This id and the next get the same wording as the two Horizon Pool cases above,
                // so the prompt cannot tell the two pairs apart.
                case "AF37B9C2-027F-4C66-887E-28089E0B3984": //Enable Horizon Pool
                    sMessage += " enable" + sPool;
                    break;
                case "423B60B4-BE32-4070-9D92-D78EC3B3DF90": //Disable Horizon Pool
                    sMessage += " disable" + sPool;
                    break;
                case "4677EE89-7E5E-415D-9F6F-68A5FC08AD9B": //Enable Horizon Pool Provisioning
                    sMessage += " enable" + sPoolProvision;
                    break;
                case "0C4EF60F-C72C-409E-B215-7E327F32DC36": //Disable Horizon Pool Provisioning
                    sMessage += " disable" + sPoolProvision;
                    break;
                case "7040E4CA-4C80-44F1-9388-E784613CE1EB": //Enable Maintenance Mode
                    sMessage += " enable" + sMaintenance;
                    break;
                case "8699918E-954F-486C-B28C-BAB134945F96": //Disable Maintenance Mode
                    sMessage += " disable" + sMaintenance;
                    break;
                case "44191BD1-3636-42AA-803F-2E42EAC3EB8F": //Restart Machine
                    sMessage += " restart" + sMachine;
                    break;
                case "487512C5-89AE-4196-ACD2-015F95789C78": //Recover Machine
                    sMessage += " recover" + sMachine;
                    break;
                case "FCD8A597-8B31-408B-A88F-21792ECDE503": //Disconnect Session
                    sMessage += " disconnect" + sSession;
                    break;
                case "99C9F20A-5E21-48CA-99A0-398A23819255": //Log off Session
                    sMessage += " log off" + sSession;
                    break;
                case "328CCC31-A1F9-43B0-89BF-5B7849D4085A": //Log off Session Forcibly
                    sMessage += " forcibly log off" + sSession;
                    break;
                case "6585FA18-D204-4705-99F2-54872378F454": //Enable Connection Server
                    sMessage += " enable" + sConnectionServer;
                    break;
                case "E97C88AB-F801-4DB0-B91F-F80D2E48C5D2": //Disable Connection Server
                    sMessage += " disable" + sConnectionServer;
                    break;
                // Unknown ids are taken off the progress bar and skip the prompt; the false result
                // does not stop the caller, which still calls the base handler.
                default:
                    e.Operation.DismissFromActionProgressBar = true;
                    return false;
            }

            // Ask the user for confirmation, and if got positive than the bag will be sent to the "OnActionCreated" 
            // but if not this action wont be sent at all
            if (MessageBoxEx.Show(sMessage, "ZalriVio", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                e.Operation.DismissFromActionProgressBar = true;
                throw new paActions.ActionAbortedException("Operation aborted");
            }

            return true;
        }

        /// <summary>
        /// Resolves the connection record for e.Record, which also writes the entity-specific id
        /// properties as a side effect. It then records that connection's ID and routes the action
        /// to the data collector's agent. A false result means e.Record was none of the three
        /// handled record types, and subclasses then return before setting Command.
        /// </summary>
        protected virtual bool GetActionProperties(paActions.ActionCreatedEventArgs e)
        {

            paRecord oRecord = GetSessionRecordFromRecord(e);

            if (null == oRecord)
            {
                return false;
            }

            e.Action.SetProperty("ConnectionId", oRecord.ID);

            Guid dcId = oRecord.GetDataCollectorId();

            // The target agent is the data collector id in its Guid string form.
            e.Action.sTargetAgent = dcId.ToString();

            return true;
        }

        /// <summary>
        /// Tries the record as a broker, then as a resource folder, then as a resource record, and
        /// returns the first match's connection record. Each branch copies one or two Horizon ids
        /// from the record's properties into the action; Convert.ToString turns a null property
        /// value into an empty string. Any other record type yields null.
        /// </summary>
        private paRecord GetSessionRecordFromRecord(paActions.ActionCreatedEventArgs e)
        {
            paXDBrokerRecord oXDBrokerRecord = e.Record as paXDBrokerRecord;

            if (null != oXDBrokerRecord)
            {
                // Only a connection broker entity sets ConnectionServerId; other broker records
                // still return their connection.
                if (oXDBrokerRecord.EntityType == eEntityType.paXDConnectionBroker)
                {
                    var sConnectionServerId = Convert.ToString(oXDBrokerRecord.Properties["hzConnectionServerID"].Value);
                    e.Action.SetProperty("ConnectionServerId", sConnectionServerId);
                }
                return oXDBrokerRecord.Connection;
            }

            paXDResourceFolder oXDResourceFolder = e.Record as paXDResourceFolder;

            if (null != oXDResourceFolder)
            {
                // Folders of any other entity type set no id but still return a connection. Among
                // paFolder entities, only the farm folder type writes FarmId; every other folder
                // type is treated as a pool and writes its pool id into DesktopId.
                if (oXDResourceFolder.EntityType == eEntityType.paFolder)
                {
                    if (oXDResourceFolder.FolderType == XDFolderTypes.XDFarm)
                    {
                        var sFarmId = Convert.ToString(oXDResourceFolder.Properties["hzFarmId"].Value);
                        e.Action.SetProperty("FarmId", sFarmId);
                    }
                    else
                    {
                        var sPoolId = Convert.ToString(oXDResourceFolder.Properties["hzPoolId"].Value);
                        e.Action.SetProperty("DesktopId", sPoolId);
                    }

                }
                return oXDResourceFolder.GetConnectionRecord();
            }

            paXDResourceRecord oXDResourceRecord = e.Record as paXDResourceRecord;

            if (null != oXDResourceRecord)
            {
                // A machine sets both MachineId and RdsServerId, so one record serves the machine,
                // maintenance and RDS server commands; entity types not listed set no id but still
                // return the connection.
                switch (oXDResourceRecord.EntityType)
                {
                    case eEntityType.paXDMachine:
                        var sMachineId = Convert.ToString(oXDResourceRecord.Properties["hzMachineId"].Value);
                        e.Action.SetProperty("MachineId", sMachineId);
                        var sRdsServerId = Convert.ToString(oXDResourceRecord.Properties["hzRdsServerId"].Value);
                        e.Action.SetProperty("RdsServerId", sRdsServerId);
                        break;
                    case eEntityType.paXDSession:
                        var sSessionId = Convert.ToString(oXDResourceRecord.Properties["hzSessionId"].Value);
                        e.Action.SetProperty("SessionId", sSessionId);
                        break;
                    case eEntityType.paXDApplication:
                        // ApplicationId is read from the hzInterId property.
                        var sApplicationId = Convert.ToString(oXDResourceRecord.Properties["hzInterId"].Value);
                        e.Action.SetProperty("ApplicationId", sApplicationId);
                        break;
                }
                return oXDResourceRecord.Connection;
            }

            // Null here makes GetActionProperties return false.
            return null;
        }

        /// <summary>
        /// These handlers show no extra UI, so GetUIComponent has nothing to return.
        /// </summary>
        public override bool HasUIComponent
        {
            get { return false; }
        }

        public override IActionUIComponent GetUIComponent()
        {
            return null;
        }

        /// <summary>
        /// Nothing is done after an action completes.
        /// </summary>
        public override void OnActionDone(paActions.paAction oAction)
        {
        }


        #endregion
    }
}
