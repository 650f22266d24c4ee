using System;
using System.Collections.Generic;
using System.Reflection;
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Rest;
using HorizonRestProvider.HorizonObjectsData;
using log4net;

namespace HorizonRestProvider
{
    /// <summary>
    /// Turns the application pools the client fetched into Application records, through the same
    /// converter the data collector uses.
    /// </summary>
    public class ApplicationsManager
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ApplicationConverter _converter = new ApplicationConverter();

        public Result<List<Application>> GetApplications(List<ApplicationPool> applicationPools)
        {
            var applications = new List<Application>();
            try
            {
                foreach (var applicationPool in applicationPools)
                {
                    var application = _converter.Convert(applicationPool);
                    if (application != null)
                    {
                        applications.Add(application);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to get applications-{ex}");
                return new Result<List<Application>> { IsSuccess = false, ErrorMessage = ex.Message, Data = applications };
            }

            return new Result<List<Application>> { IsSuccess = true, Data = applications };
        }
    }
}
