/*
 * Supplies small icons for instructions, procedures and category names by looking up string keys
 * in a dictionary built once in the constructor. The constructor prepares two fallback images and
 * then calls InitImages, which fills _imagesDict. That dictionary mixes identifier strings with
 * plain category names such as "Registry". GetInstructionImage and HasImage read only _imagesDict.
 * GetProcedureImage returns the procedure fallback whatever id it gets, and both GetAnyImage
 * overloads pick one of these methods from a type value or return null. InitImagesKeys builds a
 * parallel string-to-integer map in dictIndices that uses mostly the same keys.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using paConsole.UI.Properties;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.Instructions
{
    /// <summary>
    /// Implements IInstructionImageProvider; all of its state is filled while the object is
    /// constructed, and the public methods only read it afterwards.
    /// </summary>
    class InstructionsImageProvider : IInstructionImageProvider
    {
        private ImageList _imageList;
        /// <summary>
        /// Returned for any instruction id that is not in _imagesDict and for every InstructionV2
        /// request; it is set before InitImages runs.
        /// </summary>
        private Image _defaultInstructionImage;
        /// <summary>
        /// Returned by GetProcedureImage for every id, so all procedures share one icon.
        /// </summary>
        private Image _defaultProcedureImage;

        /// <summary>
        /// Keys are matched by the default case-sensitive comparer, so "B1C47AAE-..." and its
        /// lowercase spelling are different keys. Identifiers appear here in both upper and lower
        /// case, and callers must pass them exactly as written.
        /// </summary>
        private Dictionary<string, Image> _imagesDict;
        /// <summary>
        /// Filled only by InitImagesKeys with the same kind of keys as _imagesDict; keys that share
        /// an icon there also share a number here.
        /// </summary>
        private Dictionary<string, int> dictIndices;

        /// <summary>
        /// Builds the fallbacks first and the lookup table second; every lookup method depends on
        /// InitImages having run, because _imagesDict is null until then.
        /// </summary>
        public InstructionsImageProvider(ImageList imageList)
        {
           // The instruction fallback is scaled to 16 by 16 through ResizeImage, while the
           // procedure fallback on the next line is used as stored.
           _defaultInstructionImage = ResizeImage(Resources.Action_32_II, new Size(16, 16));
           _defaultProcedureImage = Resources.Procedure_16;
            InitImages();
        }


        /// <summary>
        /// Replaces _imagesDict with a new dictionary on each call. Entries are written through the
        /// indexer rather than Add, so a key written twice keeps its last value instead of
        /// throwing. That matters here because some keys, such as "Installed Software" and the
        /// connect identifier, are assigned more than once. A chained line like a = b = image
        /// stores one image instance under every key in the chain.
        /// </summary>
        private void InitImages()
        {

            _imagesDict = 
                new Dictionary<string, Image>();

            // Each entry pairs one exact key string with its icon; a caller whose id differs in
            // any character, case included, gets the fallback instead.
            this._imagesDict["e20b5647-8e30-46ba-89c5-93b18631ffbe"] = Resources.Log_Off_Session;

            this._imagesDict["13704cf3-210e-4025-9139-6e35212f4482"] = Resources.Disconnect_Session;

            this._imagesDict["0165a2bc-ccfc-4086-a251-f932dfad67df"] = Resources.send_message;

            this._imagesDict["8d6897cf-e889-40d4-9323-ebb3b9c3db13"] = Resources.Remote_Assistance_B;

            this._imagesDict["acc3e95f-cf34-4f75-a919-075b5a7e2f43"] = Resources.Session_Screenshot;

            this._imagesDict["1ea97f67-c687-4c24-a751-86fa6a2a7d70"] = Resources.kill_process_execution_16_B;

            this._imagesDict["fdef37b6-9433-42b3-bf6f-3765d376a30c"] = Resources.Start_process_in_session_16;

            this._imagesDict["3ad8e7e3-abe5-43c7-b941-4e7c8ebcee7e"] = Resources.Remove_GP_16;

            this._imagesDict["27d71280-868d-4420-8a06-c4f448976bcf"] = this._imagesDict["0685c371-7afd-4d35-8745-9bbf49d11141"] = Resources.Refresh_GP_16;

            this._imagesDict["9f638d60-3f9f-47b5-b8e2-940c19156793"] = Resources.Start_process_as_user_16;

            this._imagesDict["3593d799-a200-472b-a97b-5160a7e759cf"] = Resources.chat_16;

            // Both file-copy identifiers share one image instance, and they are uppercase, so
            // lookups must use uppercase too.
            this._imagesDict["B1C47AAE-B123-11DF-9F44-29E1DED72085"] = this._imagesDict["49C80CCA-C237-11DF-9D42-0120DFD72085"] = Resources.file_copy;

            this._imagesDict["A56D3822-B123-11DF-A513-28E1DED72085"] = this._imagesDict["A97C2BD8-C237-11DF-BDE0-5C20DFD72085"] = Resources.Delete;

            this._imagesDict["B02A6062-B436-11DF-9356-EBBBDFD72085"] = Resources.Enable_process_exeution_16_B;

            this._imagesDict["B6F55104-B436-11DF-BEB3-F3BBDFD72085"] = Resources.process_disable_16;

            this._imagesDict["01A727CA-C190-11DF-A379-EAD0DFD72085"] = Resources.Ping_Until_Down;

            this._imagesDict["FB9A8232-C18F-11DF-8E79-E9D0DFD72085"] = Resources.Ping_until_up;

            this._imagesDict["6ea010be-f248-462b-bcbe-c29939b6712e"] = this._imagesDict["66e72716-ee35-4c4e-bf0b-a0bf36eb855f"] = Resources.mstsc_16;

            this._imagesDict["5ee8a81d-a46d-4feb-b445-499215c6adff"] = Resources.Restart_Agent16;

            this._imagesDict["7dc89daa-18f0-4bb7-a943-9fb62b22d034"] = Resources.play_16;

            this._imagesDict["5406adc5-beb5-466d-8f27-5c66848be2d3"] = Resources.stop_16;

            this._imagesDict["e978deb1-e425-4a1e-9efc-592a3dfa56df"] = Resources.UninstallAgent_16;

            this._imagesDict["89db61ca-b533-4ffe-af41-42f79dd452fe"] = Resources.Upgrade_Agent16;

            this._imagesDict["85fcc52d-879e-4883-a646-35361568ba58"] = Resources.dot_net_16;

            this._imagesDict["CD820B0E-C22A-11DF-8481-E10FDFD72085"] = Resources.send_super_message;

            this._imagesDict["8A632090-B124-11DF-89FF-15E2DED72085"] = this._imagesDict["927A1E64-B124-11DF-9551-64E2DED72085"] = Resources.Rename_16;

            this._imagesDict["ae923021-12c5-4024-9f27-edd04e1f7b83"] = Resources.Session;

            this._imagesDict["8ED53126-C548-11DF-B06C-85D7DED72085"] = this._imagesDict["99B42844-CCBF-11DF-AA00-BC28DFD72085"] = Resources.ItmNewKey;

            this._imagesDict["C29485B8-C901-11DF-BBB2-FD2FDFD72085"] = this._imagesDict["ED9311E6-CD78-11DF-B035-641FE0D72085"] = Resources.ItmNewVal16;

            this._imagesDict["A77C9F7E-CCBF-11DF-8EDF-DE28DFD72085"] = this._imagesDict["AD795BE2-CCBF-11DF-A836-DF28DFD72085"] = Resources.ItmDeleteKey16;

            this._imagesDict["CC1AAAFE-C901-11DF-A976-0130DFD72085"] = this._imagesDict["F4A4D91A-CD78-11DF-87D9-7A1FE0D72085"] = Resources.ITmDeleteValue;

            this._imagesDict["CEF875DE-C8A8-11DF-BF8E-714DE0D72085"] = this._imagesDict["B85280F2-CCBF-11DF-B6BA-E528DFD72085"] = Resources.ItmRenameKey;

            this._imagesDict["cf94f129-415d-4752-abab-2cf2354ec85e"] = Resources.Reboot_B_16;

            this._imagesDict["E3ECA21A-B4EB-11DF-B7C2-1614DFD72085"] = Resources.Turn_off_B_16;

            this._imagesDict["0DB36D76-CFF0-11DF-A05A-7F37E0D72085"] = Resources.Refresh_user_Policy_16;

            this._imagesDict["B810D420-BF0B-11DF-9131-F59CDFD72085"] = Resources.End_Process;

            this._imagesDict["195fd390-6720-4d5c-b65e-bc9a3908ba0f"] = Resources.KillPS;

            this._imagesDict["46660cd1-1954-417e-9ef1-bffd48ae3b3a"] = Resources.restart_16;

            // Reuses play_16, and stop_16 on the following line, for a second pair of identifiers;
            // each line reads the Resources property separately instead of joining a chain.
            this._imagesDict["F7741AE0-B40D-11DF-AC17-B985DFD72085"] = Resources.play_16;

            this._imagesDict["FE0F69EA-B40D-11DF-88AC-E685DFD72085"] = Resources.stop_16;

            this._imagesDict["ef412103-6a58-45c6-b842-f1e0ed27e1fd"] = Resources.pause_16;

            // Category names share this dictionary with identifiers, so GetInstructionImage("Agent
            // Control") returns this icon. The agent image is resized once, and that one result is
            // stored under both names.
            this._imagesDict["Agent Control"] = this._imagesDict["ZalriVio Agent Management"] = ResizeImage(Resources.agent_32_2, new Size(16,16)); 

            this._imagesDict["Files"] = Resources.files_catagory_16;

            this._imagesDict["File System"] = Resources.file_system_controllers_16_b;

            this._imagesDict["Group Policy"] = Resources.Group_Policy_16;

            this._imagesDict["Power Management"] = Resources.Power_management_16;

            // One identifier and two category names all map to the processes icon.
            this._imagesDict["D0207AB7-0EE7-4A1E-89DB-C56A9A382CDE"] = this._imagesDict["Processes"] = this._imagesDict["Processes Execution Control"] = Resources.processes_16_B;

            this._imagesDict["Registry"] = this._imagesDict["b666d2f3-4d5f-4237-aae9-022e377eaf9b"] = this._imagesDict["f63e9578-2776-44da-9722-6aba459139a2"] = Resources.registry_16;

            this._imagesDict["5bb416a5-9d20-452c-af18-136e6441820a"] = this._imagesDict["Services"] = Resources.services_16_b;

            this._imagesDict["Terminal Services"] = Resources.RDP;

            this._imagesDict["d0df2a64-b954-43a8-bd15-1db3235ea9f7"] = Resources.file_system_controllers_16_b;

            this._imagesDict["Go to"] = Resources.Go_to_procceses;

            this._imagesDict["Operations"] = Resources.ADContainer_16;

            this._imagesDict["2a1c419c-96a7-45ee-b588-05ea817b593a"] = Resources.Computer16;

            this._imagesDict["143799e3-3775-4710-8284-b0a63dd52268"] = this._imagesDict["25B64EBA-B1BF-11DF-812E-12B6DFD72085"] = Resources.import_registry_16;

            // Scaled to 16 by 16 in the same way as the instruction fallback.
            this._imagesDict["b205edce-493c-49a4-a7b0-5832ab97d687"] = ResizeImage(Resources.EventViewer_24_new, new Size(16, 16));

            this._imagesDict["c714624c-4511-4d28-a33f-82d3cd83abc5"] = Resources.set_listening_port_16;

            this._imagesDict["85BC0F4F-39F2-4E91-BB11-E98946E1AFD8"] = Resources.Organization_action___B___16;

            this._imagesDict["AC3435BC-D8D1-4D48-9B84-C207702171D8"] = Resources.View_folder_16;
            this._imagesDict["B7DA460F-781F-4A9B-AFCC-2ECF466037C6"] = Resources.Folder_Delete_16;
            this._imagesDict["721F981F-115D-400F-A821-5C8C9A2CA3FA"] = Resources.computer_Delete_16;
              this._imagesDict["A1344921-4DF1-4F38-A80C-C10ADD1A4690"] = this._imagesDict["A7C1F8C2-460A-4ED1-B9F6-2BB97DAE5CE4"] = Resources.Display_installed_software_16;

             this._imagesDict["D3CC3843-472E-4C06-B8E3-A35A12FB05CB"] = this._imagesDict["BFFC774C-3272-4169-8381-5732B95FF648"] = Resources.Installed_software_16;
             this._imagesDict["8BED4C05-9CFB-4838-BADB-0C50C99CA7C0"] = Resources.Monitor_File_system_16;
             this._imagesDict["2E429324-2F4F-452C-BC09-FD1C6DF864AC"] = Resources.Manage_file_system_16;

             // "Installed Software" appears twice in this chain. Assignment runs right to left and
             // both writes store the same image, so only three distinct keys result.
             this._imagesDict["Installed Software"] = this._imagesDict["88483ddd-fb9c-4bff-8c3b-c0d86a690128"]= this._imagesDict["5f6c33f9-9e70-4c79-b4c2-11c80dbaabb0"]=this._imagesDict["Installed Software"] = Resources.Add_Remove_Programs_16;
             this._imagesDict["4f44d074-c109-4cb2-b186-2b3e60c87a2e"] = Resources.connect;

             this._imagesDict["65274B4A-8E79-400F-9690-D36A2585A4E8"] = Resources.Computers_16;

             this._imagesDict["DE6EB609-9763-485D-B216-1385446E2596"] = Resources.users_16;

             // The first and last keys in this chain are the same string, so only two distinct
             // keys end up holding the wake-on-LAN icon.
             this._imagesDict["6fd861e8-31db-4575-8240-1ba370f0899e"] = this._imagesDict["94bdb464-eff4-413f-94e8-d9a45545beee"] = this._imagesDict["6fd861e8-31db-4575-8240-1ba370f0899e"] = Resources.Wake_on_lan_C_16;

             this._imagesDict["d2dedd10-9168-43af-ba40-58921757565a"] = Resources.flush_dns_16;
             this._imagesDict["DF16ECC3-7F60-495D-85BF-5EE2F1C24D8D"] = Resources.Add_computer_16;
             this._imagesDict["3B80D37A-3E04-4C31-883F-DF5868E0B985"] = Resources.Folder_Description_Edit;
             this._imagesDict["017911AC-BA80-410F-B9AE-1ED372218870"] = Resources.ComuterDescriptionEdit_16;
             this._imagesDict["CE68D9F7-B776-47AA-B8E3-0E9C356BBE49"] = Resources.Add_folder_16;
             this._imagesDict["ACEC20BB-CF8B-416B-94F2-BACB8B5FA931"] = Resources.Rename_16;
             this._imagesDict["C2FC90C1-5422-4326-80B0-1F9EAC620FC3"] = Resources.Security_policy_lock___16;
             this._imagesDict["73480c42-7c32-4dc3-b85a-e3dc4cffb745"] = Resources.Disconnect;
             this._imagesDict["87ffe693-97a7-4cce-937c-99d09896e22e"] = Resources.Enable_remote_assistance_in_GP_16;
             this._imagesDict["6d40164f-ef8c-4cc4-bcd1-fd8eeef745dd"] = Resources.Install_remote_assistance_feature_16;
             this._imagesDict["2C05D6CE-31C9-4F9F-B73C-802E3EFB0A35"] = this._imagesDict["3103F256-00B1-47F6-B88B-BB9B29A78CBE"] = Resources.Monitor_Machine_registry_16;
             this._imagesDict["96CE4DEA-EFB3-4CD9-891B-57CDC4EF3BD1"] = this._imagesDict["7A2A31C2-5319-445A-9020-BE7A9B941501"]  = Resources.Modify_Machine_registry_16;
             this._imagesDict["AA82330C-B2DA-485F-8F95-7F4E3BBC0C9E"] = Resources.Monitor_services_16;
             this._imagesDict["E2623A8A-F3B4-4211-B8C1-F4A23D3CC838"] = Resources.Manage_services_16;
             this._imagesDict["b121975e-5c08-4b44-86c2-507acb2cda68"] = Resources.Shaddow_16;

             // Writes the connect entry a second time with the same resource; the indexer
             // overwrites it, so the number of entries does not change.
             this._imagesDict["4f44d074-c109-4cb2-b186-2b3e60c87a2e"] = Resources.connect;

             this._imagesDict["Controllers"] = Resources.Controllers_16;

             this._imagesDict["75A91034-0AEC-4EBC-A2BC-BE687F6BF212"] = Resources.Stresslevel_16;

             // Shares Controllers_16 with the "Controllers" category key, but through a separate
             // Resources read rather than a chain.
             this._imagesDict["73D7F1DD-CD9E-4A10-BC19-9C29FAC635BF"] = Resources.Controllers_16;
        }

        /// <summary>
        /// Returns a new image of exactly the requested width and height and leaves the source
        /// bitmap as it was. The aspect ratio is not kept, so a non-square source would be
        /// stretched to 16 by 16.
        /// </summary>
        private Image ResizeImage(Bitmap bitmap, Size size)
        {
             
            // GetThumbnailImage requires an abort delegate; IntPtr.Zero passes no callback data
            // with it.
            return bitmap.GetThumbnailImage(size.Width, size.Height, AbortCallBack, System.IntPtr.Zero);
        }

        /// <summary>
        /// Given to GetThumbnailImage as its abort callback; returning false means the scaling is
        /// never cancelled.
        /// </summary>
        private bool AbortCallBack()
        {
            return false;
        }

        /// <summary>
        /// Fills dictIndices the same way InitImages fills _imagesDict, with indexer writes so that
        /// a repeated key keeps its last value. Keys in one chain get equal numbers: both file-copy
        /// identifiers get 12, and both agent category names get 45.
        /// </summary>
        private void InitImagesKeys(ImageList imgListInstructions)
        {
            this.dictIndices = new Dictionary<string, int>();

            this.dictIndices["e20b5647-8e30-46ba-89c5-93b18631ffbe"] = 0;

            this.dictIndices["13704cf3-210e-4025-9139-6e35212f4482"] = 1;

            this.dictIndices["0165a2bc-ccfc-4086-a251-f932dfad67df"] = 2;

            this.dictIndices["8d6897cf-e889-40d4-9323-ebb3b9c3db13"] = 3;

            this.dictIndices["acc3e95f-cf34-4f75-a919-075b5a7e2f43"] = 4;

            this.dictIndices["1ea97f67-c687-4c24-a751-86fa6a2a7d70"] = 5;

            this.dictIndices["fdef37b6-9433-42b3-bf6f-3765d376a30c"] = 6;

            this.dictIndices["3ad8e7e3-abe5-43c7-b941-4e7c8ebcee7e"] = 7;

            this.dictIndices["27d71280-868d-4420-8a06-c4f448976bcf"] = 8;

            this.dictIndices["0685c371-7afd-4d35-8745-9bbf49d11141"] = 9;

            this.dictIndices["9f638d60-3f9f-47b5-b8e2-940c19156793"] = 10;

            this.dictIndices["3593d799-a200-472b-a97b-5160a7e759cf"] = 11;

            this.dictIndices["B1C47AAE-B123-11DF-9F44-29E1DED72085"] = 12;

            this.dictIndices["49C80CCA-C237-11DF-9D42-0120DFD72085"] = 12;

            this.dictIndices["A56D3822-B123-11DF-A513-28E1DED72085"] = 13;

            this.dictIndices["A97C2BD8-C237-11DF-BDE0-5C20DFD72085"] = 13;

            this.dictIndices["B02A6062-B436-11DF-9356-EBBBDFD72085"] = 14;

            this.dictIndices["B6F55104-B436-11DF-BEB3-F3BBDFD72085"] = 15;

            this.dictIndices["01A727CA-C190-11DF-A379-EAD0DFD72085"] = 16;

            this.dictIndices["FB9A8232-C18F-11DF-8E79-E9D0DFD72085"] = 17;

            // No key in this method is given 18. The values are not a dense sequence, and several
            // keys share one number.
            this.dictIndices["6ea010be-f248-462b-bcbe-c29939b6712e"] = 19;

            this.dictIndices["66e72716-ee35-4c4e-bf0b-a0bf36eb855f"] = 19;

            this.dictIndices["5ee8a81d-a46d-4feb-b445-499215c6adff"] = 20;

            this.dictIndices["7dc89daa-18f0-4bb7-a943-9fb62b22d034"] = 21;

            this.dictIndices["5406adc5-beb5-466d-8f27-5c66848be2d3"] = 22;

            this.dictIndices["e978deb1-e425-4a1e-9efc-592a3dfa56df"] = 23;

            this.dictIndices["89db61ca-b533-4ffe-af41-42f79dd452fe"] = 24;

            this.dictIndices["CD820B0E-C22A-11DF-8481-E10FDFD72085"] = 25;

            // Both rename identifiers get 27 while the session key after them gets 26, so the
            // numbers do not follow the order of the lines.
            this.dictIndices["8A632090-B124-11DF-89FF-15E2DED72085"] = 27;

            this.dictIndices["927A1E64-B124-11DF-9551-64E2DED72085"] = 27;

            this.dictIndices["ae923021-12c5-4024-9f27-edd04e1f7b83"] = 26;

            this.dictIndices["8ED53126-C548-11DF-B06C-85D7DED72085"] = 29;

            this.dictIndices["99B42844-CCBF-11DF-AA00-BC28DFD72085"] = 29;

            this.dictIndices["C29485B8-C901-11DF-BBB2-FD2FDFD72085"] = 28;

            this.dictIndices["ED9311E6-CD78-11DF-B035-641FE0D72085"] = 28;

            this.dictIndices["A77C9F7E-CCBF-11DF-8EDF-DE28DFD72085"] = 30;

            this.dictIndices["AD795BE2-CCBF-11DF-A836-DF28DFD72085"] = 30;

            this.dictIndices["CC1AAAFE-C901-11DF-A976-0130DFD72085"] = 31;

            this.dictIndices["F4A4D91A-CD78-11DF-87D9-7A1FE0D72085"] = 31;

            this.dictIndices["CEF875DE-C8A8-11DF-BF8E-714DE0D72085"] = 32;

            this.dictIndices["B85280F2-CCBF-11DF-B6BA-E528DFD72085"] = 32;

            this.dictIndices["cf94f129-415d-4752-abab-2cf2354ec85e"] = 34;

            this.dictIndices["E3ECA21A-B4EB-11DF-B7C2-1614DFD72085"] = 35;

            this.dictIndices["0DB36D76-CFF0-11DF-A05A-7F37E0D72085"] = 37;

            this.dictIndices["B810D420-BF0B-11DF-9131-F59CDFD72085"] = 38;

            this.dictIndices["195fd390-6720-4d5c-b65e-bc9a3908ba0f"] = 39;

            this.dictIndices["46660cd1-1954-417e-9ef1-bffd48ae3b3a"] = 41;

            this.dictIndices["F7741AE0-B40D-11DF-AC17-B985DFD72085"] = 42;

            this.dictIndices["FE0F69EA-B40D-11DF-88AC-E685DFD72085"] = 43;

            this.dictIndices["ef412103-6a58-45c6-b842-f1e0ed27e1fd"] = 44;

            this.dictIndices["Agent Control"] = this.dictIndices["ZalriVio Agent Management"] = 45;

            this.dictIndices["Files"] = 46;

            this.dictIndices["File System"] = 47;

            this.dictIndices["Group Policy"] = 48;

            this.dictIndices["Power Management"] = 49;

            this.dictIndices["D0207AB7-0EE7-4A1E-89DB-C56A9A382CDE"] = this.dictIndices["Processes"] = this.dictIndices["Processes Execution Control"] = 51;

            // One category name and two identifiers share 52, matching the registry chain in
            // InitImages.
            this.dictIndices["Registry"] = this.dictIndices["b666d2f3-4d5f-4237-aae9-022e377eaf9b"] = this.dictIndices["f63e9578-2776-44da-9722-6aba459139a2"] = 52;

            this.dictIndices["5bb416a5-9d20-452c-af18-136e6441820a"] = this.dictIndices["Services"] = 53;

            this.dictIndices["Terminal Services"] = 54;

            this.dictIndices["d0df2a64-b954-43a8-bd15-1db3235ea9f7"] = 55;

            this.dictIndices["Go to"] = 56;

            this.dictIndices["Operations"] = 57;

            this.dictIndices["2a1c419c-96a7-45ee-b588-05ea817b593a"] = 58;

            this.dictIndices["143799e3-3775-4710-8284-b0a63dd52268"] = this.dictIndices["25B64EBA-B1BF-11DF-812E-12B6DFD72085"] = 59;

            this.dictIndices["b205edce-493c-49a4-a7b0-5832ab97d687"] = 60;

            this.dictIndices["c714624c-4511-4d28-a33f-82d3cd83abc5"] = 61;

            this.dictIndices["85BC0F4F-39F2-4E91-BB11-E98946E1AFD8"] = 63;

            this.dictIndices["AC3435BC-D8D1-4D48-9B84-C207702171D8"] = 64;
            this.dictIndices["B7DA460F-781F-4A9B-AFCC-2ECF466037C6"] = 65;
            this.dictIndices["721F981F-115D-400F-A821-5C8C9A2CA3FA"] = 66;
            this.dictIndices["A1344921-4DF1-4F38-A80C-C10ADD1A4690"] = this.dictIndices["A7C1F8C2-460A-4ED1-B9F6-2BB97DAE5CE4"] = 67;
            this.dictIndices["D3CC3843-472E-4C06-B8E3-A35A12FB05CB"] = this.dictIndices["BFFC774C-3272-4169-8381-5732B95FF648"] = 68;
            this.dictIndices["8BED4C05-9CFB-4838-BADB-0C50C99CA7C0"] = 69;
            this.dictIndices["2E429324-2F4F-452C-BC09-FD1C6DF864AC"] = 70;

           // Installed Software
           this.dictIndices["Installed Software"] = this.dictIndices["88483ddd-fb9c-4bff-8c3b-c0d86a690128"] = this.dictIndices["5f6c33f9-9e70-4c79-b4c2-11c80dbaabb0"] = this.dictIndices["Installed Software"] = 71;

           this.dictIndices["4f44d074-c109-4cb2-b186-2b3e60c87a2e"] = 72;

           this.dictIndices["65274B4A-8E79-400F-9690-D36A2585A4E8"] = 73;

           this.dictIndices["DE6EB609-9763-485D-B216-1385446E2596"] = 74;

           // The first and last keys in this chain are the same string, so two distinct keys end
           // up with 75.
           this.dictIndices["6fd861e8-31db-4575-8240-1ba370f0899e"] = this.dictIndices["94bdb464-eff4-413f-94e8-d9a45545beee"] = this.dictIndices["6fd861e8-31db-4575-8240-1ba370f0899e"]  = 75;

           this.dictIndices["d2dedd10-9168-43af-ba40-58921757565a"] = 76;
           this.dictIndices["DF16ECC3-7F60-495D-85BF-5EE2F1C24D8D"] = 77;
           this.dictIndices["CE68D9F7-B776-47AA-B8E3-0E9C356BBE49"] = 78;
           this.dictIndices["ACEC20BB-CF8B-416B-94F2-BACB8B5FA931"] = 79;
           this.dictIndices["C2FC90C1-5422-4326-80B0-1F9EAC620FC3"] = 80;
           this.dictIndices["73480c42-7c32-4dc3-b85a-e3dc4cffb745"] = 81;
           this.dictIndices["87ffe693-97a7-4cce-937c-99d09896e22e"] = 82;
           this.dictIndices["6d40164f-ef8c-4cc4-bcd1-fd8eeef745dd"] = 83;
           this.dictIndices["2C05D6CE-31C9-4F9F-B73C-802E3EFB0A35"] = this.dictIndices["3103F256-00B1-47F6-B88B-BB9B29A78CBE"] = 84;
           this.dictIndices["96CE4DEA-EFB3-4CD9-891B-57CDC4EF3BD1"] = this.dictIndices["7A2A31C2-5319-445A-9020-BE7A9B941501"] = 85;
           this.dictIndices["AA82330C-B2DA-485F-8F95-7F4E3BBC0C9E"] = 86;
           this.dictIndices["E2623A8A-F3B4-4211-B8C1-F4A23D3CC838"] = 87;
           this.dictIndices["b121975e-5c08-4b44-86c2-507acb2cda68"] = 88;
           // This key was already set to 72 earlier in the method; this later write replaces it,
           // so the key ends with 89.
           this.dictIndices["4f44d074-c109-4cb2-b186-2b3e60c87a2e"] = 89;

           this.dictIndices["Controllers"] = 90;
        }


        /// <summary>
        /// Looks the id up in _imagesDict and returns its icon, or the shared instruction fallback
        /// instead of null when the key is absent. Category names work too: "Registry" yields
        /// registry_16. A null id makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public Image GetInstructionImage(string sInstructionId)
        {
            Image image;

     
            if (!_imagesDict.TryGetValue(sInstructionId, out image))
            {
                return _defaultInstructionImage;

            }
            else
            {
                return image;
                
            }
        }

        /// <summary>
        /// True only for ids with an image of their own, not the shared default icon.
        /// </summary>
        public bool HasImage(string sInstructionId)
        {
            // Uses the same case-sensitive lookup as GetInstructionImage, so whenever this returns
            // false that method gives the fallback; a null id throws.
            return _imagesDict.ContainsKey(sInstructionId);
        }

        /// <summary>
        /// Every procedure gets the same image, whatever its id.
        /// </summary>
        public Image GetProcedureImage(string sProcedureId)
        {
            return _defaultProcedureImage;
        }

        /// <summary>
        /// Integer form of the dispatch. 0 goes to GetInstructionImage and 1 to GetProcedureImage.
        /// Any other value, such as 2 or -1, breaks out to the final return null, so callers must
        /// handle a null image.
        /// </summary>
        public Image GetAnyImage(int iType, string sId)
        {
           switch (iType)
	{
        case 0:

                return this.GetInstructionImage(sId);

        case 1:

                return this.GetProcedureImage(sId);

        default:

            break;
	}

            return null;
        }


        /// <summary>
        /// Enum form of the dispatch. Unlike Instruction, InstructionV2 skips the dictionary and
        /// always gets the fallback, even for an id that has its own icon. Report and
        /// InstructionType_Count break out to the final return null, and any other value returns
        /// null in the default branch, so both paths give the same result.
        /// </summary>
        public Image GetAnyImage(InstructionType eType, string sId)
        {
            switch (eType)
            {
                case InstructionType.Instruction:
                    return GetInstructionImage(sId);
                       
                case InstructionType.Procedure:
                    return GetProcedureImage(sId);
                    
                case InstructionType.InstructionV2:
                    return _defaultInstructionImage;
                   
                case InstructionType.Report:
                    break;
                case InstructionType.InstructionType_Count:
                    break;
                default:
                    return null;
                    
            }

            return null;
        }
    }
}
