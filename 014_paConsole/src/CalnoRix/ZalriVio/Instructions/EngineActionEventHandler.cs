/*
 * Prepares console actions before they run: most handlers build a default property bag, and some
 * fill properties from the selected record when an action is created. The diagnostics handlers
 * share one base bag and differ only in the command string they write into diagnosticsArgs, which
 * is built from the target machine's FQDN, and in the diagnosticsType code. Each file-system
 * handler lists its own request properties, merges in the base defaults, then sets isRead.
 * Handlers that need alternative credentials look them up by domain name through dsCache. The
 * remove-from-organization handler asks the user to confirm before the action goes ahead.
 */
using System;
using CalnoRix.ZalriVio;
using paConsole.UI.TreeViews;
using CalnoRix.ZalriVio.Actions;
using CalnoRix.ZalriVio.EngineDLL;
using log4net;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using CalnoRix.General;
using paConsole.UI.Dialogs;
using CalnoRix.ZalriVio.Client.Records;
using paConsole.UI.Actions;
using CalnoRix.ZalriVio.Enums;
using CalnoRix.ZalriVio.Client;
using ZalriVio_TransferAgent;
using System.Windows.Forms;
using paConsole.UI.Recources;
using paClient.Core;
using CalnoRix.Configuration;
using CalnoRix.General.Text;
using CalnoRix.Security;
using CalnoRix.ZalriVio.Security;
using System.Xml.Serialization;
using CalnoRix.ZalriVio.Client.CuWCFService;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using paConsole.UI.Recources.Resources_UI_Tools;
using System.Collections.Concurrent;
using System.ServiceModel;


namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Base for agent-control handlers. A subclass supplies the operation through GetOpCode, and
    /// OnActionCreated writes it into the opCode property declared by
    /// CreateDefaultActionPropertyBag. The handler has no UI of its own.
    /// </summary>
    public class ConsoleSideAgentControlActionEventHandler : EngineActionEventHandler
    {
        public  override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);
            // Set after the base call. Progress for this operation is displayed only when it ends
            // in error.
            e.Operation.ShowInProgressOnlyOnError = true;
        }


        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            //Call base befor finish the process
            base.OnActionCreated(e);
            // Stores the subclass's operation code as its integer value under opCode, the key
            // added in CreateDefaultActionPropertyBag. This runs after base.OnActionCreated, so
            // the base work is already done when GetOpCode is called.
            e.Action.SetProperty("opCode", (int)GetOpCode());
        }

        /// <summary>
        /// Subclasses are expected to override this. A handler that does not override it throws
        /// here, and the exception leaves OnActionCreated after the base call has already run.
        /// </summary>
        protected virtual AgentOperations GetOpCode()
        {
            throw new Exception("Not implemented");
        }


        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = base.CreateDefaultActionPropertyBag();
            // opCode is added on top of the base defaults, under its own name, through the bag's
            // indexer.
            var opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "Agent Control Type");
            bag[opCode.Name] = opCode;
            return bag;
        }

        /// <summary>
        /// This method is called when the action is done and got a result
        /// </summary>
        /// <param name="oAction"></param>
        public override void OnActionDone(paAction oAction)
        {
        }

        /// <summary>
        /// Returns null and HasUIComponent reports false, so the two agree that this handler has no
        /// UI.
        /// </summary>
        public override IActionUIComponent GetUIComponent()
        {
            return null;
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

    }

    /// <summary>
    /// Asks the user to confirm removal of the selected computers. A remembered answer stored in
    /// the registry lets the prompt be skipped.
    /// </summary>
    public class RemoveMachineFromOrgEventHandler : EngineActionEventHandler
    {
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);            

            // Copies the selected records into a list so that an empty selection can be detected.
            // When nothing is selected, the method returns without asking and without cancelling
            // the event.
            var records = new List<paRepositoryRecord>();
            foreach (paRepositoryRecord record in e.SelectedRecords)
            {
                records.Add(record);
            }

            if (records == null || records.Count==0)
            {
                return;
            }

            // The dialog keeps its remembered choice under the CONSOLE_INFORMATION subkey in the
            // RemoveComputerFromOrgSkipShow value. RememberOnlyOnThisResult is Yes, so only a Yes
            // answer is stored for later runs.
            var result = MessageBoxWithState.Show(new MessageBoxProperties()
            {
                Caption = "Remove computer from organization",
                Message = "You are about to remove the selected computer/s from your ZalriVio organization. "+
                          "You can re-add them and change their organizational assignment later using the \u201CAdd Computers\u201D wizard.\r\n" +
                          "Are you sure you would like to proceed with the removal ?",
                MessageBoxButtons = MessageBoxButtons.YesNoCancel,
                MessageBoxIcons = MessageBoxIcon.Warning,

                RegistrySubKey = ucComputersRepository.CONSOLE_INFORMATION,
                RegistryValue = "RemoveComputerFromOrgSkipShow",
                RememberOnlyOnThisResult = DialogResult.Yes
            });
   

            // No and Cancel both abort: the event is cancelled with a reason. Yes leaves the event
            // untouched, so the invocation continues.
            if (result != DialogResult.Yes)
            {
                e.Cancel = true;
                e.CancleReason = "User aborted";
                return;
            }
       
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Cancels the creation event unconditionally, before anything else runs. The try block
            // only reads the record, and any exception it throws is written to the trace as an
            // error.
            e.Cancel = true;
            try
            {
                var machineDomainName = e.Record;
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, sxDebug.GetRecursiveException(ex));
            }
        }

        public override void OnActionDone(paAction oAction)
        {
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Abstract event handler.
    /// </summary>
    public class BaseDiagnosticsInstructionEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Log instance.
        /// </summary>
        private static readonly ILog LOG = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region implement

        /// <summary>
        /// Creates the default action property bag
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Starts from an empty bag, adds the three diagnostics keys, then merges the base
            // defaults into it.
            ActionPropertyBag pBag = new ActionPropertyBag();
            try
            {
                ActionProperty diagnosticsArgs = new ActionProperty("diagnosticsArgs", ActionPropertyType.Bool, false, "The Args of the operation.");
                pBag.AddOrEdit(diagnosticsArgs);
                ActionProperty diagnosticsType = new ActionProperty("diagnosticsType", ActionPropertyType.Bool, false, "The type of the operation.");
                pBag.AddOrEdit(diagnosticsType);
                ActionProperty response = new ActionProperty("response", ActionPropertyType.Bool, false, "The response description.");
                pBag.AddOrEdit(response);

                //Add base props
                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                {
                    // A base default is added only when the bag has no key equal to that default's
                    // lowercased name. This keeps the entries declared above from being added
                    // again by the merge.
                    if (!pBag.ContainsKey(p.Name.ToLower()))
                    {
                        pBag.AddOrEdit(p);
                    }
                }

            }
            catch (Exception e)
            {
                // A failure is logged as a warning, and the bag is still returned with whatever
                // properties were added before the error.
                LOG.WarnFormat("Unexpected error occurred during create propety bag for test./r/nError: {0}", e.Message);
            }

            return pBag;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Only forwards to the base handler. Derived diagnostics handlers inherit this
            // unchanged.
            base.OnActionInvokedOnSelectedRecords(e);
        }

        /// <summary>
        /// Does nothing. Each derived diagnostics handler sets diagnosticsArgs and diagnosticsType
        /// first and calls this last.
        /// </summary>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        public override void OnActionDone(paAction oAction)
        {
        }

        /// <summary>
        /// The the action has a UI this method provides it
        /// </summary>
        /// <returns>Action UI</returns>
        public override IActionUIComponent GetUIComponent()
        {
            // Returns null, which agrees with HasUIComponent reporting false.
            return null;
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

        #endregion
    }

    /// <summary>
    /// Event viewer event handler.
    /// </summary>
    public class EventvwrDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
    {
        /// <summary>
        /// Log instance.
        /// </summary>
        private static readonly ILog LOG = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set diagnosticsType
        /// </summary>
        ///<param name="e"></param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Resolves the FQDN of the machine or VM behind the record. The as-cast hands null to
            // the lookup when the record is not a paRecord.
            string machineFqdn = RecordUtils.GetMachineOrVMFqdn(e.Record as paRecord);

            // Without an FQDN there is no target. The warning is logged and the exception
            // propagates out of OnActionCreated, so these properties are never set.
            if (string.IsNullOrEmpty(machineFqdn))
            {
                LOG.WarnFormat("Unexpected error occurred during ping remote computer.\r\nComputer was not found.\r\nTime: {0}", DateTime.UtcNow.ToLocalTime());
                throw new Exception("Target machine wasn't found");
            }

            // Example: for pc1.corp.local the arguments become /k eventvwr \\pc1.corp.local. The
            // verbatim string keeps both backslashes literal.
            String actionArgs = string.Format(@"/k eventvwr \\{0}", machineFqdn);
            e.Action.SetProperty("diagnosticsArgs", actionArgs);
            // The InstructionsType value is stored as an int. Both properties are set before the
            // base call.
            e.Action.SetProperty("diagnosticsType", (int)InstructionsType.Event);

            //Call base befor finish the process
            base.OnActionCreated(e);
        }
    }

    /// <summary>
    /// NSLookup diagnostics event handler.
    /// </summary>
    public class NSLookupDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
    {
        /// <summary>
        /// Log instance.
        /// </summary>
        private static readonly ILog LOG = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set diagnosticsType
        /// </summary>
        ///<param name="e"></param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Same FQDN lookup and not-found handling as the other diagnostics handlers.
            string machineFqdn = RecordUtils.GetMachineOrVMFqdn(e.Record as paRecord);

            if (string.IsNullOrEmpty(machineFqdn))
            {
                LOG.WarnFormat("Unexpected error occurred during ping remote computer.\r\nComputer was not found.\r\nTime: {0}", DateTime.UtcNow.ToLocalTime());
                throw new Exception("Target machine wasn't found");
            }

            // Example: for pc1.corp.local the arguments become /k nslookup pc1.corp.local.
            String actionArgs = string.Format(@"/k nslookup {0}", machineFqdn);
            e.Action.SetProperty("diagnosticsArgs", actionArgs);
            e.Action.SetProperty("diagnosticsType", (int)InstructionsType.NSLookup);

            //Call base befor finish the process
            base.OnActionCreated(e);
        }
    }

    /// <summary>
    /// Ping diagnostics event handler.
    /// </summary>
    public class PingDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
    {
        /// <summary>
        /// Log instance.
        /// </summary>
        private static readonly ILog LOG = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set diagnosticsType
        /// </summary>
        ///<param name="e"></param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Same FQDN lookup and not-found handling as the other diagnostics handlers.
            string machineFqdn = RecordUtils.GetMachineOrVMFqdn(e.Record as paRecord);

            if (string.IsNullOrEmpty(machineFqdn))
            {
                LOG.WarnFormat("Unexpected error occurred during ping remote computer.\r\nComputer was not found.\r\nTime: {0}", DateTime.UtcNow.ToLocalTime());
                throw new Exception("Target machine wasn't found");
            }

            // The -t switch keeps ping running until it is stopped. Example: /k ping -t
            // pc1.corp.local.
            String actionArgs = string.Format(@"/k ping -t {0}", machineFqdn);
            e.Action.SetProperty("diagnosticsArgs", actionArgs);
            e.Action.SetProperty("diagnosticsType",(int) InstructionsType.Ping);

            //Call base befor finish the process
            base.OnActionCreated(e);
        }
    }

    /// <summary>
    /// TestWmiFullList diagnostics event handler.
    /// </summary>
    public class TestWMIDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
    {
        /// <summary>
        /// Log instance.
        /// </summary>
        private static readonly ILog LOG = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set diagnosticsType
        /// </summary>
        ///<param name="e"></param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Same FQDN lookup and not-found handling as the other diagnostics handlers.
            string machineFqdn = RecordUtils.GetMachineOrVMFqdn(e.Record as paRecord);

            if (string.IsNullOrEmpty(machineFqdn))
            {
                LOG.WarnFormat("Unexpected error occurred during ping remote computer.\r\nComputer was not found.\r\nTime: {0}", DateTime.UtcNow.ToLocalTime());
                throw new Exception("Target machine wasn't found");
            }

            // The domain is everything after the first dot. Example: pc1.corp.local gives IndexOf
            // 3, so machineDomain is corp.local.
            int domIndex = machineFqdn.IndexOf(".");            
            // Because the test requires domIndex > 0, a name with no dot (-1) and a name starting
            // with a dot (0) both give a null domain.
            string machineDomain = (domIndex > 0) ? machineFqdn.Substring(domIndex + 1) : null;
            string actionArgs = string.Empty;
            IsxCredential creds;

            // When the domain has a cached connection with credentials, wmic runs as that account.
            // Otherwise the plain command is used.
            if (TryGetDomainCredentials(machineDomain, out creds))
            {
                actionArgs = string.Format(string.Format(@"/k echo Password needed for {0}\{1} " +
                           @"&& wmic /NODE:""{2}"" /user: {0}\{1} SERVICE list full > nul " + 
                           @"&& echo ""WMI test succeeded""", creds.UserDomain, creds.UserName, machineFqdn));
            }
            else
            {
                // Without credentials, no /user switch is passed, so wmic runs as the current
                // user. Example: /k wmic /NODE:"pc1.corp.local" SERVICE list full > nul && echo
                // "WMI Test Succeeded".
                actionArgs = string.Format(@"/k wmic /NODE:""{0}"" SERVICE list full > nul " +
                                           @"&& echo ""WMI Test Succeeded""", machineFqdn);
            }

            e.Action.SetProperty("diagnosticsArgs", actionArgs);
            // Properties are set before the base call, as in the other diagnostics handlers.
            e.Action.SetProperty("diagnosticsType", (int)InstructionsType.WmiTest);

            base.OnActionCreated(e);
        }

        /// <summary>
        /// Gets domain alt. credentials.
        /// </summary>
        /// <param name="domainName">Domain name.</param>
        /// <param name="credential">Credential.</param>
        /// <returns>True when credentials were found.</returns>
        private bool TryGetDomainCredentials(string domainName, out IsxCredential credential)
        {
            // credential is null on every false path, so callers only need to check the return
            // value.
            credential = null;
            // The domain name is passed to the cache as is, including the null produced for a
            // dotless FQDN.
            ADConnection conn = dsCache.Domains.GetAssosicatedConnection(domainName);
            if (conn != null)
            {
                // true is returned only when a connection exists and it yields non-null
                // credentials.
                if ((credential = conn.GetCredntials()) != null)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Trace machine path diagnostics event handler.
    /// </summary>
    public class TraceDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
    {
        /// <summary>
        /// Log instance.
        /// </summary>
        private static readonly ILog LOG = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set diagnosticsType
        /// </summary>
        ///<param name="e"></param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Same FQDN lookup and not-found handling as the other diagnostics handlers.
            string machineFqdn = RecordUtils.GetMachineOrVMFqdn(e.Record as paRecord);

            if (string.IsNullOrEmpty(machineFqdn))
            {
                LOG.WarnFormat("Unexpected error occurred during ping remote computer.\r\nComputer was not found.\r\nTime: {0}", DateTime.UtcNow.ToLocalTime());
                throw new Exception("Target machine wasn't found");
            }

            // Example: for pc1.corp.local the arguments become /k tracert pc1.corp.local.
            String actionArgs = string.Format(@"/k tracert {0}", machineFqdn);
            e.Action.SetProperty("diagnosticsArgs", actionArgs);
            e.Action.SetProperty("diagnosticsType", (int)InstructionsType.Trace);

            //Call base befor finish the process
            base.OnActionCreated(e);
        }
    }

      /// <summary>
    /// Event viewer on remote computer action event handler.
    /// </summary>
    public class EventViewerOnRemoteComputer : ActionEventHandler
    {

        /// <summary>
        /// Creates the default action property bag
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Builds the bag from the target name, the response, and four alternative-credential
            // entries, then merges the base defaults.
            ActionPropertyBag pBag = new ActionPropertyBag();
            try
            {
                ActionProperty computerNameProp = new ActionProperty("ComputerName", ActionPropertyType.Bool, false, "The remote computer name to open the event viewer.");
                pBag.AddOrEdit(computerNameProp);
                ActionProperty response = new ActionProperty("response", ActionPropertyType.Bool, false, "The response description.");
                pBag.AddOrEdit(response);

                // altCredsProp is reused for four properties. userPasswd is the only one created
                // with true as the third argument, like altPassword in the distribute and gather
                // bags.
                ActionProperty altCredsProp = new ActionProperty("altCreds", ActionPropertyType.String, false, "If value is true, alternative credential need to be supplied.");
                pBag.AddOrEdit(altCredsProp);
                altCredsProp = new ActionProperty("userName", ActionPropertyType.String, false, "Alternative credential user name.");
                pBag.AddOrEdit(altCredsProp);
                altCredsProp = new ActionProperty("userDomain", ActionPropertyType.String, false, "Alternative credential user domain.");
                pBag.AddOrEdit(altCredsProp);
                altCredsProp = new ActionProperty("userPasswd", ActionPropertyType.String, true, "Alternative credential user password.");
                pBag.AddOrEdit(altCredsProp);

                //Add base props

                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                {
                    // A base default is added only when no key equal to its lowercased name is
                    // already present.
                    if (!pBag.ContainsKey(p.Name.ToLower()))
                    {
                        pBag.AddOrEdit(p);
                    }
                }

            }
            catch (Exception e)
            {
                // A failure is written to the trace as a warning, and the partly filled bag is
                // still returned.
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for test./r/nError: " + e.Message);
            }

            return pBag;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Only a paMachineRecord supplies the name and DNS domain read below. Any other record
            // type leads to the warning being written.
            var machineRec = e.Record as paMachineRecord;
            if (machineRec == null)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during start event viewer on remote computer.\r\nComputer was not found.\r\nTime: " + DateTime.UtcNow.ToLocalTime());
            }

            // ComputerName takes the record's sName, not the FQDN the diagnostics handlers
            // resolve.
            e.Action.SetProperty("ComputerName", machineRec.sName);

            //take credentialInfo from machinerec.DomainDnsName
            try
            {
                // Credentials come from the AD connection cached for the machine's DNS domain, the
                // same lookup TryGetDomainCredentials performs. Any exception in this block is
                // swallowed, and the action then carries no alternative credentials.
                ADConnection adConn = dsCache.Domains.GetAssosicatedConnection(machineRec.DomainDnsName);
                IsxCredential adCredsInfo;

                if (adConn != null)
                {
                    if ((adCredsInfo = adConn.GetCredntials()) != null)
                    {
                        // The alternative-credential properties are set only when credentials are
                        // found. Otherwise they keep their bag defaults.
                        e.Action.SetProperty("altCreds", true);
                        e.Action.SetProperty("userName", adCredsInfo.UserName);
                        e.Action.SetProperty("userDomain", adCredsInfo.UserDomain);

                        // The password is read in plain form and wrapped with
                        // PasswordString.Create before it is stored on the action.
                        e.Action.SetProperty("userPasswd", PasswordString.Create(adCredsInfo.GetPlainPassword()));
                    }

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// This method is called when the action is done and got a result
        /// </summary>
        /// <param name="oAction"></param>
        public override void OnActionDone(paAction oAction)
        {
        }

        /// <summary>
        /// The the action has a UI this method provides it
        /// </summary>
        /// <returns>Action UI</returns>
        public override IActionUIComponent GetUIComponent()
        {
            // Returns null, which agrees with HasUIComponent reporting false.
            return null;
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }
    }


    #region FileSystem Actions

    /// <summary>
    /// Adds nothing, so copying a file uses exactly the bag and behaviour of
    /// FileSystemCopyFolderEventHandler.
    /// </summary>
    public class FileSystemCopyFileEventHandler : FileSystemCopyFolderEventHandler
    {
    }

    /// <summary>
    /// Copy bag: source path, target path, copy info and the response object, then the worker
    /// defaults, with isRead set to false.
    /// </summary>
    public class FileSystemCopyFolderEventHandler : FileSystemWorkerEventHandler
    {
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag pBag = new ActionPropertyBag();
            try
            {
                ActionProperty sourcePath= new ActionProperty("sourcePath", ActionPropertyType.String, false, "The folder name to copy.");
                pBag.AddOrEdit(sourcePath);
                ActionProperty targetPath = new ActionProperty("targetPath", ActionPropertyType.String, false, "The folder name target to copy.");
                pBag.AddOrEdit(targetPath);
                ActionProperty copyInfo = new ActionProperty("copyInfo", ActionPropertyType.String, false, "The copy information.");
                pBag.AddOrEdit(copyInfo);
                ActionProperty objectRespone = new ActionProperty("objectRespone", ActionPropertyType.Object, false, "The copy message response.");
                pBag.AddOrEdit(objectRespone);

                //Add base props
                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                {
                    // A worker default is added only when no key equal to its lowercased name is
                    // already present.
                    if (!pBag.ContainsKey(p.Name.ToLower()))
                    {
                        pBag.AddOrEdit(p);
                    }
                }

                // Runs after the merge, so it applies to an isRead entry that came from the base
                // bag, since this handler does not declare one. Copy sets false, while the listing
                // and size handlers set true.
                pBag.TrySetValue("isRead", false);
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", e.Message));
            }

            return pBag;
        }
    }

    /// <summary>
    /// Bag with a single path for the folder to create, plus the worker defaults, and isRead false.
    /// </summary>
    public class FileSystemCreateFolderEventHandler : FileSystemWorkerEventHandler
    {
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag pBag = new ActionPropertyBag();
            try
            {
                ActionProperty path = new ActionProperty("path", ActionPropertyType.String, false, "The folder path to create.");
                pBag.AddOrEdit(path);

                //Add base props
                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!pBag.ContainsKey(p.Name.ToLower()))
                    {
                        pBag.AddOrEdit(p);
                    }
                }

                // Set after the merge so that it reaches the inherited isRead entry.
                pBag.TrySetValue("isRead", false);
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", e.Message));
            }

            return pBag;
        }
    }

    /// <summary>
    /// Here the key is path, while the folder-delete handler uses folderName for its target.
    /// </summary>
    public class FileSystemDeleteFileEventHandler : FileSystemWorkerEventHandler
    {
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag pBag = new ActionPropertyBag();
            try
            {
                ActionProperty folderName = new ActionProperty("path", ActionPropertyType.String, false, "The files path to delete.");
                pBag.AddOrEdit(folderName);

                //Add base props
                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!pBag.ContainsKey(p.Name.ToLower()))
                    {
                        pBag.AddOrEdit(p);
                    }
                }

                // Set after the merge so that it reaches the inherited isRead entry. Deletion sets
                // false.
                pBag.TrySetValue("isRead", false);
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem.\r\nError: {0}", e.Message));
            }

            return pBag;
        }
    }

    /// <summary>
    /// Bag with the folder to delete under folderName, plus the worker defaults, and isRead false.
    /// </summary>
    public class FileSystemDeleteFolderEventHandler : FileSystemWorkerEventHandler
    {
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag pBag = new ActionPropertyBag();
            try
            {
                ActionProperty folderName = new ActionProperty("folderName", ActionPropertyType.String, false, "The folder name to delete.");
                pBag.AddOrEdit(folderName);

                //Add base props
                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!pBag.ContainsKey(p.Name.ToLower()))
                    {
                        pBag.AddOrEdit(p);
                    }
                }

                // Set after the merge so that it reaches the inherited isRead entry.
                pBag.TrySetValue("isRead", false);
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", e.Message));
            }

            return pBag;
        }
    }

    /// <summary>
    /// Distribute pairs an absolute source with a relative target, and adds the same
    /// alternative-credential set the gather handler uses.
    /// </summary>
    public class FileSystemDistributeEventHandler : FileSystemWorkerEventHandler
    {
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag pBag = new ActionPropertyBag();
            try
            {
                ActionProperty absoluteSourcePath = new ActionProperty("absoluteSourcePath", ActionPropertyType.String, false, "The folder/file name to distribute.");
                pBag.AddOrEdit(absoluteSourcePath);
                ActionProperty relativeTargetPath = new ActionProperty("relativeTargetPath", ActionPropertyType.String, false, "The folder/file name target to distribute.");
                pBag.AddOrEdit(relativeTargetPath);
                ActionProperty copyInfo = new ActionProperty("copyInfo", ActionPropertyType.String, false, "The copy information.");
                pBag.AddOrEdit(copyInfo);
                ActionProperty objectRespone = new ActionProperty("objectRespone", ActionPropertyType.Object, false, "The copy message response.");
                pBag.AddOrEdit(objectRespone);

                ActionProperty altUser = new ActionProperty("altUser", ActionPropertyType.String, false, "The user name.");
                pBag.AddOrEdit(altUser);
                ActionProperty altPassword = new ActionProperty("altPassword", ActionPropertyType.String, true, "The password.");
                pBag.AddOrEdit(altPassword);
                ActionProperty altDomain = new ActionProperty("altDomain", ActionPropertyType.String, false, "The user domain.");
                pBag.AddOrEdit(altDomain);
                // useAltCredentials is the only Bool among the distribute properties. The other
                // three credential entries are strings.
                ActionProperty useAltCredentials = new ActionProperty("useAltCredentials", ActionPropertyType.Bool, false, "Set as true.");
                pBag.AddOrEdit(useAltCredentials);

                //Add base props
                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!pBag.ContainsKey(p.Name.ToLower()))
                    {
                        pBag.AddOrEdit(p);
                    }
                }

                // Set after the merge so that it reaches the inherited isRead entry. Distribution
                // sets false.
                pBag.TrySetValue("isRead", false);
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", e.Message));
            }

            return pBag;
        }
    }

    /// <summary>
    /// Size request bag. It is one of the handlers that set isRead to true.
    /// </summary>
    public class FileSystemFolderSizeEventHandler : FileSystemWorkerEventHandler
    {
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag pBag = new ActionPropertyBag();
            try
            {
                ActionProperty sizeRequestString = new ActionProperty("sizeRequestString", ActionPropertyType.String, false, "The folder size request information.");
                pBag.AddOrEdit(sizeRequestString);
                ActionProperty objectRespone = new ActionProperty("objectRespone", ActionPropertyType.Object, false, "The copy message response.");
                pBag.AddOrEdit(objectRespone);
                // relativepath is the only property in this file declared with the Fixed type.
                ActionProperty relativepath = new ActionProperty("relativepath", ActionPropertyType.Fixed, false, "Specific path calculate size.");
                pBag.AddOrEdit(relativepath);

                //Add base props
                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!pBag.ContainsKey(p.Name.ToLower()))
                    {
                        pBag.AddOrEdit(p);
                    }
                }

                // Set after the merge. The value is true, as in the files, folders and
                // security-info handlers.
                pBag.TrySetValue("isRead", true);
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", e.Message));
            }

            return pBag;
        }
    }

    /// <summary>
    /// Gather bag: request, copy info, response object and the alternative-credential set, then the
    /// worker defaults, with isRead false.
    /// </summary>
    public class FileSystemGatherEventHandler : FileSystemWorkerEventHandler
    {
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag pBag = new ActionPropertyBag();
            try
            {
                ActionProperty gatherRequest = new ActionProperty("gatherRequest", ActionPropertyType.String, false, "The gather request information.");
                pBag.AddOrEdit(gatherRequest);
                ActionProperty copyInfo = new ActionProperty("copyInfo", ActionPropertyType.String, false, "The copy information.");
                pBag.AddOrEdit(copyInfo);
                ActionProperty objectRespone = new ActionProperty("objectRespone", ActionPropertyType.Object, false, "The copy message response.");
                pBag.AddOrEdit(objectRespone);
                ActionProperty altUser = new ActionProperty("altUser", ActionPropertyType.String, false, "The user name.");
                pBag.AddOrEdit(altUser);
                ActionProperty altPassword = new ActionProperty("altPassword", ActionPropertyType.String, true, "The password.");
                pBag.AddOrEdit(altPassword);
                ActionProperty altDomain = new ActionProperty("altDomain", ActionPropertyType.String, false, "The user domain.");
                pBag.AddOrEdit(altDomain);
                ActionProperty useAltCredentials = new ActionProperty("useAltCredentials", ActionPropertyType.Bool, false, "Set as true.");
                pBag.AddOrEdit(useAltCredentials);
                //Add base props
                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!pBag.ContainsKey(p.Name.ToLower()))
                    {
                        pBag.AddOrEdit(p);
                    }
                }

                // Set after the merge so that it reaches the inherited isRead entry.
                pBag.TrySetValue("isRead", false);
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", e.Message));
            }

            return pBag;
        }
    }

    /// <summary>
    /// Overrides nothing, so its bag and behaviour are those of FileSystemWorkerEventHandler
    /// unchanged.
    /// </summary>
    public class FileSystemGetAccountsNamesEventHandler : FileSystemWorkerEventHandler
    {

    }

    /// <summary>
    /// Bag with the files request, plus the worker defaults, and isRead true.
    /// </summary>
    public class FileSystemGetFilesEventHandler : FileSystemWorkerEventHandler
    {
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag pBag = new ActionPropertyBag();
            try
            {
                ActionProperty filesRequest = new ActionProperty("filesRequest", ActionPropertyType.String, false, "The files request information.");
                pBag.AddOrEdit(filesRequest);

                //Add base props
                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!pBag.ContainsKey(p.Name.ToLower()))
                    {
                        pBag.AddOrEdit(p);
                    }
                }

                // Set after the merge so that it reaches the inherited isRead entry.
                pBag.TrySetValue("isRead", true);
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem.\r\nError: {0}", e.Message));
            }

            return pBag;
        }
    }

    /// <summary>
    /// Bag with the folders request, plus the worker defaults, and isRead true.
    /// </summary>
    public class FileSystemGetFoldersEventHandler : FileSystemWorkerEventHandler
    {
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag pBag = new ActionPropertyBag();
            try
            {
                ActionProperty foldersRequest = new ActionProperty("foldersRequest", ActionPropertyType.String, false, "The folders request.");
                pBag.AddOrEdit(foldersRequest);

                //Add base props
                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!pBag.ContainsKey(p.Name.ToLower()))
                    {
                        pBag.AddOrEdit(p);
                    }
                }

                // Set after the merge so that it reaches the inherited isRead entry.
                pBag.TrySetValue("isRead", true);
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem Get Folders.\r\nError: {0}", e.Message));
            }

            return pBag;
        }
    }

    /// <summary>
    /// Bag with the path whose security information is requested, plus the worker defaults, and
    /// isRead true.
    /// </summary>
    public class FileSystemGetSecurityInfoEventHandler : FileSystemWorkerEventHandler
    {
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag pBag = new ActionPropertyBag();
            try
            {
                ActionProperty path = new ActionProperty("path", ActionPropertyType.String, false, "The file/folder path to show its properties.");
                pBag.AddOrEdit(path);

                //Add base props
                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!pBag.ContainsKey(p.Name.ToLower()))
                    {
                        pBag.AddOrEdit(p);
                    }
                }

                // Set after the merge so that it reaches the inherited isRead entry.
                pBag.TrySetValue("isRead", true);
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem.\r\nError: {0}", e.Message));
            }

            return pBag;
        }
    }

    /// <summary>
    /// Derives from the copy-folder handler and adds nothing, so a move declares the same source,
    /// target, copy info and response properties as a copy.
    /// </summary>
    public class FileSystemMoveFileEventHandler : FileSystemCopyFolderEventHandler 
    {
    }

    #endregion
}
