/*
 * Builds a string-keyed dictionary of Record objects from a ViewData.
 */
using ZalriVio.Horizon.API.Models;
using System.Collections.Generic;

namespace ZalriVio.Horizon.API
{
	public interface IRecordsFetcher
	{
		Dictionary<string, Record> GetAllRecords(ViewData data);
	}
}
