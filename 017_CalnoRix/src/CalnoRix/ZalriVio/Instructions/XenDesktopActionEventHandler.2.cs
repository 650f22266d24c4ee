/*
 * Base for XenDesktop actions: it declares the property bag, asks for confirmation before an
 * action runs on selected records, and fills a created action from the record's site connection.
 * OnActionInvokedOnSelectedRecords takes the first selected record and lets GetUserValidation pick
 * a message by instruction id and abort on anything but OK. GetActionProperties, called by
 * subclasses from OnActionCreated, sets the connection id, target agent, credentials, subject and
 * broker, and reports whether the subclass may continue.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
namespace CalnoRix.ZalriVio.Instructions
{
    public class XenDesktopActionEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Property names declared in the bag and written by GetActionProperties; the User line
        /// there uses the literal "User", which equals USER_LINE_NAME.
        /// </summary>
        private class XenDesktopActionConsts
        {
            public const string XENDESKTOP_COMMAND_LINE_NAME = "Command";
            public const string USER_LINE_NAME = "User";
            public const string DOMAIN_LINE_NAME = "Domain";
            public const string PASSWORD_LINE_NAME = "Password";
            public const string CONNECTION_ID = "ConnectionId";
            public const string BROKER = "Broker";
            public const string ACTION_NAME = "ActionName";
            public const string ACTION_SUBJECT = "ActionSubject";
            public const string FLAG = "Flag";
        }

        /// <summary>
        /// Because this field is static, this class and every subclass share it, so any static
        /// constructor that assigns it replaces the logger for all of them.
        /// </summary>
        protected static ILog LOG;

        #region Constructors
        public XenDesktopActionEventHandler()
        {

        }

        static XenDesktopActionEventHandler() { LOG = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType); }
        #endregion

        /// <summary>
        /// Declares nine properties, then merges in the base entries; the third ActionProperty
        /// argument is false for Command, User and Domain and true for the rest.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag result = new ActionPropertyBag();
            try
            {
                ActionProperty actionProperty = new ActionProperty(XenDesktopActionConsts.XENDESKTOP_COMMAND_LINE_NAME, ActionPropertyType.String, false, "The command to run.");
                result.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty(XenDesktopActionConsts.USER_LINE_NAME, ActionPropertyType.String, false, "The User Name to run the command with.");
                result.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty(XenDesktopActionConsts.DOMAIN_LINE_NAME, ActionPropertyType.String, false, "The Domain Name to run the command with.");
                result.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty(XenDesktopActionConsts.PASSWORD_LINE_NAME, ActionPropertyType.String, true, "The Password Name to run the command with.");
                result.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty(XenDesktopActionConsts.CONNECTION_ID, ActionPropertyType.Int, true, "The data source id");
                result.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty(XenDesktopActionConsts.BROKER, ActionPropertyType.String, true, "Broker address to receive the change request");
                result.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty(XenDesktopActionConsts.ACTION_NAME, ActionPropertyType.String, true, "Name of the requested change");
                result.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty(XenDesktopActionConsts.ACTION_SUBJECT, ActionPropertyType.String, true, "Subject name (e.g machine name or application name)");
                result.AddOrEdit(actionProperty);

                actionProperty = new ActionProperty(XenDesktopActionConsts.FLAG, ActionPropertyType.String, true, "Boolean value. Parameter for the operation");
                result.AddOrEdit(actionProperty);

                // A base entry is added only when ContainsKey finds no key equal to its
                // lower-cased name, so an entry declared above is kept as it is.
                var properties = base.CreateDefaultActionPropertyBag().Values;
                foreach (var item in properties)
                {
                    if (!result.ContainsKey(item.Name.ToLower()))
                        result.AddOrEdit(item);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged, and the bag built so far is returned, so it may hold only
                // some of the entries.
                LOG.Error("Unexpected error occurred during create propety bag for XenDesktop Maintenance Mode.\r\nError: " + ex.Message);
            }

            return result;
        }
        /// <summary>
        /// Acts only when SelectedRecords is an ICollection&lt;paRecord&gt; with at least one item;
        /// otherwise it returns without calling the base handler.
        /// </summary>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            var selectedrecords = e.SelectedRecords as ICollection<paRecord>;
            if (selectedrecords == null || selectedrecords.Count <= 0)
                return;

            // Only the first record decides the wording, such as whether the prompt speaks of
            // delivery groups or VDAs.
            paRecord record = selectedrecords.First();

            if (record == null)
                return;

            // The boolean result is ignored: an unknown instruction id still reaches the base
            // call, and a refusal stops execution only through the ActionAbortedException.
            GetUserValidation(e, record);
            base.OnActionInvokedOnSelectedRecords(e);
        }

        /// <summary>
        /// Chooses a confirmation text from the operation's instruction id and prompts with OK and
        /// Cancel. For any other id it marks the operation to be dismissed from the progress bar
        /// and returns false without prompting. single counts every selected record, while isFolder
        /// reads only the given record's entity type.
        /// </summary>
        protected virtual bool GetUserValidation(ActionInvokedOnSelectedRecordsEventArgs e, paRecord record)
        {
            var isFolder = record.EntityType == 8192;
            string messageText = null;
            bool single = e.SelectedRecords.Cast<object>().Count() == 1;
            switch (((paAction)e.Operation).InstructionId)
            {
                case "DA260988-4E5F-46BC-89DE-BF4F5963A843":
                case "63260013-D07F-4607-9EC0-ED22BF3AB845":
                    messageText = Message(isFolder, single, false);
                    // The caption result is thrown away; the prompt always shows the fixed title
                    // "ZalriVio".
                    Caption(false);
                    break;
                case "82167E8D-A6FC-4D1E-8D11-2B04C65C9FF1":
                case "2997A882-B9EF-4949-B54A-17FEA1FD39A1":
                    messageText = Message(isFolder, single, true);
                    Caption(true);
                    break;
                //Enable - Disabled delivery group
                case "EFC3BD59-3CA3-4A98-98E7-51881B7023EC":
                    // One record gives "Are you sure you want to disable this delivery group?";
                    // two or more give "these delivery groups".
                    messageText = string.Format("Are you sure you want to disable {0} delivery group{1}?", single ? "this" : "these", single ? "" : "s");
                    break;
                //Disable - Disabled delivery group
                case "20788C99-77C1-444F-9BFC-C85A610A7D4E":
                    messageText = string.Format("Are you sure you want to enable {0} delivery group{1}?", single ? "this" : "these", single ? "" : "s");
                    break;

                default:
                    e.Operation.DismissFromActionProgressBar = true;
                    return false;
            }

            // Any answer other than OK dismisses the operation and throws ActionAbortedException,
            // which ends the invocation before the base handler runs.
            UserOptions res = e.Prompt(messageText, "ZalriVio", PromptLevel.Info, UserOptions.OK | UserOptions.Cancel, null);
            if (res != UserOptions.OK)
            {
                e.Operation.DismissFromActionProgressBar = true;
                throw new ActionAbortedException("Operation aborted");
            }
            return true;
        }

        #region Methods Message and Caption
        //messageText
        private string Message(bool isFolder, bool single, bool isEnable)
        {
            StringBuilder messageText = new StringBuilder();
            messageText.Append($"Are you sure you want to {(isEnable ? "enable" : "disable")} the maintenance mode of {(single ? "this" : "these")} ");
            messageText.Append($"{(isFolder ? "delivery group" : "VDA")}{(single ? "?" : "s?")}");
            return messageText.ToString();
        }
        //Caption
        private string Caption(bool isEnable)
        {
            StringBuilder caption = new StringBuilder();
            caption.Append($"ZalriVio - {(isEnable ? "enable" : "disable")} maintenance mode");
            return caption.ToString();
        }
        #endregion

        /// <summary>
        /// Returns false without cancelling when the record is not a paRecord or has no
        /// paXDSiteConnection; every later failure also sets Cancel. ConnectionId and sTargetAgent
        /// are written before the credential checks, so they stay set when those checks fail. For
        /// CloudWorkspaces connections the credentials and broker are skipped, and url stays null.
        /// </summary>
        protected virtual bool GetActionProperties(ActionCreatedEventArgs e, out string url, out string name)
        {
            url = null;
            name = null;
            string connectionName = null;

            paRecord record = e.Record as paRecord;
            if (record == null)
                return false;

            connectionName = record.GetRecordName();

            paXDSiteConnection connection = record.GetConnectionRecord() as paXDSiteConnection;
            if (connection == null)
                return false;

            string connectionId = connection.ID;
            e.Action.SetProperty(XenDesktopActionConsts.CONNECTION_ID, connectionId);

            var connectionDatacollectorId = connection.GetDataCollectorId();
            e.Action.sTargetAgent = connectionDatacollectorId.ToString();

            bool isCloudWorkspaces = connection.XDConfiguration.eXDFolderTypes == ExtensionTypes.CloudWorkspaces;

            // get credentials
            VMConnectionSettings setting = connection.CreateConnectionSpec();
            string errorMessage = null;
            ExtensionErrorReason errorReason = default(ExtensionErrorReason);
            // A false result cancels the creation; the error message and reason that the call
            // reports are not used.
            if (!setting.TryCompletePasswordFromUser(ref errorMessage, ref errorReason))
            {
                ((CancelEventArgs)e).Cancel = true;
                return false;
            }

            if (!isCloudWorkspaces)
            {
                if (setting.IsPasswordSet && setting.Password == string.Empty)
                {
                    ((CancelEventArgs)e).Cancel = true;
                    return false;
                }
                SecureString secureString = setting.GetSecuredPassword();

                // An account containing @ goes whole into User, and Domain is left unset.
                if (setting.User.Contains("@")) // user is in format user@domain.com
                {
                    e.Action.SetProperty("User", setting.User);
                }
                else // format is domain\user
                {
                    // For example, "CORP\admin" gives Domain "CORP" and User "admin"; "admin" or
                    // "A\B\C" splits into some number of parts other than two and cancels.
                    String[] strList = setting.User.Split('\\');
                    if (strList.Length != 2)
                    {
                        ((CancelEventArgs)e).Cancel = true;
                        return false;
                    }
                    e.Action.SetProperty(XenDesktopActionConsts.DOMAIN_LINE_NAME, strList[0].ToString());
                    e.Action.SetProperty(XenDesktopActionConsts.USER_LINE_NAME, strList[1].ToString());
                }
                // The password is turned back into plain text so that it can be stored as an
                // action property.
                e.Action.SetProperty(XenDesktopActionConsts.PASSWORD_LINE_NAME, CalnoRix.Core.CalnoRix.Crypto.PasswordStore.PasswordStore.SecureStringToString(secureString));
            }

            // split connection name by dot
            if (connectionName == null || connectionName.Length == 0)
            {
                ((CancelEventArgs)e).Cancel = true;
                return false;
            }

            String[] parts = connectionName.Split('.');
            if (parts == null || parts.Length < 1)
            {
                ((CancelEventArgs)e).Cancel = true;
                return false;
            }
            // Only the text before the first dot is kept: "vda01.corp.local" gives "vda01", which
            // also becomes ActionSubject.
            name = parts[0];
            e.Action.SetProperty(XenDesktopActionConsts.ACTION_SUBJECT, name);

            if (!isCloudWorkspaces)
            {
                // Exceptions from CalculateConnectionServer are not caught here and pass to the
                // caller.
                url = CalculateConnectionServer(setting);
                e.Action.SetProperty(XenDesktopActionConsts.BROKER, url);
            }

            return true;
        }

        /// <summary>
        /// Returns the configured URL unless it carries a port and a failover entry is in use; in
        /// that case the first in-use entry's DNS is joined with the URL's port. A null or empty
        /// URL throws.
        /// </summary>
        private string CalculateConnectionServer(VMConnectionSettings setting)
        {
            List<FailOverItem> failovers = setting.FailOverList;

            string url = setting.Url;
            if (string.IsNullOrEmpty(url))
            {
                throw new Exception("Invalid XenDesktop connection.\r\nURL was missing.");
            }

            String[] urlParts = url.Split(':');

            if (urlParts.Length < 1)
            {
                throw new Exception("Invalid XenDesktop connection.\r\nInvalid URL.");
            }

            // in case we have only DNS without port number
            if (urlParts.Length == 1)
            {
                return url;
            }

            String portNumber = urlParts[1];

            if (failovers.Where(item => item.IsUse).Count() <= 0)
            {
                return setting.Url;
            }

            // For example, "xd01:80" with an in-use failover "xd02" gives "xd02:80".
            return string.Format("{0}:{1}", failovers.Where(item => item.IsUse).First().DNS, portNumber);
        }

        public override bool HasUIComponent => false;
    }
}
