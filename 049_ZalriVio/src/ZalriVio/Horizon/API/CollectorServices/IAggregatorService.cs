/*
 * Contract for accumulating ViewData and reading the aggregate back, with an integer
 * AggregationStep.
 */
using ZalriVio.Horizon.API.Models;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.CollectorServices
{
	public interface IAggregatorService
	{
		Task AggregateData(ViewData data);
		Task<ViewData> GetAggregatedRecords();

		int AggregationStep { get; }
	}
}
