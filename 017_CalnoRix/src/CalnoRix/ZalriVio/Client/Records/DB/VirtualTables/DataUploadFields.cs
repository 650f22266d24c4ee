/*
 * Groups four configuration and organization references into one object that can be passed around
 * as a unit. It does no loading or checking of its own, and each property simply reads or replaces
 * its backing field.
 */
using ZalriVio.ConfigurationModels.Models.SolveConfiguration;
using ZalriVio.ConfigurationModels.Models.UploaderSettings;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables

{
    /// <summary>
    /// Nothing here sets the fields, so each reference stays null until a caller assigns it.
    /// </summary>
    public  class DataUploadFields
    {
        private IPublicConfiguration _publicConFig;
        private SolveConfigurationModel _solveConfig;
        private UploaderSettingsModel _uploaderSettingsConfig;
        private IOrganizationManager _orgManager;

        public IPublicConfiguration PublicConFig
        {
            get => _publicConFig;
            set => _publicConFig = value;
        }

        public SolveConfigurationModel SolveConfig
        {
            get => _solveConfig;
            set => _solveConfig = value;
        }

        public UploaderSettingsModel UploaderSettingsConfig
        {
            get => _uploaderSettingsConfig;
            set => _uploaderSettingsConfig = value;
        }

        public IOrganizationManager OrgManager
        {
            get => _orgManager;
            set => _orgManager = value;
        }
    }
}
