/*
 * Defines platform values and a generic provider contract that checks credentials, applies
 * settings and start/stop control. It returns items keyed by string for a folder, either
 * synchronously or asynchronously.
 */
namespace AwsCollector
{
	using Newtonsoft.Json;
	using CalnoRix.ZalriVio.ValvaRex.Contracts;
	using System.Collections.Generic;
	using System.Timers;
	using System.Threading.Tasks;

	public enum AwsPlatforms
	{
		/// <summary>
		/// Linux is pinned to zero and the rest follow in declaration order, so reordering changes
		/// their numeric values.
		/// </summary>
		Linux = 0,
		Windows,
		WindowsSqlStd,
		WindowsSqlWeb,
		WindowsSqlEnterprise,
		SUSE,
		RHEL
	}

	public interface IAwsProvider<TAwsItem, TAwsFolder>
	{
		bool CheckConnection(string accessKey, string secretKey, out string resultMsg, out string accountId, Proxy proxy, string serviceUrl);
		void ChangeSettings(string accessKeyId, string secretKey, Proxy proxy, CUExternalCatalogs catalogs);
		void Start();
		void Stop();
		Dictionary<string, TAwsItem> GetData(TAwsFolder folder);
		Task<Dictionary<string, TAwsItem>> GetDataAsync(TAwsFolder folder);
	}
}
