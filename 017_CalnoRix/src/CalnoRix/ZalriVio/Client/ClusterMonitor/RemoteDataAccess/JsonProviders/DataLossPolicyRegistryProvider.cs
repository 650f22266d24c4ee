/*
 * Reads the data-loss policy from the registry once, at construction, and exposes it as two
 * settable properties: a timeout for complete data and an acceptable loss percentage.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
	public class DataLossPolicyRegistryProvider : IDataLossPolicyProvider
	{
		int m_AcceptableDataLossPercentage;
		TimeSpan m_TimeoutForCompleteData = TimeSpan.Zero;

		public DataLossPolicyRegistryProvider()
		{
			// If the key is absent, both settings keep their default of zero.
			using (var key = Microsoft.Win32.Registry.Users.OpenSubKey(@"S-1-5-20\Software\CalnoRix\ZalriVio\MonitorSvc\DataLoss"))
			{
				if (key != null)
				{
					// The fallback of 0 means a missing value gives a zero timeout.
					// Convert.ToInt32 throws on a value that is not numeric.
					var value = key.GetValue("TimeoutForCompleteDataInSec", 0);
					if (value != null)
					{
						var timeoutSeconds = Convert.ToInt32(value);
						TimeoutForCompleteData = TimeSpan.FromSeconds(timeoutSeconds);
					}
					value = key.GetValue("AcceptableDataLossPercentage", 0);
					if (value != null)
					{
						AcceptableDataLossPercentage = Convert.ToInt32(value);
					}
				}
			}
		}
		public TimeSpan TimeoutForCompleteData
		{
			get => m_TimeoutForCompleteData;
			set { m_TimeoutForCompleteData = value; }
		}

		public int AcceptableDataLossPercentage
		{
			get => m_AcceptableDataLossPercentage;
			set { m_AcceptableDataLossPercentage = value; }
		}
	}
}
