/*
 * Edits one alert-settings row: a load value and a chosen mail and SMS alert for one
 * FolderStressLevelSettings object, whose fields are written directly as the user changes the
 * controls. Init must run first, because it creates the two id-to-item dictionaries and subscribes
 * to the manager's removal event; it then calls FillNewFolder. FillNewFolder loads values with
 * events suppressed. Each user edit then updates the settings and raises
 * StressLevelSettingsChanged. When the manager reports removed notify items, they are taken out of
 * the lists and combo boxes, and a matching stored id is cleared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;
using CalnoRix.General;

namespace paConsole.UI.StressSettings.AlertsSettings
{
    public partial class ucAlertSettingsRow : UserControl
    {
        /// <summary>
        /// True while FillNewFolder loads values, so that handlers triggered by those assignments
        /// update settings but raise no change event.
        /// </summary>
        private bool _preventEvents;
        /// <summary>
        /// Maps AlertId to the item shown in cbxMail, so an id can be turned into the combo item to
        /// select or remove.
        /// </summary>
        private Dictionary<string, AlertSettingsItem> MailList;
        private Dictionary<string, AlertSettingsItem> SMSList;
        private FolderStressLevelSettings _currentSettings;
        private StressSettingsManager _stressSettingsManager;

        public FolderStressLevelSettings CurrentSettings
        {
            get { return _currentSettings; }
        }

        public event EventHandler<CounterChangedEventArgs> StressLevelSettingsChanged = null;

        /// <summary>
        /// Sends empty strings and only the AlertsSettings property name, so listeners learn that
        /// this row changed but not which value did.
        /// </summary>
        private void FireStressLevelSettingsChanged()
        {
            if (!_preventEvents)
                if (StressLevelSettingsChanged != null)
                    StressLevelSettingsChanged(this, new CounterChangedEventArgs(string.Empty, string.Empty,
                                                                                 CounerChangedPropertyName.
                                                                                     AlertsSettings));
        }

        public ucAlertSettingsRow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before FillNewFolder or any edit, as it creates MailList and SMSList,
        /// which InitComboBoxes and the removal handler rely on.
        /// </summary>
        public void Init(FolderStressLevelSettings settings, string caption, StressSettingsManager oStressSettingsManager)
        {
            MailList = new Dictionary<string, AlertSettingsItem>();
            SMSList = new Dictionary<string, AlertSettingsItem>();
            _stressSettingsManager = oStressSettingsManager;
            _stressSettingsManager.AlertActionNotifyItemRemoved += new EventHandler<AlertActionNotifyItemRemovedEventArgs>(_stressSettingsManager_AlertActionNotifyItemRemoved);
            lblCaption.Text = caption;
            FillNewFolder(settings);
        }


        public void FillNewFolder(FolderStressLevelSettings settings)
        {
            try
            {
                // _currentSettings is set before numValue.Value, because the value handler writes
                // into _currentSettings; the finally block always resets the flag, even after an
                // exception.
                _preventEvents = true;
                _currentSettings = settings;
                numValue.Value = settings.LoadValue;
                InitComboBoxes(settings);
            }
            catch (Exception ex)
            {
                // Errors are only traced, leaving the row as far as loading got.
                sxTrace.WriteEvent(TraceEventType.Error,
                                   "Unexpected error has occurred during build panel of stress level.\r\n" +
                                   sxDebug.GetRecursiveException(ex));
            }
            finally
            {
                _preventEvents = false;
            }
        }

        /// <summary>
        /// Each removed id is looked up in MailList first; an id found there is not checked in
        /// SMSList. A stored action id is cleared when it matches, ignoring case. No change event
        /// is raised here.
        /// </summary>
        private void _stressSettingsManager_AlertActionNotifyItemRemoved(object sender, AlertActionNotifyItemRemovedEventArgs e)
        {
            List<string> ids = new List<string>();
            ids.AddRange(e.NotifyItemsId);
            foreach (string id in ids)
            {
                AlertSettingsItem itemToRemove;

                if (MailList.TryGetValue(id, out itemToRemove))
                {
                    if (string.Compare(_currentSettings.MailActionId, id, true) == 0)
                        _currentSettings.MailActionId = string.Empty;
                    MailList.Remove(id);
                    cbxMail.Items.Remove(itemToRemove);
                    continue;
                }
                if (SMSList.TryGetValue(id, out itemToRemove))
                {
                    if (string.Compare(_currentSettings.SMSActionId, id, true) == 0)
                        _currentSettings.SMSActionId = string.Empty;
                    SMSList.Remove(id);
                    cbxSMS.Items.Remove(itemToRemove);
                    continue;
                }
            }
        }


        /// <summary>
        /// The first need to fill alert settings comboboxes. After that, it's a need to check what item is connected to current settings and to display it.
        /// </summary>
        /// <param name="settings">current settings of row</param>
        private void InitComboBoxes(FolderStressLevelSettings settings)
        {
            // A fresh collection is read on every call; items of any type other than Mail or SMS
            // are skipped.
            AlertSettingsCollection alertItems = new AlertSettingsCollection();
            
            foreach (var item in alertItems.Values)
            {
                switch (item.AlertType)
                {
                    case AlertType.Mail:
                        cbxMail.Items.Add(item);
                        // Indexer assignment means a repeated AlertId overwrites the dictionary
                        // entry, while the combo box keeps both items.
                        MailList[item.AlertId] = item;
                        break;
                    case AlertType.SMS:
                        cbxSMS.Items.Add(item);
                        SMSList[item.AlertId] = item;
                        break;
                    default:
                        break;
                }

            }

            AlertSettingsItem itemFromList;

            // An empty id or one not in the list leaves the combo box with no selection, and the
            // stored id is left unchanged.
            if (!string.IsNullOrEmpty(settings.MailActionId) && MailList.TryGetValue(settings.MailActionId, out itemFromList))
                cbxMail.SelectedItem = itemFromList;

            if (!string.IsNullOrEmpty(settings.SMSActionId) && SMSList.TryGetValue(settings.SMSActionId, out itemFromList))
                cbxSMS.SelectedItem = itemFromList;

        }

        private void numValue_ValueChanged(object sender, EventArgs e)
        {
            // Convert.ToInt32 rounds a fractional decimal to the nearest integer, with halves
            // going to the even one (2.5 gives 2).
            _currentSettings.LoadValue = Convert.ToInt32(numValue.Value);
            FireStressLevelSettingsChanged();
        }

        private void cbxMail_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns with nothing changed when no item is selected, for example after the
            // selected item has been removed.
            if (cbxMail.SelectedItem is AlertSettingsItem == false)
                return;
            AlertSettingsItem item = cbxMail.SelectedItem as AlertSettingsItem;
            _currentSettings.MailActionId = item.AlertId;
            FireStressLevelSettingsChanged();
        }

        private void cbxSMS_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbxSMS.SelectedItem is AlertSettingsItem == false)
                return;
            AlertSettingsItem item = cbxSMS.SelectedItem as AlertSettingsItem;
            _currentSettings.SMSActionId = item.AlertId;
            FireStressLevelSettingsChanged();
        }
    }

}
