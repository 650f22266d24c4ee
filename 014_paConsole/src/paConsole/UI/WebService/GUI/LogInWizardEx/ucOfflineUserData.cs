/*
 * User control that shows the fields of an OfflineRegistrationFile in the label grid built by
 * InitializeComponent, and flags a registration that expires in less than seven days. Init either
 * fills the value labels or, given null, blanks them through ClearData. With data, it also colours
 * the expiration date and its header red or black and records the same test in IsNearlyExpired.
 * The value labels have no designer text, so they stay empty until Init is called.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DevComponents.DotNetBar;

using CalnoRix.Controls.Transparent;

using UserManagement.OfflineFile;
using UserManagement.DataContracts;

namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    public partial class ucOfflineUserData : UserControl
    {
        /// <summary>
        /// Written only by Init when it gets non-null data.
        /// </summary>
        private bool m_bIsNearlyExpired;

        
        public ucOfflineUserData()
        {
            InitializeComponent();
        }

        #region properties
        public bool IsNearlyExpired
        {
            get
            {
                return (m_bIsNearlyExpired);
            }

            private set
            {
                m_bIsNearlyExpired = value;
            }
        }
        #endregion

        #region public methods
        public void Init(OfflineRegistrationFile data)
        {
            if (data == null)
            {
                ClearData();
                return;
            }
            m_lblUserName.Text = data.UserName;
            m_lblEmail.Text = data.Email;
            m_lblFirstName.Text = data.FirstName;
            m_lblLastName.Text = data.LastName;
            m_lblOrganizationName.Text = data.OrganizationName;
            m_lblExpirationDate.Text = data.ExpirationDate.ToShortDateString();
            m_lblMobileNumber.Text = data.MobileNumber;

            // The span is taken from the local time now, time of day included, so a date 6 days 23
            // hours away gives TotalDays of about 6.96, which is under 7 and shows red. A past
            // date gives a negative span and is flagged too.
            TimeSpan days = data.ExpirationDate.Subtract(DateTime.Now);

            // The chained assignment gives the value label and its header the same colour.
            m_lblExpirationDate.ForeColor = m_lblExpirationDateHeader.ForeColor = (days.TotalDays < 7) ? Color.Red : Color.Black;

            IsNearlyExpired = days.TotalDays < 7;
        }
        #endregion

        #region private methods

        private void ClearData()
        {
            var text = string.Empty;
            // The assignment chain puts the empty string in every value label; text stays empty,
            // so each later line only passes it on.
            m_lblMobileNumber.Text = m_lblExpirationDate.Text = text = string.Empty;
            m_lblOrganizationName.Text = text = text;
            m_lblLastName.Text = text = text;
            m_lblFirstName.Text = text = text;
            m_lblEmail.Text = text = text;
            m_lblUserName.Text = text;

            // Resets the colour that Init may have turned red.
            m_lblExpirationDateHeader.ForeColor = m_lblExpirationDate.ForeColor = Color.Black;
        }
        #endregion

        
    }
}
