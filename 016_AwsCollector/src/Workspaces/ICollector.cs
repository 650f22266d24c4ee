/*
 * Declares a collector contract with start and stop control and an awaitable state refresh.
 */
namespace AwsCollector.Workspaces
{
	using System.Collections.Concurrent;
	using Amazon;
	using Amazon.Runtime;
	using Amazon.WorkSpaces;
	using Amazon.WorkSpaces.Model;
	using Amazon.CloudWatch;
	using Amazon.CloudWatch.Model;
	using Catalogs;
	using Newtonsoft.Json;
	using System.Threading.Tasks;
	using CalnoRix.ZalriVio.ValvaRex.Contracts;

    public interface ICollector
	{
		void Start();
		void Stop();
		Task UpdateStateAsync();
	}
}
