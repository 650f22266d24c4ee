/*
 * Builds audit entries and fills their common fields. Generic entries go through CreateAuditEntry
 * and InitAuditEntry, which take the user, origin, machine, organization and identifiers from the
 * running process, the registry and the current user. Record and configuration overloads then copy
 * object identity onto that base. CreateActionAuditLogEntry takes a different path: it builds an
 * ActionAuditLogEntry directly from an executed paAction's own properties and auditing info, and
 * it does not call InitAuditEntry. A registry flag can switch the next initialized entry to a
 * scheduled-run identity, and that flag is cleared once it has been used.
 */
using log4net;
using Microsoft.Win32;
using CalnoRix.Common;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.SBA;
using CalnoRix.Core.Auditing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Auditing
{
    public class AuditEntryCreator
    {

        /// <summary>
        /// Read once, when the type is first used, and appended to the machine name to form
        /// "machine.domain" for the requesting and executing computers. The local variable in
        /// GetImpersonateUser shadows it.
        /// </summary>
        public static readonly string domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
        private readonly static ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);



        /// <summary>
        /// Create new AuditEntry object
        /// </summary>
        /// <param name="instructionId">The instruction that initiated this action. Can be empty if no instruction was involved</param>
        /// <param name="activity">The logged activity description</param>
        /// <param name="user">The SID of the user that started this action. Can be left null if the running user should be logged </param>
        /// <param name="origin">How this action was initiated. enum paContext is the source for all the available values </param>
        public static T CreateAuditEntry<T>(string instructionId, string activity, string user = null, string origin = null) where T : AuditEntry
        {

            // Activator.CreateInstance needs a public parameterless constructor on T; the new
            // instance is then filled by InitAuditEntry.
            AuditEntry auditEntry = (T)Activator.CreateInstance(typeof(T));
            InitAuditEntry(auditEntry, instructionId, activity, user, origin);
            return (T)auditEntry;

        }

        private static string GetBase64Output(paAction action)
        {
            // Convert.ToString turns a missing (null) property into an empty string, and empty
            // output is returned as is.
            string opt = Convert.ToString(action.GetProperty("stdOut"));
            // encoded to uitf-8
            if(!string.IsNullOrEmpty(opt))
            {
                // For example, stdOut "hi" becomes "aGk=".
                opt = Convert.ToBase64String(Encoding.UTF8.GetBytes(opt));
            }
            return opt;
        }

        //Used for GUI actions (like open/close TQ or PE)
        public static T CreateAuditEntry<T>(paRecord record, string instructionId, string activity) where T : AuditEntry
        {

            // The base entry is initialized first, and only then are the record's name, type,
            // folder and GUID copied onto it.
            T auditEntry = CreateAuditEntry<T>(instructionId, activity);
            auditEntry.ObjectName = record.NameColumn;
            auditEntry.ObjectType = record.EntityType.ToString();
            auditEntry.ObjectFolderPath = record.sFolderPath;
            auditEntry.ObjectGuid = record.ObjectGuid;
            return auditEntry;
        }


        public static T CreateAuditEntry<T>(string updateType, IConfigurationAuditElement item,
            string groupID, string user, string origin) where T : AuditEntry
        {

            // The new GUID becomes the InstructionId, and item.Type is only a placeholder
            // activity. The activity is replaced on the next line, so "Add" with Type "Script"
            // gives "Add Script".
            T auditEntry =
                CreateAuditEntry<T>(Guid.NewGuid().ToString(), item.Type, user, origin); //need to create a special id for this kind of change
            auditEntry.Activity = $"{updateType} {item.Type}";
            auditEntry.ObjectGuid = item.ObjectGuid;
            auditEntry.ObjectName = item.sName;
            auditEntry.ObjectType = item.ObjectType.ToString();
            auditEntry.ObjectFolderPath = item.ObjectPath;
            auditEntry.GroupId = groupID; // needs to be unique so that we can group it
            auditEntry.Type = item.Type;

            // SubType is set only for items that implement IConfigurationAuditElementWithType;
            // other items leave it at its default.
            if (item is IConfigurationAuditElementWithType itemWithtype)
            {
                auditEntry.SubType = itemWithtype.SubType;
            }
            return auditEntry;
        }

        /// <summary>
        /// Builds the closing entry for a group of configuration changes, sharing groupid with the
        /// individual change entries. The status comes from isSuccess, and the error text goes into
        /// Details only on failure.
        /// </summary>
        public static ActionAuditLogEntry CreateConfigurationCompleteAuditEntry(string groupid, string error, bool isSuccess, string user, string origin)
        {
            ActionAuditLogEntry CompleteEntry = CreateAuditEntry<ActionAuditLogEntry>(Guid.NewGuid().ToString(), "Public configuration changes", user, origin);
            CompleteEntry.GroupId = groupid; // needs to be unique so that we can group it
            CompleteEntry.Status = isSuccess ? ActionStatus.Succeeded : ActionStatus.Failed;
            // Clears the ActionId that initialization filled with a fresh GUID.
            CompleteEntry.ActionId = string.Empty;
            if (!isSuccess)
            {
                ((Dictionary<string, object>)CompleteEntry.Details).Add("errorMessage", error);
            }
            return CompleteEntry;
        }

        /// <summary>
        /// The indexer overwrites any earlier change recorded under the same prop, so the last call
        /// for a property wins. This overload records an empty path.
        /// </summary>
        public static void AddChangeToDetails(Dictionary<string, object> inner, string prop, object before, object after)
        {
            var tmp = new BeforeAndAfter("", before, after);
            inner[prop] = tmp;

        }

        public static void AddChangeToDetails(Dictionary<string, object> inner, string path, string prop, object before, object after)
        {
            var tmp = new BeforeAndAfter(path, before, after);
            inner[prop] = tmp;
        }

        private static string GetPathFromAction(paAction action)
        {
            // A "groupId" property takes precedence. Without one, the first comma-separated
            // segment of sPath is used, so "a,b,c" gives "a".
            string groupId = action.GetProperty<string>("groupId");
            if (groupId != null)
                return groupId;
            string[] pathArr = action.sPath.Split(',');
            if (pathArr.Any() == false) return string.Empty;
            return pathArr[0];

        }

        private static string GetImpersonateUser(paAction action)
        {
            // The impersonation pair is tried first, and the alternate pair is used only when the
            // impersonation user is empty. The domain is switched together with the user, so the
            // two never come from different sources.
            string domain = action.GetProperty<string>("impersonationDomain");
            string user = action.GetProperty<string>("impersonationUserName");

            if (string.IsNullOrEmpty(user))
            {
                user = action.GetProperty<string>("altUser");
                domain = action.GetProperty<string>("altDomain");
            }
            //We added it as a backfall, in case the above is not relevant anymore
            if (!string.IsNullOrEmpty(user))
            {
                // For example, domain "CORP" and user "svc" give "CORP\svc".
                return domain + "\\" + user;
            }
            // With no explicit user, the label depends only on the networkCredentialsOnly flag.
            if (action.GetProperty<bool>("networkCredentialsOnly"))
                return "Default (Network Service)";
            return "Default (Local system)";
        }

        public static ActionAuditLogEntry CreateAuditEntryWithFallback(string instructionId, string activity, string user = null, string origin = null)
        {
            ActionAuditLogEntry actionAudit = null;
            // If generic creation throws, a plain ActionAuditLogEntry is built and initialized
            // directly, and the exception is logged, so callers still get an entry.
            try
            {
                actionAudit = CreateAuditEntry<ActionAuditLogEntry>(instructionId, activity, user, origin);
            }
            catch (Exception ex)
            {
                actionAudit = new ActionAuditLogEntry();
                InitAuditEntry(actionAudit, instructionId, activity, user, origin);
                _log.Error($"Error in trying to create action audit : {ex}");
            }
            return actionAudit;
        }

        /// <summary>
        /// Initializes the logEntry object with different log information
        /// </summary>
        /// <param name="logEntry"></param>
        /// <param name="instructionId"></param>
        /// <param name="activity"></param>
        /// <param name="user"></param>
        /// <param name="origin"></param>
        public static void InitAuditEntry(AuditEntry logEntry, string instructionId, string activity, string user = null, string origin = null)
        {
            // A null entry is ignored silently rather than raising an exception.
            if (logEntry == null)
                return;

            InitAuditEntryInternal(logEntry, instructionId, activity, user, origin);
        }

        private static void InitAuditEntryInternal(AuditEntry auditEntry, string instructionId, string activity, string user, string origin)

        {
            // When the installed-by flag equals 1, the user, origin and credentials come from the
            // monitor service's registry settings instead of the caller. Any failure here is only
            // logged, and the normal fields below are still filled.
            if (IsInstalledByPSSet(Utils.CONST_InstalledByPS))
            {
                try
                {
                    // Dots in the stored name become spaces, so "a.b" becomes "a b".
                    user = RegistryUtils.GetValueOrDefault(Registry.Users.Name + "\\" + Utils.MonitorServiceRegistryInstallationPath, Utils.CONST_UserName, string.Empty).Replace(".", " ");
                    origin = paContext.Scheduled.Description();

                    string creds = RegistryUtils.GetValueOrDefault(Registry.Users.Name + "\\" + Utils.MonitorServiceRegistryInstallationPath, Utils.CONST_Credentials, string.Empty);
                    auditEntry.Credentials = string.IsNullOrEmpty(creds) ? "Default (Local system)" : creds; //"Default (Local system)" is used as a value when the RCL in a scheduled instruction is set to "As Scheduler user". 
                    // Deletes the flag after it has been read, so only the first entry created
                    // after the flag was set gets the scheduled identity. Later calls see the
                    // value as missing, which counts as 0.
                    using (var key = Registry.Users.OpenSubKey(Utils.MonitorServiceRegistryInstallationPath, true))
                    {
                        if (key != null)
                        {
                            if (key.GetValue(Utils.CONST_InstalledByPS) != null)
                            {
                                key.DeleteValue(Utils.CONST_InstalledByPS);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error("Unable to update audit log", ex);
                }
            }
            // Any Details set earlier are replaced with an empty AuditObjectDetails.
            auditEntry.Details = new AuditObjectDetails();
            auditEntry.InstructionId = instructionId;
            auditEntry.Date = DateTime.Now;
            // An origin from the registry or the caller wins; otherwise the current execution
            // context's name is used.
            if (string.IsNullOrEmpty(origin))
            {
                origin = paExecutionContext.CurrentContext.ToString();
            }
            auditEntry.Origin = origin;
            auditEntry.RequestingComputer = $"{Environment.MachineName}.{domain}";
            if (string.IsNullOrEmpty(user))
            {
                // Falls back to the current NT account, or to an empty string when there is no
                // current user or account name.
                user = paUserInfo.Current?.NTAccountName?.ToString() ?? string.Empty;
            }
            auditEntry.RequestingUser = user;
            auditEntry.RequestingUserEmail = paUserInfo.Current?.Email;
            auditEntry.RequestingUserSID = user + "_" + paUserInfo.Current.EnvId.ToString(); //To keep compatibility with the older DB schema 
            auditEntry.Activity = activity;
            auditEntry.ExecutingComputer = $"{Environment.MachineName}.{domain}";
            auditEntry.OrganizationId = paUserInfo.Current.OrgId.ToString();
            // Each initialized entry gets a fresh GUID as its ActionId, which callers may
            // overwrite.
            auditEntry.ActionId = Guid.NewGuid().ToString();
            auditEntry.ZalriVioVersion = Utils.Version.ToString();
        }

        private static bool IsInstalledByPSSet(string registryValue)
        {
            try
            {
                // The flag counts as set only when the value equals 1. A missing value defaults to
                // 0, and any registry error also gives false.
                return RegistryUtils.GetValueOrDefault(Registry.Users.Name + "\\" + Utils.MonitorServiceRegistryInstallationPath, registryValue, 0) == 1;
            }
            catch
            {
                return false;
            }
        }

        internal static ActionAuditLogEntry CreateActionAuditLogEntry(paAction action, ActionStatus actionStatus)
        {
            // Makes sure the action always has a Details dictionary before it is copied into the
            // entry below.
            if (action.AuditingInfo.Details == null)
            {
                action.AuditingInfo.Details = new Dictionary<string, string>();
            }

            object arguments = action.PropertyBag.GetPropertyValue("arguments");
         
            ActionAuditLogEntry auditEntry = new ActionAuditLogEntry()
            {
                ZalriVioVersion = Utils.Version.ToString(),
                InstructionId = action.InstructionId,
                ActionId = action.ActionId,
                GroupId = GetPathFromAction(action),
                Date = DateTime.Now,
                Origin = action.Origin,
                Status = actionStatus,
                Output = GetBase64Output(action),//Output is removed from csharp execution but should be added from the caller . 
                RequestingComputer = action.SourceComputer,
            };
            // Automated origins get the fixed "Automation Engine" identity and no email; every
            // other origin copies the user fields from RequestingUser, each of which is null when
            // there is no requesting user.
            if (auditEntry.Origin == "Automated Actions")
            {
                auditEntry.RequestingUser = "Automation Engine";
                auditEntry.RequestingUserSID = "Automation Engine";
            }
            else
            {
                auditEntry.RequestingUserEmail = action.RequestingUser?.UserEmail;
                auditEntry.RequestingUser = action.RequestingUser?.UserId;
                auditEntry.RequestingUserSID = action.RequestingUser?.UserUpn;
            }
            auditEntry.Activity = action.AuditingInfo?.Activity;
            auditEntry.Details = new AuditObjectDetails(action.AuditingInfo?.Details?.ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value));
            auditEntry.ObjectName = action.AuditingInfo?.TargetName;
            auditEntry.ObjectType = action.AuditingInfo?.TargetType;
            // Type mirrors ObjectType so that search and display can use Type.
            auditEntry.Type = auditEntry.ObjectType; //Used for search and display logic
            auditEntry.ObjectFolderPath = action.AuditingInfo?.TargetFolderpath;
            auditEntry.ObjectGuid = action.AuditingInfo?.TargetObjectGuid;
            auditEntry.Credentials = GetImpersonateUser(action);
            auditEntry.ExecutingComputer = action.AuditingInfo?.ExecutingComputer;
            // Unlike InitAuditEntryInternal, the organization comes from the current session's
            // organization context rather than the current user.
            auditEntry.OrganizationId = CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession.Current.OrganizationContext.Organization.OrganizationId.ToString();
            auditEntry.Arguments = new Dictionary<string, string>();
            if (arguments != null)
            {
                // Splits the arguments text into tokens. A quoted run preceded by a space or the
                // start is one token, and otherwise tokens are separated by spaces, so a "b c" d
                // gives a, b c and d.
                List<string> tempArgsValues = Regex.Matches(arguments?.ToString(), "(?<=[ ][\\\"]|^[\\\"])[^\\\"]+(?=[\\\"][ ]|[\\\"]$)|(?<=[ ]|^)[^\\\" ]+(?=[ ]|$)").Cast<Match>().Select(match => match.Value).ToList();
                List<ArgumentSetUp> argumentSetup = action.PropertyBag.GetPropertyValue("argumentSetup") as List<ArgumentSetUp>;

                //We purposely leave this inside the if statement in order to prevent cases of null exception and  
                //a 'larger than before' list, caused by external data manipulations that may have been made to the action or paction objects
                if (argumentSetup != null)
                {
                    foreach (ArgumentSetUp arSetup in argumentSetup)
                    {
                        // Dictionary.Add throws if two setups share the same caption.
                        auditEntry.Arguments.Add(arSetup.Caption, arSetup.DisplayValue);
                    }
                }
            }
            return auditEntry;
        }
    }
}
