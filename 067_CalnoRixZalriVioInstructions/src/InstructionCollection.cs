/*
 * Keeps an ID-keyed registry of Instruction objects built from a fixed set of built-in definitions
 * plus custom definitions stored as XML on disk. The constructor runs Init, which registers every
 * built-in (each marked built-in) and then merges the custom file. Built-ins are therefore present
 * before any custom entry is considered, and a custom entry never displaces one. The private
 * custom list holds only the InstructionInfo records that belong in the XML file; AddInstruction
 * installs a definition's handler components, updates that list and the dictionary, and rewrites
 * the file. Query methods scan all values and filter by security category, by exact atomic entity,
 * or by bit masks over the nested flag enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;


namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Inherits Dictionary directly, so callers also get the raw indexer, Remove and Clear. Changes
    /// made through those skip the bBuiltIn checks and leave the custom list and the XML file
    /// untouched; only AddInstruction keeps all three in step.
    /// </summary>
    public class InstructionCollection : Dictionary<String, Instruction>
    {

        /// <summary>
        /// Holds the InstructionInfo records of custom instructions only; built-ins never enter it.
        /// LoadPlugIns leaves it non-null on every path, and SaveCustomInstructionsConfig writes
        /// exactly this list. Everything read from the file is therefore written back on the next
        /// save, including entries whose ID matched a built-in and which never reached the
        /// dictionary.
        /// </summary>
        InstructionInfoCollection oCustomInstructionCollection;

        /// <summary>
        /// The base Dictionary is created with the default string comparer, so keys match ordinally
        /// and case-sensitively. An ID registered in upper case, as several built-ins are, must be
        /// looked up in exactly that case; the lower-case spelling is a different key.
        /// </summary>
        public InstructionCollection()
        {
            // Init is virtual and is called from this constructor, so an override runs before the
            // body of any derived constructor and cannot depend on fields that constructor sets.
            Init();
        }

        /// <summary>
        /// Order matters. AddCustomInstruction only refuses to replace an entry that is already
        /// present and flagged built-in. If the custom file were read first, it could claim a
        /// built-in ID, and the later AddBuiltInInstruction would throw on the duplicate key and
        /// fail construction.
        /// </summary>
        protected virtual void Init()
        {
            LoadBuildInInstructions();

            LoadPlugIns();
        }

        /// <summary>
        /// Registers the fixed catalogue, each entry as an InstructionInfo built with an object
        /// initializer and passed through AddBuiltInInstruction. There is no try block here, so a
        /// duplicate ID or a throwing Instruction constructor aborts the whole
        /// InstructionCollection constructor. Properties an entry does not set keep their
        /// InstructionInfo defaults. AllowedEntities is the mask tested by the entity queries, and
        /// AtomicEntity the value GetInstructionsByAtomicEntity compares exactly; both are uint
        /// casts of the private flag enum.
        /// </summary>
        private void LoadBuildInInstructions()
        {
            // One variable is reused for every entry. Each Instruction is constructed from it
            // before it is pointed at the next new InstructionInfo, so every entry gets its own
            // info object.
            InstructionInfo oInfo;

            // Console-context Wake-On-Lan for single machines: AllowedEntities and AtomicEntity
            // are both Machine, 0x100. DefaultTimeoutInSec of Int32.MaxValue is 2147483647
            // seconds, roughly 68 years; most entries here use it instead of a finite limit.
            // IsPemission = false also appears on the other console entries such as the
            // controllers and agent-control items.
            oInfo = new InstructionInfo
            {
                ID = "6fd861e8-31db-4575-8240-1ba370f0899e",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Wake-On-Lan",
                Description = "Sends a magic packet to 'Mac Address' and wakes up the computer.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.WOLHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.WOLEventHandler"),
                Category = "Power Management",
                SecurityPlicyTitle = "Wake-On-Lan",
                SecurityDescription = "Send a Wake On LAN magic packet to wake up the computer",
                SecurityCategory = "Power Management",
                IsPemission = false
            };

            // AddBuiltInInstruction flags the instruction built-in before inserting it. That flag
            // is what later stops a custom definition with this ID from replacing it.
            AddBuiltInInstruction(new Instruction(oInfo));

            // Uses the same ActionHandler class as the console Wake-On-Lan entry but runs in Agent
            // context with its own EventHandler. Because it is not Console context,
            // GetConsoleInstructionsByEntity(0x100) returns the first Wake-On-Lan entry and not
            // this one, while GetInstructionsByEntity(0x100) returns both.
            oInfo = new InstructionInfo
            {
                ID = "94bdb464-eff4-413f-94e8-d9a45545beee",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Send Wake-On-Lan signal",
                Description = "Please select the computers which you would like to send a Wake On LAN signal to.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.WOLHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.SendWOLSignalEventHandler"),
                Category = "Power Management",
                SecurityCategory = "Power Management",
                SecurityPlicyTitle = "Send WOL Signal",
                IsPemission = false,
                SecurityDescription = "Perform all power management tasks in this category"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Sets neither Category nor SecurityCategory, so both keep their defaults. Its policy
            // title ends in an asterisk that refers to the note in its security text; the
            // Deploy.NET and agent-control entries further down use the same convention.
            oInfo = new InstructionInfo
            {
                ID = "b205edce-493c-49a4-a7b0-5832ab97d687",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Launch Event Viewer",
                Description = "Opens the event viewer of the remote computer.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EventViewerOnRemoteComputerHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EventViewerOnRemoteComputer"),
                SecurityPlicyTitle = "Event Viewer On Remote Computer*",
                SecurityDescription = "Opens the event viewer of the remote computer.\r\n * - Note: This action requires RPC access and valid administrative credentials on the target computer/s.",
                IsPemission = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Session|Account is 0x1000 | 0x100000 = 0x101000 while AtomicEntity stays Session,
            // 0x1000. GetInstructionsByEntity therefore matches it for Session alone or Account
            // alone, but GetInstructionsByAtomicEntity only for 0x1000. Its 180-second timeout is
            // one of the few finite timeouts in the catalogue.
            oInfo = new InstructionInfo
                {
                    ID = "e20b5647-8e30-46ba-89c5-93b18631ffbe",
                    AllowedEntities = (uint)(__eEntityType.Session | __eEntityType.Account),
                    AtomicEntity = (uint)__eEntityType.Session,
                    ExecutionContext = eActionExecutionContext.Agent,
                    EncrypteData = false,
                    Title = "LogOff Session",
                    Description = "Logs off a user session without notifing the user. If the selected target is an Account, then all the account sessions on the selected folders will be logged off.",
                    DefaultTimeoutInSec = 180,
                    ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.LogoffSessionHandler"),
                    EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.LogoffSessionEventHandler"),
                    Category = "Terminal Services",
                    SecurityCategory = "Terminal Services",
                    SecurityPlicyTitle = "Log Off Session",
                    SecurityDescription = "Perform all Terminal Services – related actions in this category"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Same entity masks as LogOff Session (allowed 0x101000, atomic 0x1000), but with a
            // 20-second default timeout. Twenty seconds is the shortest value used anywhere in
            // this catalogue.
            oInfo = new InstructionInfo
            {
                ID = "13704cf3-210e-4025-9139-6e35212f4482",
                AllowedEntities = (uint)(__eEntityType.Session | __eEntityType.Account),
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Disconnect Session",
                Description = "Disconnect a user session without notifing the user. If the selected target is an Account, then all the account sessions on the selected folders will be Disconnected.",
                DefaultTimeoutInSec = 20,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.DisconnectSessionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.DisconnectSessionEventHandler"),
                Category = "Terminal Services",
                SecurityCategory = "Terminal Services",
                SecurityPlicyTitle = "Disconnect Session",
                SecurityDescription = "Perform all Terminal Services – related actions in this category"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Widest mask in the catalogue: Folder|Machine|Session|Process|Account = 0x10 + 0x100
            // + 0x1000 + 0x10000 + 0x100000 = 0x111110. GetInstructions with any one of those five
            // flags returns it. GetInstructionsByAtomicEntity still finds it only under Session,
            // 0x1000.
            oInfo = new InstructionInfo
            {
                ID = "0165a2bc-ccfc-4086-a251-f932dfad67df",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine | __eEntityType.Session | __eEntityType.Process | __eEntityType.Account),
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Send Message",
                Description = "Sends a message to the selected sessions.",
                DefaultTimeoutInSec = 20,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.SendMessageHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.SendMessageEventHandler"),
                Category = "Terminal Services",
                SecurityCategory = "Terminal Services",
                SecurityPlicyTitle = "Send Message",
                SecurityDescription = "Perform all Terminal Services – related actions in this category"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Like Send Message without Process, giving 0x101110, so a query for Process (0x10000)
            // alone excludes it. It runs in Session context rather than Agent and has no fixed
            // timeout. Its ID is upper-case, so the exact-case key rule applies to it.
            oInfo = new InstructionInfo
            {
                ID = "CD820B0E-C22A-11DF-8481-E10FDFD72085",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine | __eEntityType.Session | __eEntityType.Account),
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Session,
                EncrypteData = false,
                Title = "Send Super Message",
                Description = "Send a rich text message to the selected sessions, including graphics, text formatting and the ability to gain feedback from the user.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.SendSuperMessageHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.SendSuperMessageEventHandler"),
                Category = "Terminal Services",
                SecurityCategory = "Terminal Services",
                SecurityPlicyTitle = "Send Super Message",
                SecurityDescription = "Perform all Terminal Services – related actions in this category"
                
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // The only built-in with EncrypteData = true. It accepts and targets Session only
            // (0x1000) and sets no Category or SecurityCategory.
            oInfo = new InstructionInfo
            {
                ID = "8d6897cf-e889-40d4-9323-ebb3b9c3db13",
                AllowedEntities = (uint)__eEntityType.Session,
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Session,
                EncrypteData = true,
                Title = "Remote Assistance",
                Description = "Initiates a remote control session. For RDP sessions, generates an RAInvitation file and sends it back to the console.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RemoteAssistanceHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RemoteAssistanceEventHandler"),
                SecurityPlicyTitle = "Establish a Remote Assistance Session"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Machine-only Agent entry marked Browsable = false. It and the feature installer
            // below share Category "Remote Assistance" and set a policy title but no
            // SecurityCategory.
            oInfo = new InstructionInfo
            {
                ID = "87ffe693-97a7-4cce-937c-99d09896e22e",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Remote Assistance GP remover",
                Description = "Removes the unsolicited remote assistance restriction on the target machine",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RemoveAssistanceGPRemoverHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RemoveAssistanceGPRemoverEventHandler"),
                Browsable = false,
                Category = "Remote Assistance",
                SecurityPlicyTitle = "Enable Remote Assistance in Group Policy"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Same shape as the group-policy remover above: Machine only, Agent context, Browsable
            // = false, Category "Remote Assistance", and no SecurityCategory or
            // SecurityActionType.
            oInfo = new InstructionInfo
            {
                ID = "6d40164f-ef8c-4cc4-bcd1-fd8eeef745dd",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Remote Assistance Feature Installer",
                Description = "Install Remote Assistance Feature",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RemoteAssistanceFeatureInstallHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RemoteAssistanceFeatureInstallEventHandler"),
                Browsable = false,
                Category = "Remote Assistance",
                SecurityPlicyTitle = "Install Remote Assistance Feature"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Accepts Session or Process (0x1000 | 0x10000 = 0x11000) while AtomicEntity is
            // Session. IsPersistentConnection = false is set only on Session-context entries in
            // this catalogue, though not on every one of them.
            oInfo = new InstructionInfo
            {
                ID = "acc3e95f-cf34-4f75-a919-075b5a7e2f43",
                AllowedEntities = (uint)(__eEntityType.Session | __eEntityType.Process),
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Session,
                EncrypteData = false,
                Title = "Get Session Screenshot",
                Description = "Retrieves the active user session desktop screenshot",
                DefaultTimeoutInSec = 20,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.GetSnapShotHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.GetSnapshotEventHandler"),
                SecurityPlicyTitle = "Get Session Screenshot",
                IsPersistentConnection = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Process only (0x10000) in Agent context with a 20-second timeout. End Process below
            // uses Session context and 60 seconds, and PsKill allows 300 seconds, yet all three
            // accept exactly the same entity mask.
            oInfo = new InstructionInfo
            {
                ID = "1ea97f67-c687-4c24-a751-86fa6a2a7d70",
                AllowedEntities = (uint)__eEntityType.Process,
                AtomicEntity = (uint)__eEntityType.Process,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Kill Process",
                Description = "Terminates the selected process",
                DefaultTimeoutInSec = 20,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.KillProcessHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.KillProcessEventHandler"),
                Category = "Processes",
                SecurityPlicyTitle = "Kill Process"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Session context with a 60-second timeout and IsPersistentConnection = false. Its
            // masks equal Kill Process's, so GetInstructionsByAtomicEntity(0x10000) returns both,
            // plus PsKill.
            oInfo = new InstructionInfo
            {
                ID = "B810D420-BF0B-11DF-9131-F59CDFD72085",
                AllowedEntities = (uint)__eEntityType.Process,
                AtomicEntity = (uint)__eEntityType.Process,
                ExecutionContext = eActionExecutionContext.Session,
                EncrypteData = false,
                Title = "End Process",
                Description = "Terminates the selected process gracefully",
                DefaultTimeoutInSec = 60,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EndProcessHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EndProcessEventHandler"),
                Category = "Processes",
                SecurityPlicyTitle = "End Process",
                IsPersistentConnection = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Accepts only Session. Its SecurityCategory "Processes" puts it beside Run As and the
            // enable/disable process-execution entries in GetInstructionBySecurityCategory. Kill
            // Process, End Process and PsKill carry Category "Processes" but no SecurityCategory,
            // so that query does not return them.
            oInfo = new InstructionInfo
            {
                ID = "fdef37b6-9433-42b3-bf6f-3765d376a30c",
                AllowedEntities = (uint)__eEntityType.Session,
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Session,
                EncrypteData = false,
                Title = "Start Process In Session",
                Description = "Starts a new process in the selected session",
                DefaultTimeoutInSec = 20,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.StartProcessHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.StartProcessEventHandler"),
                Category = "Processes",
                SecurityCategory = "Processes",
                SecurityPlicyTitle = "Run Process",
                SecurityDescription = "Execute processes on the managed computer",
                IsPersistentConnection = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // EventHandler is explicitly null here and in Reapply Group Policy; these are the only
            // two built-ins without an event handler component. AddInstruction likewise accepts a
            // null EventHandler for custom entries and simply skips its Install call.
            oInfo = new InstructionInfo
            {
                ID = "3ad8e7e3-abe5-43c7-b941-4e7c8ebcee7e",
                AllowedEntities = (uint)(__eEntityType.Session | __eEntityType.Account),
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Kill Policy",
                Description = "Removes explorer Group Policy on the selected session",
                DefaultTimeoutInSec = 20,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.KillGroupPolicyHandler"),
                EventHandler = null,
                Category = "Group Policy",
                SecurityCategory = "Group Policy",
                SecurityDescription = "Perform all Group Policy – related actions in this category",
                SecurityPlicyTitle = "Remove Group Policy"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Masks identical to Kill Policy (0x101000, atomic 0x1000) and the same Agent context,
            // so entity queries return the two together. Its 300-second timeout is finite, unlike
            // the other group-policy entries, which use Int32.MaxValue.
            oInfo = new InstructionInfo
            {
                ID = "27d71280-868d-4420-8a06-c4f448976bcf",
                AllowedEntities = (uint)(__eEntityType.Session | __eEntityType.Account),
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Reapply Group Policy",
                Description = "Reapplies the user's group policy removed by the 'Kill Policy' action.",
                DefaultTimeoutInSec = 300,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ReapplyGroupPolicyHandler"),
                EventHandler = null,
                Category = "Group Policy",
                SecurityCategory = "Group Policy",
                SecurityDescription = "Perform all Group Policy – related actions in this category",
                SecurityPlicyTitle = "Refresh Machine Policy"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Folder|Machine = 0x10 | 0x100 = 0x110, atomic Machine. GetInstructionsByEntity(0x10)
            // returns it because 0x110 & 0x10 = 0x10. A Session query (0x1000) does not, since
            // 0x110 & 0x1000 = 0.
            oInfo = new InstructionInfo
            {
                ID = "0685c371-7afd-4d35-8745-9bbf49d11141",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Refresh Machine Group Policy",
                Description = "Refreshes the machine group policy using the command 'gpupdate.exe /target:Computer'",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RefreshPolicyHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RefreshMachinePolicyEventHandler"),
                Category = "Group Policy",
                SecurityPlicyTitle = "Refresh Machine Policy",
                SecurityCategory = "Group Policy",
                SecurityDescription = "Perform all Group Policy – related actions in this category"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Shares RefreshPolicyHandler as its ActionHandler with the machine refresh entry
            // above. It differs in EventHandler, in Session context, and in masks of 0x1000
            // instead of 0x110, so the two never come back from the same single-flag entity query.
            oInfo = new InstructionInfo
            {
                ID = "0DB36D76-CFF0-11DF-A05A-7F37E0D72085",
                AllowedEntities = (uint)__eEntityType.Session,
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Session,
                EncrypteData = false,
                Title = "Refresh User Group Policy",
                Description = "Refreshes the user group policy using the command 'gpupdate.exe /target:user'",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RefreshPolicyHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RefreshUserPolicyEventHandler"),
                Category = "Group Policy",
                SecurityCategory = "Group Policy",
                SecurityPlicyTitle = "Refresh User Policy",
                SecurityDescription = "Perform all Group Policy – related actions in this category",
                IsPersistentConnection = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Folder|Machine (0x110) in Agent context. Its SecurityDescription is word for word
            // the one used by Start Process In Session and by both process-execution entries.
            oInfo = new InstructionInfo
            {
                ID = "9f638d60-3f9f-47b5-b8e2-940c19156793",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Run As",
                Description = "Starts a new process on the target machine, with the supplied credentials, or with the remote agent credentials.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RunProcessAsUserHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.StartProcessAsEventHandler"),
                Category = "Processes",
                SecurityCategory = "Processes",
                SecurityPlicyTitle = "Start Process As User",
                SecurityDescription = "Execute processes on the managed computer"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Console entry whose ActionHandler is EmptyRunActionHandler, the pairing used by the
            // controller, go-to and agent-control console entries. Like the other controllers it
            // sets SecurityActionType None, or leaves it unset, and has IsAuditable = false.
            oInfo = new InstructionInfo
            {
                ID = "b666d2f3-4d5f-4237-aae9-022e377eaf9b",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Registry Controller",
                Description = "Adds the computer to a list, and pops up a registry management utility.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EmptyRunActionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.CompareComputersRegistryKeyEventHandler"),
                Category = "Controllers",
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.None,
                SecurityPlicyTitle = "Compare Computers Registry",
                IsPemission = false,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Repeats the Title "Registry Controller" of the machine entry above. The two differ
            // only by ID, masks (0x101000 here against 0x100) and EventHandler. Titles are not
            // unique in this catalogue, so only the ID key identifies an entry.
            oInfo = new InstructionInfo
            {
                ID = "f63e9578-2776-44da-9722-6aba459139a2",
                AllowedEntities = (uint)(__eEntityType.Session | __eEntityType.Account),
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Registry Controller",
                Description = "Adds the user's hive to a list, and pops up a registry management utility.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EmptyRunActionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.CompareUsersRegistryKeyEventHandler"),
                Category = "Controllers",
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.None,
                SecurityPlicyTitle = "Compare User Session Registry",
                IsPemission = false,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Machine-only worker using RegistryOperationsHandler, with no security fields. The
            // entries from here to Registry Controller - Search reuse that ActionHandler and
            // differ mainly in EventHandler, SecurityActionType and IsAuditable; all are Browsable
            // = false.
            oInfo = new InstructionInfo
            {
                ID = "23527e2e-5ddf-4693-a41a-a925dd4a8c9b",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Worker",
                Description = "Executes registry commands",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryRequestsEventHandler"),
                Browsable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // In this registry group the Read operations (Get SubKeys, Get Values, Get Value and
            // Search) are the ones with IsAuditable = false. The Write operations leave
            // IsAuditable at its default.
            oInfo = new InstructionInfo
            {
                ID = "bfac1ae8-418b-4562-a04a-2131e4312dbf",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Get SubKeys",
                Description = "Get SubKeys of the registry.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryGetSubKeysRequestEventHandler"),
                Browsable = false,
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.Read,
                IsAuditable =false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Read operation, not audited. It is distinct from the single Get Value entry
            // further down, which has its own ID and EventHandler class.
            oInfo = new InstructionInfo
            {
                ID = "f6739e95-22bc-4cb5-a682-854f82a62169",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Get Values",
                Description = "Get values from registry.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryGetValuesRequestEventHandler"),
                Browsable = false,
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.Read,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // First of the registry Write operations. Each pairs SecurityCategory "Registry" with
            // SecurityActionType.Write, so a security-category query for "Registry" returns them
            // beside the Read and None entries.
            oInfo = new InstructionInfo
            {
                ID = "1a9a7448-0cbb-4542-8786-59f072aafbf8",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Create SubKey",
                Description = "Create SubKey registry.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryCreateSubKeyRequestEventHandler"),
                Browsable = false,
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation under "Registry", with the same machine-only Agent masks as every
            // other worker entry in this block.
            oInfo = new InstructionInfo
            {
                ID = "e460722c-46c9-484b-9a57-329dc302bb79",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Delete SubKey",
                Description = "Delete SubKey registry.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryDeleteSubKeyRequestEventHandler"),
                Browsable = false,
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation; the copy of a whole subkey tree is routed to its own EventHandler
            // class.
            oInfo = new InstructionInfo
            {
                ID = "a2243c3f-c5d8-4679-afd7-574113e419c5",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Copy SubKey",
                Description = "Copy SubKey registry.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryCopySubKeyTreeRequestEventHandler"),
                Browsable = false,
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation routed to the move-subkey-tree EventHandler class.
            oInfo = new InstructionInfo
            {
                ID = "38613b96-0f94-47d5-8d8e-f495a1d8a3c2",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Move SubKey",
                Description = "Move SubKey registry.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryMoveSubKeyTreeRequestEventHandler"),
                Browsable = false,
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Read operation and not audited, like Get SubKeys, Get Values and Search.
            oInfo = new InstructionInfo
            {
                ID = "a8a2e1e6-22f6-43e6-af71-6fafce4aa7b5",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Get Value",
                Description = "Get Value registry.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryGetValueRequestEventHandler"),
                Browsable = false,
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.Read,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation. The EventHandler string is passed to ComponentInfo exactly as
            // written, as every handler name in this catalogue is.
            oInfo = new InstructionInfo
            {
                ID = "fc1cecbb-8afd-45c9-9f4a-b9994e1eb8b2",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Create Value",
                Description = "Create Value registry.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryCreatValueRequestEventHandler"),
                Browsable = false,
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation under "Registry" for deleting a value.
            oInfo = new InstructionInfo
            {
                ID = "1c01da17-d134-496c-89cc-2b039ea7a2eb",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Delete Value",
                Description = "Delete Value registry.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryDeleteValueRequestEventHandler"),
                Browsable = false,
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation; copy and move of values each have their own ID and EventHandler.
            oInfo = new InstructionInfo
            {
                ID = "3b2a079c-9bf8-4668-ab89-e0655866f928",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Copy Value",
                Description = "Copy value registry.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryCopyValueRequestEventHandler"),
                Browsable = false,
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for moving a value.
            oInfo = new InstructionInfo
            {
                ID = "821962b8-06f5-4e56-9ddb-2eac8fd82b43",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Move Value",
                Description = "Move value registry.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryMoveValueRequestEventHandler"),
                Browsable = false,
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation; key and value renames are separate entries with separate IDs.
            oInfo = new InstructionInfo
            {
                ID = "b7a56978-8ede-4767-bbcf-cd2b87fabbb4",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Rename Key",
                Description = "Rename Key registry.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryRenameKeyRequestEventHandler"),
                Browsable = false,
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for renaming a value.
            oInfo = new InstructionInfo
            {
                ID = "4c7ae3e3-0dee-4c92-b035-1fc1760ae5b9",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Rename Value",
                Description = "Rename Value registry.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryRenameValueRequestEventHandler"),
                Browsable = false,
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Sets neither SecurityCategory nor SecurityActionType, so a "Registry" security query
            // does not return it unless the default happens to match. The trailing comma after
            // Browsable is legal in a C# object initializer.
            oInfo = new InstructionInfo
            {
                ID = "1b249af9-bb4d-488d-b947-cbad1d9f7018",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Get Accounts Names",
                Description = "Get Accounts Names.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryGetAccountsNamesRequestEventHandler"),
                Browsable = false,
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Classed as SecurityActionType.None rather than Read or Write, the same
            // classification as both Import Registry entries further down.
            oInfo = new InstructionInfo
            {
                ID = "ce392127-eccd-4f95-bc4a-878cf0bc6cac",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Import Key",
                Description = "Import Key.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryImportKeyRequestEventHandler"),
                Browsable = false,
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.None
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Read operation and not audited; it closes the block of machine-only registry
            // workers.
            oInfo = new InstructionInfo
            {
                ID = "543110ca-a8e9-4cfc-b941-184bf919a45e",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Registry Controller - Search",
                Description = "Search the registry conroller.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistrySearchRequestEventHandler"),
                Browsable = false,
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.Read,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Machine-side half of a same-titled pair: Folder|Machine (0x110) in Agent context.
            // Its Session-context twin follows. Both use RegistryOperationsHandler, are Browsable
            // = false and set no security fields.
            oInfo = new InstructionInfo
            {
                ID = "8ED53126-C548-11DF-B06C-85D7DED72085",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Create Registry Key",
                Description = "Creates a new registry key",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegCreateKeyMachineEventHandler"),
                Browsable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Session-context twin accepting only Session (0x1000). Every user-side registry entry
            // in this block sets IsPersistentConnection = false, and none of the machine-side ones
            // do.
            oInfo = new InstructionInfo
            {
                ID = "99B42844-CCBF-11DF-AA00-BC28DFD72085",
                AllowedEntities = (uint)__eEntityType.Session,
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Session,
                EncrypteData = false,
                Title = "Create Registry Key",
                Description = "Creates a new registry key",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegCreateKeyUserEventHandler"),
                Browsable = false,
                IsPersistentConnection = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Machine-side delete key: mask 0x110, Agent context, no security fields.
            oInfo = new InstructionInfo
            {
                ID = "A77C9F7E-CCBF-11DF-8EDF-DE28DFD72085",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Delete Registry Key",
                Description = "Deletes a registry key",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegDeleteKeyMachineEventHandler"),
                Browsable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // User-side delete key: Session only, Session context, IsPersistentConnection = false.
            oInfo = new InstructionInfo
            {
                ID = "AD795BE2-CCBF-11DF-A836-DF28DFD72085",
                AllowedEntities = (uint)__eEntityType.Session,
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Session,
                EncrypteData = false,
                Title = "Delete Registry Key",
                Description = "Deletes a registry key",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegDeleteKeyUserEventHandler"),
                Browsable = false,
                IsPersistentConnection = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // User-side rename key, registered before its machine twin. Registration order has no
            // effect on lookup, since entries are found by ID.
            oInfo = new InstructionInfo
            {
                ID = "B85280F2-CCBF-11DF-B6BA-E528DFD72085",
                AllowedEntities = (uint)__eEntityType.Session,
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Session,
                EncrypteData = false,
                Title = "Rename Registry Key",
                Description = "Renames a registry key",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegRenameKeyUserEventHandler"),
                Browsable = false,
                IsPersistentConnection = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Machine-side rename key with mask 0x110. GetInstructionsByEntity(0x10) returns it,
            // while the user-side rename (0x1000) is not returned.
            oInfo = new InstructionInfo
            {
                ID = "CEF875DE-C8A8-11DF-BF8E-714DE0D72085",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Rename Registry Key",
                Description = "Renames a registry key",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"), 
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegRenameKeyMachineEventHandler"),
                Browsable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Machine-side create value, Folder|Machine in Agent context.
            oInfo = new InstructionInfo
            {
                ID = "C29485B8-C901-11DF-BBB2-FD2FDFD72085",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Create Registry Value",
                Description = "Creates a registry value",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegCreateValueMachineEventHandler"),
                Browsable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Machine-side delete value, Folder|Machine in Agent context.
            oInfo = new InstructionInfo
            {
                ID = "CC1AAAFE-C901-11DF-A976-0130DFD72085",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Delete Registry Value",
                Description = "Deletes a registry value",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegDeleteValueMachineEventHandler"),
                Browsable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // User-side create value, Session only, non-persistent connection.
            oInfo = new InstructionInfo
            {
                ID = "ED9311E6-CD78-11DF-B035-641FE0D72085",
                AllowedEntities = (uint)__eEntityType.Session,
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Session,
                EncrypteData = false,
                Title = "Create Registry Value",
                Description = "Creates a registry value",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegCreateValueUserEventHandler"),
                Browsable = false,
                IsPersistentConnection = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // User-side delete value, Session only, non-persistent connection.
            oInfo = new InstructionInfo
            {
                ID = "F4A4D91A-CD78-11DF-87D9-7A1FE0D72085",
                AllowedEntities = (uint)__eEntityType.Session,
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Session,
                EncrypteData = false,
                Title = "Delete Registry Value",
                Description = "Deletes a registry value",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegistryOperationsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RegDeleteValueUserEventHandler"),
                Browsable = false,
                IsPersistentConnection = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Console controller using EmptyRunActionHandler. SecurityCategory "Installed
            // Software" groups it with the user-side controller and the two display entries below
            // when GetInstructionBySecurityCategory is called with that name in any letter case.
            oInfo = new InstructionInfo
            {
                ID = "88483ddd-fb9c-4bff-8c3b-c0d86a690128",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Programs and Updates Controller",
                Description = "Programs and Updates Controller.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EmptyRunActionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.InstalledSoftwareControllerEventHandler"),
                Category = "Controllers",
                SecurityCategory = "Installed Software",
                SecurityPlicyTitle = "Launch Installed Software Controller",
                IsPemission = false,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // User-side controller with mask 0x101000 (Session|Account) and atomic Session. It
            // repeats the machine controller's title and description; only the ID, masks and
            // EventHandler tell them apart.
            oInfo = new InstructionInfo
            {
                ID = "5f6c33f9-9e70-4c79-b4c2-11c80dbaabb0",
                AllowedEntities = (uint)(__eEntityType.Session | __eEntityType.Account),
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Programs and Updates Controller",
                Description = "Programs and Updates Controller.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EmptyRunActionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.InstalledSoftwareUsersControllerEventHandler"),
                Category = "Controllers",
                SecurityCategory = "Installed Software",
                SecurityPlicyTitle = "Lauch Installed Software Controller (User)",
                IsPemission = false,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Agent-context Read entry under "Installed Software", not audited. The updates entry
            // below shares its ActionHandler and differs in EventHandler.
            oInfo = new InstructionInfo
            {
                ID = "bc4da607-22ff-44aa-b3bd-ab9f6dcfb6f6",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Display Installed Software",
                Description = "Enum Installed Software.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.InsalledSoftwareControllerHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.GetInstalledSoftwareEventHandler"),
                Browsable = false,
                SecurityCategory = "Installed Software",
                SecurityActionType = SecurityActionType.Read,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Same ActionHandler as Display Installed Software, with the EventHandler for updates;
            // it is also Read and not audited.
            oInfo = new InstructionInfo
            {
                ID = "38e3eafa-39a3-4e41-a3c4-00b5bba93b25",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Display Installed Updates",
                Description = "Enum Installed Updates.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.InsalledSoftwareControllerHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.GetInstalledUpdatesEventHandler"),
                Browsable = false,
                SecurityCategory = "Installed Software",
                SecurityActionType = SecurityActionType.Read,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Session-context file operation. It and the delete and rename entries below share
            // Category and SecurityCategory "File System" and a common SecurityDescription, and
            // use Int32.MaxValue as timeout.
            oInfo = new InstructionInfo
            {
                ID = "49C80CCA-C237-11DF-9D42-0120DFD72085",
                AllowedEntities = (uint)__eEntityType.Session,
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Session,
                EncrypteData = false,
                Title = "Copy File To Session",
                Description = "Copies files and folders in the context of the remote user/s",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.CopyFileFolderHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.CopyFileFolderEventHandler"),
                Category = "File System",
                SecurityCategory = "File System",
                SecurityPlicyTitle = "Copy File To Session",
                SecurityDescription = "Perform all file-system related actions in this category"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Session-only delete, with its own ActionHandler and EventHandler pair instead of the
            // shared FileSystemHandler used by the worker entries.
            oInfo = new InstructionInfo
            {
                ID = "A97C2BD8-C237-11DF-BDE0-5C20DFD72085",
                AllowedEntities = (uint)__eEntityType.Session,
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Session,
                EncrypteData = false,
                Title = "Delete File From Session",
                Description = "Deletes files and folders in the context of the remote user/s",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.DeleteFileFolderHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.DeleteFileFolderEventHandler"),
                Category = "File System",
                SecurityCategory = "File System",
                SecurityPlicyTitle = "Delete File From Session",
                SecurityDescription = "Perform all file-system related actions in this category"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Session-only rename under "File System", again with a dedicated handler pair.
            oInfo = new InstructionInfo
            {
                ID = "927A1E64-B124-11DF-9551-64E2DED72085",
                AllowedEntities = (uint)__eEntityType.Session,
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Session,
                EncrypteData = false,
                Title = "Rename File From Session",
                Description = "Renames files and folders in the context of the remote user/s",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RenameFileFolderHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RenameFileFolderEventHandler"),
                Category = "File System",
                SecurityCategory = "File System",
                SecurityPlicyTitle = "Rename File From Session",
                SecurityDescription = "Perform all file-system related actions in this category"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Sets Browsable = true explicitly, as the other controllers and agent-control entries
            // do. Like the other console controllers it pairs EmptyRunActionHandler with
            // IsPemission and IsAuditable both false.
            oInfo = new InstructionInfo
            {
                ID = "d0df2a64-b954-43a8-bd15-1db3235ea9f7",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "File System Controller",
                Description = "Opens the File System Controller Form",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EmptyRunActionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemDashboardEventHandler"),
                Browsable = true,
                Category = "Controllers",
                SecurityPlicyTitle = "Launch File System Controller",
                SecurityCategory = "File System",
                IsPemission = false,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Generic worker with no security fields. Every entry from here through File System
            // Worker - Get Accounts Names uses FileSystemHandler as its ActionHandler and is
            // Machine-only in Agent context.
            oInfo = new InstructionInfo
            {
                ID = "253f8043-328f-45a1-9e18-8d18a44b80c5",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker",
                Description = "Executes File System commands",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemWorkerEventHandler"),
                Browsable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Read operation, not audited; the Read entries in this block are Get Folders,
            // Folder Size, Get Files, Show Properties and Get Security Info.
            oInfo = new InstructionInfo
            {
                ID = "51f95a92-0f12-4546-9cde-03c43a3f0447",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Get Folders",
                Description = "Get Folders request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemGetFoldersEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Read,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation under SecurityCategory "File System".
            oInfo = new InstructionInfo
            {
                ID = "d9d0f1c4-f96c-4fdb-8cc2-48d7b14ba975",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Create Folder",
                Description = "Create Folder request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemCreateFolderEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for deleting a folder.
            oInfo = new InstructionInfo
            {
                ID = "ddddb869-4e81-465f-b5ae-898420d06292",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Delete Folder",
                Description = "Delete Folder request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemDeleteFolderEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation; folder copy and file copy are separate entries.
            oInfo = new InstructionInfo
            {
                ID = "c9539ecc-b03a-4b11-801a-bac3741f3cd9",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Copy Folder",
                Description = "Copy Folder request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemCopyFolderEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for moving a folder.
            oInfo = new InstructionInfo
            {
                ID = "99f8fc09-c814-4a20-9919-fd88bd377f86",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Move Folder",
                Description = "Move Folder request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemMoveFolderEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation; folder and file renames are separate entries.
            oInfo = new InstructionInfo
            {
                ID = "1106fad4-6aa4-4500-8217-c2a45ad89780",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Rename Folder",
                Description = "Rename Folder request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemRenameFolderEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for renaming a file.
            oInfo = new InstructionInfo
            {
                ID = "bae6519b-6fc4-4187-849e-24c0fb2bd972",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Rename File",
                Description = "Rename File request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemRenameFileEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Read operation and not audited.
            oInfo = new InstructionInfo
            {
                ID = "111905e3-0678-47b5-b0fa-ee7174477908",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Folder Size",
                Description = "Folder Size request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemFolderSizeEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Read,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Read operation and not audited, the file counterpart of Get Folders.
            oInfo = new InstructionInfo
            {
                ID = "b4f07b3f-7a6e-4dbb-8c52-7366a13b583f",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Get Files",
                Description = "Get Files request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemGetFilesEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Read,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for copying a file.
            oInfo = new InstructionInfo
            {
                ID = "2e3666f9-f8b5-4968-ba00-1ececa835f9e",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Copy File",
                Description = "Copy File request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemCopyFileEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for deleting a file.
            oInfo = new InstructionInfo
            {
                ID = "a2135496-ec76-4c84-929c-e3123bde4cf9",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Delete File",
                Description = "Delete File request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemDeleteFileEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for moving a file.
            oInfo = new InstructionInfo
            {
                ID = "54a27380-3f4c-4a9e-8254-9783d8ba6e13",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Move File",
                Description = "Move File request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemMoveFileEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Classed as Write.
            oInfo = new InstructionInfo
            {
                ID = "ffa495f5-2d70-4f1f-be84-3984d3d1acc1",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Distribute",
                Description = "Distribute request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemDistributeEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Also classed as Write, like Distribute.
            oInfo = new InstructionInfo
            {
                ID = "17d46dc7-2af7-4f08-b004-cba6b03c248a",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Gather",
                Description = "Gather request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemGatherEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for attributes.
            oInfo = new InstructionInfo
            {
                ID = "3e7ba294-4dfd-4940-a670-f3c9ec2d0363",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Set Attributes",
                Description = "Set Attributes request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemSetAttributesEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for permissions; Set Owner below is classed the same way.
            oInfo = new InstructionInfo
            {
                ID = "dbbcae11-a770-4b72-9e00-a3330e01f565",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Set Permission",
                Description = "Set Permission request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemSetPermissionEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Read operation and not audited.
            oInfo = new InstructionInfo
            {
                ID = "9c69e436-7e7c-4ec6-8975-9ad381206b6a",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Show Properties",
                Description = "Show Properties request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemShowPropertiesEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Read,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Read operation and not audited.
            oInfo = new InstructionInfo
            {
                ID = "ed350b2e-9f0a-44f0-bf1c-23fad1ead7c5",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Get Security Info",
                Description = "Get Security Info request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemGetSecurityInfoEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Read,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for the owner.
            oInfo = new InstructionInfo
            {
                ID = "95423449-3b08-4fd3-bedd-1bb0af5db5e8",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Set Owner",
                Description = "Set Owner request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemSetOwnerEventHandler"),
                Browsable = false,
                SecurityCategory = "File System",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Has SecurityCategory "File System" but no SecurityActionType. Every other
            // file-system worker entry after the generic one sets a SecurityActionType.
            oInfo = new InstructionInfo
            {
                ID = "2532da7a-aad6-45ed-868b-92a00015ced2",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "File System Worker - Get Accounts Names",
                Description = "Get Accounts Names request.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FileSystemGetAccountsNamesEventHandler"),
                Browsable = false,
                SecurityCategory = "File System"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // From here through Get Services, each entry pairs ServiceDashboardHandler with the
            // same ServiceDashboardWorkerEventHandler class. Only the ID, title and
            // SecurityActionType tell the operations apart, so the handler must obtain the
            // operation from something other than its own class.
            oInfo = new InstructionInfo
            {
                ID = "f520b8e2-31ff-4ab5-b74e-d0487af64cf5",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Services Worker",
                Description = "Executes services commands",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardWorkerEventHandler"),
                Browsable = false,
                SecurityCategory = "Services"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation under SecurityCategory "Services".
            oInfo = new InstructionInfo
            {
                ID = "c6347494-b062-4558-912b-55cf24416a03",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Services Worker - Start service",
                Description = "Start service",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardWorkerEventHandler"),
                Browsable = false,
                SecurityCategory = "Services",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for stopping a service.
            oInfo = new InstructionInfo
            {
                ID = "bf14c67b-10a6-48ea-b450-1f9d22cd5796",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Services Worker - Stop service",
                Description = "Stop service",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardWorkerEventHandler"),
                Browsable = false,
                SecurityCategory = "Services",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for pausing a service.
            oInfo = new InstructionInfo
            {
                ID = "17323c62-6075-458c-97d8-01d1a40d8f4b",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Services Worker - Pause service",
                Description = "Pause service",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardWorkerEventHandler"),
                Browsable = false,
                SecurityCategory = "Services",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for restarting a service.
            oInfo = new InstructionInfo
            {
                ID = "6215c133-7b4d-4ca0-bd5d-88011accf658",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Services Worker - Restart service",
                Description = "Restart service",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardWorkerEventHandler"),
                Browsable = false,
                SecurityCategory = "Services",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for removing a service.
            oInfo = new InstructionInfo
            {
                ID = "39ccd0bb-64d7-4128-8d71-ac21ad990461",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Services Worker - Remove service",
                Description = "Remove service",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardWorkerEventHandler"),
                Browsable = false,
                SecurityCategory = "Services",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // A Write operation for editing service properties.
            oInfo = new InstructionInfo
            {
                ID = "fc72826f-0436-4474-ae37-023a871776fc",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Services Worker - Edit Properties service",
                Description = "Edit Properties service",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardWorkerEventHandler"),
                Browsable = false,
                SecurityCategory = "Services",
                SecurityActionType = SecurityActionType.Write
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // The only Read entry among the service workers, and the only one of them with
            // IsAuditable = false.
            oInfo = new InstructionInfo
            {
                ID = "89c2dfba-e915-4aad-b78a-5942fcf000dc",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Services Worker - Get Services",
                Description = "Get Services",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardWorkerEventHandler"),
                Browsable = false,
                SecurityCategory = "Services",
                SecurityActionType = SecurityActionType.Read,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Console controller with EmptyRunActionHandler, Browsable = true, and IsPemission and
            // IsAuditable both false, filed under SecurityCategory "Services".
            oInfo = new InstructionInfo
            {
                ID = "5bb416a5-9d20-452c-af18-136e6441820a",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Services Controller",
                Description = "Opens the Services Controller Form and adds the selected computers",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EmptyRunActionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServicesDashboardEventHandler"),
                Browsable = true,
                Category = "Controllers",
                SecurityCategory = "Services",
                SecurityPlicyTitle = "Lauch Services Controller",
                IsPemission = false,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // The standalone service entries from here to Restart Service reuse
            // ServiceDashboardHandler but each has its own EventHandler class. They set no
            // security fields and are Browsable = false.
            oInfo = new InstructionInfo
            {
                ID = "F7741AE0-B40D-11DF-AC17-B985DFD72085",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Start Service",
                Description = "Starts a service on the target machine.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.StartServiceEventHandler"),
                Browsable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Standalone stop, Machine only, with no security fields.
            oInfo = new InstructionInfo
            {
                ID = "FE0F69EA-B40D-11DF-88AC-E685DFD72085",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Stop Service",
                Description = "Stops a service on the target machine.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.StopServiceEventHandler"),
                Browsable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Standalone pause, Machine only, with no security fields.
            oInfo = new InstructionInfo
            {
                ID = "ef412103-6a58-45c6-b842-f1e0ed27e1fd",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Pause Service",
                Description = "Pauses a service on the target machine.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.PauseServiceEventHandler"),
                Browsable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Standalone restart, Machine only, with no security fields.
            oInfo = new InstructionInfo
            {
                ID = "46660cd1-1954-417e-9ef1-bffd48ae3b3a",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Restart Service",
                Description = "Restarts a service on the target machine.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ServiceDashboardHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RestartServiceEventHandler"),
                Browsable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Console context, but unlike the controllers it has a real ActionHandler. Mask
            // Folder|Machine is 0x110. SecurityCategory "ZalriVio Agent Management" is shared with
            // the six agent-control entries at the end.
            oInfo = new InstructionInfo
            {
                ID = "85fcc52d-879e-4883-a646-35361568ba58",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Deploy.NET Framework",
                Description = "Deploy.NET Framework on computers.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.DeployDotNETFrameworkHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.DeployDotNETFrameworkEventHandler"),
                Browsable = true,
                Category = "Agent Control",
                SecurityPlicyTitle = "Deploy.NET Framework*",
                SecurityDescription = "Deploy.NET Framework on computers.\r\n * - Note: This action requires RPC access and valid administrative credentials on the target computer/s.",
                SecurityCategory = "ZalriVio Agent Management",
                IsPemission = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Session-context twin of the machine import below. Both use the same ActionHandler
            // and EventHandler classes and SecurityActionType None; they differ in ID, masks,
            // context, connection flag and policy title.
            oInfo = new InstructionInfo
            {
                ID = "25B64EBA-B1BF-11DF-812E-12B6DFD72085",
                AllowedEntities = (uint)__eEntityType.Session,
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Session,
                EncrypteData = false,
                Title = "Import Registry",
                Description = "Imports a registry key from a file.\r\nType a file name or browse for a registry file to import.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ImportRegistryHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ImportRegistryEventHandler"),
                Category = "Registry",
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.None,
                SecurityPlicyTitle = "Import Registry User",
                IsPersistentConnection = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Machine-side import with mask 0x110 in Agent context. It keeps the default
            // IsPersistentConnection, unlike its Session twin.
            oInfo = new InstructionInfo
            {
                ID = "143799e3-3775-4710-8284-b0a63dd52268",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Import Registry",
                Description = "Imports a registry key from a file.\r\nType a file name or browse for a registry file to import.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ImportRegistryHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ImportRegistryEventHandler"),
                Category = "Registry",
                SecurityCategory = "Registry",
                SecurityActionType = SecurityActionType.None,
                SecurityPlicyTitle = "Import Registry Computer"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Folder|Machine (0x110) in Agent context under SecurityCategory "Processes". Its
            // disable counterpart below mirrors every field except ID, title, description and
            // handlers.
            oInfo = new InstructionInfo
            {
                ID = "B02A6062-B436-11DF-9356-EBBBDFD72085",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Enable Process Execution",
                Description = "Enables a process execution",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EnableProcessExecutionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EnableProcessExecutionEventHandler"),
                Category = "Processes",
                SecurityCategory = "Processes",
                SecurityPlicyTitle = "Enable Process Execution",
                SecurityDescription = "Execute processes on the managed computer"

            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Mirror of Enable Process Execution with its own handler pair.
            oInfo = new InstructionInfo
            {
                ID = "B6F55104-B436-11DF-BEB3-F3BBDFD72085",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Disable Process Execution",
                Description = "Disables a process execution",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.DisableProcessExecutionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.DisableProcessExecutionEventHandler"),
                Category = "Processes",
                SecurityCategory = "Processes",
                SecurityPlicyTitle = "Disable Process Execution",
                SecurityDescription = "Execute processes on the managed computer"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Machine-only shutdown with a 20-second timeout. Reboot and Abort shutdown below
            // share ShutdownMachineHandler and differ through their EventHandler classes.
            oInfo = new InstructionInfo
            {
                ID = "E3ECA21A-B4EB-11DF-B7C2-1614DFD72085",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Shutdown machine",
                Description = "shuts down the selected machine",
                DefaultTimeoutInSec = 20,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ShutdownMachineHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ShutdownEventHandler"),
                Category = "Power Management",
                SecurityCategory = "Power Management",
                SecurityPlicyTitle = "Shutdown",
                SecurityDescription = "Perform all power management tasks in this category"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Same ActionHandler, timeout and security fields as Shutdown machine, with the reboot
            // EventHandler.
            oInfo = new InstructionInfo
            {
                ID = "cf94f129-415d-4752-abab-2cf2354ec85e",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Reboot machine",
                Description = "restarts the selected machine",
                DefaultTimeoutInSec = 20,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ShutdownMachineHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RebootEventHandler"),
                Category = "Power Management",
                SecurityCategory = "Power Management",
                SecurityPlicyTitle = "Reboot",
                SecurityDescription = "Perform all power management tasks in this category"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Shares ShutdownMachineHandler, is Browsable = false and sets no SecurityPlicyTitle,
            // although it keeps the power-management category and description.
            oInfo = new InstructionInfo
            {
                ID = "2456eb07-d2be-47dd-92cb-704754a28f55",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Abort shutdown",
                Description = "Abort shutdown",
                Browsable = false,
                DefaultTimeoutInSec = 20,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ShutdownMachineHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.AbortShutdownEventHandler"),
                Category = "Power Management",
                SecurityCategory = "Power Management",
                SecurityDescription = "Perform all power management tasks in this category"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Process-only kill with a 300-second timeout and Category "Processes", but no
            // SecurityCategory.
            oInfo = new InstructionInfo
            {
                ID = "195fd390-6720-4d5c-b65e-bc9a3908ba0f",
                AllowedEntities = (uint)__eEntityType.Process,
                AtomicEntity = (uint)__eEntityType.Process,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "PsKill",
                Description = "Terminates the selected process",
                DefaultTimeoutInSec = 300,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.PsKillHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.PsKillEventHandler"),
                Category = "Processes",
                SecurityPlicyTitle = "Pskill Process"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // ActionHandler is null here and in the Remote Desktop entry below, the only built-ins
            // without one. AddInstruction would reject this for a custom definition;
            // AddBuiltInInstruction makes no such check. AllowedEntities is Session|Process
            // (0x11000) while AtomicEntity is Machine (0x100).
            oInfo = new InstructionInfo
            {
                ID = "66e72716-ee35-4c4e-bf0b-a0bf36eb855f",
                AllowedEntities = (uint)(__eEntityType.Session | __eEntityType.Process),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Remote Desktop To Computer",
                Description = "Switches to Remote Desktop view and establishes an RDP connection",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = null,
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RemoteDesktopEventHandler"),
                IsPemission = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Machine-only console entry with a null ActionHandler and the same EventHandler class
            // as Remote Desktop To Computer.
            oInfo = new InstructionInfo
            {
                ID = "6ea010be-f248-462b-bcbe-c29939b6712e",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Remote Desktop",
                Description = "Switches to Remote Desktop view and establishes an RDP connection",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = null,
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RemoteDesktopEventHandler"),
                SecurityPlicyTitle = "Remote Desktop",
                IsPemission = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Console context with a 500-second timeout, the longest finite one here. Ping until
            // down below shares PingHandler, masks and timeout and differs only in ID, title,
            // description and EventHandler.
            oInfo = new InstructionInfo
            {
                ID = "FB9A8232-C18F-11DF-8E79-E9D0DFD72085",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Ping until up",
                Description = "Pings a machine until it is up",
                DefaultTimeoutInSec = 500,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.PingHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.PingUntilUpEventHandler"),
                Browsable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Counterpart of Ping until up, also Browsable = false and with no security fields.
            oInfo = new InstructionInfo
            {
                ID = "01A727CA-C190-11DF-A379-EAD0DFD72085",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Ping until down",
                Description = "Pings a machine until it is down",
                DefaultTimeoutInSec = 500,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.PingHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.PingUntilDownEventHandler"),
                Browsable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // The only entry that does not set EncrypteData, so it keeps the InstructionInfo
            // default. It accepts and targets Session only in Session context.
            oInfo = new InstructionInfo
            {
                ID = "3593d799-a200-472b-a97b-5160a7e759cf",
                AllowedEntities = (uint)__eEntityType.Session,
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Session,
                Title = "Chat",
                Description = "Starts a chat",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ChatHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ChatEventHandler"),
                SecurityPlicyTitle = "Chat"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Go-to entry accepting Process (0x10000) while AtomicEntity is Session (0x1000).
            // GetInstructionsByEntity(0x10000) therefore returns it, but
            // GetInstructionsByAtomicEntity(0x10000) does not.
            oInfo = new InstructionInfo
            {
                ID = "ae923021-12c5-4024-9f27-edd04e1f7b83",
                AllowedEntities = (uint)__eEntityType.Process,
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Session",
                Description = "Navigates to the process's session",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EmptyRunActionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.GoTo.ProcessToSessionEventHandler"),
                Browsable = true,
                Category = "Go to",
                IsPemission = false,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));


            // Accepts Session or Process (0x11000) with Machine (0x100) as AtomicEntity. It names
            // the same EventHandler class as the Session go-to entry above.
            oInfo = new InstructionInfo
            {
                ID = "2a1c419c-96a7-45ee-b588-05ea817b593a",
                AllowedEntities = (uint)(__eEntityType.Session | __eEntityType.Process),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Computer",
                Description = "Navigates to the resource's parent computer",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EmptyRunActionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.GoTo.ProcessToSessionEventHandler"),
                Browsable = true,
                Category = "Go to",
                IsPemission = false,
                IsAuditable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Agent-context, Session-only entry with Category "Terminal Services" but no
            // SecurityCategory. A security query for "Terminal Services" returns the log-off,
            // disconnect and message entries but not this one.
            oInfo = new InstructionInfo
            {
                ID = "b121975e-5c08-4b44-86c2-507acb2cda68",
                AllowedEntities = (uint)__eEntityType.Session,
                AtomicEntity = (uint)__eEntityType.Session,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Shadow Session",
                Description = "Starts an additional session on the target machine, that controls the selected session using the 'Shadow' tool.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ShadowHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ShadowEventHandler"),
                Category = "Terminal Services",
                SecurityPlicyTitle = "Shadow"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Folder|Machine (0x110) in Agent context, with a policy title and description but no
            // Category or SecurityCategory.
            oInfo = new InstructionInfo
            {
                ID = "d2dedd10-9168-43af-ba40-58921757565a",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Agent,
                EncrypteData = false,
                Title = "Flush DNS",
                Description = "Flush DNS on selected machine.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FlushDnsHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.FlushDnsEventHandler"),
                SecurityPlicyTitle = "Flush DNS",
                SecurityDescription = "Flush DNS on selected machine"
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Console context with real action and event handlers, mask 0x110, and no IsPemission
            // setting, unlike Disconnect below.
            oInfo = new InstructionInfo
            {
                ID = "4f44d074-c109-4cb2-b186-2b3e60c87a2e",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Connect",
                Description = "Connect selected computers.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ConnectComputersHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.ConnectComputersEventHandler"),
                SecurityPlicyTitle = "Connect to Computer",
                SecurityDescription = "Connect to the computer and receive performance data and system information."
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // The only built-in that sets IsEvaluatable = false. It otherwise mirrors Connect,
            // apart from IsPemission = false.
            oInfo = new InstructionInfo
            {
                ID = "73480c42-7c32-4dc3-b85a-e3dc4cffb745",
                AllowedEntities = (uint)(__eEntityType.Folder | __eEntityType.Machine),
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Disconnect",
                Description = "Disconnect selected computers.",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.DisconnectComputersHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.DisconnectComputersEventHandler"),
                SecurityPlicyTitle = "Disconnect",
                SecurityDescription = "Disconnect selected computers.",
                IsPemission = false,
                IsEvaluatable = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // First of six agent-control console entries ending with Set Listening Port. All six
            // pair EmptyRunActionHandler with a specific EventHandler, accept only Machine, and
            // share Category, SecurityCategory, Browsable = true and IsPemission = false.
            oInfo = new InstructionInfo
            {
                ID = "7dc89daa-18f0-4bb7-a943-9fb62b22d034",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Start Remote Agent",
                Description = "Starts the remote agent at the selected machine",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EmptyRunActionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.StartAgentEventHandler"),
                Browsable = true,
                Category = "Agent Control",
                SecurityPlicyTitle = "Start Remote Agent*",
                SecurityDescription = "Starts the remote agent at the selected machine.\r\n * - Note: This action requires RPC access and valid administrative credentials on the target computer/s.",
                SecurityCategory = "ZalriVio Agent Management",
                IsPemission = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Agent-control stop, same shape as Start Remote Agent.
            oInfo = new InstructionInfo
            {
                ID = "5406adc5-beb5-466d-8f27-5c66848be2d3",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Stop Remote Agent",
                Description = "Stops the remote agent at the selected machine",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EmptyRunActionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.StopAgentEventHandler"),
                Browsable = true,
                Category = "Agent Control",
                SecurityPlicyTitle = "Stop Remote Agent*",
                SecurityDescription = "Stops the remote agent at the selected machine.\r\n * - Note: This action requires RPC access and valid administrative credentials on the target computer/s.",
                SecurityCategory = "ZalriVio Agent Management",
                IsPemission = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Agent-control restart, same shape as Start Remote Agent.
            oInfo = new InstructionInfo
            {
                ID = "5ee8a81d-a46d-4feb-b445-499215c6adff",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Restart Remote Agent",
                Description = "Restarts the remote agent at the selected machine",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EmptyRunActionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.RestartAgentEventHandler"),
                Browsable = true,
                Category = "Agent Control",
                SecurityPlicyTitle = "Restart Remote Agent*",
                SecurityDescription = "Restarts the remote agent at the selected machine.\r\n * - Note: This action requires RPC access and valid administrative credentials on the target computer/s.",
                SecurityCategory = "ZalriVio Agent Management",
                IsPemission = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Agent-control uninstall; its policy title uses "Remove" while the entry title says
            // "Uninstall".
            oInfo = new InstructionInfo
            {
                ID = "e978deb1-e425-4a1e-9efc-592a3dfa56df",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Uninstall Remote Agent",
                Description = "Uninstalls the remote agent on the selected machine",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EmptyRunActionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.UninstallAgentEventHandler"),
                Browsable = true,
                Category = "Agent Control",
                SecurityPlicyTitle = "Remove Remote Agent*",
                SecurityDescription = "Remove the remote agent at the selected machine.\r\n * - Note: This action requires RPC access and valid administrative credentials on the target computer/s.",
                SecurityCategory = "ZalriVio Agent Management",
                IsPemission = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Agent-control upgrade, same shape as the others.
            oInfo = new InstructionInfo
            {
                ID = "89db61ca-b533-4ffe-af41-42f79dd452fe",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Upgrade Remote Agent",
                Description = "Upgrades the remote agent on the selected machine",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EmptyRunActionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.UpgradeAgentEventHandler"),
                Browsable = true,
                Category = "Agent Control",
                SecurityPlicyTitle = "Upgrade Remote Agent*",
                SecurityDescription = "Upgrade the remote agent at the selected machine.\r\n * - Note: This action requires RPC access and valid administrative credentials on the target computer/s.",
                SecurityCategory = "ZalriVio Agent Management",
                IsPemission = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));

            // Last built-in definition; once it is registered, Init moves on to LoadPlugIns.
            oInfo = new InstructionInfo
            {
                ID = "c714624c-4511-4d28-a33f-82d3cd83abc5",
                AllowedEntities = (uint)__eEntityType.Machine,
                AtomicEntity = (uint)__eEntityType.Machine,
                ExecutionContext = eActionExecutionContext.Console,
                EncrypteData = false,
                Title = "Set Listening Port",
                Description = "Set listening port for the remote agent on the selected machine",
                DefaultTimeoutInSec = Int32.MaxValue,
                ActionHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.EmptyRunActionHandler"),
                EventHandler = new ComponentInfo("CalnoRix.ZalriVio.Instructions.SetListeningPortAgentEventHandler"),
                Browsable = true,
                Category = "Agent Control",
                SecurityPlicyTitle = "Listening Port Remote Agent*",
                SecurityDescription = "Set listening port for the remote agent on the selected machine.\r\n * - Note: This action requires RPC access and valid administrative credentials on the target computer/s.",
                SecurityCategory = "ZalriVio Agent Management",
                IsPemission = false
            };

            AddBuiltInInstruction(new Instruction(oInfo));
        }

        /// <summary>
        /// Reads custom definitions from the PlugIns subfolder of
        /// InstructionFactory.PersistentFolder and merges each through AddCustomInstruction. Every
        /// exception is caught and discarded, so the constructor never fails here. A missing
        /// permission, a locked file or malformed XML leaves the built-ins plus at most the custom
        /// entries already merged.
        /// </summary>
        private void LoadPlugIns()
        {
            // Declared outside the try so that finally can close it whether reading succeeds or
            // throws.
            FileStream stm = null;

            try
            {
                // Joined with a literal backslash, the same construction
                // SaveCustomInstructionsConfig uses, so both methods resolve the same folder.
                String sPath = InstructionFactory.PersistentFolder + "\\PlugIns";

                // CreateDirectory runs even when no custom file exists, so the folder is in place
                // for a later save.
                if (!Directory.Exists(sPath))
                {
                    Directory.CreateDirectory(sPath);
                }

                // The file name must match the one in SaveCustomInstructionsConfig character for
                // character, CustomIntructions.xml included, or saved entries would not be found
                // on the next load.
                String sFile = sPath + "\\CustomIntructions.xml";

                if (!File.Exists(sFile))
                {
                    // No file means no custom instructions. The finally block still runs and gives
                    // the custom list an empty instance.
                    return;
                }


                // Uses the same contract type that SaveCustomInstructionsConfig writes, so a saved
                // file reads back as the same InstructionInfoCollection shape.
                DataContractSerializer serializer = new DataContractSerializer(typeof(InstructionInfoCollection));

                // FileMode.Open throws if the file vanished after the Exists check; that exception
                // is swallowed below like any other.
                stm = new FileStream(sFile, FileMode.Open);

                // On success the deserialized list becomes the custom list as it stands, including
                // entries whose IDs belong to built-ins and are therefore never placed in the
                // dictionary.
                oCustomInstructionCollection = (InstructionInfoCollection)serializer.ReadObject(stm);

                // Each entry merges on its own; AddCustomInstruction swallows its own failures, so
                // one bad entry does not stop the rest.
                foreach (InstructionInfo oInfo in oCustomInstructionCollection)
                {
                    AddCustomInstruction(oInfo);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Keeps the invariant that the custom list is non-null after construction, which
                // AddInstruction and SaveCustomInstructionsConfig both depend on.
                if (oCustomInstructionCollection == null)
                {
                    oCustomInstructionCollection = new InstructionInfoCollection();
                }

                if (stm != null)
                {
                    // Releases the handle so that a later save, which opens the same path with
                    // FileMode.Create, is not blocked.
                    stm.Close();
                }
            }
        }

        /// <summary>
        /// Keys the dictionary by Instruction.ID through Dictionary.Add. That call throws
        /// ArgumentException when the key is already present and ArgumentNullException for a null
        /// key; a null argument fails with NullReferenceException before either. It touches neither
        /// the custom list nor the file.
        /// </summary>
        public void Add(Instruction Instruction)
        {
            Add(Instruction.ID, Instruction);
        }

        /// <summary>
        /// Marking happens before insertion, so the flag is already set whenever
        /// AddCustomInstruction or AddInstruction consults bBuiltIn. A duplicate ID among built-ins
        /// throws from Add, and because nothing catches it, construction fails.
        /// </summary>
        private void AddBuiltInInstruction(Instruction Instruction)
        {
            Instruction.DefineAsBuiltIn();

            Add(Instruction);
        }

        /// <summary>
        /// Returns a new list of every instruction whose SecurityCategory equals the argument
        /// ignoring case; for example "registry" returns all entries with SecurityCategory
        /// "Registry". A null or empty argument returns an empty list, not the entries that lack a
        /// category. Results follow the dictionary's enumeration order.
        /// </summary>
        public List<Instruction> GetInstructionBySecurityCategory(String category)
        {
            List<Instruction> ia = new List<Instruction>();

            if (string.IsNullOrEmpty(category))
            {
                return ia;
            }

            foreach (Instruction Instruction in this.Values)
            {
                // string.Compare with ignoreCase true returns 0 only for a case-insensitive match.
                // A null SecurityCategory sorts below any non-empty string, so such entries are
                // skipped.
                if (string.Compare(Instruction.InstructionInfo.SecurityCategory, category, true) == 0)
                {
                    ia.Add(Instruction);

                }

            }
            return ia;
        }

        /// <summary>
        /// An exact equality test, not a mask test. Passing 0x100 returns the entries whose
        /// AtomicEntity is exactly Machine. A combined value such as 0x1100 matches no built-in,
        /// because every built-in AtomicEntity is a single flag. Zero returns an empty list at
        /// once.
        /// </summary>
        public List<Instruction> GetInstructionsByAtomicEntity(UInt32 type)
        {
            List<Instruction> ia = new List<Instruction>();

            if (type == 0)
            {
                return ia;
            }

            foreach (Instruction Instruction in Values)
            {
                if (Instruction.AtomicEntity == (UInt32)type)
                {
                    ia.Add(Instruction);
                }
            }

            return ia;
        }

        /// <summary>
        /// Keeps Console-context instructions whose AllowedEntities contain every bit of type. With
        /// 0x1000 (Session), the user Registry Controller (0x101000) passes because 0x101000 &amp;
        /// 0x1000 = 0x1000, and the machine one (0x100) fails. With 0x1100 both bits are required,
        /// so neither passes. The early return for zero matters, since x &amp; 0 == 0 would accept
        /// every console entry.
        /// </summary>
        public List<Instruction> GetConsoleInstructionsByEntity(UInt32 type)
        {
            List<Instruction> ia = new List<Instruction>();

            if (type == 0)
            {
                return ia;
            }

            foreach (Instruction Instruction in Values)
            {
                if (Instruction.ExecutionContext == eActionExecutionContext.Console && (Instruction.AllowedEntities & type) == type)
                {
                    ia.Add(Instruction);
                }
            }

            return ia;
        }

        /// <summary>
        /// The same all-bits test without the context filter. Example: 0x110 (Folder|Machine)
        /// returns Refresh Machine Group Policy (0x110) and Send Message (0x111110), since both
        /// give 0x110 when masked, but not Wake-On-Lan (0x100), which lacks the Folder bit. Zero is
        /// rejected first for the same reason as in GetConsoleInstructionsByEntity.
        /// </summary>
        public List<Instruction> GetInstructionsByEntity(UInt32 type)
        {
            List<Instruction> ia = new List<Instruction>();

            if (type == 0)
            {
                return ia;
            }

            foreach (Instruction Instruction in Values)
            {
                if ((Instruction.AllowedEntities & (UInt32)type) == type)
                {
                    ia.Add(Instruction);
                }
            }

            return ia;
        }

        /// <summary>
        /// An any-bit test: an instruction qualifies when AllowedEntities shares at least one flag
        /// with filter. Example: 0x10010 (Folder|Process) returns Kill Process (0x10000) and
        /// Refresh Machine Group Policy (0x110 &amp; 0x10010 = 0x10), but not Wake-On-Lan (0x100).
        /// A zero filter could match nothing under this test, so the early return only skips the
        /// scan.
        /// </summary>
        public List<Instruction> GetInstructions(UInt32 filter)
        {
            List<Instruction> ia = new List<Instruction>();

            if (filter == 0)
            {
                return ia;
            }

            foreach (Instruction Instruction in Values)
            {
                if ((Instruction.AllowedEntities & filter) != 0)
                {
                    ia.Add(Instruction);
                }
            }

            return ia;
        }

        /// <summary>
        /// Merges one deserialized definition. An existing entry is replaced only when its bBuiltIn
        /// is false, so built-ins win over the file, and a repeated ID later in the file replaces
        /// the earlier custom one. A new ID is appended. Any exception, including one from the
        /// Instruction constructor, is swallowed and the entry skipped, while its info stays in the
        /// custom list.
        /// </summary>
        private void AddCustomInstruction(InstructionInfo item)
        {
            try
            {
                // Serves both for the ID used in the collision check and as the stored instance
                // when an existing custom entry is replaced.
                Instruction oInstruction = new Instruction(item);

                if (ContainsKey(oInstruction.ID))
                {
                    if (this[oInstruction.ID].bBuiltIn == false)
                    {
                        this[oInstruction.ID] = oInstruction;
                    }
                }
                else
                {
                    // New IDs go through the public Add overload, which keys the dictionary by the
                    // new instruction's ID.
                    Add(new Instruction(item));
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Serializes the whole custom list to the plug-in XML file, replacing its previous
        /// contents. Failures are caught and discarded, so callers get no signal. Because
        /// FileMode.Create truncates before writing, a failure during WriteObject can leave the
        /// file holding less than the list.
        /// </summary>
        public void SaveCustomInstructionsConfig()
        {
            FileStream stm = null;

            try
            {
                String sPath = InstructionFactory.PersistentFolder + "\\PlugIns";

                if (!Directory.Exists(sPath))
                {
                    // Recreated here as well, so saving works even if the folder was removed after
                    // loading.
                    Directory.CreateDirectory(sPath);
                }

                String sFile = sPath + "\\CustomIntructions.xml";

                DataContractSerializer serializer = new DataContractSerializer(typeof(InstructionInfoCollection));

                // FileMode.Create makes a new file or truncates an existing one to zero length
                // before writing starts.
                stm = new FileStream(sFile, FileMode.Create);

                // Only the custom list is written. Built-ins are never persisted;
                // LoadBuildInInstructions rebuilds them on every construction.
                serializer.WriteObject(stm, oCustomInstructionCollection);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (stm != null)
                {
                    stm.Close();
                }
            }
        }

        /// <summary>
        /// Registers or updates a custom instruction, installs its handler components and persists
        /// the custom list. If a built-in owns the ID, it returns silently with nothing installed
        /// or saved. Otherwise the previous custom info leaves the custom list and the dictionary
        /// entry is replaced, both before the ActionHandler check. Install runs before anything is
        /// recorded, so a throwing Install leaves the new info out of the custom list and off disk.
        /// </summary>
        public void AddInstruction(InstructionInfo oInfo)
        {
            // The lookup uses oInfo.ID while entries are keyed by Instruction.ID; the two must
            // agree, and in the same letter case, for an update to be recognized as one.
            if (this.ContainsKey(oInfo.ID))
            {
                Instruction oInstruction = this[oInfo.ID];

                if (oInstruction.bBuiltIn == true)
                {
                    // A built-in ID is neither overridden nor reported; the caller cannot tell
                    // this case from success.
                    return;
                }

                InstructionInfo Info = oInstruction.InstructionInfo;

                if (Info != null)
                {
                    // Drops the old definition so that the saved file does not keep both the old
                    // and the new info for this ID.
                    oCustomInstructionCollection.Remove(Info);
                }

                // On the update path the dictionary already holds the new definition at this
                // point, before any handler is installed.
                this[oInfo.ID] = new Instruction(oInfo);
            }


            if (oInfo.ActionHandler == null)
            {
                // Custom instructions must have an ActionHandler, unlike the two Remote Desktop
                // built-ins, whose ActionHandler is null. On the update path this throws after the
                // old info was removed and the entry replaced, and nothing is saved.
                throw new Exception("Instruction Hanlder was not found.");
            }

            // Runs before the info is recorded or saved; an exception propagates to the caller.
            oInfo.ActionHandler.Install();

            // EventHandler is optional, as with the Kill Policy and Reapply Group Policy
            // built-ins.
            if (oInfo.EventHandler != null)
            {
                oInfo.EventHandler.Install();
            }

            // Appended only after installation succeeds, so the custom list gains only definitions
            // whose handlers installed.
            oCustomInstructionCollection.Add(oInfo);

            // Indexer assignment inserts or overwrites, so it covers both a new ID and the update
            // path above.
            this[oInfo.ID] = new Instruction(oInfo);

            // Persisting comes last and writes the full custom list including this entry; any save
            // error is swallowed inside.
            SaveCustomInstructionsConfig();
        }

        /// <summary>
        /// A flags enum private to this class. Each member is a single bit spaced one hex digit
        /// apart (bits 0, 4, 8, 12, 16, 20 and 24), so any combination ORs without overlap. The
        /// entries above cast it to uint; callers outside this class must pass the same raw values
        /// to the query methods, for example 0x100 for Machine or 0x1000 for Session.
        /// </summary>
        [Flags()]
        private enum __eEntityType : uint
        {
            /// <summary>
            /// Zero is the value every query method answers with an empty list.
            /// </summary>
            None = 0,
            RDPCnnection = 0x1,
            Folder = 0x10,
            Machine = 0x100,
            Session = 0x1000,
            Process = 0x10000,
            Account = 0x100000,
            ProcessGroup = 0x1000000,
        }
    }
}
