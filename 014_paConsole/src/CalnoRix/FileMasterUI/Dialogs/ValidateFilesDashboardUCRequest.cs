namespace CalnoRix.FileMasterUI.Dialogs
{
    /// <summary>
    /// Asks a files dashboard page whether its input lets the wizard go on; the pages judge their
    /// own controls, so the request carries nothing.
    /// </summary>
    public class ValidateFilesDashboardUCRequest
    {
    }
}
