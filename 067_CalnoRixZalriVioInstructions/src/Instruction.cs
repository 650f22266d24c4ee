/*
 * Defines one instruction. It holds a table of well-known instruction ID constants and an object
 * built from an InstructionInfo whose settings are copied into fields and exposed read-only. The
 * ID, title, timeouts and flags are snapshots taken in the constructor, while IsSBA, Tag,
 * AllowedEntityTypes and the other expression-bodied properties read the stored info on each
 * access. Handlers are created lazily from component information. The action handler is created
 * once and cloned on every request, while the event handler is created once and the same instance
 * is handed out. After construction only the title, the built-in flag and the cached handlers can
 * change.
 */
using System;
using System.IO;
using System.Linq;

namespace CalnoRix.ZalriVio.Instructions
{
    public class Instruction
    {
        /// <summary>
        /// Instruction IDs are GUID strings, some in upper case and some in lower case. Where they
        /// serve as keys of a Dictionary with the default comparer, as in DisplayInstructions, a
        /// lookup matches only the exact text, including case.
        /// </summary>
        public const string LogOffSessionInstruction = "e20b5647-8e30-46ba-89c5-93b18631ffbe";
        public const string DisconnectSessionInstruction = "13704cf3-210e-4025-9139-6e35212f4482";
        public const string SendMessageInstruction = "0165a2bc-ccfc-4086-a251-f932dfad67df";
        public const string SendSuperMessageInstruction = "CD820B0E-C22A-11DF-8481-E10FDFD72085";
        public const string RemoteAssistanceInstruction = "8d6897cf-e889-40d4-9323-ebb3b9c3db13";

        public const string GetSnapShotInstruction = "acc3e95f-cf34-4f75-a919-075b5a7e2f43";

        #region Processes
        /// <summary>
        /// Process instruction IDs. Each constant must hold a distinct value, because
        /// DisplayInstructions adds IDs to one dictionary and Add throws on a repeated key.
        /// </summary>
        public const string KillProcessInstruction = "1ea97f67-c687-4c24-a751-86fa6a2a7d70";
        public const string EndProcessInstruction = "B810D420-BF0B-11DF-9131-F59CDFD72085";
        public const string PSkillProcessInstruction = "195fd390-6720-4d5c-b65e-bc9a3908ba0f";
        public const string KillProcessByNameInstruction = "0296BDD8-B1CF-11DF-A813-F3CBDFD72085";
        public const string StartProcessInstruction = "fdef37b6-9433-42b3-bf6f-3765d376a30c";
        #endregion

        #region Group Policy
        /// <summary>
        /// Group policy instruction IDs, kept apart from the other policy-refresh IDs that follow.
        /// </summary>
        public const string RemoveGroupPolicyInstrcution = "3ad8e7e3-abe5-43c7-b941-4e7c8ebcee7e";
        public const string RefreshGroupPolicyInstruction = "27d71280-868d-4420-8a06-c4f448976bcf";

        public const string RefreshMachinePolicyInstruction = "0685c371-7afd-4d35-8745-9bbf49d11141";
        public const string RefreshUserPolicyInstruction = "0DB36D76-CFF0-11DF-A05A-7F37E0D72085";
        #endregion

        public const string StartProcessAsUser = "9f638d60-3f9f-47b5-b8e2-940c19156793";
        public const string ProcessSnapshotInstruction = "b083d139-d1fc-49a4-9c75-f754a2529a2e";

