/*
 * Shows a configuration error to the user by creating a new toast form and displaying the given
 * description under a fixed title.
 */
namespace paConsole.UI.ErrorHandling
{
    public static class ErrorHandlingHelper
    {
        public static void ShowToastConfigurationErrorMessage(string description)
        {
            UI.ToasPopMessage.frmToastMessage tstMsg = new UI.ToasPopMessage.frmToastMessage();
            tstMsg.ShowMessage("Configuration Error", description, false);
        }
    }
}
