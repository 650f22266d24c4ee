using System;
using System.Collections.Generic;
using System.Linq;

namespace AzureCloud.API.Models.Costs
{
	/// <summary>
	/// Represents the Response of a request to generate a Cost Details Report
	/// </summary>
	public class GenerateCostDetailsReportAzureResponse : AzureResponse
	{
		/// <summary>
		/// Location and RetryAfter call Single(), which throws unless the header has exactly one
		/// value. A non-numeric Retry-After also makes Convert.ToInt32 throw.
		/// </summary>
		private const string HEADER_LOCATION = "Location";
		private const string HEADER_RETRY_AFTER = "Retry-After";

		/// <summary>
		/// Constructor of the <see cref="GenerateCostDetailsReportAzureResponse"/> class.
		/// </summary>
		public GenerateCostDetailsReportAzureResponse()
		{
		}

		/// <summary>
		/// Location header with the url to check the status. If includes Retry-After header use that
		/// header value as a delay to check the operation
		/// </summary>
		public string Location => Headers[HEADER_LOCATION].Single();

		/// <summary>
		/// Retry-After response header that indicates how long to wait before checking the status.
		/// It is included when the code is set to ACCEPTED and the Location Header is provided
		/// </summary>
		public int RetryAfter => Convert.ToInt32(Headers[HEADER_RETRY_AFTER].Single());

		/// <summary>
		/// Returns a list of <see cref="AzureBaseDataItem"/>s contained by this instance.
		/// It is used to build e.g. MOFs and to store data in DB. 
		/// </summary>
		/// <returns>The list of <see cref="AzureBaseDataItem"/>s contained by this instance</returns>
		public override IReadOnlyCollection<AzureBaseDataItem> GetItems()
		{
			// This response only carries the headers used to poll the report status, so it has
			// nothing to store.
			return new List<AzureBaseDataItem>();
		}
	}
}
