/*
 * Maps instruction ids, category names and a few composed keys to small UI images, and falls back
 * to shared default images when nothing matches. The constructor builds the two default images and
 * then calls Init to fill one dictionary, which every instruction lookup, HasImage and SetImage
 * call reads or changes. GetInstructionImage looks a key up and asks InstructionFactory about
 * unknown ids. The first time it fetches a cached image whose height isn't 16, it shrinks that
 * image and stores the smaller copy back. SetImage replaces or removes an entry, raising
 * BeforeImageDisposed and disposing the old image first, while GetAnyImage routes a numeric or
 * enum type to the instruction or procedure path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CalnoRix.ZalriVio.Instructions;
using paConsole.UI.Instructions;

namespace paConsole.UI
{
    /// <summary>
    /// Holds one dictionary of images plus two default images, and every instance method works on
    /// that shared state. The class takes no locks, so callers on several threads have to
    /// coordinate their access to it themselves.
    /// </summary>
    class InstructionImageProvider : IInstructionImageProvider             
    {
        #region Members

        /// <summary>
        /// Returned when GetInstructionImage finds no key and the instruction isn't script-based,
        /// and for the PreDfined type in GetAnyImage. It is built once as a 16x16 thumbnail, so it
        /// needs no resizing on the way out. The same instance goes to every caller, so a caller
        /// that disposed it would affect all later misses.
        /// </summary>
        private Image m_defInstructionImage;
        /// <summary>
        /// Returned for every procedure id, whatever the id is. The resource is used at its own
        /// size and is never scaled.
        /// </summary>
        private Image m_defProcedureImage;
        /// <summary>
        /// Keys are instruction id strings in both lower- and upper-case GUID form, category names,
        /// and a few composed keys. Values are the images for those keys. The default string
        /// comparer is case-sensitive, so an id passed in lower case finds nothing if it was added
        /// in upper case. Entries whose height isn't 16 pixels are replaced by 16x16 copies on
        /// their first fetch.
        /// </summary>
        private Dictionary<string, Image> m_dicInstructionImages;
        #endregion
        #region Constructor

        public InstructionImageProvider()
        {
            // The default image is made before the table because GetInstructionImage may return
            // it. GetThumbnailWraper scales the action resource to 16x16, the same size every
            // other entry is brought to.
            this.m_defInstructionImage = GetThumbnailWraper(Properties.Resources.Action_32_II, new Size(16, 16));
            this.m_defProcedureImage = Properties.Resources.Procedure_16;
            // Init runs last and assigns a new, fully populated dictionary. Calling it again at
            // any later point would drop every image set through SetImage.
            Init();
        }
        #endregion
        #region BeforeImageDisposed

        /// <summary>
        /// Raised by SetImage with the instruction id and the old image, just before that image is
        /// disposed, so subscribers can let go of it while it is still usable.
        /// </summary>
        public event EventHandler<BeforeImagewDisposedEventArgs> BeforeImageDisposed;

        /// <summary>
        /// Does nothing when no handler is attached. An exception thrown by a handler propagates
        /// back into SetImage, whose empty catch swallows it, and the old image is then not
        /// disposed.
        /// </summary>
        private void OnBeforeImageDisposed(BeforeImagewDisposedEventArgs args)
        {
            if (BeforeImageDisposed != null)
            {
                BeforeImageDisposed(this, args);
            }
        }
        #endregion
        #region GetImage

        /// <summary>
        /// Fills the dictionary from a fixed table. Entries are written through the indexer rather
        /// than Add, so a key written twice keeps the later value and throws nothing. Several keys
        /// point to the same resource property. A few entries are passed through GetThumbnailWraper
        /// here, so they are already 16x16 when looked up.
        /// </summary>
        private void Init()
        {
            // A new dictionary built without a comparer uses the default ordinal, case-sensitive
            // string comparison for every key below.
            m_dicInstructionImages = new Dictionary<string, System.Drawing.Image>();
            
            // Each assignment reads a Properties.Resources property. The lookup path later checks
            // only the height of what is stored, so a resource that isn't 16 pixels high is scaled
            // on its first fetch rather than here.
            this.m_dicInstructionImages["e20b5647-8e30-46ba-89c5-93b18631ffbe"] = Properties.Resources.Log_Off_Session;
            this.m_dicInstructionImages["13704cf3-210e-4025-9139-6e35212f4482"] = Properties.Resources.Disconnect_Session;
            this.m_dicInstructionImages["0165a2bc-ccfc-4086-a251-f932dfad67df"] = Properties.Resources.send_message;
            this.m_dicInstructionImages["8d6897cf-e889-40d4-9323-ebb3b9c3db13"] = Properties.Resources.Remote_Assistance_B;
            this.m_dicInstructionImages["5c2aef21-680b-4a4d-9d55-9c608568e265"] = Properties.Resources.Remote_Assistance_B;
            this.m_dicInstructionImages["b40e5da6-bc63-4de7-a8ec-52d85484ca85"] = Properties.Resources.Remote_Assistance_B;
            this.m_dicInstructionImages["acc3e95f-cf34-4f75-a919-075b5a7e2f43"] = Properties.Resources.No_approval;
            this.m_dicInstructionImages["3960FD95-6436-49DA-BAE4-79BC98F16613"] = Properties.Resources.user_approval;
            this.m_dicInstructionImages["21851A02-5E4D-4BC6-94CA-BB741F279E5B"] = Properties.Resources.user_notification;
            this.m_dicInstructionImages["1ea97f67-c687-4c24-a751-86fa6a2a7d70"] = Properties.Resources.kill_process_execution_16_B;
            this.m_dicInstructionImages["fdef37b6-9433-42b3-bf6f-3765d376a30c"] = Properties.Resources.Start_process_in_session_16;
            this.m_dicInstructionImages["3ad8e7e3-abe5-43c7-b941-4e7c8ebcee7e"] = Properties.Resources.Remove_GP_16;

            this.m_dicInstructionImages["27d71280-868d-4420-8a06-c4f448976bcf"] = Properties.Resources.Refresh_GP_16;
            this.m_dicInstructionImages["0685c371-7afd-4d35-8745-9bbf49d11141"] = Properties.Resources.Refresh_GP_16;
            this.m_dicInstructionImages["9f638d60-3f9f-47b5-b8e2-940c19156793"] = Properties.Resources.Start_process_as_user_16;
            this.m_dicInstructionImages["3593d799-a200-472b-a97b-5160a7e759cf"] = Properties.Resources.chat_16;
                       
            // Upper-case ids are mixed in with lower-case ones. Because the comparer is
            // case-sensitive, each must be requested in exactly the case written here.
            this.m_dicInstructionImages["B1C47AAE-B123-11DF-9F44-29E1DED72085"] = Properties.Resources.file_copy;
            this.m_dicInstructionImages["49C80CCA-C237-11DF-9D42-0120DFD72085"] = Properties.Resources.file_copy;
            this.m_dicInstructionImages["A56D3822-B123-11DF-A513-28E1DED72085"] = Properties.Resources.Delete;
            this.m_dicInstructionImages["A97C2BD8-C237-11DF-BDE0-5C20DFD72085"] = Properties.Resources.Delete;                  
            this.m_dicInstructionImages["B02A6062-B436-11DF-9356-EBBBDFD72085"] = Properties.Resources.Enable_process_exeution_16_B;
            this.m_dicInstructionImages["B6F55104-B436-11DF-BEB3-F3BBDFD72085"] = Properties.Resources.process_disable_16;
            this.m_dicInstructionImages["01A727CA-C190-11DF-A379-EAD0DFD72085"] = Properties.Resources.Ping_Until_Down;
            this.m_dicInstructionImages["FB9A8232-C18F-11DF-8E79-E9D0DFD72085"] = Properties.Resources.Ping_until_up;           
            this.m_dicInstructionImages["6ea010be-f248-462b-bcbe-c29939b6712e"] = Properties.Resources.mstsc_16;
            this.m_dicInstructionImages["66e72716-ee35-4c4e-bf0b-a0bf36eb855f"] = Properties.Resources.mstsc_16;
            this.m_dicInstructionImages["5ee8a81d-a46d-4feb-b445-499215c6adff"] = Properties.Resources.agent_restart;
            this.m_dicInstructionImages["7dc89daa-18f0-4bb7-a943-9fb62b22d034"] = Properties.Resources.agent_start;
            this.m_dicInstructionImages["5406adc5-beb5-466d-8f27-5c66848be2d3"] = Properties.Resources.agent_stop;
            this.m_dicInstructionImages["e978deb1-e425-4a1e-9efc-592a3dfa56df"] = Properties.Resources.agent_uninstall;
            this.m_dicInstructionImages["89db61ca-b533-4ffe-af41-42f79dd452fe"] = Properties.Resources.Upgrade_Agent16;
            // This resource is converted with ToBitmap because the dictionary holds Image values.
            // The result is a separate Bitmap object created at this point.
            this.m_dicInstructionImages["dd8a2070-9d4d-4c97-b4b1-3933c42a31ab"] = Properties.Resources.Settings.ToBitmap();
            this.m_dicInstructionImages["7442072a-b354-45f2-9c08-ab8da928f0f4"] = Properties.Resources.Set_Outbound_Connection16;
            this.m_dicInstructionImages["182c73fd-de1a-4d97-866b-8cf37a54d0ff"] = Properties.Resources.Disable_Outbound_Connection16;
            this.m_dicInstructionImages["CD820B0E-C22A-11DF-8481-E10FDFD72085"] = Properties.Resources.send_super_message;        
            this.m_dicInstructionImages["8A632090-B124-11DF-89FF-15E2DED72085"] = Properties.Resources.Rename_16;
            this.m_dicInstructionImages["927A1E64-B124-11DF-9551-64E2DED72085"] = Properties.Resources.Rename_16;            
            this.m_dicInstructionImages["ae923021-12c5-4024-9f27-edd04e1f7b83"] = Properties.Resources.Session;
            this.m_dicInstructionImages["8ED53126-C548-11DF-B06C-85D7DED72085"] = Properties.Resources.ItmNewKey;
            this.m_dicInstructionImages["99B42844-CCBF-11DF-AA00-BC28DFD72085"] = Properties.Resources.ItmNewKey;
            this.m_dicInstructionImages["C29485B8-C901-11DF-BBB2-FD2FDFD72085"] = Properties.Resources.ItmNewVal16;
            this.m_dicInstructionImages["ED9311E6-CD78-11DF-B035-641FE0D72085"] = Properties.Resources.ItmNewVal16;
            this.m_dicInstructionImages["A77C9F7E-CCBF-11DF-8EDF-DE28DFD72085"] = Properties.Resources.ItmDeleteKey16;
            this.m_dicInstructionImages["AD795BE2-CCBF-11DF-A836-DF28DFD72085"] = Properties.Resources.ItmDeleteKey16;
            this.m_dicInstructionImages["CC1AAAFE-C901-11DF-A976-0130DFD72085"] = Properties.Resources.ITmDeleteValue;
            this.m_dicInstructionImages["F4A4D91A-CD78-11DF-87D9-7A1FE0D72085"] = Properties.Resources.ITmDeleteValue;          
            this.m_dicInstructionImages["CEF875DE-C8A8-11DF-BF8E-714DE0D72085"] = Properties.Resources.ItmRenameKey;
            this.m_dicInstructionImages["B85280F2-CCBF-11DF-B6BA-E528DFD72085"] = Properties.Resources.ItmRenameKey;
            this.m_dicInstructionImages["cf94f129-415d-4752-abab-2cf2354ec85e"] = Properties.Resources.Reboot_B_16;
            this.m_dicInstructionImages["E3ECA21A-B4EB-11DF-B7C2-1614DFD72085"] = Properties.Resources.Turn_off_B_16;
            this.m_dicInstructionImages["0DB36D76-CFF0-11DF-A05A-7F37E0D72085"] = Properties.Resources.Refresh_user_Policy_16;
            this.m_dicInstructionImages["B810D420-BF0B-11DF-9131-F59CDFD72085"] = Properties.Resources.End_Process;            
            this.m_dicInstructionImages["195fd390-6720-4d5c-b65e-bc9a3908ba0f"] = Properties.Resources.KillPS;
            this.m_dicInstructionImages["46660cd1-1954-417e-9ef1-bffd48ae3b3a"] = Properties.Resources.restart_16;
            this.m_dicInstructionImages["F7741AE0-B40D-11DF-AC17-B985DFD72085"] = Properties.Resources.play_16;
            this.m_dicInstructionImages["FE0F69EA-B40D-11DF-88AC-E685DFD72085"] = Properties.Resources.stop_16;
            this.m_dicInstructionImages["ef412103-6a58-45c6-b842-f1e0ed27e1fd"] = Properties.Resources.pause_16;
            
            // Category names are keys in the same dictionary as ids, so a category image is
            // fetched through GetInstructionImage like any id. These two categories each get their
            // own thumbnail object, made by two separate GetThumbnailWraper calls.
            this.m_dicInstructionImages["Agent Control"] = GetThumbnailWraper(Properties.Resources.agent_32_2, new Size(16, 16));
            this.m_dicInstructionImages["ZalriVio Agent Management"] = GetThumbnailWraper(Properties.Resources.agent_32_2, new Size(16, 16));
            this.m_dicInstructionImages["Files"] = Properties.Resources.files_catagory_16;
            this.m_dicInstructionImages["File System"] = Properties.Resources.file_system_controllers_16_b;
            this.m_dicInstructionImages["Group Policy"] = Properties.Resources.Group_Policy_16;
            this.m_dicInstructionImages["Power Management"] = Properties.Resources.Power_management_16;            
            this.m_dicInstructionImages["D0207AB7-0EE7-4A1E-89DB-C56A9A382CDE"] = Properties.Resources.processes_16_B;           
            this.m_dicInstructionImages["Processes"] = Properties.Resources.processes_16_B;
            this.m_dicInstructionImages["Processes Execution Control"] = Properties.Resources.processes_16_B;
            this.m_dicInstructionImages["Registry"] = Properties.Resources.registry_16;
            this.m_dicInstructionImages["b666d2f3-4d5f-4237-aae9-022e377eaf9b"] = Properties.Resources.registry_16;
            this.m_dicInstructionImages["f63e9578-2776-44da-9722-6aba459139a2"] = Properties.Resources.registry_16;
            this.m_dicInstructionImages["5bb416a5-9d20-452c-af18-136e6441820a"] = Properties.Resources.services_16_b;
            this.m_dicInstructionImages["Services"] = Properties.Resources.services_16_b;
            this.m_dicInstructionImages["Remote Desktop Services"] = Properties.Resources.RDP;
            this.m_dicInstructionImages["d0df2a64-b954-43a8-bd15-1db3235ea9f7"] = Properties.Resources.file_system_controllers_16_b;
            this.m_dicInstructionImages["Go to"] = Properties.Resources.Go_to_procceses;            
            this.m_dicInstructionImages["Operations"] = Properties.Resources.ADContainer_16;
            this.m_dicInstructionImages["2a1c419c-96a7-45ee-b588-05ea817b593a"] = Properties.Resources.Computer16;
            this.m_dicInstructionImages["143799e3-3775-4710-8284-b0a63dd52268"] = Properties.Resources.import_registry_16;
            this.m_dicInstructionImages["25B64EBA-B1BF-11DF-812E-12B6DFD72085"] = Properties.Resources.import_registry_16;
            
            this.m_dicInstructionImages["b205edce-493c-49a4-a7b0-5832ab97d687"] = GetThumbnailWraper(Properties.Resources.EventViewer_24_new, new Size(16, 16));
            this.m_dicInstructionImages["c714624c-4511-4d28-a33f-82d3cd83abc5"] = Properties.Resources.agent_listening_port;
            this.m_dicInstructionImages["85BC0F4F-39F2-4E91-BB11-E98946E1AFD8"] = Properties.Resources.Organization_action___B___16;
            this.m_dicInstructionImages["AC3435BC-D8D1-4D48-9B84-C207702171D8"] = Properties.Resources.View_folder_16;
            this.m_dicInstructionImages["B7DA460F-781F-4A9B-AFCC-2ECF466037C6"] = Properties.Resources.Folder_Delete_16;
            this.m_dicInstructionImages["721F981F-115D-400F-A821-5C8C9A2CA3FA"] = Properties.Resources.computer_Delete_16;
            this.m_dicInstructionImages["A1344921-4DF1-4F38-A80C-C10ADD1A4690"] = Properties.Resources.Display_installed_software_16;
            this.m_dicInstructionImages["A7C1F8C2-460A-4ED1-B9F6-2BB97DAE5CE4"] = Properties.Resources.Display_installed_software_16;
            this.m_dicInstructionImages["D3CC3843-472E-4C06-B8E3-A35A12FB05CB"] = Properties.Resources.Installed_software_16;
            this.m_dicInstructionImages["BFFC774C-3272-4169-8381-5732B95FF648"] = Properties.Resources.Installed_software_16;
            this.m_dicInstructionImages["8BED4C05-9CFB-4838-BADB-0C50C99CA7C0"] = Properties.Resources.Monitor_File_system_16;
            this.m_dicInstructionImages["2E429324-2F4F-452C-BC09-FD1C6DF864AC"] = Properties.Resources.Manage_file_system_16;

            this.m_dicInstructionImages["Installed Software"] = Properties.Resources.Add_Remove_Programs_16;
            this.m_dicInstructionImages["88483ddd-fb9c-4bff-8c3b-c0d86a690128"] = Properties.Resources.Add_Remove_Programs_16;
            this.m_dicInstructionImages["5f6c33f9-9e70-4c79-b4c2-11c80dbaabb0"] = Properties.Resources.Add_Remove_Programs_16;
            // This key was already assigned a few lines up. The indexer overwrites it with the
            // same resource, so the entry count does not change.
            this.m_dicInstructionImages["Installed Software"] = Properties.Resources.Add_Remove_Programs_16;

            this.m_dicInstructionImages["4f44d074-c109-4cb2-b186-2b3e60c87a2e"] = Properties.Resources.Computers_16;
            this.m_dicInstructionImages["65274B4A-8E79-400F-9690-D36A2585A4E8"] = Properties.Resources.Computers_16;
            this.m_dicInstructionImages["DE6EB609-9763-485D-B216-1385446E2596"] = Properties.Resources.users_16;
            this.m_dicInstructionImages["6fd861e8-31db-4575-8240-1ba370f0899e"] = Properties.Resources.Wake_on_lan_C_16;        
            this.m_dicInstructionImages["4279f1fd-f0ff-4691-b1b6-a6cfa9311465"] = Properties.Resources.Computers_16;            
            this.m_dicInstructionImages["94bdb464-eff4-413f-94e8-d9a45545beee"] = Properties.Resources.Wake_on_lan_C_16;
            // This id was already set earlier in this group to the same resource. The second write
            // replaces it without error.
            this.m_dicInstructionImages["6fd861e8-31db-4575-8240-1ba370f0899e"] = Properties.Resources.Wake_on_lan_C_16;
            
            this.m_dicInstructionImages["d2dedd10-9168-43af-ba40-58921757565a"] = Properties.Resources.flush_dns_16;
            this.m_dicInstructionImages["DF16ECC3-7F60-495D-85BF-5EE2F1C24D8D"] = Properties.Resources.Add_computer_16;
            this.m_dicInstructionImages["3B80D37A-3E04-4C31-883F-DF5868E0B985"] = Properties.Resources.Folder_Description_Edit;
           this.m_dicInstructionImages["017911AC-BA80-410F-B9AE-1ED372218870"] = Properties.Resources.ComuterDescriptionEdit_16;

            this.m_dicInstructionImages["CE68D9F7-B776-47AA-B8E3-0E9C356BBE49"] = Properties.Resources.Add_folder_16;
            this.m_dicInstructionImages["ACEC20BB-CF8B-416B-94F2-BACB8B5FA931"] = Properties.Resources.Rename_16;
            this.m_dicInstructionImages["C2FC90C1-5422-4326-80B0-1F9EAC620FC3"] = Properties.Resources.Security_policy_lock___16;
            this.m_dicInstructionImages["C200FBC9-35C0-4060-9EA9-2E19C3F190E8"] = GetThumbnailWraper(Properties.Resources.DataUpload_32, new Size(16, 16));
            this.m_dicInstructionImages["1B5974A1-3487-4054-8DF9-941318F7E2B6"] = Properties.Resources.SolVEIcon;
            this.m_dicInstructionImages["5AD549BF-A0AA-4241-A5F6-B11FFBD21F3A"] = Properties.Resources.SolVEIcon;
            this.m_dicInstructionImages["73480c42-7c32-4dc3-b85a-e3dc4cffb745"] = Properties.Resources.Disconnect;
            this.m_dicInstructionImages["87ffe693-97a7-4cce-937c-99d09896e22e"] = Properties.Resources.Enable_remote_assistance_in_GP_16;
            this.m_dicInstructionImages["6d40164f-ef8c-4cc4-bcd1-fd8eeef745dd"] = Properties.Resources.Install_remote_assistance_feature_16;          
            this.m_dicInstructionImages["2C05D6CE-31C9-4F9F-B73C-802E3EFB0A35"] = Properties.Resources.Monitor_Machine_registry_16;
            this.m_dicInstructionImages["3103F256-00B1-47F6-B88B-BB9B29A78CBE"]  = Properties.Resources.Monitor_Machine_registry_16;
            this.m_dicInstructionImages["96CE4DEA-EFB3-4CD9-891B-57CDC4EF3BD1"] = Properties.Resources.Modify_Machine_registry_16;
            this.m_dicInstructionImages["7A2A31C2-5319-445A-9020-BE7A9B941501"] = Properties.Resources.Modify_Machine_registry_16;      
            this.m_dicInstructionImages["AA82330C-B2DA-485F-8F95-7F4E3BBC0C9E"] = Properties.Resources.Monitor_services_16;
            this.m_dicInstructionImages["E2623A8A-F3B4-4211-B8C1-F4A23D3CC838"] = Properties.Resources.Manage_services_16;
            this.m_dicInstructionImages["b121975e-5c08-4b44-86c2-507acb2cda68"] = Properties.Resources.Shaddow_16;
            this.m_dicInstructionImages["75CBD7CF-3960-4437-A4A4-4655E206D284"] = Properties.Resources.connect;
            this.m_dicInstructionImages["Controllers"] = Properties.Resources.Controllers_16;                       
            this.m_dicInstructionImages["75A91034-0AEC-4EBC-A2BC-BE687F6BF212"] = Properties.Resources.Stresslevel_16;
            this.m_dicInstructionImages["571F5916-C447-4CFE-8514-35C32C2D05D5"] = GetThumbnailWraper(Properties.Resources.Triggers_Settings_32x32, new Size(16, 16));
            this.m_dicInstructionImages["73D7F1DD-CD9E-4A10-BC19-9C29FAC635BF"] = Properties.Resources.Controllers_16;            
            this.m_dicInstructionImages["12D79DAF-73C7-4FE5-A5E3-674CB5E24C46"] = GetThumbnailWraper(Properties.Resources.events, new Size(16, 16));                      
            // A chained assignment. The inner indexer set yields the thumbnail, which is then
            // stored under the outer key too, so both keys hold the very same Image instance.
            // Replacing either key through SetImage disposes that shared instance while the other
            // key still references it.
            this.m_dicInstructionImages["88CB6785-CC53-42E6-855B-874989C07507"] = this.m_dicInstructionImages["A91D1348-2A84-4284-8485-C33EDD89A06C"] = GetThumbnailWraper(Properties.Resources.incidents, new Size(16, 16));
            this.m_dicInstructionImages["07EDE47B-E507-4B87-AD0C-00C25A2295AB"] = Properties.Resources.Set_Process_Priority;
            this.m_dicInstructionImages["Get Session Screenshot"] = Properties.Resources.No_approval;
            this.m_dicInstructionImages["Diagnostics"] = Properties.Resources.command_line;
            this.m_dicInstructionImages["Script Based Actions"] = Properties.Resources.Script_based_action;
            this.m_dicInstructionImages["5C435957-1E38-4746-80DB-518C741BB1DF"] = Properties.Resources.Script_based_action;            
            this.m_dicInstructionImages["1B5E8750-33F9-46EA-AF49-BE9EA6DD0715"] = Properties.Resources.Script_based_action;
            this.m_dicInstructionImages["016898D4-F21E-4AD4-BC7C-8EC196688903"] = Properties.Resources.Script_based_action;
            this.m_dicInstructionImages["7FB93EF0-81AE-4FDE-BAD3-54CF16863DCE"] = Properties.Resources.Script_based_action;

            this.m_dicInstructionImages["BDC014BE-57AE-4742-885E-7AD571598A5E"] = Properties.Resources.command_line;
            this.m_dicInstructionImages["253467E8-010A-45ED-B209-5DE634640488"] = Properties.Resources.command_line;
            this.m_dicInstructionImages["7788218F-8188-4A93-9386-2DDE346A2508"] = Properties.Resources.command_line;
            this.m_dicInstructionImages["17C647A2-25A4-49E9-B19E-A9DD7B4DE703"] = Properties.Resources.command_line;
            this.m_dicInstructionImages["AB3DAC93-65BE-4B4D-AE8D-574C114E263E"] = Properties.Resources.command_line;

            this.m_dicInstructionImages["CPU Throttling"] = Properties.Resources.processes_16_B;
            this.m_dicInstructionImages["9F3FD77F-2BCC-4651-BAC8-A11B455C9122"] = Properties.Resources.process_disable_16;
            this.m_dicInstructionImages["EE35E2CE-F73B-41BA-9313-5D5B316DDA0C"] = Properties.Resources.Enable_process_exeution_16_B;

            this.m_dicInstructionImages["7968A467-582B-4FD2-919E-90E4967F9091"] = Properties.Resources.Computers_16;
            this.m_dicInstructionImages["EA288821-FBBB-465D-91FE-3557F50182D2"] = Properties.Resources.Computers_16;
            this.m_dicInstructionImages["DAB1E784-2A6E-4FA0-82FA-316237445B4C"] = Properties.Resources.Computers_16;
            this.m_dicInstructionImages["E67DC0D3-ED09-4E80-852D-705DDCEF6B6B"] = Properties.Resources.Computers_16;

            this.m_dicInstructionImages["B23DB100-900A-45CD-93C0-93C5103E93F9"] = Properties.Resources.server1_Power_Off;
            this.m_dicInstructionImages["F1AB6FEB-D82C-44CE-9E14-46BD101AC3EF"] = Properties.Resources.server1_Power_On;
            this.m_dicInstructionImages["43CB4CD8-7BCA-4CB5-8720-1708B892AA35"] = Properties.Resources.server1_Shutdown;
            this.m_dicInstructionImages["B7014B9D-7461-46D6-8613-48CA147A8F11"] = Properties.Resources.server1_Restart;
            this.m_dicInstructionImages["CACAEFD6-696F-4D76-89A0-0820941BAD48"] = Properties.Resources.server1_Reset;
            this.m_dicInstructionImages["D43F8FB2-71DD-46F3-9C11-85E02884D865"] = Properties.Resources.incidense;
            this.m_dicInstructionImages["VM Power Management"] = Properties.Resources.server1_Power_On;

            // The same chained pattern as the incidents entry: both keys hold one Image instance,
            // so disposing one entry affects the object stored under the other.
            this.m_dicInstructionImages["634A17B6-28DF-440E-95B4-576D20EFE03F"] = this.m_dicInstructionImages["21D4604B-C040-4866-BAB2-744F42CF9ACA"] = Properties.Resources.Host_16;               
            this.m_dicInstructionImages["96CBF150-B8A6-4628-B431-F2756906C318"] = Properties.Resources.Host_16;
            this.m_dicInstructionImages["121B55E3-C883-4B8B-B097-CE8B0C77BBBA"] = Properties.Resources.Host_16;

            this.m_dicInstructionImages["2546CFB5-EA8B-40C8-A3BF-BA186D83FFD1"] = Properties.Resources.EUC_Environment;
            this.m_dicInstructionImages["1DE149CE-441D-42B7-AEA2-77EB49AACBE0"] = Properties.Resources.XD_Site;
            this.m_dicInstructionImages["2E1E5423-72AF-48F4-9A6D-0E11C287C5CE"] = Properties.Resources.XD_Site;
            this.m_dicInstructionImages["6EEDDDD5-C8AE-4AF5-974F-2510798942BF"] = Properties.Resources.XD_Site;
            this.m_dicInstructionImages["820433EC-F6FC-44D5-8DFA-1569988321B6"] = Properties.Resources.XD_Site;

            this.m_dicInstructionImages["7E2892AA-73E6-4733-9A9E-6A2D8BF68E4A"] = Properties.Resources.TreeIcon_Azure_Sub;
            this.m_dicInstructionImages["6081EC33-BB05-4F96-BD1B-9FE21AFBF216"] = Properties.Resources.TreeIcon_Azure_Sub;
            this.m_dicInstructionImages["39108271-1DE9-456D-937E-2043B1E7B177"] = Properties.Resources.TreeIcon_Azure_Sub;
            this.m_dicInstructionImages["8A66D3D9-AD6C-49EE-8D99-6C75D2489211"] = Properties.Resources.TreeIcon_Azure_Sub;
            this.m_dicInstructionImages["f8859e86-90ee-41ea-bd4a-c53b09ad2c1d"] = Properties.Resources.TreeIcon_Azure_Sub;
            this.m_dicInstructionImages["A9B1CF56-A7CE-4872-A21F-B50BF7AFF6C5"] = Properties.Resources.TreeIcon_Azure_Sub;

            this.m_dicInstructionImages["92fe40e8-0c42-45e6-b604-c9d14c6fde2b"] = Properties.Resources.Avd_16;
            this.m_dicInstructionImages["f31d37cb-d88c-4f91-86f0-f493d1881477"] = Properties.Resources.Avd_16;
            this.m_dicInstructionImages["f9cd9298-cfdd-4dce-9a8c-4880c2832619"] = Properties.Resources.Avd_16;

            this.m_dicInstructionImages["2CD6A7E4-C9AB-4331-B54F-32BE6F183E34"] = Properties.Resources.XD_Site;
            this.m_dicInstructionImages["49EEEADA-EAE3-4847-8EF5-91BD7AA82C46"] = Properties.Resources.XD_Site;
            this.m_dicInstructionImages["E6358A79-70DD-4DEF-B57F-4C36A485B088"] = Properties.Resources.XD_Site;
            this.m_dicInstructionImages["845C9DE5-9F1D-4BC7-A20E-DE65F11FC801"] = Properties.Resources.XD_Site;
            this.m_dicInstructionImages["7B15C1C5-6646-48D2-86F2-F6CB935C8B7A"] = Properties.Resources.XD_Site;
            this.m_dicInstructionImages["CADA9A37-D96C-4641-AA9D-F6984B05C8F7"] = Properties.Resources.XD_Site;
            this.m_dicInstructionImages["F63442E5-0CAC-4FA6-9135-06EBFA33ACF2"] = Properties.Resources.XD_Site;

            this.m_dicInstructionImages["242a3feb-0028-44c8-824a-96b5b190982f"] = Properties.Resources.AppLoadTime;
            this.m_dicInstructionImages["a20ab551-2386-4299-9a8e-c50454c3100f"] = Properties.Resources.Monitor;
            this.m_dicInstructionImages["0447E1E1-C6F0-44A2-BC47-C3B27EEEAFE7"] = Properties.Resources.active_window_title_permissions;
            this.m_dicInstructionImages["F104CDBF-5628-4870-8176-99F7525EAC78"] = Properties.Resources.Browser_URL_permissions;
            this.m_dicInstructionImages["47F5C3C9-1F90-4A51-A23A-CFFAA0C518A1"] = Properties.Resources.Cloud;
            this.m_dicInstructionImages["0A416642-629F-46AC-BC34-AD99BB00974E"] = Properties.Resources.NetScaler;

            this.m_dicInstructionImages["4BBEB9EE-CDBD-407A-AB04-57F9BF49C7A3"] = Properties.Resources.Shared_Credentials___Manage;
            this.m_dicInstructionImages["2EF8313E-960E-4233-B67F-0FED736D029B"] = Properties.Resources.Shared_Credentials___Use;
            this.m_dicInstructionImages["0642DA47-A56D-458B-8B7D-CFAFB1986505"] = Properties.Resources.Shared_Credentials___Parent;

            // Repeats a key already assigned earlier with the same resource, so the overwrite
            // leaves the content of the map unchanged.
            this.m_dicInstructionImages["0A416642-629F-46AC-BC34-AD99BB00974E"] = Properties.Resources.NetScaler;

            this.m_dicInstructionImages["2A66FD7E-9212-4E43-A72D-51973D5D1D01"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["07CE6952-0892-46E6-AA4E-3139F9473426"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["0471D0CA-E4FF-46CE-B1FE-32585E6E6250"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["BC6BF2F4-6353-4FFE-9D24-DD6DF07A3539"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["25E03D6D-855F-4D0A-8A8E-8251954A999D"] = Properties.Resources.HorizonAction;

            this.m_dicInstructionImages["AD7F72DA-17B8-49A2-89AA-94726E0220A8"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["8741CA8A-135B-45A9-8030-A504805B308F"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["6DB3A97A-18BA-4999-A5B7-3FEC46CD1A83"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["E24E3A61-ABFD-4B6C-9D6E-817B0A75787D"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["5A5B7F62-7990-4F7A-8620-0919E2E23043"] = Properties.Resources.HorizonAction;

            this.m_dicInstructionImages["F894A087-2330-4E9C-9391-84BCEE79B759"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["B7D66777-2801-4D02-A356-FE6F0F4FA0F1"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["6CF522FE-CDFC-491D-9908-01949EAB7C92"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["4F603E67-3CA9-4C23-A8CA-AA3BFE5C8605"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["D10C65AC-921D-46DE-B9AF-D44D4BB52117"] = Properties.Resources.HorizonAction;

            this.m_dicInstructionImages["0DB2859D-BB63-4D2B-A595-6D80F74BCE5A"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["BEA03878-76CC-4A0C-BEE2-139BCFEA1144"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["604A897E-8A74-47C4-891A-930AA0D32568"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["851350AC-4DF0-40AF-A91C-7B442A35447B"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["7CB90A6B-58E8-4A24-B705-AB5DFFC6BAD7"] = Properties.Resources.HorizonAction;

            this.m_dicInstructionImages["0383DD07-DC29-4B83-AA1E-D39FD37D0F9B"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["296CAF24-999C-4E83-ACA0-26420B5CEC28"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["81F28A6D-8155-4F39-9117-676B3F1F1F60"] = Properties.Resources.HorizonAction;
            // Keyed by an InstructionCollection constant rather than a literal, so the entry
            // follows whatever string that constant holds. A caller must pass exactly that string
            // to hit it.
            this.m_dicInstructionImages[InstructionCollection.XenDesktopManagementCategory] = Properties.Resources.XDAction;
            this.m_dicInstructionImages["20788C99-77C1-444F-9BFC-C85A610A7D4E"] = Properties.Resources.XDAction;
            this.m_dicInstructionImages["2997A882-B9EF-4949-B54A-17FEA1FD39A1"] = Properties.Resources.XDAction;
            this.m_dicInstructionImages["82167E8D-A6FC-4D1E-8D11-2B04C65C9FF1"] = Properties.Resources.XDAction;

            this.m_dicInstructionImages["EFC3BD59-3CA3-4A98-98E7-51881B7023EC"] = Properties.Resources.XDAction;
            this.m_dicInstructionImages["DA260988-4E5F-46BC-89DE-BF4F5963A843"] = Properties.Resources.XDAction;
            this.m_dicInstructionImages["63260013-D07F-4607-9EC0-ED22BF3AB845"] = Properties.Resources.XDAction;
            this.m_dicInstructionImages["2011C2C8-F1E3-40B2-B258-8DE313FB4D0B"] = Properties.Resources.XDAction;
            this.m_dicInstructionImages["823AA275-BD1E-4AE6-90A0-5B03184D67B9"] = Properties.Resources.XDAction;

            // Another category key taken from InstructionCollection. If any of these constants
            // equals a literal key written elsewhere in Init, whichever assignment runs later
            // wins.
            this.m_dicInstructionImages[InstructionCollection.VMwareHorizonCategory] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["5F13E9F8-0928-4FE9-B658-A8336E27484F"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["A035D2ED-0C72-4C16-A8A2-829C210564D3"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["755A57D2-BC49-415B-81FD-E59AFA48E685"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["938C3DA1-E811-4222-8788-70BAFD29F872"] = Properties.Resources.HorizonAction;

            this.m_dicInstructionImages["7E019046-F707-40C4-9EEF-BE135D2FD71B"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["8F6565FD-DE88-432C-B5E0-D4F234660E78"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["57CFF320-DAEB-44BC-BAE4-95330FEC2409"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["5CBC2D52-A355-4A8C-909C-835E44F6A8D9"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["076AFD0D-4211-4525-B25A-2D4CB14D95BD"] = Properties.Resources.HorizonAction;

            this.m_dicInstructionImages["4DC35A5E-141E-4134-905B-B8D32BCF70D7"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["AF37B9C2-027F-4C66-887E-28089E0B3984"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["423B60B4-BE32-4070-9D92-D78EC3B3DF90"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["4677EE89-7E5E-415D-9F6F-68A5FC08AD9B"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["0C4EF60F-C72C-409E-B215-7E327F32DC36"] = Properties.Resources.HorizonAction;

            this.m_dicInstructionImages["7040E4CA-4C80-44F1-9388-E784613CE1EB"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["8699918E-954F-486C-B28C-BAB134945F96"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["44191BD1-3636-42AA-803F-2E42EAC3EB8F"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["487512C5-89AE-4196-ACD2-015F95789C78"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["FCD8A597-8B31-408B-A88F-21792ECDE503"] = Properties.Resources.HorizonAction;

            this.m_dicInstructionImages["99C9F20A-5E21-48CA-99A0-398A23819255"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["328CCC31-A1F9-43B0-89BF-5B7849D4085A"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["6585FA18-D204-4705-99F2-54872378F454"] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages["E97C88AB-F801-4DB0-B91F-F80D2E48C5D2"] = Properties.Resources.HorizonAction;

            this.m_dicInstructionImages["c5b58f98-3cdd-4784-93f1-e7d909d03726"] = Properties.Resources.Cloud_actions;
            this.m_dicInstructionImages["515d39d7-3e91-4d49-a285-e7a7f2bf5c5c"] = Properties.Resources.Cloud_actions;
            this.m_dicInstructionImages["5ee3673c-3023-4aee-b8bc-e4c93420ea9c"] = Properties.Resources.Cloud_actions;
            this.m_dicInstructionImages["740722ef-17c8-4cd1-8825-60b2e7832b7b"] = Properties.Resources.Cloud_actions;
            this.m_dicInstructionImages["9bc3ecb6-4b22-41fd-8930-a3612940245b"] = Properties.Resources.Cloud_actions;

            this.m_dicInstructionImages["c13b9fdd-a4f1-40a1-b370-7388755de016"] = Properties.Resources.Avd_16;
            this.m_dicInstructionImages["2bde1171-5437-4886-9f36-43e4d24d880c"] = Properties.Resources.Avd_16;
            this.m_dicInstructionImages[InstructionCollection.AvdManagementCategory] = Properties.Resources.Avd_16;
            this.m_dicInstructionImages["8E9F7E94-9E98-4F87-9EE9-09D0E74F08C7"] = Properties.Resources.Cloud_actions;
            this.m_dicInstructionImages["4FF101CF-3381-4BB1-8AF7-3D2B115939E8"] = Properties.Resources.Cloud_actions;

            this.m_dicInstructionImages["BB1F6668-1201-4C78-9F32-24AC6B73AE3E"] = Properties.Resources.Cloud_actions;
            this.m_dicInstructionImages["F0BBB727-C36F-4947-BBC7-869E0E6BB45A"] = Properties.Resources.No_approval;
            this.m_dicInstructionImages[InstructionCollection.CloudManagementCategory] = Properties.Resources.Cloud_actions;
            this.m_dicInstructionImages["00D1B0FB-1184-4C16-A25F-592246946E60"] = Properties.Resources.NetScaler_Actions;
            this.m_dicInstructionImages["C7663A7A-7C70-4DAF-9DF8-6EBE2D39A516"] = Properties.Resources.NetScaler_Actions;

            this.m_dicInstructionImages["5549CC97-8763-45EC-A5BF-807D3EC40170"] = Properties.Resources.NetScaler_Actions;
            this.m_dicInstructionImages["1E4C7E23-9919-4698-8E6D-205A3C5B5733"] = Properties.Resources.NetScaler_Actions;
            this.m_dicInstructionImages["D63F4D3B-432D-40DC-8672-E0CCBD47C12A"] = Properties.Resources.NetScaler_Actions;
            this.m_dicInstructionImages[InstructionCollection.NetScalerManagementCategory] = Properties.Resources.NetScaler_Actions;
            this.m_dicInstructionImages[InstructionCollection.HostManagementCategory] = Properties.Resources.server_setting_gear16p;

            this.m_dicInstructionImages["FFBEA141-F88B-48B8-908D-B3179E8F50DA"] = Properties.Resources.server_setting_gear16p;
            this.m_dicInstructionImages["C0CCB501-7A66-41D9-9666-E9E7DC5BBDA6"] = Properties.Resources.server_setting_gear16p;
            this.m_dicInstructionImages["a4329c14-5560-4d08-953b-1581b263f3b3"] = Properties.Resources.Historical_Reporting_16x16;
            this.m_dicInstructionImages["3A4C2A0C-6218-4FE0-A963-D3814A75D1A9"] = Properties.Resources.Host;
            this.m_dicInstructionImages["70EC65DB-587E-4FC2-B250-ECD6641DF0DA"] = Properties.Resources.Folder;
            this.m_dicInstructionImages["0447FEAA-BF6F-4E36-8EA5-22099F8C18D6"] = Properties.Resources.applications;

            this.m_dicInstructionImages["547C51C1-3BF0-4C63-917D-C6E81465ECE9"] = Properties.Resources.recommended2;
            // Composed keys. The verbatim string keeps the backslash literal, and int.ToString
            // yields plain digits, so the first key is the text VMware Horizon\256 and the next
            // two end in 4096 and 16.
            this.m_dicInstructionImages[@"VMware Horizon\" + 256.ToString()] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages[@"VMware Horizon\" + 4096.ToString()] = Properties.Resources.HorizonAction;
            this.m_dicInstructionImages[@"VMware Horizon\" + 16.ToString()]= Properties.Resources.HorizonAction;
        }

        /// <summary>
        /// Scales a Bitmap to the requested width and height through Image.GetThumbnailImage and
        /// returns a new Image, leaving the source bitmap untouched. The caller owns the returned
        /// image. It is used both while building the table and when GetInstructionImage meets an
        /// entry whose height is not 16. A null oBmp throws NullReferenceException at the call.
        /// </summary>
        public static Image GetThumbnailWraper(Bitmap oBmp, Size oNewImageSize)
        {
            // The API requires an abort delegate, and this one always answers false. IntPtr.Zero
            // is passed as its callback data.
            Image.GetThumbnailImageAbort thtbgammCallBack = new Image.GetThumbnailImageAbort(ThumbnailCallback);
            return oBmp.GetThumbnailImage(oNewImageSize.Width, oNewImageSize.Height, thtbgammCallBack, IntPtr.Zero);
       }

        /// <summary>
        /// Returning false means thumbnail generation is never aborted.
        /// </summary>
        private static bool ThumbnailCallback()
        {
            return false;
        }

        /// <summary>
        /// Resolves in order: the dictionary first, then InstructionFactory for ids not in it, then
        /// the shared default. The method can write to the dictionary, so even a plain fetch
        /// changes state the first time an entry of the wrong height is seen.
        /// </summary>
        public Image GetInstructionImage(string sInstructionId)
        {
            Image oInstImg;
            // A null sInstructionId makes TryGetValue throw ArgumentNullException before any
            // fallback is tried.
            if (!this.m_dicInstructionImages.TryGetValue(sInstructionId, out oInstImg ))
            {
                Instruction oInst;
                // A factory is obtained through CreateFactory on every miss. Only an instruction
                // that the factory finds and that reports IsSBA gets something other than the
                // default image.
                if ( InstructionFactory.CreateFactory().TryGetInstruction(sInstructionId, out oInst))
                {
                    if (oInst.IsSBA)
                    {
                        // Recurses with the literal key "Script Actions". The image for a
                        // script-based instruction is whatever that key resolves to through this
                        // same method.
                        return this.GetInstructionImage("Script Actions");
                    }
                }
                // Unknown ids and known non-SBA ids share one default instance. Nothing is added
                // to the dictionary on this path, so HasImage stays false for them.
                return this.m_defInstructionImage;
            }
            else
            {
                // Only the height is checked. Example: a 32x32 entry is turned into a 16x16
                // thumbnail, and every later call takes the else branch and returns that cached
                // copy. An image 16 high but 32 wide is returned unchanged.
                if (oInstImg.Size.Height != 16)
                {
                    oInstImg = GetThumbnailWraper(oInstImg as Bitmap, new Size(16,16));
                    // Storing the result back means the scaling happens once per key. The previous
                    // object is replaced in the map here without being disposed, and
                    // BeforeImageDisposed is not raised.
                    this.m_dicInstructionImages[sInstructionId] = oInstImg;
                    return oInstImg;
                }
                else
                {
                    return oInstImg;
                }
            }
        }

        /// <summary>
        /// The id is ignored: every procedure gets the same shared image, and the dictionary is
        /// never read.
        /// </summary>
        public Image GetProcedureImage(string sProcedureId)
        {
            return this.m_defProcedureImage;
        }

        /// <summary>
        /// Handles numeric type codes: 0 goes through the full instruction lookup, 1 returns the
        /// procedure image, and any other value returns null. Example: iType 2 with any id returns
        /// null, so callers must handle a missing image.
        /// </summary>
        public Image GetAnyImage(int iType, string sId)
        {
            switch (iType)
            {
                case 0:
                    return GetInstructionImage(sId);
                case 1:
                    return this.GetProcedureImage(sId);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Basic uses the full instruction lookup and Procedure the procedure image. PreDfined goes
        /// straight to the default instruction image without reading sId. Any other enum value
        /// falls out of the switch and returns null.
        /// </summary>
        public Image GetAnyImage(CalnoRix.ZalriVio.Instructions.InstructionType eType, string sId)
        {
            switch (eType)
            {
                case CalnoRix.ZalriVio.Instructions.InstructionType.Basic:
                    return GetInstructionImage(sId);
                case CalnoRix.ZalriVio.Instructions.InstructionType.Procedure:
                    return this.GetProcedureImage(sId);
                case CalnoRix.ZalriVio.Instructions.InstructionType.PreDfined:
                    return this.m_defInstructionImage;
            }
            return null;
        }

        /// <summary>
        /// Checks only the dictionary, with exact-case matching, and never asks InstructionFactory.
        /// An id that GetInstructionImage would still answer with a fallback image therefore
        /// reports false.
        /// </summary>
        public bool HasImage(string instructionId)
        {
            return this.m_dicInstructionImages.ContainsKey(instructionId);
        }

        /// <summary>
        /// Replaces or removes the image for one key. An existing non-null image is announced
        /// through BeforeImageDisposed and then disposed before the new one is stored, so no caller
        /// should keep using an image previously obtained for this key.
        /// </summary>
        public void SetImage(string instructionId, Image image)
        {
            Image oImage;

            // When the key is new, nothing is raised or disposed, and the method goes straight to
            // storing or removing.
            if (this.m_dicInstructionImages.TryGetValue(instructionId, out oImage))
            {
                // Exceptions from event handlers or from Dispose are swallowed, so the replacement
                // or removal below still runs. If a handler throws, Dispose is skipped for that
                // old image.
                try
                {
                    if (oImage != null)
                    {
                        // Raised before Dispose so that subscribers still receive a usable image
                        // object.
                        this.OnBeforeImageDisposed(new BeforeImagewDisposedEventArgs(instructionId, oImage));
                        oImage.Dispose();
                    }
                }
                catch { }
            }

            // Passing null clears the entry. After that, GetInstructionImage falls back to the
            // factory check and the default image for this key.
            if (image == null)
            {
                this.m_dicInstructionImages.Remove(instructionId);
            }
            else
            {
                // The map stores a new 16x16 Bitmap drawn from the passed image, never the passed
                // object itself. The caller keeps ownership of image and may dispose it, while the
                // map owns the copy and disposes it on the next SetImage for this key. Because the
                // copy is 16 high, GetInstructionImage returns it without further scaling.
                Image oResized = new Bitmap(image, new Size(16, 16));
                this.m_dicInstructionImages[instructionId] = oResized;
            }
        }
        #endregion
    }
}