        #region Registry
        /// <summary>
        /// Registry instruction IDs. DisplayInstructions places the Machine and User pairs of the
        /// create, delete and rename IDs further down at consecutive positions, so adding a pair
        /// member means shifting those numbers there.
        /// </summary>
        public const string RegistryRequestsInstruction = "23527e2e-5ddf-4693-a41a-a925dd4a8c9b";
        public const string CompareRegistryMachineInstruction = "b666d2f3-4d5f-4237-aae9-022e377eaf9b";
        public const string CompareSessionRegistryInstruction = "f63e9578-2776-44da-9722-6aba459139a2";
        public const string RegistrySearchRequestsInstruction = "543110ca-a8e9-4cfc-b941-184bf919a45e";
        public const string RegistryGetSubKeysRequestInstruction = "bfac1ae8-418b-4562-a04a-2131e4312dbf";
        public const string RegistryGetValuesRequestInstruction = "f6739e95-22bc-4cb5-a682-854f82a62169";
        public const string RegistryCreateSubKeyRequestInstruction = "1a9a7448-0cbb-4542-8786-59f072aafbf8";
        public const string RegistryDeleteSubKeyRequestInstruction = "e460722c-46c9-484b-9a57-329dc302bb79";
        public const string RegistryCopySubKeyTreeRequestInstruction = "a2243c3f-c5d8-4679-afd7-574113e419c5";
        public const string RegistryMoveSubKeyTreeRequestInstruction = "38613b96-0f94-47d5-8d8e-f495a1d8a3c2";
        public const string RegistryGetValueRequestInstruction = "a8a2e1e6-22f6-43e6-af71-6fafce4aa7b5";
        public const string RegistryCreateValueRequestInstruction = "fc1cecbb-8afd-45c9-9f4a-b9994e1eb8b2";
        public const string RegistryDeleteValueRequestInstruction = "1c01da17-d134-496c-89cc-2b039ea7a2eb";
        public const string RegistryCopyValueRequestInstruction = "3b2a079c-9bf8-4668-ab89-e0655866f928";
        public const string RegistryMoveValueRequestInstruction = "821962b8-06f5-4e56-9ddb-2eac8fd82b43";
        public const string RegistryRenameKeyRequestInstruction = "b7a56978-8ede-4767-bbcf-cd2b87fabbb4";
        public const string RegistryRenameValueRequestInstruction = "4c7ae3e3-0dee-4c92-b035-1fc1760ae5b9";
        public const string RegistryGetAccountsNamesRequestInstruction = "1b249af9-bb4d-488d-b947-cbad1d9f7018";
        public const string RegistryImportKeyRequestInstruction = "ce392127-eccd-4f95-bc4a-878cf0bc6cac";


        public const string RegistryCreateKeyMachineInstruction = "8ED53126-C548-11DF-B06C-85D7DED72085";
        public const string RegistryDeleteKeyMachineInstruction = "A77C9F7E-CCBF-11DF-8EDF-DE28DFD72085";
        public const string RegistryRenameKeyMachineInstruction = "CEF875DE-C8A8-11DF-BF8E-714DE0D72085";

        public const string RegistryCreateKeyUserInstruction = "99B42844-CCBF-11DF-AA00-BC28DFD72085";
        public const string RegistryDeleteKeyUserInstruction = "AD795BE2-CCBF-11DF-A836-DF28DFD72085";
        public const string RegistryRenameKeyUserInstruction = "B85280F2-CCBF-11DF-B6BA-E528DFD72085";

        public const string RegistryCreateValueMachineInstruction = "C29485B8-C901-11DF-BBB2-FD2FDFD72085";
        public const string RegistryDeleteValueMachineInstruction = "CC1AAAFE-C901-11DF-A976-0130DFD72085";

        public const string RegistryCreateValueUserInstruction = "ED9311E6-CD78-11DF-B035-641FE0D72085";
        public const string RegistryDeleteValueUserInstruction = "F4A4D91A-CD78-11DF-87D9-7A1FE0D72085";
        #endregion


        /// <summary>
        /// File transfer IDs, each with a separate value for the machine and for the session
        /// variant.
        /// </summary>
        public const string CopyFileToMachineInstruction = "B1C47AAE-B123-11DF-9F44-29E1DED72085";
        public const string CopyFileToSessionInstruction = "49C80CCA-C237-11DF-9D42-0120DFD72085";

        public const string DeleteFileFromMachineInstruction = "A56D3822-B123-11DF-A513-28E1DED72085";
        public const string DeleteFileFromSessionInstruction = "A97C2BD8-C237-11DF-BDE0-5C20DFD72085";

