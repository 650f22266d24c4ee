using System;
using UserManagement.DataContracts;

namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    /// <summary>
    /// Raised when the user asks to create an organization: its name and size, which the wizard
    /// sends in the add-organization request.
    /// </summary>
    public class CreateOrganizationEventArgs : EventArgs
    {
        public CreateOrganizationEventArgs(string organizationName, OrganizationSize organizationSize)
        {
            OrganizationName = organizationName;
            eOrganizationSize = organizationSize;
        }

        public string OrganizationName { get; private set; }

        public OrganizationSize eOrganizationSize { get; private set; }
    }
}
