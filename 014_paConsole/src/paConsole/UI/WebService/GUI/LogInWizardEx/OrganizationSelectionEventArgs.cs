/*
 * Event data for an organization choice: OrganizationInfo and IsNewOrganization are fixed at
 * construction, while UserApprovedUpgrade keeps a public setter, so its value can still change
 * after the object is created.
 */
using System;

using UserManagement.DataContracts;
namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    public class OrganizationSelectionEventArgs : EventArgs
    {
        private OrganizationInfo m_oInfo;
        private bool m_bNewOrganization;
        private bool m_bUpgradeApproved;
        /// <summary>
        /// The one-argument form leaves IsNewOrganization at false, the bool default.
        /// </summary>
        public OrganizationSelectionEventArgs(OrganizationInfo info)
        {
            OrganizationInfo = info;
        }
        public OrganizationSelectionEventArgs(OrganizationInfo info, bool newOrg)
        {
            OrganizationInfo = info;
            IsNewOrganization = newOrg;
        }
        public OrganizationInfo OrganizationInfo
        {
            get
            {
                return (m_oInfo);
            }

            private set
            {
                m_oInfo = value;
            }
        }

        public bool IsNewOrganization
        {
            get
            {
                return (m_bNewOrganization);
            }

            private set
            {
                m_bNewOrganization = value;
            }
        }

        /// <summary>
        /// Starts false in both constructors and is the only property here that code outside the
        /// class can write.
        /// </summary>
        public bool UserApprovedUpgrade
        {
            get
            {
                return (m_bUpgradeApproved);
            }

            set
            {
                m_bUpgradeApproved = value;
            }
        }
    }
}
