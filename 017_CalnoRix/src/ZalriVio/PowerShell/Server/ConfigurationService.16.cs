/*
 * Exposes export rule operations (add, remove, list with filters, update) over the configuration
 * service endpoint, plus private folder validation helpers. Each export rule call first checks the
 * caller's rights through CheckPermissions2. It then validates and converts between the PowerShell
 * contract and the stored schedule model with ExportRuleMapper, and blocks on the
 * ExportScheduleComponent task through WaitForOperation. The folder helpers share one pattern: on
 * failure they fill the passed ItemResult with an error code and description and return false, so
 * a caller can stop at the first failed check. All state is read through consoleEngine,
 * ExportScheduleComponent and cuFolderTreeConfiguration; this part keeps no fields of its own
 * beyond constants.
 */
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using ZalriVio.ConfigurationModels.Models.SessionCleanup;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract.ExportRule;
using ZalriVio.PowerShell.Common.Contract.ExportRule.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Common.Pa.GPUMonitoring;
using ZalriVio.PowerShell.Configuration;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Infrastructure;
using CalnoRix.ZalriVio.Client.Logging;
using CalnoRix.ZalriVio.Client.Resources.Messages;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.ZalriVioMasterCommunication.CommunicationJobs;
using CalnoRix.ZalriVio.ZalriVioMasterCommunication.CommunicationJobs.MonitorServiceCommunicationJobs;
using CalnoRix.ZalriVio.Core.Notifications.Common;
using CalnoRix.ZalriVio.MasterService.Contracts.InternalContracts.MonitorSettings;
using CalnoRix.ZalriVio.MasterService.Contracts.ServiceOperationsResults;
using CalnoRix.ZalriVio.MasterService.Contracts.ApiContracts.Monitor.ActiveDirectory;
using CalnoRix.ZalriVio.MasterService.Contracts.ApiContracts.SessionCleanupRule;
using CalnoRix.ZalriVio.MasterService.Contracts.ServiceOperationsResults.SessionCleanupRule;
using CalnoRix.ZalriVio.UmDataService.ApiContracts.AgentUpgrade;
using CalnoRix.ZalriVio.UmDataService.ApiContracts.Users;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Consts = ZalriVio.PowerShell.Common.Consts;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<Configuration.IConfigurationService>, ICloudConnectionService, IPowershellService,
        IEucConnectionService, IOrganizationSettingsService, ISitesService, ITriggerSchedulesService, ITriggerTemplatesService,
        IIncidentTriggerService, ISharedCredentialaService, IExportRuleService, IConfigurationService, IPermissionsService,
        IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {
        /// <summary>
        /// Prefix for the log line written when the export rule permission check fails.
        /// </summary>
        private const string EXPORT_RULE = "Export Rule";

        /// <summary>
        /// Built anew on each read from Consts.CONFIGURATION_SERVICE_URI.
        /// </summary>
        protected override Uri ServiceHostAddress => new Uri( Consts.CONFIGURATION_SERVICE_URI );

        /// <summary>
        /// Read through consoleEngine on every access, so it reflects the component's current
        /// settings object.
        /// </summary>
        private AgentSettingsModel AgentSettings => this.consoleEngine.AgentSettingsComponent.AgentSettings;

        /// <summary>
        /// False while consoleEngine has no PublicConfiguration; otherwise mirrors its
        /// IsPublicConfigurationLoaded flag.
        /// </summary>
        private bool IsConfigurationReady
        {
            get
            {
                var publicConfiguration = this.consoleEngine.PublicConfiguration;
                if( publicConfiguration == null )
                    return false;

                return publicConfiguration.IsPublicConfigurationLoaded;
            }
        }

        #region ExportRule

        #region Public

        /// <summary>
        /// Steps run in a fixed order: permission check, contract validation, conversion, duplicate
        /// key check, then the blocking add. Because the duplicate check uses the Key produced by
        /// the mapper, the rule must be converted before it can be checked. The returned rule is
        /// mapped from the local configObject, not read back from the component.
        /// </summary>
        public PsExportRule AddExportRule( AddExportRuleRequest request )
        {
            CheckPermissions2();

            // validate rule before execution
            var validationMessages = ExportRuleValidator.ValidatePsContract( request.Rule );
            // A null message list counts as valid; otherwise all messages are joined with single
            // spaces into one ArgumentException, e.g. two messages "A." and "B." give "A. B.".
            if( validationMessages != null )
                if( validationMessages.Any() )
                    throw new ArgumentException( string.Join( " ", validationMessages ) );

            var configObject = ExportRuleMapper.ConvertPsRuleToConfigObj( request.Rule );

            // Rejects a Key that is already stored, so nothing is added and the component is not
            // called.
            if( ExportRuleExists( configObject.Key ) )
                throw new ArgumentException( $"Export Rule with Rule ID ({configObject.Key}) already exists." );


            // The boolean argument is passed to the component unchanged.
            WaitForOperation( this.ExportScheduleComponent.Add( configObject, true ), $"AddExportRule" );

            return ExportRuleMapper.ConvertConfigObjToPsRule( configObject );
        }
        /// <summary>
        /// Deletes a rule only after the id is non-blank and matches an existing Key.
        /// </summary>
        public void RemoveExportRule( RemoveExportRuleRequest request )
        {
            CheckPermissions2();

            // Whitespace-only ids are rejected here as well as null and empty ones.
            if( string.IsNullOrWhiteSpace( request.RuleId ) )
                throw new ArgumentException( $"The RuleId shouldn't be null or empty" );

            if( !ExportRuleExists( request.RuleId ) )
                throw new ArgumentException( $"There is no Export Rule with RuleId: {request.RuleId}" );

            WaitForOperation( this.ExportScheduleComponent.Remove( request.RuleId, true ), $"RemoveExportRule" );
        }
        /// <summary>
        /// The filters combine as AND: with both RuleId and View set, only rules matching both are
        /// returned. With neither set, every stored rule is returned. An unmatched filter yields an
        /// empty array, not an exception.
        /// </summary>
        public PsExportRule[] GetFilteredExportRules( GetExportRuleRequest request )
        {
            CheckPermissions2();

            // fetch all export rules and convert to PS object
            var allConfigObj = this.ExportScheduleComponent.Objects;

            // filter by RuleId
            if( !string.IsNullOrEmpty( request.RuleId ) )
                allConfigObj = allConfigObj.Where( rule => rule.Key == request.RuleId ).ToList();

            // filter by View Type
            if( request.View.HasValue )
            {
                // Stored rules hold an entity type rather than a view, so the requested view is
                // converted once before filtering.
                var viewType = ExportRuleMapper.ConvertViewToEntityType( request.View.Value );
                allConfigObj = allConfigObj.Where( rule => rule.EntityType == viewType ).ToList();
            }

            return allConfigObj.Select( ExportRuleMapper.ConvertConfigObjToPsRule ).ToArray();
        }

        /// <summary>
        /// Performs a read-modify-write. The stored rule is converted to the PowerShell contract,
        /// the request is merged onto it, and the merged result is validated, so a partial request
        /// is checked against the full rule.
        /// </summary>
        public PsExportRule SetExportRule( SetExportRuleRequest request )
        {
            CheckPermissions2();

            // get Rule by RuleId
            var configRule = this.ExportScheduleComponent.Objects.FirstOrDefault( rule => rule.Key == request.RuleId );
            // A missing RuleId fails before any merge or validation runs.
            if( configRule == null )
                throw new ArgumentException( $"Export Rule with with Rule ID ({request.RuleId}) does not exist." );

            // apply changes (if value was passed) to this rule
            var psRule = ExportRuleMapper.ConvertConfigObjToPsRule( configRule );
            psRule = ExportRuleMapper.SetPsRule( psRule, request );

            // validate rule before execution
            var validationMessages = ExportRuleValidator.ValidatePsContract( psRule );
            if( validationMessages != null && validationMessages.Any() )
                throw new ArgumentException( string.Join( " ", validationMessages ) );

            // Converted back only to harvest the edited fields for the new model below.
            var setConfigRule = ExportRuleMapper.ConvertPsRuleToConfigObj( psRule );

            // Key, ResourceId and IsExportAutomatic come from the stored rule and every other
            // field from the merged rule, so this call cannot change those three values.
            var exportRule = new ExportScheduleModel(
                configRule.Key,
                configRule.ResourceId,
                setConfigRule.EntityType,
                configRule.IsExportAutomatic,
                setConfigRule.Days,
                setConfigRule.StartTime,
                setConfigRule.EndTime,
                setConfigRule.Interval,
                setConfigRule.IntervalType,
                setConfigRule.IsDeleteOlderThan,
                setConfigRule.OldExportsPeriod,
                setConfigRule.IncludeAssociations,
                setConfigRule.PeriodType
                );

            WaitForOperation( this.ExportScheduleComponent.Update( exportRule, true ), $"SetExportRule" );

            // Returns the model that was sent to Update, not one re-read from the component.
            return ExportRuleMapper.ConvertConfigObjToPsRule( exportRule );
        }

        #endregion

        #region Private

        /// <summary>
        /// Blocks the calling thread until the task finishes. Because GetResult is used, a failing
        /// task surfaces its exception to the service caller.
        /// </summary>
        private void WaitForOperation( Task task, string taskName )
        {
            task.GetAwaiter().GetResult();
            if( task.IsFaulted )
                throw new InvalidOperationException( $"{taskName} failed" );
        }

        /// <summary>
        /// Every exception raised while resolving the caller or checking rights is logged and
        /// replaced by one UnauthorizedAccessException with a fixed message. Callers therefore see
        /// a single exception type, and the inner details remain only in the log.
        /// </summary>
        private void CheckPermissions2()
        {
            try
            {
                var callerUserEmail = GetCallerUserEmail();
                // The principal is built from the caller's UPN and email, with null passed for the
                // third argument.
                ExportRuleValidator.ValidateUserRights( PrincipleContext.FromUpnAndEmail( GetCallerUpn(), callerUserEmail, null ) );
            }
            catch( Exception ex )
            {
                log.Error( $"{EXPORT_RULE} - Check Permissions - Issue.", ex );
                throw new UnauthorizedAccessException( "User has not ManageMonitor permission" );
            }
        }

        /// <summary>
        /// Linear scan of the stored rules. The string == comparison is ordinal and case-sensitive,
        /// so "Rule1" and "rule1" count as different ids.
        /// </summary>
        private bool ExportRuleExists( string ruleId )
        {
            return this.ExportScheduleComponent.Objects.Any( rule => rule.Key == ruleId );
        }

        #endregion

        #endregion

        #region Folders

        /// <summary>
        /// Turns any exception from the policy evaluation into a false result plus the exception in
        /// the out parameter. EvaluationFailedException is logged at debug level and anything else
        /// at error level. On a normal return, including a plain false, exception stays null.
        /// </summary>
        private static bool TryEvaluatePermission( ISecurableRecord securableRecord, string rightsEntriesIds, out Exception exception )
        {
            log.DebugFormat( "Enter vaildateUserPermissions(): securableRecord ({0}); rightsEntriesIds({1})", securableRecord.oGuid, rightsEntriesIds );
            try
            {
                exception = null;
                return SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission( securableRecord, rightsEntriesIds );
            }
            catch( EvaluationFailedException ex )
            {
                log.Debug( "vaildateUserPermissions will return false: EvaluateRightOrCustomPermission() throw an exception  ", ex );
                exception = ex;
                return false;
            }
            catch( Exception ex )
            {
                log.Error( "Error occurred while trying to vaildate Permissions.", ex );
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Stores the enum as its int value in ErrorCode.
        /// </summary>
        private static void SetResultError( ItemResult itemResult, bool isSuccess, ConfigurationErrorCodes errorCode, string errorDescription )
        {
            itemResult.IsSuccess = isSuccess;
            itemResult.ErrorCode = (int)errorCode;
            itemResult.ErrorDescription = errorDescription;
        }

        /// <summary>
        /// Checks run in order and the first failure wins, so ItemResult carries exactly one error.
        /// For example, "a:b" fails with Code1 at the character check before any reserved-name
        /// check runs. Every reserved root name yields Code2, each with its own description.
        /// folderName must not be null, because IndexOfAny is called on it directly.
        /// </summary>
        private bool ValidateFolderName( string folderName, ItemResult itemResult )
        {
            if( folderName.IndexOfAny( new char[] { '/', '\\', ':', '*', '?', '"', '<', '>', '|', '{', '}' } ) >= 0 )
            {
                log.ErrorFormat( "Invalid folder name. folderName={0} contains invalid character", folderName );
                SetResultError( itemResult, false, ConfigurationErrorCodes.ErrorCode_Code1_InvalidFolderName,
                    "Invalid Character in folder name. The invalid characters are: '/', '\\', ':', '*','?','\"','<','>','|','{','}'" );
                return false;
            }

            if( cuFolderTreeConfiguration.IsNameOfXDRootName( folderName ) )
            {
                log.ErrorFormat( "Invalid folder name. folderName={0} is XDRootName", folderName );
                // Sets the same three fields that SetResultError would set.
                itemResult.IsSuccess = false;
                itemResult.ErrorCode = (int)ConfigurationErrorCodes.ErrorCode_Code2_ReservedFolderName;
                itemResult.ErrorDescription = "Invalid folder name. This name is reserved to the XenDesktop sites connections.";
                return false;
            }

            if( cuFolderTreeConfiguration.IsNameOfAWSRootName( folderName ) )
            {
                log.ErrorFormat( "Invalid folder name. folderName={0} is AWSRootName", folderName );
                SetResultError( itemResult, false, ConfigurationErrorCodes.ErrorCode_Code2_ReservedFolderName,
                    "Invalid folder name. This name is reserved to Cloud Connections." );
                return false;
            }

            if( cuFolderTreeConfiguration.IsNameOfHypervisorsRootName( folderName ) )
            {
                log.ErrorFormat( "Invalid folder name. folderName={0} is HypervisorsRootName", folderName );
                SetResultError( itemResult, false, ConfigurationErrorCodes.ErrorCode_Code2_ReservedFolderName,
                    "Invalid folder name. This name is reserved to Hypervisors Connections." );
                return false;
            }

            if( cuFolderTreeConfiguration.IsNameOfNetScalerRootName( folderName ) )
            {
                log.ErrorFormat( "Invalid folder name. folderName={0} is NetScalerRootName", folderName );
                SetResultError( itemResult, false, ConfigurationErrorCodes.ErrorCode_Code2_ReservedFolderName,
                    "Invalid folder name. This name is reserved to NetScaler Connections." );
                return false;
            }

            if( cuFolderTreeConfiguration.IsNameOfLinuxDCRootName( folderName ) )
            {
                log.ErrorFormat( "Invalid folder name. folderName={0} is LinuxDCRootName", folderName );
                SetResultError( itemResult, isSuccess: false, ConfigurationErrorCodes.ErrorCode_Code2_ReservedFolderName, errorDescription: "Invalid folder name. This name is reserved to Linux Data Collectors." );
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null or empty path resolves to the root folder, so only a non-empty path that cannot
        /// be found fails, with Code3.
        /// </summary>
        private bool TryGetParentFolder( string parentfolderPath, ItemResult itemResult, out paFolderRecord parentFolder )
        {
            parentFolder = FindFolderByPath( parentfolderPath );

            if( parentFolder == null )
            {
                log.ErrorFormat( "Failed to find folder path ({0}).", parentfolderPath );
                SetResultError( itemResult, false, ConfigurationErrorCodes.ErrorCode_Code3_InvalidParentFolderPath,
                    "Invalid parent folder path. Parent folder path couldn't be found" );
                return false;
            }

            return true;
        }

        /// <summary>
        /// The argument is handed to FindRecordByPath as a path. A record that is found but is not
        /// a paFolderRecord becomes null through the as cast.
        /// </summary>
        private paFolderRecord FindFolderByPath( string folderId )
        {
            paFolderRecord parentFolder;

            if( System.Extensions.IsNullOrEmpty( folderId ) )
            {
                log.DebugFormat( "folder name was null. Using root folder ({0}) instead", this.consoleEngine.FolderTree.RootFolder.sName );
                parentFolder = this.consoleEngine.FolderTree.RootFolder;
            }
            else
            {
                log.DebugFormat( "trying to find parentFolderPath ({0})", folderId );
                parentFolder = this.consoleEngine.FolderTree.FindRecordByPath( folderId ) as paFolderRecord;
            }

            return parentFolder;
        }

        /// <summary>
        /// Resolves by Guid, with an empty id falling back to the root folder. On failure it only
        /// logs and leaves itemResult untouched, so the caller must set any error itself.
        /// </summary>
        private bool TryGetFolderById( string FolderId, ItemResult itemResult, out paFolderRecord parentFolderRecord )
        {
            parentFolderRecord = null;

            if( System.Extensions.IsNullOrEmpty( FolderId ) )
            {
                log.DebugFormat( "folder name was null. Using root folder ({0}) instead", this.consoleEngine.FolderTree.RootFolder.sName );
                parentFolderRecord = this.consoleEngine.FolderTree.RootFolder;
            }
            else
            {
                log.DebugFormat( "trying to find folder id ({0})", FolderId );
                parentFolderRecord = this.consoleEngine.FolderTree.FindRecordByGuid( FolderId ) as paFolderRecord;
            }

            if( parentFolderRecord == null )
            {
                log.ErrorFormat( "Failed to find folder id ({0}).", FolderId );
                return false;
            }

            return true;
        }

        /// <summary>
        /// On denial sets Code6 with a message naming permissionResourceName. The exception text
        /// goes into AdditionalInfo only when an exception with a non-empty message was captured; a
        /// plain denial leaves AdditionalInfo as it was.
        /// </summary>
        private bool ValidateFolderPermissions( paFolderRecord folderRecord, string rightEntryGuid, string permissionResourceName, ItemResult itemResult )
        {
            Exception exception;
            if( !TryEvaluatePermission( folderRecord.SecurableRecord, rightEntryGuid, out exception ) )
            {
                SetResultError( itemResult, false, ConfigurationErrorCodes.ErrorCode_Code6_PauthCouldNotGivenPermission,
                            $"Your Monitor's Primary AD Connection has not been granted the {permissionResourceName} permissions by ZalriVio security policy." );
                if( exception != null && !string.IsNullOrEmpty( exception.Message ) )
                    itemResult.AdditionalInfo = exception.Message;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Only records whose RepoType is Folder pass; any other type fails with Code7.
        /// </summary>
        private bool ValidateRepoType( paFolderRecord folder, ItemResult itemResult )
        {
            if( folder.RepoType != eRepoRecordType.Folder )
            {
                SetResultError( itemResult, false, ConfigurationErrorCodes.ErrorCode_Code7_ReservedFolderPath,
                    "Invalid folder path. This folder is reserved and do not open for adding computers into it" );
                return false;
            }

            return true;
        }

        #endregion

    }
}
