/*
 * HorizonActionEventHandler is the shared base for Horizon actions, and the handlers below derive
 * from it. Each subclass's OnActionCreated calls GetActionProperties, which uses GetConnection to
 * read the Horizon id that fits the record type into the action and to set the target agent from
 * the record's connection; the subclass then sets Command. When the user invokes an action on
 * selected records, GetUserValidation builds a question from the instruction id and stops the
 * invocation by throwing ActionAbortedException unless the user answers Yes.
 * CreateDefaultActionPropertyBag declares Command, ConnectionId and the Horizon id properties that
 * GetConnection fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Instructions
{
    public class HorizonActionEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Assigned once in the static constructor, using the declaring type as the logger name.
        /// </summary>
        private static readonly ILog logger;

        static HorizonActionEventHandler()
        {
            logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        }

        public HorizonActionEventHandler()
        {
            
        }

        /// <summary>
        /// The Horizon properties are added first, and base properties are then merged in only when
        /// their lowercased name is not already a key, so a Horizon definition is kept over a base
        /// one with the same name.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();

            // Any exception is logged with its message only, and the bag built up to that point is
            // still returned.
            try
            {
                ActionProperty prop;
                prop = new ActionProperty("Command", ActionPropertyType.String, false, "The command to run.");
                bag.AddOrEdit(prop);

                prop = new ActionProperty("ConnectionId", ActionPropertyType.String, false, "The connection to run the command with.");
                bag.AddOrEdit(prop);
                prop = new ActionProperty("MachineId", ActionPropertyType.String, false, "The machine id to run the command with.");
                bag.AddOrEdit(prop);
                prop = new ActionProperty("DesktopId", ActionPropertyType.String, false, "The desktop id to run the command with.");
                bag.AddOrEdit(prop);
                prop = new ActionProperty("SessionId", ActionPropertyType.String, false, "The session id to run the command with.");
                bag.AddOrEdit(prop);
                prop = new ActionProperty("ConnectionServerId", ActionPropertyType.String, false, "The connection server id to run the command with.");
                bag.AddOrEdit(prop);
                prop = new ActionProperty("RdsServerId", ActionPropertyType.String, false, "The RDS server id to run the command with.");
                bag.AddOrEdit(prop);
                prop = new ActionProperty("FarmId", ActionPropertyType.String, false, "The farm id to run the command with.");
                bag.AddOrEdit(prop);
                prop = new ActionProperty("ApplicationId", ActionPropertyType.String, false, "The application id to run the command with.");
                bag.AddOrEdit(prop);

                foreach (ActionProperty prop2 in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!bag.ContainsKey(prop2.Name.ToLower()))
                    {
                        bag.AddOrEdit(prop2);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("Unexpected error occurred during create property bag for Horizon due to " + e.Message);
            }

            return bag;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // If SelectedRecords is not an ICollection<paRecord>, the as cast gives null and the
            // method returns without prompting and without calling the base handler.
            ICollection<paRecord> selectedRecords = e.SelectedRecords as ICollection<paRecord>;
            if (selectedRecords == null || selectedRecords.Count <= 0)
            {
                return;
            }

            // Only the first record is checked for null and passed on; the prompt wording still
            // counts every selected record.
            paRecord record = selectedRecords.First();
            if (record == null)
            {
                return;
            }

            // The bool result is ignored: a refusal surfaces as an ActionAbortedException that
            // propagates out before base.OnActionInvokedOnSelectedRecords runs, while an unlisted
            // instruction id returns false and the base call still happens.
            GetUserValidation(e, record);
            base.OnActionInvokedOnSelectedRecords(e);
        }

        protected virtual bool GetUserValidation(ActionInvokedOnSelectedRecordsEventArgs e, paRecord record)
        {
           var promptMessage = "Are you sure you want to";
            // Holds " this" when exactly one record is selected and " these" otherwise; the
            // phrases below test it to choose a singular or plural noun.
            var multipleRecords = e.SelectedRecords.Cast<object>().Count() == 1
                                      ? " this"
                                      : " these";

            // Each phrase ends in "?" for a single record or "s?" for several; for example, two
            // selected pools give " these Horizon Pools?".
            var appPool = multipleRecords + " Horizon Application Pool" + (multipleRecords == " this" ? "?" : "s?");
            var pool = multipleRecords + " Horizon Pool" + (multipleRecords == " this" ? "?" : "s?");
            var farm = multipleRecords + " Horizon Farm" + (multipleRecords == " this" ? "?" : "s?");
            var poolProv = " provisioning on" + multipleRecords + " Horizon Pool" + (multipleRecords == " this" ? "?" : "s?");
            var farmProv = " provisioning on" + multipleRecords + " Horizon Farm" + (multipleRecords == " this" ? "?" : "s?");
            var machineMain = " maintenance mode on" + multipleRecords + " machine" + (multipleRecords == " this" ? "?" : "s?");
            var machine = multipleRecords + " machine" + (multipleRecords == " this" ? "?" : "s?");
            var session = multipleRecords + " session" + (multipleRecords == " this" ? "?" : "s?");
            var connectionServer = multipleRecords + " Horizon Connection Server" + (multipleRecords == " this" ? "?" : "s?");


            // The instruction id picks the verb and the phrase; for example, id
            // 5F13E9F8-0928-4FE9-B658-A8336E27484F with one record gives "Are you sure you want to
            // enable this Horizon Application Pool?".
            switch (e.Operation.InstructionId)
            {
                case "5F13E9F8-0928-4FE9-B658-A8336E27484F":
                    promptMessage += " enable" + appPool;
                    break;
                case "A035D2ED-0C72-4C16-A8A2-829C210564D3":
                    promptMessage += " disable" + appPool;
                    break;
                case "57CFF320-DAEB-44BC-BAE4-95330FEC2409":
                    promptMessage += " enable" + farm;
                    break;
                case "5CBC2D52-A355-4A8C-909C-835E44F6A8D9":
                    promptMessage += " disable" + farm;
                    break;
                case "076AFD0D-4211-4525-B25A-2D4CB14D95BD":
                    promptMessage += " enable" + farmProv;
                    break;
                case "4DC35A5E-141E-4134-905B-B8D32BCF70D7":
                    promptMessage += " disable" + farmProv;
                    break;
                case "755A57D2-BC49-415B-81FD-E59AFA48E685":
                    promptMessage += " enable" + machine;
                    break;
                case "938C3DA1-E811-4222-8788-70BAFD29F872":
                    promptMessage += " disable" + machine;
                    break;

                case "7E019046-F707-40C4-9EEF-BE135D2FD71B":
                    promptMessage += " enable" + pool;
                    break;
                case "8F6565FD-DE88-432C-B5E0-D4F234660E78":
                    promptMessage += " disable" + pool;
                    break;
                case "AF37B9C2-027F-4C66-887E-28089E0B3984":
                    promptMessage += " enable" + pool;
                    break;
                case "423B60B4-BE32-4070-9D92-D78EC3B3DF90":
                    promptMessage += " disable" + pool;
                    break;
                case "4677EE89-7E5E-415D-9F6F-68A5FC08AD9B":
                    promptMessage += " enable" + poolProv;
                    break;
                case "0C4EF60F-C72C-409E-B215-7E327F32DC36":
                    promptMessage += " disable" + poolProv;
                    break;
                case "7040E4CA-4C80-44F1-9388-E784613CE1EB":
                    promptMessage += " enable" + machineMain;
                    break;
                case "8699918E-954F-486C-B28C-BAB134945F96":
                    promptMessage += " disable" + machineMain;
                    break;
                case "44191BD1-3636-42AA-803F-2E42EAC3EB8F":
                    promptMessage += " restart" + machine;
                    break;
                case "487512C5-89AE-4196-ACD2-015F95789C78":
                    promptMessage += " recover" + machine;
                    break;
                case "FCD8A597-8B31-408B-A88F-21792ECDE503":
                    promptMessage += " disconnect" + session;
                    break;
                case "99C9F20A-5E21-48CA-99A0-398A23819255":
                    promptMessage += " log off" + session;
                    break;
                case "328CCC31-A1F9-43B0-89BF-5B7849D4085A":
                    promptMessage += " forcibly log off" + session;
                    break;
                case "6585FA18-D204-4705-99F2-54872378F454":
                    promptMessage += " enable" + connectionServer;
                    break;
                case "E97C88AB-F801-4DB0-B91F-F80D2E48C5D2":
                    promptMessage += " disable" + connectionServer;
                    break;
                // An id not listed here gets no prompt: the operation is hidden from the action
                // progress bar and false is returned.
                default:
                    e.Operation.DismissFromActionProgressBar = true;
                    return false;


            }

            // A modal Yes/No question titled "ZalriVio" is shown through the event args.
            UserOptions result =
                e.Prompt(
                    promptMessage,
                    "ZalriVio",
                        PromptLevel.Question,
                        UserOptions.Yes | UserOptions.No,
                        null);

            // Any answer other than Yes hides the operation from the progress bar and aborts it by
            // throwing, so nothing after this call in the invoking path runs.
            if (result != UserOptions.Yes)
            {
                e.Operation.DismissFromActionProgressBar = true;
                throw new ActionAbortedException("Operation aborted");
            }

            return true;

        }

        /// <summary>
        /// Returns false when no connection record can be resolved for the record; subclasses then
        /// return without setting Command or calling the base OnActionCreated. On success,
        /// ConnectionId is set to the connection record's ID, and sTargetAgent is set to that
        /// record's data collector id, which selects the agent that runs the action.
        /// </summary>
        protected virtual bool GetActionProperties(ActionCreatedEventArgs e)
        {
            paRecord connectionRecord = GetConnection(e);

            if (connectionRecord == null)
                return false;

            e.Action.SetProperty("ConnectionId", connectionRecord.ID);

            Guid connectionId = connectionRecord.GetDataCollectorId();
            e.Action.sTargetAgent = connectionId.ToString();
            return true;
        }

        /// <summary>
        /// The record is tried as a broker, then as a resource folder, then as a resource record;
        /// the first match writes its Horizon id property onto the action and returns its
        /// connection, and any other record type returns null.
        /// </summary>
        private paRecord GetConnection(ActionCreatedEventArgs e)
        {
            paXDBrokerRecord broker = e.Record as paXDBrokerRecord;
            if (broker != null)
            {
                // Only connection servers set ConnectionServerId; other broker entity types just
                // return the broker's connection.
                if (broker.EntityType == eEntityType.XDConnectionServer)
                {
                    string connectionId = Convert.ToString(broker.Properties["hzConnectionServerID"].Value);
                    e.Action.SetProperty("ConnectionServerId", connectionId);
                }

                return broker.Connection;
            }

            paXDResourceFolder xdResourceFolder = e.Record as paXDResourceFolder;
            if (xdResourceFolder != null)
            {
                // A folder whose EntityType is not XDResourceFolder sets no id but still returns
                // its connection record.
                if (xdResourceFolder.EntityType == eEntityType.XDResourceFolder)
                {
                    // Farm folders set FarmId from hzFarmId; every other folder type is treated as
                    // a pool and sets DesktopId from hzPoolId.
                    if (xdResourceFolder.FolderType == XDFolderTypes.Farm)
                    {
                        string connectionId = Convert.ToString(xdResourceFolder.Properties["hzFarmId"].Value);
                        e.Action.SetProperty("FarmId", connectionId);
                    }
                    else
                    {
                        string connectionId = Convert.ToString(xdResourceFolder.Properties["hzPoolId"].Value);
                        e.Action.SetProperty("DesktopId", connectionId);
                    }
                }

                return xdResourceFolder.GetConnectionRecord();
            }

            paXDResourceRecord rec = e.Record as paXDResourceRecord;
            if (rec != null)
            {
                // Machines set both MachineId and RdsServerId, sessions set SessionId, and Horizon
                // applications set ApplicationId from hzInterId; any other entity type sets no id
                // but still returns the connection.
                switch (rec.EntityType)
                {
                    case eEntityType.XDMachine:
                        string machineId = Convert.ToString(rec.Properties["hzMachineId"].Value);
                        e.Action.SetProperty("MachineId", machineId);
                        string rdsServerId = Convert.ToString(rec.Properties["hzRdsServerId"].Value);
                        e.Action.SetProperty("RdsServerId", rdsServerId);
                        break;
                    case eEntityType.XDSession:
                        string sessionId = Convert.ToString(rec.Properties["hzSessionId"].Value);
                        e.Action.SetProperty("SessionId", sessionId);
                        break;
                    case eEntityType.XDHorizonApplication:
                        string applicationId = Convert.ToString(rec.Properties["hzInterId"].Value);
                        e.Action.SetProperty("ApplicationId", applicationId);
                        break;
                }

                return rec.Connection;
            }

            return null;
        }

        /// <summary>
        /// Always false, so no custom UI component is used for Horizon actions.
        /// </summary>
        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
