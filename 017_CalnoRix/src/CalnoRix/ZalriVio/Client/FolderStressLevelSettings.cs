/*
 * Configures one alert level: the load threshold at which it applies and the identifiers of the
 * SMS and mail actions tied to it.
 */
namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.Configuration;

    public class FolderStressLevelSettings
    {
        private int _loadValue;
        private string _smsActionId;
        private string _mailActionId;

        public FolderStressLevelSettings()
        {
        }

        [ConfigAttribute]
        public int LoadValue
        {
            get { return _loadValue; }
            set { _loadValue = value; }
        }

        [ConfigAttribute]
        public string SMSActionId
        {
            get { return _smsActionId; }
            set { _smsActionId = value; }
        }

        [ConfigAttribute]
        public string MailActionId
        {
            get { return this._mailActionId; }
            set { _mailActionId = value; }
        }

        public FolderStressLevelSettings Clone()
        {
            return ConfigManager.CloneElement<FolderStressLevelSettings>(this);
        }

        /// <summary>
        /// Only LoadValue is copied, so the action identifiers keep their current values. A null
        /// source resets the threshold to 0.
        /// </summary>
        public void SynchronizeChanges(FolderStressLevelSettings other)
        {
            this.LoadValue = other == null ? 0 : other.LoadValue;
        }
    }
}
