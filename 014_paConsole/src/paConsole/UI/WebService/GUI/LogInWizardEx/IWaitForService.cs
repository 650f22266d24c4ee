/*
 * A two-method contract to start and stop a wait, with no arguments.
 */
namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
	public interface IWaitForService
	{
		void StartWaiting();
		void StopWaiting();
	}
}