        public const string RenameFileFromMachineInstruction = "8A632090-B124-11DF-89FF-15E2DED72085";
        public const string RenameFileFromSessionInstruction = "927A1E64-B124-11DF-9551-64E2DED72085";

        public const string ExportRegistryInstruction = "1E556D04-B1BF-11DF-95B6-0EB6DFD72085";
        public const string ImportRegistryUserInstruction = "25B64EBA-B1BF-11DF-812E-12B6DFD72085";
        public const string ImportRegistryComputerInstruction = "143799e3-3775-4710-8284-b0a63dd52268";
    
        public const string EnableProcessExecutionInstruction = "B02A6062-B436-11DF-9356-EBBBDFD72085";
        public const string DisableProcessExecutionInstruction = "B6F55104-B436-11DF-BEB3-F3BBDFD72085";

        public const string InstallMsiInstruction = "ABCDE1DA-B443-11DF-9AE0-E2CBDFD72085";

        // Power Management Instructions

        public const string ShutdownInstruction = "E3ECA21A-B4EB-11DF-B7C2-1614DFD72085";
        public const string RebootInstruction = "cf94f129-415d-4752-abab-2cf2354ec85e";
        public const string AbortShutdownInstruction = "2456eb07-d2be-47dd-92cb-704754a28f55";

        public const string PsShutdownInstruction = "ea4ccc3f-630d-4853-884e-091d71d58838";
        public const string PsRebootInstruction = "b90cb33b-ef50-4f73-9ae0-aff498da60da";
        public const string PsAbortShutdownInstruction = "5916d3f3-77c6-48a6-941c-38c517b12a25";

        // Remote Desktop
        public const string RemoteDesktopInstruction = "6ea010be-f248-462b-bcbe-c29939b6712e";

        // Connectivity Instructions
        public const string PingUntilUpInstruction = "FB9A8232-C18F-11DF-8E79-E9D0DFD72085";
        public const string PingUntilDownInstruction = "01A727CA-C190-11DF-A379-EAD0DFD72085";

        // Chat Instruction
        public const string ChatInstruction = "3593d799-a200-472b-a97b-5160a7e759cf";

        #region  Services
        /// <summary>
        /// Service instruction IDs. StartService, StopService, PauseService and RestartService omit
        /// the usual suffix but are IDs of the same kind, and DisplayInstructions uses them
        /// directly.
        /// </summary>
        public const string ServicesWorkerInstruction = "f520b8e2-31ff-4ab5-b74e-d0487af64cf5";

        public const string ServicesControllerStartInstruction = "c6347494-b062-4558-912b-55cf24416a03";
        public const string ServicesControllerStopInstruction = "bf14c67b-10a6-48ea-b450-1f9d22cd5796";
        public const string ServicesControllerPauseInstruction = "17323c62-6075-458c-97d8-01d1a40d8f4b";
        public const string ServicesControllerRestartInstruction = "6215c133-7b4d-4ca0-bd5d-88011accf658";
        public const string ServicesControllerRemoveInstruction = "39ccd0bb-64d7-4128-8d71-ac21ad990461";
        public const string ServicesControllerEditPropertiesInstruction = "fc72826f-0436-4474-ae37-023a871776fc";
        public const string ServicesControllerGetServicesInstruction = "89c2dfba-e915-4aad-b78a-5942fcf000dc";
        public const string ServicesDashboardInstruction = "5bb416a5-9d20-452c-af18-136e6441820a";

        public const string StartService = "F7741AE0-B40D-11DF-AC17-B985DFD72085";
        public const string StopService = "FE0F69EA-B40D-11DF-88AC-E685DFD72085";
        public const string PauseService = "ef412103-6a58-45c6-b842-f1e0ed27e1fd";
        public const string RestartService = "46660cd1-1954-417e-9ef1-bffd48ae3b3a";
        #endregion

        public const string GoToSessionFromProcessInstraction = "ae923021-12c5-4024-9f27-edd04e1f7b83";

