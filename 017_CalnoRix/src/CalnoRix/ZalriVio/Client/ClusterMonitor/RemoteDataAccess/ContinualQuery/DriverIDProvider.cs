/*
 * Decides whether a newly reported driver ID should replace the current one, ordering IDs by
 * ordinal string comparison and logging each decision.
 */
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation;
using System;
using ClusterGateway.ResultCache;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
	public class DriverIDProvider : IDriverIDResolver<string>
	{
		private readonly ILogger TheLog = new QueryLogger(log4net.LogManager.GetLogger("DriverIDProvider"), false);

		public bool ShouldChangeDriverID(string currDriverID, string newDriverId)
		{
			// With no current ID, any new value is accepted, even null or empty.
			if (!String.IsNullOrEmpty(currDriverID))
			{
				if (String.IsNullOrEmpty(newDriverId))
				{
					TheLog.Error("function=TryUpdateDriverID currDriverID=" + currDriverID + " newDriverId =" + newDriverId + " state=driverIdIsNull");
					return false;
				}

				// Only a strictly greater ID wins: current "abc" against new "abd" compares
				// negative and returns true, while equal IDs compare as zero and keep the current
				// one.
				if (String.Compare(currDriverID, newDriverId, StringComparison.Ordinal) >= 0)//  if (currDriverID >= newDriverId)
				{
					TheLog.Debug("function=TryUpdateDriverID currDriverID=" + currDriverID + " driverId=" + newDriverId + " state=NoChange");
					return false;
				}
			}

			TheLog.Debug("function=TryUpdateDriverID driverId=" + newDriverId + " state=NewDriverID");
			return true;
		}
	}

}
