/*
 * Gathers the string ids of permission entries in one static, stateless class, so permission
 * checks elsewhere can name an entry by constant. Most values are GUID text, but several hold
 * readable names with spaces or capital letters instead, and the letter case of the GUIDs varies.
 */
namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    /// <summary>
    /// All members are const, so each value is compiled into its callers; a changed value reaches a
    /// caller only after that caller is rebuilt.
    /// </summary>
    public static class PermissionCustomEntriesIds
    {
        /// <summary>
        /// The first five values are lower-case GUID text, and from MonitorLinuxComputer onward
        /// they are mostly upper-case; an ordinal, case-sensitive comparison would treat two
        /// spellings of one GUID as different strings.
        /// </summary>
        public const string WakeOnLan = "6fd861e8-31db-4575-8240-1ba370f0899e";
        public const string Rdp = "6ea010be-f248-462b-bcbe-c29939b6712e";
        public const string Ssh = "afa2f887-85c9-4e9f-be24-36ae2837d0e1";
        public const string EventViwer = "b205edce-493c-49a4-a7b0-5832ab97d687";
        public const string MonitorComputer = "4f44d074-c109-4cb2-b186-2b3e60c87a2e";
        public const string MonitorLinuxComputer = "B7186241-2A3B-43AF-B013-7E2B6933C7E7";

        /// <summary>
        /// Values must stay distinct across the class, since two names with the same string could
        /// not be told apart by any lookup on the value.
        /// </summary>
        public const string RunComputerActions = "65274B4A-8E79-400F-9690-D36A2585A4E8";
        public const string RunSessionActions = "DE6EB609-9763-485D-B216-1385446E2596";
        public const string RunProcessesActions = "D0207AB7-0EE7-4A1E-89DB-C56A9A382CDE";
        public const string RunFoldersActions = "70EC65DB-587E-4FC2-B250-ECD6641DF0DA";
        public const string RunExecutionsActions = "E01CC274-C192-4E3F-A3FD-80DA7E9AA531";
        public const string RunAccountsActions = "3F0D4892-270E-4857-B5CE-0C87948E7AA6";
        public const string RunHostActions = "3A4C2A0C-6218-4FE0-A963-D3814A75D1A9";
        public const string RunDatastoreActions = "65136477-4C56-464E-B1E7-BF3965A85CB9";
		public const string RunDSHAActions = "25E2FB15-3BAC-4796-8BAD-EF082B277599";
		public const string RunvDiskActions = "71E54356-BD97-4907-82B2-FA5BE25106B5";
        public const string RunLogicalDiskActions = "C3F2EAF1-6683-46BE-928A-258E8EA3D1C7";
        public const string RunApplicationActions = "0447FEAA-BF6F-4E36-8EA5-22099F8C18D6";
        public const string RunNetScalerActions = "5E9357C0-5984-4187-BBA4-75EB1A7860D4";
        public const string RunLBActions = "326ABFCB-9C80-4A88-96D2-CDE3FD390A1F";
        public const string RunLBServicesActions = "7D8ECBE9-32BD-46F4-9F70-1AE8141CC1DF";
        public const string RunLBServicesGroupsActions = "099393B7-4A19-4FCF-9B26-314AD9EBEE81";
        public const string RunGatewayActions = "1B28CEA6-08A4-48E1-BF0C-3D9AB316488B";
        public const string RunNICsActions = "BA085DD6-CD7E-418B-8EF3-B35D1B225A82";
        public const string RunSTAsActions = "49E4B3CC-ED54-4638-A73B-F6F573EC515B";

        public const string RegistryComputersReadActions = "2C05D6CE-31C9-4F9F-B73C-802E3EFB0A35";
        public const string RegistryComputersWriteActions = "96CE4DEA-EFB3-4CD9-891B-57CDC4EF3BD1";
        /// <summary>
        /// Registry holds readable text rather than a GUID, so parsing these ids with Guid.Parse
        /// would throw here and on the other plain-text members such as Processes and Services.
        /// </summary>
        public const string Registry = "Registry";

        public const string RegistryUsersReadActions = "3103F256-00B1-47F6-B88B-BB9B29A78CBE";
        public const string RegistryUsersWriteActions = "7A2A31C2-5319-445A-9020-BE7A9B941501";
        public const string Processes = "Processes";
        
        public const string FileSystemReadActions = "8BED4C05-9CFB-4838-BADB-0C50C99CA7C0";
        public const string FileSystemWriteActions = "2E429324-2F4F-452C-BC09-FD1C6DF864AC";
        public const string Services = "Services";

        public const string ServicesReadActions = "AA82330C-B2DA-485F-8F95-7F4E3BBC0C9E";
        public const string ServicesWriteActions = "E2623A8A-F3B4-4211-B8C1-F4A23D3CC838";

        public const string AddRemoveProgramsComputerReadActions = "A1344921-4DF1-4F38-A80C-C10ADD1A4690";
        public const string AddRemoveUpdatesComputerReadActions = "D3CC3843-472E-4C06-B8E3-A35A12FB05CB";
        /// <summary>
        /// FileSystem, InstalledSoftware, PowerManagment, GroupPolicy, SBAPermissions and VMHorizon
        /// all hold multi-word text with spaces, so trimming or splitting these values on
        /// whitespace would change them.
        /// </summary>
        public const string FileSystem = "File System";

        public const string AddRemoveProgramsUserReadActions = "A7C1F8C2-460A-4ED1-B9F6-2BB97DAE5CE4";
        public const string AddRemoveUpdatesUserReadActions = "BFFC774C-3272-4169-8381-5732B95FF648";
        public const string InstalledSoftware = "Installed Software";
        public const string PowerManagment = "Power Management";
        public const string GroupPolicy = "Group Policy";
        public const string SBAPermissions = "Script Actions";


        /// <summary>
        /// ConnectoToDataSource goes back to lower-case GUID text, unlike the upper-case GUIDs just
        /// above it.
        /// </summary>
        public const string ConnectoToDataSource = "4279f1fd-f0ff-4691-b1b6-a6cfa9311465";
        public const string VMHorizon = "VMware Horizon";

    }
}
