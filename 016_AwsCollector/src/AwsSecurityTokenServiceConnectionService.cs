/*
 * Checks that the configured credentials are accepted by AWS by calling GetCallerIdentity through
 * a client built by AwsClientFactory. Success returns true; any failure is logged and rethrown so
 * that TestConnection in the base class turns it into a result.
 */
using A;
using Amazon.SecurityToken;
using Amazon.SecurityToken.Model;
using AwsCollector.Models;
using log4net;
using System;
using System.Reflection;

namespace AwsCollector
{
    public class AwsSecurityTokenServiceConnectionService : BaseAwsConnectionService
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AwsSecurityTokenServiceConnectionService(AWSClientConfig config) : base(config) { }


        public override bool RunTest()
        {
            // Created outside the try, so errors from building the client reach the caller without
            // the warning below.
            AmazonSecurityTokenServiceClient STSClient = AwsClientFactory<AmazonSecurityTokenServiceClient>.CreateClient(_config);
            GetCallerIdentityRequest STSRequest = new GetCallerIdentityRequest();

            try
            {
                // The response is not read; success alone shows the call was accepted.
                GetCallerIdentityResponse STSResponse = STSClient.GetCallerIdentity(STSRequest);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to test connection to Workspaces: " + ex.Message);
                // Rethrows with the original stack, so the base class can sort the error.
                throw;
            }
        }
    }
}
