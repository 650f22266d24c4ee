/*
 * A user control for editing an email follow-up action of an incident trigger: it loads a
 * TriggerAction into its recipient selector, resend controls, schedule picker and template combo,
 * then writes the edited values back into the same action. Init must run first, since it stores
 * the action, engine and configuration that every later method reads. ValidateProperties checks
 * the template and recipients, and GetAction copies the control values into the action's
 * Properties, ResendBehavior and TemplateId. A separate path handles an unactivated account: it
 * shows an activation link, and clicking it sends a request whose asynchronous reply is reported
 * in a message box.
 */
using ZalriVio.Common.Enums;
using TimeUnits = ZalriVio.Common.Enums.TimeUnits;
using paConsole.UI.IncidentTriggers.AddEditTrigger;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using UserManagement.DataContracts;
using UserManagement.DataContracts.ServiceUser;
using ZalriVio.ConfigurationModels.Models.Templates;
using CalnoRix.Services;
using ZalriVio.WCFConnector.Engines;
using DevComponents.DotNetBar;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
    /// <summary>
    /// Event data that carries only a count of actions.
    /// </summary>
    public class ActionsListChangedEventArgs : EventArgs
    {
        public ActionsListChangedEventArgs(int count)
        {
            this.Count = count;
        }

        public int Count { get; set; }
    }

    

    public class TriggerActionWrapper
    {
        public TriggerActionWrapper(TriggerAction action)
        {
            this.Action = action;
        }

        /// <summary>
        /// For a PsSecureConsoleScript action that is not in the repository, returns the fixed text
        /// "Run an action" instead of the action's own name; every other case uses
        /// Action.FriendlyName.
        /// </summary>
        public string FriendlyName
        {
            get
            {
                if (this.Action.TriggerActionType == TriggerAction.TriggerActionTypeEnum.PsSecureConsoleScript)
                {
                    if (!ExistsInRepository)
                    {
                        return "Run an action";
                    }
                    else
                    {
                        return this.Action.FriendlyName;
                    }
                }

                else
                {
                    return this.Action.FriendlyName;
                }
            }
        }

        public TriggerAction Action { get; private set; }
        public bool ExistsInRepository { get; set; }
    }

    public partial class ucFollowupEmail : UserControl
    {
        private TriggerAction _triggerAction;
        private paConsoleEngine _engine;
        private PublicConfiguration _publicConfiguration;
        private eIncidentType _incidentType;
        /// <summary>
        /// True when IncidentsSchema.IsStressIncident returns false for the stored incident type;
        /// in that case the resend controls are hidden and GetAction leaves ResendBehavior
        /// untouched.
        /// </summary>
        private bool SupportNotifyForIncomingIncident => !IncidentsSchema.IsStressIncident(_incidentType);

        public ucFollowupEmail()
        {
            InitializeComponent();
        }

        #region Public Events

        public event EventHandler RefreshControl;

        private void RaiseRefreshEvent()
        {
            if (RefreshControl != null)
                RefreshControl(this, EventArgs.Empty);
        }

        #endregion



        public void Init(eIncidentType incidentType, TriggerAction action, PublicConfiguration publicConfig, paConsoleEngine engine, bool isAdvancedTrigger)
        {
            // Hides the activation link and spinner first, so a reused control does not keep the
            // state from an earlier Init.
            _linkActivate.Visible = _cpiLoadingAccount.Visible = false;
            _publicConfiguration = publicConfig;
            _engine = engine;
            _incidentType = incidentType;
            _triggerAction = action;
            // The resend and interval steps read _triggerAction without a null check, so they need
            // a non-null action, while the user selector and template steps accept null.
            this.InitUsersSelector();
            this.UpdateUserActivationStatus();
            this.InitResendControls();
            this.InitIntervalControl();
            _ttInterval.SetToolTip(_pbInterval, $"Sets minimum time between incidents.");
            this.InitEmailTemplate(incidentType, isAdvancedTrigger);

        }

        /// <summary>
        /// Does nothing without an engine. Otherwise it uses the action's TemplateId, or falls back
        /// to the default template for this incident type and advanced flag when there is no action
        /// or its id is null or empty.
        /// </summary>
        private void InitEmailTemplate(eIncidentType incidentType, bool isAdvancedTrigger)
        {
            if (_engine == null) return;

            string templateId;

            if (_triggerAction == null || _triggerAction.TemplateId.IsNullOrEmpty())
            {
                templateId = IncidentEmailTemplate.GetDefaultTemplateByTriggerType(incidentType, (isAdvancedTrigger));
            }
            else
            {
                templateId = _triggerAction.TemplateId;
            }

            _ucTemplateComboBox1.Init(_engine, templateId, TemplateFormatType.General);
        }

        /// <summary>
        /// Shows the activation link only when the current user is found and is not activated. It
        /// then follows the account manager's IsNeedToActivateAccountOnChangeMail, or shows the
        /// link anyway when the service lookup throws or returns null. An unknown member hides the
        /// link.
        /// </summary>
        private void UpdateUserActivationStatus()
        {
            var member = OrganizationManagerAdapter.OrganizationManager.GetMemberById(_engine.CurrentUserInfo.UserId.ToString());
            if (member != null && !member.IsActivated)
            {
                IAccountManager accountManager = null;
                try
                {
                    accountManager = ServiceDirector.GetService<IAccountManager>();
                }
                catch { }
                if (accountManager != null)
                {
                    _linkActivate.Visible = accountManager.IsNeedToActivateAccountOnChangeMail;
                }
                else
                {
                    _linkActivate.Visible = true;
                }
            }
            else
            {
                _linkActivate.Visible = false;
            }
        }

        private void InitUsersSelector()
        {
            _ucMembers.Init(_engine);
            // EmailTo holds user ids joined by ';', the same format GetAction writes, so "5;9"
            // selects users 5 and 9.
            if (_triggerAction != null && _triggerAction.Properties.TryGetValue("EmailTo", out var prop))
            {
                var ids = prop.Value.Split(new char[] { ';' });
                _ucMembers.SelectUsers(ids);
            }
        }

        private void InitIntervalControl()
        {
            string scheduleId = string.Empty;
            // With no ScheduleID property, the scheduler is initialised with an empty id.
            if (_triggerAction.Properties.TryGetValue("ScheduleID", out var prop))
            {
                scheduleId = prop.Value;
            }
            _ucScheduler.Init(scheduleId, this._publicConfiguration, this._engine);
        }

        private void InitResendControls()
        {
            if (SupportNotifyForIncomingIncident)
            {
                HideResendControls();
            }
            else
            {
                // Lists every TimeUnits value except Seconds, so index 0 is the first remaining
                // unit in enum order and the resend interval is never offered in seconds.
                var resendUnits = Enum.GetValues(typeof(TimeUnits));
                _cbxResendUnits.Items.Clear();
                foreach (TimeUnits unit in resendUnits)
                {
                    if (unit == TimeUnits.Seconds) continue;
                    this._cbxResendUnits.Items.Add(unit);
                }

                this._cbxResendUnits.SelectedIndex = 0;

                // A non-null ResendBehavior means resend was enabled: it ticks the box, restores
                // the interval and count, and enables the inputs; otherwise the inputs stay
                // disabled.
                if (_triggerAction.ResendBehavior != null)
                {
                    _cbxResend.Checked = true;
                    this.SetTimeUnits(_triggerAction.ResendBehavior.Interval);
                    this._numericUpDownMaxResend.Value = Convert.ToDecimal(_triggerAction.ResendBehavior.MaxRepettions);

                    this.EnableResend(true);
                }
                else
                {
                    this.EnableResend(false);
                }
            }
        }

        /// <summary>
        /// Picks the largest unit whose total is at least 1. For example, 90 minutes gives
        /// TotalDays 0.0625 and TotalHours 1.5, so Hours is selected with value 1.5. Anything under
        /// a minute, including zero, becomes 1 minute.
        /// </summary>
        private void SetTimeUnits(TimeSpan timespan)
        {
            if (timespan.TotalDays >= 1)
            {
                _cbxResendUnits.SelectedItem = TimeUnits.Days;
                _numericUpDownResendValue.Value = Convert.ToDecimal(timespan.TotalDays);
            }
            else if (timespan.TotalHours >= 1)
            {
                _cbxResendUnits.SelectedItem = TimeUnits.Hours;
                _numericUpDownResendValue.Value = Convert.ToDecimal(timespan.TotalHours);
            }
            else if (timespan.TotalMinutes >= 1)
            {
                _cbxResendUnits.SelectedItem = TimeUnits.Minutes;
                _numericUpDownResendValue.Value = Convert.ToDecimal(timespan.TotalMinutes);
            }
            else
            {
                _cbxResendUnits.SelectedItem = TimeUnits.Minutes;
                _numericUpDownResendValue.Value = 1;
            }
        }

        private void HideResendControls()
        {
            this._pbInterval.Visible = this._cbxResend.Visible = this._lblTimes.Visible = this._lblUpTo.Visible = this._numericUpDownMaxResend.Visible = this._numericUpDownResendValue.Visible = this._cbxResendUnits.Visible = false;
        }

        /// <summary>
        /// Writes the control values into the same TriggerAction instance passed to Init and
        /// returns it. Properties are keyed by GetKey, so repeated calls replace the earlier
        /// EmailTo and ScheduleID entries rather than adding new ones.
        /// </summary>
        public TriggerAction GetAction()
        {
            //Emails
            TriggerActionProperty prop = new TriggerActionProperty();
            prop.Name = "EmailTo";

            var users = _ucMembers.Users;

            List<string> ids = new List<string>();
            // Ids are joined with ';' in the order of the Users keys; an empty selection gives an
            // empty string.
            foreach (var id in users.Keys)
            {
                ids.Add(id.ToString());
            }
            prop.Value = String.Join(";", ids.ToArray());

            _triggerAction.Properties[prop.GetKey()] = prop;

            // Resend settings apply only to incident types where the resend controls are shown. An
            // unticked box clears ResendBehavior, and a ticked one builds a new behavior from the
            // current unit and count.
            if (!this.SupportNotifyForIncomingIncident)
            {
                if (_cbxResend.Checked)
                {
                    _triggerAction.ResendBehavior = new TriggerActionResendBehavior();
                    _triggerAction.ResendBehavior.Interval = GetResendInterval(Convert.ToInt32(_numericUpDownResendValue.Value));
                    _triggerAction.ResendBehavior.MaxRepettions = Convert.ToInt32(_numericUpDownMaxResend.Value);
                }
                else
                {
                    _triggerAction.ResendBehavior = null;
                }
            }

            prop = new TriggerActionProperty();
            prop.Name = "ScheduleID";
            prop.Value = _ucScheduler.ScheduleValue.ID;
            _triggerAction.Properties[prop.GetKey()] = prop;

            // Update Template

            TemplateModel template2 = _engine.EmailTemplateManager.GetTemplateById(_ucTemplateComboBox1.SelectedTemplateId);
            // The TemplateId changes only when the manager finds the selected template; otherwise
            // the action keeps its previous TemplateId.
            if (template2 != null)
            {
                _triggerAction.TemplateId = template2.TemplateId;
            }
            return _triggerAction;

        }

        /// <summary>
        /// Warns, without blocking, when OrganizationManager reports that email is not enabled.
        /// </summary>
        private void ShowMessagesForNoMailEnable()
        {
            if (!OrganizationManagerAdapter.OrganizationManager.IsMailEnable)
            {
                MessageBoxEx.Show(
                    "None of the ZalriVio Users have activated their email address." +
                    "\r\nEmails will not be sent until users will activate their registered email address.", "Members Validation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Turns the number into a TimeSpan using the selected unit: for example, 2 with Hours
        /// gives 2 hours. Any unit other than Minutes, Hours or Days is treated as minutes.
        /// </summary>
        private TimeSpan GetResendInterval(int value)
        {
            switch ((TimeUnits)this._cbxResendUnits.SelectedItem)
            {
                case TimeUnits.Minutes:
                    return TimeSpan.FromMinutes(value);
                case TimeUnits.Hours:
                    return TimeSpan.FromHours(value);
                case TimeUnits.Days:
                    return TimeSpan.FromDays(value);
                default:
                    return TimeSpan.FromMinutes(value);
            }
        }

        private void _cbxResend_CheckedChanged(object sender, EventArgs e)
        {
            EnableResend(_cbxResend.Checked);
        }

        private void EnableResend(bool enable)
        {
            this._numericUpDownMaxResend.Enabled = this._numericUpDownResendValue.Enabled = this._cbxResendUnits.Enabled = enable;
        }

        /// <summary>
        /// Always shows the mail-enable warning first. It then checks the template before the
        /// recipients and reports only the first failure; on success it clears the error on the
        /// member selector.
        /// </summary>
        public bool ValidateProperties()
        {
            ShowMessagesForNoMailEnable();

            if (String.IsNullOrWhiteSpace(_ucTemplateComboBox1.SelectedTemplateId))
            {
                setError("Template must be selected", _ucTemplateComboBox1);
                return false;
            }

            if (_ucMembers.SelectionCount <= 0)
            {
                setError("Must select a recipient/s");
                return false;
            }

            setError(string.Empty);

            return true;
        }

        /// <summary>
        /// With no control given, the error icon is attached to the member selector.
        /// </summary>
        private void setError(string msg, Control ctrl = null)
        {
            ctrl = ctrl ?? _ucMembers;
            this._errorProvider1.SetIconAlignment(ctrl, ErrorIconAlignment.MiddleLeft);
            _errorProvider1.SetError(ctrl, msg);
        }

        /// <summary>
        /// Fills the request with the session's organization and user and sends it with
        /// OnRequestCompleted as the callback. Exceptions from the service lookup are swallowed,
        /// and the spinner starts after the send call.
        /// </summary>
        private void SendActivationLinkRequest()
        {
            var member = OrganizationManagerAdapter.OrganizationManager.GetMemberById(_engine.CurrentUserInfo.UserId.ToString());
            ActivateUserRequest request = new ActivateUserRequest();
            ZalriVioSession.SetOrganizationAndUser(request);
            IAccountManager accountManager = null;
            try
            {
                accountManager = ServiceDirector.GetService<IAccountManager>();
            }
            catch { }
            if (accountManager != null)
            {
                accountManager.SendActivationLink(request, OnRequestCompleted);
            }
            LoadingStart();
        }

        void _linkActivate_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
        {
            // Any exception thrown while building or sending the request is shown as a plain
            // message box.
            try { SendActivationLinkRequest(); }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void OnRequestCompleted(object response)
        {
            // Returns at once when QueueSafeInvoke returns true, so the body below runs only on a
            // call where it returns false.
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { response })) return;
            String caption = "Email Activation Response";
            String message = "";
            MessageBoxIcon icon = MessageBoxIcon.Error;
            try
            {
                // Three outcomes: a null or non-OperationResponse reply, a reply with Success
                // false that shows ErrorDescription, or success, which shows the member's mail
                // with an Information icon. Exceptions keep the Error icon and show the exception
                // text.
                OperationResponse opResponse = response as OperationResponse;
                // Stops the spinner before the reply is examined.
                LoadingComplete();

                if (opResponse == null)
                {
                    message = "An error occurred while resend activation mail.\r\nThe response is empty please check connectivity to the Internet and try again later or contact support at " + ConsoleEdition.GetSupportLinkEmail() + ".";
                }
                else if (!opResponse.Success)
                {
                    message = String.Format("An error occurred while resend activation mail.\r\n{0}", opResponse.ErrorDescription);
                }
                else
                {
                    var member = OrganizationManagerAdapter.OrganizationManager.GetMemberById(_engine.CurrentUserInfo.UserId.ToString());
                    message = String.Format(
                        "An activation link was sent to the email address registered with your ZalriVio user account '{0}'.\r\nPlease activate your account using this link and refresh the organization users list", member.Mail);
                    icon = MessageBoxIcon.Information;
                }

            }
            catch (Exception ex)
            {
                message = ex.Message;
            }

            MessageBoxEx.Show(message, caption, MessageBoxButtons.OK, icon);
        }

        private void LoadingComplete()
        {
            // Visibility and animation are switched together, so a hidden spinner is never left
            // running.
            _cpiLoadingAccount.Visible = _cpiLoadingAccount.IsRunning = false;
        }

        private void LoadingStart()
        {
            _cpiLoadingAccount.Visible = _cpiLoadingAccount.IsRunning = true;
        }

        private void _ucMembers_RefreshControl(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// After the organization cache is refreshed, the activation status is checked again, so an
        /// activated account hides the link.
        /// </summary>
        private void _ucMembers_OrganizationCacheRefreshed(object sender, EventArgs e)
        {
            this.UpdateUserActivationStatus();
        }
    }
}
