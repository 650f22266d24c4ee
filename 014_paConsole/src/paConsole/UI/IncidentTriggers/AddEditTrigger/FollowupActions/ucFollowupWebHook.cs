/*
 * Edits the webhook follow-up of an incident trigger: its HTTP method, target URI and template.
 * Init must run before GetAction, ValidateProperties or a test, because it stores the trigger
 * action and engine those use. Init loads stored properties into the controls, then checks the
 * license and sets which controls are enabled. GetAction writes the control values back into the
 * trigger action it was given. The Test button validates, builds that action and passes it to the
 * engine's webhook tester, showing the result message in green or red.
 */
using log4net;
using CalnoRix.ZalriVio.Client.StressSettings;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using paConsole.UI.ElvaVelMonitor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriVio.Common.Enums;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
    public partial class ucFollowupWebHook : UserControl
    {
        protected static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// This is a field initializer, so the sales address is read each time a control instance
        /// is constructed.
        /// </summary>
        private readonly string TRIAL_EXPIRED_MESSAGE =
            $"To use webhooks, you must have a special license. To upgrade your license, please contact {CalnoRix.ZalriVio.ConsoleEdition.GetSalesEmail()}.";

        private readonly string MONITOR_REQUIRED_MESSAGE =
            "To use Webhook, a ZalriVio Monitor must be running in the organization. You can set up a Monitor in the Settings window, in the Monitors tab.";

        /// <summary>
        /// These are the allowed HTTP methods, in drop-down order. Index 0, POST, is chosen when
        /// nothing is stored or the license blocks editing. ValidateProperties also checks the
        /// selection against this array.
        /// </summary>
        private readonly object[] _httpMethodTypes = new object[] { "POST", "GET", "PUT", "DELETE" };

        public ucFollowupWebHook()
        {
            InitializeComponent();
            // Items can be added only after InitializeComponent has created the combo box. No item
            // is selected until Init runs.
            methodTypeComboBox.Items.AddRange(_httpMethodTypes);
        }

        /// <summary>
        /// This placeholder is shown in light gray while the URI box is empty, and
        /// ValidateProperties rejects it just like an empty box.
        /// </summary>
        private const string URI_TEXTBOX_DEFAULT_TEXT = "  e.g https://target/uri";
        /// <summary>
        /// This is the longest URI text, in characters, that ValidateProperties accepts: 2048
        /// passes and 2049 fails.
        /// </summary>
        private const int URI_TEXTBOX_MAXLENGTH = 2048;
        private const string WEBHOOK_HTTP_METHOD_KEY = "webHookHttpMethod";
        private const string WEBHOOK_URI_KEY = "webHookUri";
        private CalnoRix.ZalriVio.Client.paConsoleEngine _engine;
        private CalnoRix.ZalriVio.Client.TriggerAction _triggerAction;
        public bool HasAAInLicense { get; private set; }

        /// <summary>
        /// Order matters here: properties are loaded first, then the license is checked. SetState
        /// then overwrites the loaded method and URI with defaults when the license lacks the
        /// feature. Each Init that finds the feature unlicensed adds one to the engine's
        /// AAUseAttempt counter.
        /// </summary>
        public void Init(CalnoRix.ZalriVio.Client.TriggerAction triggerAction, CalnoRix.ZalriVio.Client.paConsoleEngine engine)
        {
            _triggerAction = triggerAction;
            _engine = engine;
            LoadMethodTypeProperty(triggerAction.Properties);
            LoadUriProperty(triggerAction.Properties);
            ucTemplateComboBox.Init(_engine, triggerAction.TemplateId, ZalriVio.Common.Enums.TemplateFormatType.WebHook);
            CheckHasAutoActionsInLicense();
            SetState();
            if (!HasAAInLicense)
            {
                engine.AAUseAttempt++;
            }
        }

        private bool AreMonitorsRunning()
        {
            // This cast assumes the monitor UI manager is a BelmeZoManager. Any other
            // type gives null, and GetMonitors then throws.
            return (_engine.UIManager.MonitorUIManager as BelmeZoManager)
                .GetMonitors().Any(m => m.State == eMonitorStatus.Running);
        }

        /// <summary>
        /// Builds two named properties from the selected method and the URI text and stores each
        /// under its key in the held action's collection, replacing any earlier entry. It then
        /// copies the template id. The returned object is the same instance passed to Init.
        /// </summary>
        public CalnoRix.ZalriVio.Client.TriggerAction GetAction()
        {
            var methodProp = new CalnoRix.ZalriVio.Client.TriggerActionProperty()
            {
                Name = WEBHOOK_HTTP_METHOD_KEY,
                Value = methodTypeComboBox.SelectedItem.ToString()
            };
            _triggerAction.Properties[methodProp.GetKey()] = methodProp;

            var uriProp = new CalnoRix.ZalriVio.Client.TriggerActionProperty()
            {
                Name = WEBHOOK_URI_KEY,
                Value = uriTextBox.Text
            };
            _triggerAction.Properties[uriProp.GetKey()] = uriProp;
            _triggerAction.TemplateId = ucTemplateComboBox.SelectedTemplateId;
            return _triggerAction;
        }

        public bool ValidateProperties()
        {
            if (!_httpMethodTypes.Contains(methodTypeComboBox.SelectedItem.ToString()))
            {
                PopulateErrorProvider("Http method type must be selected", methodTypeComboBox);
                return false;
            }

            PopulateErrorProvider(string.Empty, methodTypeComboBox);


            // Both the placeholder text and whitespace-only input count as no URI.
            if (string.Equals(uriTextBox.Text, URI_TEXTBOX_DEFAULT_TEXT) || string.IsNullOrWhiteSpace(uriTextBox.Text))
            {
                PopulateErrorProvider("Please enter URI", uriLable);
                return false;
            }
            if (uriTextBox.Text.Length > URI_TEXTBOX_MAXLENGTH)
            {
                PopulateErrorProvider($"URL length is more than {URI_TEXTBOX_MAXLENGTH}", uriLable);
                return false;
            }
            if (!Uri.TryCreate(uriTextBox.Text, UriKind.Absolute, out Uri uri))
            {
                PopulateErrorProvider($"Invalid URI format", uriLable);
                return false;
            }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                PopulateErrorProvider($"Invalid HTTP URL format", uriLable);
                return false;
            }
            PopulateErrorProvider(string.Empty, uriLable);
            return true;
        }

        /// <summary>
        /// With no engine the feature counts as licensed. Otherwise it is on when the license
        /// grants AutomatedActions or a trial period is running.
        /// </summary>
        private void CheckHasAutoActionsInLicense()
        {
            if (_engine == null)
            {
                HasAAInLicense = true;
                return;
            }

            HasAAInLicense = _engine.RestrictionsManager.LicenseInfo.AutomatedActions ||
                             _engine.RestrictionsManager.IsInAATrialPeriod;
            if (!HasAAInLicense)
            {
                log.Error($"Using Webhook is prohibited by the License");
            }
        }

        /// <summary>
        /// When unlicensed, the controls are locked, the method resets to the first entry, the URI
        /// to the placeholder, and the license message is shown. When licensed, the controls are
        /// enabled, a method is picked if none is, the message is hidden, and the monitor message
        /// appears if no monitor reports Running.
        /// </summary>
        private void SetState()
        {
            if (!HasAAInLicense)
            {
                methodTypeComboBox.SelectedIndex = 0;
                methodTypeComboBox.Enabled = false;
                uriTextBox.Text = URI_TEXTBOX_DEFAULT_TEXT;
                uriTextBox.Enabled = false;
                ucTemplateComboBox.Enabled = false;
                testButton.Visible = false;
                displayMessageText(TRIAL_EXPIRED_MESSAGE);
            }
            else
            {
                if (methodTypeComboBox.SelectedItem == null)
                {
                    methodTypeComboBox.SelectedIndex = 0;
                }
                methodTypeComboBox.Enabled = true;
                uriTextBox.Enabled = true;
                ucTemplateComboBox.Enabled = true;
                testButton.Visible = true;
                errorTextBox.Visible = false;
                errorIconLable.Visible = false;
                if (!AreMonitorsRunning())
                {
                    displayMessageText(MONITOR_REQUIRED_MESSAGE);
                }
            }
        }

        /// <summary>
        /// The license and monitor messages share one read-only red text box and icon, so the last
        /// call decides which text shows.
        /// </summary>
        private void displayMessageText(string txt)
        {
            errorTextBox.Text = txt;
            errorTextBox.Visible = true;
            errorIconLable.Visible = true;
        }

        private void LoadMethodTypeProperty(CalnoRix.Configuration.KeyedConfigurationCollection<CalnoRix.ZalriVio.Client.TriggerActionProperty> properties)
        {
            if (properties.TryGetValue(WEBHOOK_HTTP_METHOD_KEY, out CalnoRix.ZalriVio.Client.TriggerActionProperty webHookMethodProp))
            {
                methodTypeComboBox.SelectedItem = webHookMethodProp.Value;
            }
            else
            {
                methodTypeComboBox.SelectedItem = methodTypeComboBox.Items[0];
            }
        }

        private void LoadUriProperty(CalnoRix.Configuration.KeyedConfigurationCollection<CalnoRix.ZalriVio.Client.TriggerActionProperty> properties)
        {
            if (properties.TryGetValue(WEBHOOK_URI_KEY, out CalnoRix.ZalriVio.Client.TriggerActionProperty webHookUriProp))
            {
                uriTextBox.Text = webHookUriProp.Value;
            }
            // Calling the leave handler directly inserts the gray placeholder when no URI was
            // stored or the stored one is empty.
            UriTextBoxLeave(null, EventArgs.Empty);
        }

        /// <summary>
        /// An empty errText clears the error icon for that control.
        /// </summary>
        private void PopulateErrorProvider(String errText, Control control)
        {
            errorProvider.SetIconAlignment(control, ErrorIconAlignment.MiddleLeft);
            errorProvider.SetError(control, errText);
        }

        /// <summary>
        /// Clears the placeholder and restores black text when the user enters the box; text the
        /// user typed is left alone.
        /// </summary>
        private void UriTextBoxEnter(object sender, EventArgs e)
        {
            if (uriTextBox.Text == URI_TEXTBOX_DEFAULT_TEXT)
            {
                uriTextBox.ForeColor = System.Drawing.Color.Black;
                uriTextBox.Text = "";
            }
        }

        private void UriTextBoxLeave(object sender, EventArgs e)
        {
            if (uriTextBox.Text.Length == 0)
            {
                uriTextBox.ForeColor = System.Drawing.Color.LightGray;
                uriTextBox.Text = URI_TEXTBOX_DEFAULT_TEXT;
            }
        }

        private void UriLinkLabelClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CalnoRix.ZalriVio.Client.LinksManager.OpenURLByKey(CalnoRix.ZalriVio.Client.LinksManager.EmailTemplate);
        }

        /// <summary>
        /// The button stays disabled while validation and the awaited test run. The finally block
        /// re-enables it on every exit path, including early returns and exceptions.
        /// </summary>
        private async void TestButtonClick(object sender, EventArgs e)
        {
            testButton.Enabled = false;
            try
            {
                if (!ValidateProperties())
                    return;
                // Building the action writes the current control values into the held trigger
                // action, so running a test also updates it.
                var action = GetAction();
                var testResult = await _engine.WebHookTester.TestIncident(action);

                testResultLable.Text = testResult.Message;
                if (!testResult.IsSuccess)
                {
                    testResultLable.ForeColor = System.Drawing.Color.Red;
                    return;
                }

                testResultLable.ForeColor = System.Drawing.Color.Green;
                return;
            }
            finally
            {
                testButton.Enabled = true;
            }
        }
    }
}