        // Controllers Instructions
        public const string StartRemoteAgentInstruction = "7dc89daa-18f0-4bb7-a943-9fb62b22d034";
        public const string StopRemoteAgentInstruction = "5406adc5-beb5-466d-8f27-5c66848be2d3";
        public const string RestartRemoteAgentInstruction = "5ee8a81d-a46d-4feb-b445-499215c6adff";
        public const string RemoveRemoteAgentInstruction = "e978deb1-e425-4a1e-9efc-592a3dfa56df";
        public const string UpgradeRemoteAgentInstruction = "89db61ca-b533-4ffe-af41-42f79dd452fe";
        public const string ListeningPortRemoteAgentInstruction = "c714624c-4511-4d28-a33f-82d3cd83abc5";
        public const string RemoveMachineFromOrgInstruction = "0d278639-2e1f-4319-b0d2-ab078f784c55";

        #region  File Systems Instructions

        
        /// <summary>
        /// File system instruction IDs; the dashboard and worker entries sit next to the folder and
        /// file operations.
        /// </summary>
        public const string FileSystemDashboard = "d0df2a64-b954-43a8-bd15-1db3235ea9f7";

        public const string FileSystemWorkerInstruction = "253f8043-328f-45a1-9e18-8d18a44b80c5";

        public const string FileSystemGetFoldersInstruction = "51f95a92-0f12-4546-9cde-03c43a3f0447";
        public const string FileSystemCreateFolderInstruction = "d9d0f1c4-f96c-4fdb-8cc2-48d7b14ba975";
        public const string FileSystemDeleteFolderInstruction = "ddddb869-4e81-465f-b5ae-898420d06292";
        public const string FileSystemCopyFolderInstruction = "c9539ecc-b03a-4b11-801a-bac3741f3cd9";
        public const string FileSystemMoveFolderInstruction = "99f8fc09-c814-4a20-9919-fd88bd377f86";
        public const string FileSystemRenameFolderInstruction = "1106fad4-6aa4-4500-8217-c2a45ad89780";
        public const string FileSystemRenameFileInstruction = "bae6519b-6fc4-4187-849e-24c0fb2bd972";
        public const string FileSystemFolderSizeInstruction = "111905e3-0678-47b5-b0fa-ee7174477908";

        public const string FileSystemGetFilesInstruction = "b4f07b3f-7a6e-4dbb-8c52-7366a13b583f";
        public const string FileSystemCopyFileInstruction = "2e3666f9-f8b5-4968-ba00-1ececa835f9e";
        public const string FileSystemDeleteFileInstruction = "a2135496-ec76-4c84-929c-e3123bde4cf9";
        public const string FileSystemMoveFileInstruction = "54a27380-3f4c-4a9e-8254-9783d8ba6e13";

        public const string FileSystemDistributeInstruction = "ffa495f5-2d70-4f1f-be84-3984d3d1acc1";
        public const string FileSystemGatherInstruction = "17d46dc7-2af7-4f08-b004-cba6b03c248a";

        public const string FileSystemSetAttributesInstruction = "3e7ba294-4dfd-4940-a670-f3c9ec2d0363";

        public const string FileSystemSetPermissionInstruction = "dbbcae11-a770-4b72-9e00-a3330e01f565";
        public const string FileSystemShowPropertiesInstruction = "9c69e436-7e7c-4ec6-8975-9ad381206b6a";
        public const string FileSystemGetSecurityInfoInstruction = "ed350b2e-9f0a-44f0-bf1c-23fad1ead7c5";
        public const string FileSystemSetOwnerInstruction = "95423449-3b08-4fd3-bedd-1bb0af5db5e8";
        public const string FileSystemGetAccountsNamesInstruction = "2532da7a-aad6-45ed-868b-92a00015ced2";

        public const string FileSystemConsoleWorkerInstruction = "a4882d06-8dea-447e-8509-ffdaac5f79ea";
        #endregion

