/*
 * Sets the action's Command property to the screenshot command and runs the base creation logic,
 * but only when GetActionProperties succeeds; the title is fixed.
 */
namespace CalnoRix.ZalriVio.Instructions.AWS
{
	public class GetScreenshotInstanceEventHandler : AWSActionEventHandler
	{
		public GetScreenshotInstanceEventHandler(): base(){}

		public override void OnActionCreated(CalnoRix.ZalriVio.Client.ActionCreatedEventArgs e)
		{
			if (GetActionProperties(e) == false)
			{
				return;
			}

			e.Action.SetProperty("Command",AWSActionEventHandler.GetScreenshotCommand);

			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId)
		{
			return "Get Instance Screenshot";
		}
	}
}
