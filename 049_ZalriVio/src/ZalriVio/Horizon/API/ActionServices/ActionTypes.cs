/*
 * Action names held as string constants. The action services pass strings like these to select an
 * operation. MachineActionService and SessionActionService write the same words as literals
 * instead of referring to these fields.
 */
namespace ZalriVio.Horizon.API.ActionServices
{
	public class ActionTypes
	{
		public const string Enable = "enable";
		public const string Disable = "disable";

		public const string EnableProvisioning = "enable-provisioning";
		public const string DisableProvisioning = "disable-provisioning";

		public const string EnterMaintenanceMode = "enter-maintenance";
		public const string ExitMaintenanceMode = "exit-maintenance";

		public const string Restart = "restart";
		public const string Recover = "recover";

		public const string Disconnect = "disconnect";
		public const string LogOff = "logoff";
		public const string LogOffForcibly = "logoffforcibly";
	}
}