        public const string RemoteAssistanceGroupPolicyInstruction = "87ffe693-97a7-4cce-937c-99d09896e22e";
        public const string RemoteAssistanceFeatureInstallInstruction = "6d40164f-ef8c-4cc4-bcd1-fd8eeef745dd";


        /// <summary>
        /// Instructions GUIDs from standard agent, xml.
        /// </summary>
        public const string ShadowInstruction = "b121975e-5c08-4b44-86c2-507acb2cda68";
        public const string GoToMachineInstruction = "2a1c419c-96a7-45ee-b588-05ea817b593a";
        public const string RDPToMachineInstruction = "66e72716-ee35-4c4e-bf0b-a0bf36eb855f";
        public const string EventViewerOnRemoteComputer = "b205edce-493c-49a4-a7b0-5832ab97d687";
        public const string WOLInstruction = "6fd861e8-31db-4575-8240-1ba370f0899e";
        public const string SendWOLSignalInstruction = "94bdb464-eff4-413f-94e8-d9a45545beee";
        public const string InstalledSoftwareControllerInstruction = "88483ddd-fb9c-4bff-8c3b-c0d86a690128";
        public const string InstalledSoftwareUsersControllerInstruction = "5f6c33f9-9e70-4c79-b4c2-11c80dbaabb0";
        public const string InstalledSoftwareEnumInstruction = "bc4da607-22ff-44aa-b3bd-ab9f6dcfb6f6";
        public const string InstalledUpdatesEnumInstruction = "38e3eafa-39a3-4e41-a3c4-00b5bba93b25";
        public const string FlushDnsInstruction = "d2dedd10-9168-43af-ba40-58921757565a";
        public const string ConnectComputersInstruction = "4f44d074-c109-4cb2-b186-2b3e60c87a2e";
        public const string DisconnectComputersInstruction = "73480c42-7c32-4dc3-b85a-e3dc4cffb745";
        public const string DeployDotNETFrameworkInstruction = "85fcc52d-879e-4883-a646-35361568ba58";


        /// <summary>
        /// Except for the title, the built-in flag and the two handler caches, these fields are
        /// assigned only by the info-taking constructor. After the parameterless constructor they
        /// keep their defaults: null strings, zero entities and a zero timeout.
        /// </summary>
        private string _ID;
        private uint _AllowedEntities;
        private uint _AtomicEntity;
        private eActionExecutionContext _ExecutionContext;
        private bool _EncrypteData;
        private string _Title;
        private string _Description;
        private TimeSpan _DefaultTimeout;
        /// <summary>
        /// Component descriptions used to create the handlers. When either one is null, the
        /// matching Get method can never produce a handler.
        /// </summary>
        private ComponentInfo _oActionHandlerInfo;
        private ComponentInfo _oEventHandlerInfo;
        /// <summary>
        /// Cached handler instances, null until the first successful creation. If creation fails,
        /// the cache stays null and the next call tries again.
        /// </summary>
        private ActionHandler _oActionHandler;
        private ActionEventHandler _oEventHandler;

        /// <summary>
        /// False by default and set only by DefineAsBuiltIn, with no way to reset it.
        /// </summary>
        private bool _bBuiltIn;

        /// <summary>
        /// Kept as a reference so that the read-through properties consult it on every access. It
        /// is null after the parameterless constructor, so those properties then throw
        /// NullReferenceException.
        /// </summary>
        private InstructionInfo _instructionInfo;

        private bool _browsable;
        private string _category;

        /// <summary>
        /// Constructs empty instruction settings.
        /// </summary>
        public Instruction()
        {
        }

