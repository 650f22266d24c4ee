using System;

namespace CalnoRix.ZalriVio.Instructions
{
	public class AbortShutdownEventHandler : ShutdownBaseEventHandler
	{
		#region C'Tor


		/// <summary>
		/// Initializes new instance of <see cref="AbortShutdownEventHandler"/> class.
		/// </summary>
		public AbortShutdownEventHandler()
		{ }


		#endregion

		#region Public Methods


		/// <summary>
		/// Called when the Console side action has been created.
		/// </summary>
		/// <param name="e"><see cref="ActionCreatedEventArgs"/>Event arguments.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			// An abort is sent with shutdown option "a" and results always shown, whatever the
			// user picked; the base class then continues handling the action.
			int OperationCode = (int)MachineWindowsActionType.Abort_Shutdown;
			
			string shutdownOption = "a";
			int operationCode = OperationCode;

			e.Action.SetProperty("shutdownOption", shutdownOption);
			e.Action.SetProperty("operation", operationCode);
			e.Action.SetProperty("viewResults", true);


			base.OnActionCreated(e);
		}

		#endregion
	}
}
