/*
 * Gathers the string ids of rights entries in one static, stateless class, so rights checks and
 * policy lookups elsewhere can name an entry by constant instead of repeating its GUID text.
 * Nearly every value is a GUID string, one member holds readable text instead, and letter case
 * differs between some entries.
 */
namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    /// <summary>
    /// Every member is const, so its value is copied into each calling assembly at compile time; a
    /// changed value takes effect in a caller only after that caller is rebuilt.
    /// </summary>
    public static class RightsEntriesIds
    {
        /// <summary>
        /// Values must stay distinct within the class; two names sharing one string would be
        /// indistinguishable to any lookup or comparison by id.
        /// </summary>
        public const string OrganizationAction = "85BC0F4F-39F2-4E91-BB11-E98946E1AFD8";
        public const string ViewFolder = "AC3435BC-D8D1-4D48-9B84-C207702171D8";
        public const string AddFolder = "CE68D9F7-B776-47AA-B8E3-0E9C356BBE49";
        public const string AddComputer = "DF16ECC3-7F60-495D-85BF-5EE2F1C24D8D";
        public const string RemoveFolder = "B7DA460F-781F-4A9B-AFCC-2ECF466037C6";
        public const string RemoveComputer = "721F981F-115D-400F-A821-5C8C9A2CA3FA";
        public const string RenameFolder = "ACEC20BB-CF8B-416B-94F2-BACB8B5FA931";
        public const string ChangePermissions = "C2FC90C1-5422-4326-80B0-1F9EAC620FC3";
        public const string ChangeSettings = "029D0FDC-903C-4F99-9ED6-DAB3F66C8DA6";
        public const string ManageDataUploadSettings = "C200FBC9-35C0-4060-9EA9-2E19C3F190E8";
        public const string UseSolve = "1B5974A1-3487-4054-8DF9-941318F7E2B6";
		public const string ManageSolve = "5AD549BF-A0AA-4241-A5F6-B11FFBD21F3A";
		public const string EditStressSettings = "75A91034-0AEC-4EBC-A2BC-BE687F6BF212";
        public const string ManageBranchNameSettings = "88CB6785-CC53-42E6-855B-874989C07507";
        public const string LaunchControllers = "73D7F1DD-CD9E-4A10-BC19-9C29FAC635BF";
        /// <summary>
        /// GarvoRaManagement is the only member whose value is readable text rather than a GUID, so
        /// code that runs these ids through Guid.Parse would throw on it, while code comparing them
        /// as plain strings is unaffected.
        /// </summary>
        public const string GarvoRaManagement = "ZalriVio Agent Management";
        public const string ChangeFolderDescription = "3B80D37A-3E04-4C31-883F-DF5868E0B985";
        public const string ChangeComputerDescription = "017911AC-BA80-410F-B9AE-1ED372218870";
        public const string RunSBA = "5C435957-1E38-4746-80DB-518C741BB1DF";
        public const string RunDraftSBA = "1B5E8750-33F9-46EA-AF49-BE9EA6DD0715";
        public const string DownloadAndShareSBA = "016898D4-F21E-4AD4-BC7C-8EC196688903";

        public const string ConfigureIncidentTriggers = "571F5916-C447-4CFE-8514-35C32C2D05D5";
        public const string ManageScriptbasedActons = "7FB93EF0-81AE-4FDE-BAD3-54CF16863DCE";
        public const string ViewIncidents = "A91D1348-2A84-4284-8485-C33EDD89A06C";
        public const string ViewEvents = "12D79DAF-73C7-4FE5-A5E3-674CB5E24C46";
        public const string ViewHypervisors = "634A17B6-28DF-440E-95B4-576D20EFE03F";
        public const string ManageHypervisors = "21D4604B-C040-4866-BAB2-744F42CF9ACA";
        /// <summary>
        /// These two values are lower-case GUID text, while the members around them are upper-case;
        /// an ordinal, case-sensitive string comparison treats the two spellings of one GUID as
        /// different, whereas Guid.Parse or a case-insensitive comparer does not.
        /// </summary>
        public const string ManageAppLoadTimeSettings = "242a3feb-0028-44c8-824a-96b5b190982f";
        public const string ManageMonitor = "a20ab551-2386-4299-9a8e-c50454c3100f";
        public const string ManageActiveWinodwTitleSettings = "0447E1E1-C6F0-44A2-BC47-C3B27EEEAFE7";
        public const string ManageBrowserURLSettings = "F104CDBF-5628-4870-8176-99F7525EAC78";
        public const string ManageXenDesktopSites = "2546CFB5-EA8B-40C8-A3BF-BA186D83FFD1";
        public const string ManageCloudConnections = "47F5C3C9-1F90-4A51-A23A-CFFAA0C518A1";
        public const string ManageNetScalersConnections = "0A416642-629F-46AC-BC34-AD99BB00974E";
        public const string ManageSharedCredentials = "4BBEB9EE-CDBD-407A-AB04-57F9BF49C7A3";
        public const string SharedCredentialsStore = "0642DA47-A56D-458B-8B7D-CFAFB1986505";
        public const string UseSharedCredentials = "2EF8313E-960E-4233-B67F-0FED736D029B";
        /// <summary>
        /// Credentials has its own value, separate from ManageSharedCredentials,
        /// SharedCredentialsStore and UseSharedCredentials above it.
        /// </summary>
        public const string Credentials = "AEB51AD3-9591-4074-80B8-C5061EB3BE39";        
        public const string EnablePublishedApplication = "1DE149CE-441D-42B7-AEA2-77EB49AACBE0";
        public const string DisablePublishedApplication = "2E1E5423-72AF-48F4-9A6D-0E11C287C5CE";
        /// <summary>
        /// Enable and disable operations have separate constants with different values, so a check
        /// made against one id says nothing about its counterpart.
        /// </summary>
        public const string EnableXenDesktopMaintenanceMode = "820433EC-F6FC-44D5-8DFA-1569988321B6";
        public const string DisableXenDesktopMaintenanceMode = "2CD6A7E4-C9AB-4331-B54F-32BE6F183E34";
        public const string EnableDeliveryGroupMaintenanceMode = "49EEEADA-EAE3-4847-8EF5-91BD7AA82C46";
        public const string DisableDeliveryGroupMaintenanceMode = "E6358A79-70DD-4DEF-B57F-4C36A485B088";
        public const string EnableDeliveryGroup = "845C9DE5-9F1D-4BC7-A20E-DE65F11FC801";
        public const string DisableDeliveryGroup = "7B15C1C5-6646-48D2-86F2-F6CB935C8B7A";
        public const string XenDesktopsitemanagement = "6EEDDDD5-C8AE-4AF5-974F-2510798942BF";
        public const string ManageLDCs = "E72469C3-3FAA-46CB-9825-C19D5819F1B0";
        public const string CreateAutoActions = "0FB87E66-6A36-463D-A7C4-D5D93F7EFDF8";
        public const string EnableHostMaintenanceMode = "96CBF150-B8A6-4628-B431-F2756906C318";
        public const string DisableHostMaintenanceMode = "121B55E3-C883-4B8B-B097-CE8B0C77BBBA";

        /// <summary>
        /// These Group constants have the same GUID form as the single-operation ids; this class
        /// records no link between a group id and the operations it may cover.
        /// </summary>
        public const string CVADSiteManagementGroup = "F63442E5-0CAC-4FA6-9135-06EBFA33ACF2";
        public const string CVADRunApplicationGroup = "CADA9A37-D96C-4641-AA9D-F6984B05C8F7";

        /// <summary>
        /// The Horizon entries follow the same pattern, with paired enable and disable ids plus
        /// separate machine, session, folder and application group ids further down.
        /// </summary>
        public const string EnableConnectionServer = "296CAF24-999C-4E83-ACA0-26420B5CEC28";
        public const string DisableConnectionServer = "81F28A6D-8155-4F39-9117-676B3F1F1F60";
        public const string EnableRdsHorizonPool = "25E03D6D-855F-4D0A-8A8E-8251954A999D";
        public const string DisableRdsHorizonPool = "AD7F72DA-17B8-49A2-89AA-94726E0220A8";
        public const string EnableHorizonPool = "8741CA8A-135B-45A9-8030-A504805B308F";
        public const string DisableHorizonPool = "6DB3A97A-18BA-4999-A5B7-3FEC46CD1A83";
        public const string EnablePoolProvisioning = "E24E3A61-ABFD-4B6C-9D6E-817B0A75787D";
        public const string DisablePoolProvisioning = "5A5B7F62-7990-4F7A-8620-0919E2E23043";
        public const string HorizonDisconnectSession = "F894A087-2330-4E9C-9391-84BCEE79B759";
        public const string HorizonLogOffSession = "B7D66777-2801-4D02-A356-FE6F0F4FA0F1";
        public const string HorizonLogOffSessionForcibly = "6CF522FE-CDFC-491D-9908-01949EAB7C92";
        public const string EnableHorizonMaintenanceMode = "4F603E67-3CA9-4C23-A8CA-AA3BFE5C8605";
        public const string DisableHorizonMaintenanceMode = "D10C65AC-921D-46DE-B9AF-D44D4BB52117";
        public const string RestartMachine = "0DB2859D-BB63-4D2B-A595-6D80F74BCE5A";
        public const string RecoverMachine = "BEA03878-76CC-4A0C-BEE2-139BCFEA1144";
        public const string HorizonMachineGroup = "604A897E-8A74-47C4-891A-930AA0D32568";
        public const string HorizonSessionGroup = "851350AC-4DF0-40AF-A91C-7B442A35447B";
        public const string HorizonFolderGroup = "7CB90A6B-58E8-4A24-B705-AB5DFFC6BAD7";
        public const string HorizonApplicationGroup = "0383DD07-DC29-4B83-AA1E-D39FD37D0F9B";
        public const string EnableRdsServer = "2A66FD7E-9212-4E43-A72D-51973D5D1D01";
        public const string DisableRdsServer = "07CE6952-0892-46E6-AA4E-3139F9473426";
        public const string EnableHorizonApplicationPool = "0471D0CA-E4FF-46CE-B1FE-32585E6E6250";
        public const string DisableHorizonApplicationPool = "BC6BF2F4-6353-4FFE-9D24-DD6DF07A3539";


        /// <summary>
        /// Azure and AVD entries come last; where a member is placed in the class does not matter,
        /// because const values are reached by name and not by position.
        /// </summary>
        public const string AzureSiteManagement = "7E2892AA-73E6-4733-9A9E-6A2D8BF68E4A";
        public const string StartAzureMachine = "6081EC33-BB05-4F96-BD1B-9FE21AFBF216";
        public const string StopAzureMachine = "39108271-1DE9-456D-937E-2043B1E7B177";
        public const string RebootAzureMachine = "8A66D3D9-AD6C-49EE-8D99-6C75D2489211";
        public const string ReapplyAzureMachine = "A9B1CF56-A7CE-4872-A21F-B50BF7AFF6C5";
        /// <summary>
        /// From DeallocateAzureMachine through AvdDisableDrainModeMachineGroup the values switch to
        /// lower-case GUID text, which matters only where ids are compared case-sensitively.
        /// </summary>
        public const string DeallocateAzureMachine = "f8859e86-90ee-41ea-bd4a-c53b09ad2c1d";
        public const string AvdMachineGroup = "f9cd9298-cfdd-4dce-9a8c-4880c2832619";
        public const string AvdEnableDrainModeMachineGroup = "f31d37cb-d88c-4f91-86f0-f493d1881477";
        public const string AvdDisableDrainModeMachineGroup = "92fe40e8-0c42-45e6-b604-c9d14c6fde2b";

    }
}