        /// <summary>
        /// Constructs instruction settings.
        /// </summary>
        /// <param name="oInfo">Instruction information.</param>
        public Instruction(InstructionInfo oInfo)
        {
            // oInfo must not be null, because the first dereference would throw before any field
            // is set.
            _ID = oInfo.ID;
            // The entity values are stored as uint snapshots. AllowedEntityTypes does not use this
            // copy; it reads AllowedEntities from the info again.
            _AllowedEntities = (uint)oInfo.AllowedEntities;
            _AtomicEntity = (uint)oInfo.AtomicEntity;
            _ExecutionContext = oInfo.ExecutionContext;
            _EncrypteData = oInfo.EncrypteData;
            _Title = oInfo.Title;
            _Description = oInfo.Description;
            // Whole seconds become a TimeSpan; for example, 90 gives 1 minute 30 seconds and 0
            // gives TimeSpan.Zero.
            _DefaultTimeout = TimeSpan.FromSeconds(oInfo.DefaultTimeoutInSec);            
            _oActionHandlerInfo = oInfo.ActionHandler;
            _oEventHandlerInfo = oInfo.EventHandler;
            // Keeps the same info object, not a copy. CreateDetailedInfo later copies from it.
            _instructionInfo = oInfo;
            _category = oInfo.Category;
            _browsable = oInfo.Browsable;
            IsPersistentConnection = oInfo.IsPersistentConnection;//Instructions requiring a persistent channel should be proccessed on the server where we have a persistent channel.

            
        }

        /// <summary>
        /// Instruction ID.
        /// </summary>
        public string ID
        {
            // Null when the parameterless constructor was used.
            get { return _ID; }
        }

        /// <summary>
        /// Get allowed entities.
        /// </summary>
        public uint AllowedEntities
        {
            get { return _AllowedEntities; }
        }

        /// <summary>
        /// Gets atomic entity.
        /// </summary>
        public uint AtomicEntity
        {
            get { return _AtomicEntity; }
        }

        /// <summary>
        /// Get execution context.
        /// </summary>
        public eActionExecutionContext ExecutionContext
        {
            get { return _ExecutionContext; }
        }

        /// <summary>
        /// Gets whether to encrypte instruction data during communication.
        /// </summary>
        public bool EncrypteData
        {
            get { return _EncrypteData; }
        }

        /// <summary>
        /// Get title.
        /// </summary>
        public string Title
        {
            get { return _Title; }
        }

        /// <summary>
        /// Get description.
        /// </summary>
        public string Description
        {
            get { return _Description; }
        }

        /// <summary>
        /// Gets instruction default timeout.
        /// </summary>
        public TimeSpan DefaultTimeout
        {
            // TimeSpan.Zero when the parameterless constructor was used.
            get { return _DefaultTimeout; }
        }

        /// <summary>
        /// Returns the same object passed to the constructor, so changes made through it are seen
        /// by every read-through property.
        /// </summary>
        public InstructionInfo InstructionInfo
        {
            get { return _instructionInfo; }
        }

        /// <summary>
        /// Get action handler.
        /// </summary>
        /// <returns>Action handler component.</returns>
        public ActionHandler GetActionHandler()
        {
            // The first successful call creates the prototype handler and links it to this
            // instruction. Every call, including the first, returns a clone of that prototype, so
            // callers never share the cached instance.
            try
            {
                // Creation is tried only while no prototype is cached and component info exists.
                if (_oActionHandler == null && _oActionHandlerInfo != null)
                {
                    object oObject = _oActionHandlerInfo.CreateInstance();
                    // An object of any other type is discarded and the cache stays null, so the
                    // Clone call below throws, the exception is caught and null is returned.
                    if (oObject is ActionHandler)
                    {
                        _oActionHandler = (ActionHandler)oObject;
                        // Set on the prototype before any clone is made; each clone is produced
                        // from this linked instance.
                        _oActionHandler.Instruction = this;
                    }
                }

                //Clone the handler for concurrency support.
                return (ActionHandler)_oActionHandler.Clone();
            }
            catch { }
            // Reached only through the catch. That happens when there is no component info, when
            // creation fails or yields the wrong type, or when Clone throws. Callers must
            // therefore handle null.
            return null;
        }

