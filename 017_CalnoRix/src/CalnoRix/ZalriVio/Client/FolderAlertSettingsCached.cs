using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Records where a folder's alert settings come from: set on the folder itself, copied from a
    /// parent, or the default configuration.
    /// </summary>
    public class FolderAlertSettingsCached
    {
        /// <summary>
        /// Constructor for the default configuration folder
        /// </summary>
        /// <param name="alertSettings"></param>
        public FolderAlertSettingsCached(FolderAlertSettings alertSettings)
        {
            AlertSettings          = alertSettings;
            // Explicit stays false here, so the defaults also count as Inherited and
            // DefinedOnFolder stays null.
            DefaultConfiguration = true;
        }
        
        /// <summary>
        /// Constructor for configured folder
        /// </summary>
        /// <param name="alertSettings"></param>
        public FolderAlertSettingsCached(FolderAlertSettings alertSettings, paTreeContainerEntityRecord record)
        {
            AlertSettings   = alertSettings;
            DefinedOnFolder = record;
            // DefaultConfiguration stays false, so a folder with its own settings is never
            // reported as the defaults.
            Explicit      = true;
        }
        
        /// <summary>
        /// C'tor for copy from parent
        /// </summary>
        /// <param name="parent"></param>
        public FolderAlertSettingsCached(FolderAlertSettingsCached parent)
        {
            AlertSettings   = parent.AlertSettings;
            DefinedOnFolder = parent.DefinedOnFolder;
            DefaultConfiguration = parent.DefaultConfiguration;
            // A copy from a parent is never explicit, even when the parent was, so Inherited is
            // true for every copy while DefaultConfiguration and DefinedOnFolder pass through
            // unchanged.
            Explicit      = false;
        }

        /// <summary>
        /// The specific alert settings for the table
        /// </summary>
        public FolderAlertSettings AlertSettings { get; private set; }
        
        /// <summary>
        /// If these settings defined explicitly on the folder or can be inherited
        /// </summary>
        public bool Explicit { get; private set; }
        
        /// <summary>
        /// Indication if these alert settings from a parent folder
        /// </summary>
        public bool Inherited => !Explicit;

        /// <summary>
        /// If this is the default configuration that is always exist at the table cache
        /// </summary>
        public bool DefaultConfiguration { get; private set; }

        /// <summary>
        /// The folder this of these alert configuration explicitly applied to. This mostly relevant when the Explicit is true but it is possible for this to be non-null when Explicit == false because of management limited to a branch with roots unrelated to it
        /// </summary>
        public paTreeContainerEntityRecord DefinedOnFolder { get; private set; }

    }
}
