/*
 * Tests a WorkSpaces connection by asking for at most one workspace, and rethrows any failure to
 * TestConnection in the base class.
 */
using System;
using A;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.WorkSpaces.Model;
using AwsCollector.Models;
using log4net;
using System.Reflection;
using Amazon.WorkSpaces;

namespace AwsCollector
{
    public class AwsWorkspacesConnectionService : BaseAwsConnectionService
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AwsWorkspacesConnectionService(AWSClientConfig config) : base(config) { }


        public override bool RunTest()
        {
            // Built outside the try, so client creation errors skip the warning log.
            AmazonWorkSpacesClient workspacesClient = AwsClientFactory<AmazonWorkSpacesClient>.CreateClient(_config);

            //Run actual query to pull data containing only 1 item
            var wsRequest = new DescribeWorkspacesRequest() { Limit = 1 };
            try
            {
                // The response is ignored; only whether the call succeeds matters.
                DescribeWorkspacesResponse wsResponse = workspacesClient.DescribeWorkspaces(wsRequest);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to test connection to Workspaces: " + ex.Message);
                // A WorkSpaces service error is not an AmazonEC2Exception, so the base class
                // handles it in its general catch and reports its message.
                throw;
            }
        }

    }
}
