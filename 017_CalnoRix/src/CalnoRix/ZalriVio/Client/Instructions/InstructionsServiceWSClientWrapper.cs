/*
 * Implements IInstructionsService by building a new SOAP proxy for every call and disposing it
 * when the call returns. The proxy gets Address, DefaultTimeout and the default credentials. When
 * the web services controller holds ServiceCredentials, those replace the default credentials.
 * Because the timeout and credentials are read each time a proxy is built, changing them affects
 * only later calls. Exceptions from the remote service pass straight to the caller.
 */
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    public class InstructionsServiceWSClientWrapper : CalnoRix.ZalriVio.WsWrapper, CalnoRix.ZalriVio.Instructions.IInstructionsService
    {
        private int _defaultTimeout;

        public InstructionsServiceWSClientWrapper(string address) {
            Address = address;
            // The proxy timeout is in milliseconds, so 10,000,000 is about 10,000 seconds, roughly
            // 2.8 hours.
            DefaultTimeout = 10000000;
        }

        private InstructionsServiceWSClient _getProxy() {
            var client = new InstructionsServiceWSClient(); ;
            client.Url = Address;
            client.UseDefaultCredentials = true;
            client.Timeout = DefaultTimeout;


            // Explicit credentials, when the controller holds them, take the place of the default
            // credentials set above.
            if (Core.Services.WebServicesController.Controller.ServiceCredentials != null) {
                client.Credentials = Core.Services.WebServicesController.Controller.ServiceCredentials;
            }

            return client;
        }

        public int DefaultTimeout {
            get { return _defaultTimeout;  }
            set { _defaultTimeout = value; }
        }

        public GetConfiguredInstructionsResponse GetConfiguredInstructions(GetConfiguredInstructionsRequest request) {
            // The using block disposes the proxy even when the remote call throws.
            using (var proxy = _getProxy())
            {
                return proxy.GetConfiguredInstructions(request);
            }
        }

        public SaveConfiguredInstructionsResponse SaveConfiguredInstructions(SaveConfiguredInstructionsRequest request)
        {
            using (var proxy = _getProxy())
            {
                return proxy.SaveConfiguredInstructions(request);
            }
        }

        public BuildUrlResponse BuildUrlForInstruction(BuildUrlRequest request) {
            using (var proxy = _getProxy()) {
                return proxy.BuildUrlForInstruction(request);
            }
        }

        public BuildUrlForSolveResponse BuildUrlForSolve(BuildUrlForSolveRequest request) {
            using (var proxy = _getProxy()) {
                return proxy.BuildUrlForSolve(request);
            }
        }

        public override bool CheckConnection() {
            using (var proxy = _getProxy()) {
                return proxy.CheckConnection();
            }
        }

    }
}
