/*
 * Blocking client proxy for a remote instructions service, built on StubbornWebClient. Each method
 * passes its operation name and request to the base Invoke and casts the first element of the
 * returned array to the expected response type. CheckConnection sends no parameters and unboxes
 * the result as a bool. No method catches errors, so any fault raised by Invoke or by a failed
 * cast reaches the caller.
 */
namespace CalnoRix.ZalriVio.Client.Instructions
{
	using CalnoRix.ZalriVio.Infra;
	using CalnoRix.ZalriVio.Instructions;

	using CalnoRix.Core.Serialization;
	using CalnoRix.Core.WebServices;


	using Newtonsoft.Json;

	using Polly;

	using log4net;

	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class InstructionsServiceWSClient : StubbornWebClient
	{
		public InstructionsServiceWSClient()
		{
		}

		public GetConfiguredInstructionsResponse GetConfiguredInstructions(GetConfiguredInstructionsRequest request)
		{
			// The operation name must match the service's operation exactly, because Invoke
			// dispatches by that string.
			object[] results = this.Invoke("GetConfiguredInstructions", new object[] {
												request});
			return ((GetConfiguredInstructionsResponse)(results[0]));
		}

		public SaveConfiguredInstructionsResponse SaveConfiguredInstructions(SaveConfiguredInstructionsRequest request)
		{
			object[] results = this.Invoke("SaveConfiguredInstructions", new object[] {
												request});
			return ((SaveConfiguredInstructionsResponse)(results[0]));
		}
		
		public BuildUrlResponse BuildUrlForInstruction(BuildUrlRequest request)
		{
			object[] results = this.Invoke("BuildUrlForInstruction", new object[] {
												request});
			return ((BuildUrlResponse)(results[0]));
		}
		
		
		public BuildUrlForSolveResponse BuildUrlForSolve(BuildUrlForSolveRequest request)
		{
			object[] results = this.Invoke("BuildUrlForSolve", new object[] {
												request});
			return ((BuildUrlForSolveResponse)(results[0]));
		}

		public bool CheckConnection()
		{
			// Sends an empty parameter array because the operation takes no request.
			object[] results = this.Invoke("CheckConnection", new object[0]);
			return ((bool)(results[0]));
		}
	}
}
