/*
 * Runs one service request on a worker thread and records it as an auditing event. DownloadAsync
 * connects the proxy, runs the execution function against its client, checks the result,
 * disconnects, and then stores either the data or the caught exception. The finally block logs the
 * timing and a failure flag, updates the proxy's success flag and then sets the signal, so a
 * waiting caller can read DataResult or ErrorResult.
 */
using ZalriVio.WCFConnector.DataContracts.Extensions;
using CalnoRix.IServiceContracts;
using CalnoRix.Core.CalnoRix.CloudLogger;
using System;
using System.ServiceModel;
using UserManagement.DataContracts;
using System.Net;

namespace ZalriVio.WCFConnector.Engines
{
    public partial class LogInEngine : IDownloadOperation
    {
        private sealed partial class LogInRequest<T> where T : BaseResponse
        {
            internal void DownloadAsync(object state)
            {
                var request = new CloudEventEntry
                {
                    CategoryId = (int)CloudEventCategoriesNames.Auditing,
                    EventId = (int)op,
                    StartTime = DateTime.Now
                };

                try
                {
                    try
                    {
                        _serviceProxy.Connect();
                    }
                    catch (WebException ex)
                    {
                        // A WebException is swallowed only when HandleSocketException returns
                        // true; otherwise it is rethrown and ends up in ErrorResult.
                        if (!_serviceProxy.HandleSocketException(ex))
                            throw;
                    }

                    var result = _executionFunction(_serviceProxy.Client);

                    _serviceProxy.CheckResult(result);

                    try
                    {
                        _serviceProxy.Disconnect();
                    }
                    catch (WebException ex)
                    {
                        if (!_serviceProxy.HandleSocketException(ex))
                            throw;
                    }

                    // DataResult is set only after CheckResult and Disconnect both succeed, so a
                    // failure in either leaves only ErrorResult populated.
                    DataResult = result;
                }
                catch (Exception ex)
                {
                    ErrorResult = ex;
                }
                finally
                {
                    var isRequestFailed = ErrorResult != null;

                    request.EndTime = DateTime.Now;
                    // Failure flag stored as 1 when the request failed and 0 when it succeeded.
                    request.NumAttribute1 = Convert.ToInt32(isRequestFailed);
                    try
                    {
                        // Logging errors are ignored so that the flag update and the signal below
                        // still run.
                        CalnoRix.Services.ServiceDirector.GetService<CalnoRix.Core.CalnoRix.CloudLogger.ICloudLogger>().Log(request);
                    }
                    catch
                    {
                    }

                    // The |= keeps the flag true once any request on this proxy has succeeded; a
                    // later failure does not clear it.
                    _serviceProxy.EstablishedSuccessfulConnection |= !isRequestFailed;
                    // Set last, after both results and the flag are written, so a waiter never
                    // sees them half-written.
                    _Asyncsignal.Set();
                }
            }
        }
    }
}