        /// <summary>
        /// Get action event handler.
        /// </summary>
        /// <returns></returns>
        public ActionEventHandler GetActionEventHandler()
        {
            // Unlike GetActionHandler, no clone is made: every caller after the first success
            // receives the same cached instance.
            try
            {
                // Creation is tried again on each call while the cache is still null, for example
                // after an earlier failure or a wrong type.
                if (_oEventHandler == null && _oEventHandlerInfo != null)
                {
                    object oObject = _oEventHandlerInfo.CreateInstance();
                    if (oObject is ActionEventHandler)
                    {
                        _oEventHandler = (ActionEventHandler)oObject;
                        // The handler is given only the ID string, not a reference to this
                        // instruction.
                        _oEventHandler.InstructionId = this.ID;
                    }
                }

                
            }
            catch { }

            // Null when there is no event handler info, when creation threw (the exception is
            // swallowed), or when the created object was not an ActionEventHandler.
            return _oEventHandler;
        }

        /// <summary>
        /// Gets whether the instruction is defined as built-in.
        /// </summary>
        public bool bBuiltIn
        {
            // True only after DefineAsBuiltIn has been called.
            get { return _bBuiltIn; }
        }

        /// <summary>
        /// Gets whether to show the instruction in GUI.
        /// </summary>
        public bool Browsable
        {
            get { return _browsable; }
        }

        /// <summary>
        /// Gets instruction category.
        /// </summary>
        public string Category
        {
            get { return _category; }
        }

        /// <summary>
        /// Whether the instruction runs a script action, the category such an action is listed
        /// under, and the entity types it may run on; as the instruction's information holds them
        /// (with no list of entity types, the types of its entity flags).
        /// </summary>
        public bool IsSBA => _instructionInfo.IsSBA;

        /// <summary>
        /// Like the properties around it, this reads the stored info on each access and throws when
        /// that info is null.
        /// </summary>
        public bool IsSharedCredentials => _instructionInfo.IsSharedCredentials;

        public string ActionCategory => _instructionInfo.ActionCategory;

        public string RegDisplayName => _instructionInfo.RegDisplayName;

        /// <summary>
        /// The legacy flags are used only when the list is null. A non-null empty list yields a set
        /// built from an empty sequence, not from the flags. For example, with a null list the
        /// flags value stored on the info decides the types.
        /// </summary>
        public EntityTypeSet AllowedEntityTypes => _instructionInfo.AllowedEntityTypes == null
            ? EntityTypeHelper.FromLegacyFlagsValue(_instructionInfo.AllowedEntities)
            : EntityTypeSet.For(_instructionInfo.AllowedEntityTypes.Select(et => (eEntityType)et));

        /// <summary>
        /// What the instruction's information carries for its handlers (a script action's
        /// version, an entity configuration).
        /// </summary>
        public object Tag => _instructionInfo.Tag;

        /// <summary>
        /// Gets whether the instruction requires a persistent connection, the processing of such instructions should be done on the server.
        /// A persistent connection is one with which we keep our TCP connection open.
        /// </summary>
            public bool IsPersistentConnection { get; private set; }

        /// <summary>
        /// Defines as built-in instruction.
        /// </summary>
        internal void DefineAsBuiltIn()
        {
            // Internal, so only code in this assembly can mark an instruction as built-in, and the
            // mark is permanent.
            _bBuiltIn = true;
        }

        /// <summary>
        /// Get information about current instruction.
        /// </summary>
        /// <returns></returns>
        public InstructionInfo CreateDetailedInfo()
        {
            // Produces a full copy of the stored info rather than returning the shared object.
            try
            {
                // With no stored info this throws NullReferenceException, which is wrapped like
                // any other failure.
                return InstructionInfo.CreateFullCopy();
            }
            catch (Exception ex)
            {
                // The original exception is kept as InnerException beneath this fixed message.
                throw new Exception("Failed to create custom instruction information to send to remote agent.", ex);
            }
        }

        /// <summary>
        /// Change graphical title.
        /// </summary>
        /// <param name="value">New title.</param>
        public void SetTitle(string value)
        {
            // Null or empty values are ignored and the old title is kept, while whitespace-only
            // text is accepted. A null title can still come from the info given to the
            // constructor.
            if (!String.IsNullOrEmpty(value))
            {
                _Title = value;
            }
        }
    }
}
