/*
 * Holds the settings for one folder stress level: an integer load value and the ids of its SMS and
 * mail actions, set once; no id is checked for null or empty.
 */
namespace ZalriVio.ConfigurationModels.Models.Stress
{
    public class FolderStressLevelSettingsModel
    {
        private readonly int _loadValue;
        private readonly string _smsActionId;
        private readonly string _mailActionId;

        public FolderStressLevelSettingsModel(int loadValue, string smsActionId, string mailActionId)
        {
            _loadValue = loadValue;
            _smsActionId = smsActionId;
            _mailActionId = mailActionId;
        }

        public int LoadValue => _loadValue;

        public string SmsActionId => _smsActionId;

        public string MailActionId => _mailActionId;
    }
}
