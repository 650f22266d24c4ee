/*
 * Delegate type for handlers that receive WarningEventArgs.
 */
namespace AzureCloud.API.Services
{
    public delegate void WarningEventHandler(object sender, WarningEventArgs e);
}
