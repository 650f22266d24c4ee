/*
 * Lets the user request a screenshot restriction either at organization level or for the whole
 * forest, then waits for an asynchronous reply. Init must run before either button is used. It
 * fetches the shared restriction object from the instruction factory, subscribes to its response
 * event, fills the label placeholders and maps the incoming level to the value sent. Each click
 * disables both buttons and stamps the request time. The response handler clears that state,
 * re-enables the buttons on the UI thread and shows the result, closing the form on success.
 */
using System;
using System.Windows.Forms;
using paConsole.UI.ActionsUIComponents;
using CalnoRix;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using UserManagement;
using DevComponents.DotNetBar;
using UserManagement.ScreenShotRestrictionLevel;

namespace paConsole.UI.Instructions
{
    public partial class ScreenshotPolicyModifyForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        /// <summary>
        /// MinValue means no request is pending; set on send and reset on reply, it times the
        /// 30-second close lock in OnFormClosing.
        /// </summary>
        private DateTime requestTimestamp = DateTime.MinValue;
        private ScreenshotRestriction _level;

        ScreenShotRestrictionObject screenShotRestrictionObject;

        /// <summary>
        /// True from a button click until the response event fires.
        /// </summary>
        bool waitingForReply;

        public ScreenshotPolicyModifyForm()
        {
            InitializeComponent();
           
        }

        private void btnOrganization_Click(object sender, EventArgs e)
        {
            OnSendRequest();
            // The second argument selects the scope: false here for the organization, true in
            // btnForest_Click for the forest.
            screenShotRestrictionObject.RestrictScreenshot(_level,false);
        }

        private void btnForest_Click(object sender, EventArgs e)
        {
            OnSendRequest();
            screenShotRestrictionObject.RestrictScreenshot(_level, true);
        }

        private void OnSendRequest()
        {
            waitingForReply = true;
            // Disabling both buttons blocks a second request while one is pending; only the
            // response handler turns them back on.
            this.btnForest.Enabled = this.btnOrganization.Enabled= false;
            requestTimestamp=DateTime.Now;
        }

        internal void Init(ScreenshotRestricLevel level)
        {
            screenShotRestrictionObject = InstructionFactory.CreateFactory().GetStoredObject("screenshotRestrictionObject") as ScreenShotRestrictionObject;

            screenShotRestrictionObject.ScreenshotPolicyResponse += new EventHandler<RestrictionResponseEventArgs>(screenShotRestrictionObject_ScreenshotPolicyResponse);
            
            lblOrganizationDescription.Text=lblOrganizationDescription.Text.Replace("%orgName%", this.screenShotRestrictionObject.CurrnetOrganization.OrganizationName);
            lblForestDescription.Text = lblForestDescription.Text.Replace("%orgName%", this.screenShotRestrictionObject.CurrnetOrganization.OrganizationName);
            lblForestDescription.Text=lblForestDescription.Text.Replace("%forestName%", this.screenShotRestrictionObject.ForestName);


            // Example: Notify becomes AllowAllWithNotification, and any level not listed falls
            // through to AllowAllNoConfirmation.
            switch (level)
            {
                case ScreenshotRestricLevel.Approve:
                    _level = ScreenshotRestriction.AllowAllWithConfirmation;
                    break;
                case ScreenshotRestricLevel.Notify:
                    _level = ScreenshotRestriction.AllowAllWithNotification;
                    break;
                case ScreenshotRestricLevel.None:
                    _level = ScreenshotRestriction.OnlyAdministrators;
                    break;
                default:
                    _level = ScreenshotRestriction.AllowAllNoConfirmation;
                    break;
            }
           
        }

        /// <summary>
        /// State is cleared directly, but control updates and message boxes go through refresh,
        /// marshalled via ApplicationRunner.Current when InvokeRequired is true.
        /// </summary>
        void screenShotRestrictionObject_ScreenshotPolicyResponse(object sender, RestrictionResponseEventArgs e)
        {
            if (this.IsDisposed)
                return;

            requestTimestamp = DateTime.MinValue;
            waitingForReply = false;


            MethodInvoker refresh = delegate
            {
                // Checked again because the form can be disposed between BeginInvoke queuing
                // refresh and refresh running.
                if (this.IsDisposed)
                    return;

                this.btnOrganization.Enabled = this.btnForest.Enabled = true;

                if (e.IsSuccess)
                {
                    MessageBoxEx.Show(this, e.Description, CalnoRix.ZalriVio.Utils.PRODUCTNAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.Close();

                }
                else
                {
                    MessageBoxEx.Show(this, e.Description, CalnoRix.ZalriVio.Utils.PRODUCTNAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            };



            if (ApplicationRunner.Current.InvokeRequired)
            {
                ApplicationRunner.Current.BeginInvoke(refresh);
                return;

            }

            refresh();



        }
        protected override void OnFormClosing(FormClosingEventArgs e)
        {

            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing)
            {
                if (waitingForReply)
                {
                    // A user close 10 seconds after sending is cancelled; after 30 seconds the
                    // form may close without a reply.
                    if (DateTime.Now.Subtract(requestTimestamp).TotalSeconds < 30)
                    {
                        //pevent the forn from closing
                        e.Cancel = true;
                    }
                }

            }

        }
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            

        }

                
       
    }
    
}
