/*
 * Runs the connection check of a subclass and turns its outcome into an AwsTestConnectionResult.
 * Subclasses implement RunTest against _config; TestConnection catches what RunTest throws. EC2
 * errors get fixed messages for two error codes, and every other exception reports its own
 * message.
 */
using System;
 using Amazon.EC2;
 using AwsCollector.Models;
 using log4net;

namespace AwsCollector
{
    public abstract class BaseAwsConnectionService
    {
        private static readonly ILog Logger = LogManager.GetLogger("BaseAwsConnectionService");

        /// <summary>
        /// Shared with subclasses, which pass it to AwsClientFactory.
        /// </summary>
        protected readonly AWSClientConfig _config;
        public BaseAwsConnectionService(AWSClientConfig config)
        {
            _config = config;
        }

        public AwsTestConnectionResult TestConnection()
        {
            AwsTestConnectionResult result = new AwsTestConnectionResult();
            try
            {
                Logger.Debug("Testing Connection.");
                bool testResult = RunTest();
                result.ResultMessage = "Connection OK.";
                result.Connected = true;
            }
            catch (AmazonEC2Exception ex)
            {
                // Error codes other than these two leave ResultMessage unset here.
                if (ex.ErrorCode.Equals("AuthFailure"))
                {
                    result.ResultMessage = "The provided credentials could not be validated";
                }
                else if (ex.ErrorCode.Equals("UnauthorizedOperation"))
                {
                    result.ResultMessage = "Insuffecient permissions for this connection";
                }

                // Joins the outer and inner messages on separate lines; the inner part is empty
                // when there is no inner exception.
                string exceptionLog = string.Format(@"Error at TestConnection:
 {0} 
 {1}", ex.Message, ex.InnerException?.Message ?? String.Empty);
                string errorLog = string.Format(@"Error Code: {0}, StatusCode: {1}, Message: {2}", ex.ErrorCode, ex.StatusCode, exceptionLog);

                Logger.Error(errorLog);
                result.Connected = false;
            }
            catch (Exception ex)
            {
                Logger.Error($@"{ ex.Message}
{ex.InnerException?.Message ?? String.Empty}");
                result.ResultMessage = ex.Message;
                result.Connected = false;
            }

            // Exceptions from RunTest are caught above, so failures come back as a result with
            // Connected false rather than as an exception.
            return result;
        }

        public abstract bool RunTest();
    }
}
