using AzureCloud.API.Models;
using AzureCloud.API.Models.Costs.CostSourceItems;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace App
{
	/// <summary>
	/// Information about the job that generates a Cost Details Report with the actual costs of the current month
	/// </summary>
	internal class ReportRequest : BaseSourceItem
	{
		/// <summary>
		/// Generates a new instance of <see cref="ReportRequest"/>.
		/// </summary>
		public ReportRequest(string subscriptionId) : base(subscriptionId)
		{
		}

		/// <summary>
		/// Returns the data type associated with this collected data
		/// </summary>
		public override AzureDataType DataType => AzureDataType.RunCostDetailsReportGeneration;

		/// <summary>
		/// Gets the request body, built at each request for the month of that moment
		/// </summary>
		public string RequestBody => JsonConvert.SerializeObject(BuildCostDetailsReportParameter());

		/// <summary>
		/// Returns the Id of this collected data
		/// </summary>
		public override string Id => PathHelpers.JoinPaths(new[] { ParentId,
				"providers/Microsoft.CostManagement/generateCostDetailsReport" });

		/// <summary>
		/// Returns the parent Id of this collected data
		/// </summary>
		public override string ParentId => PathHelpers.JoinPaths(new[] { "subscriptions", SubscriptionId });


		/// <summary>
		/// Returns the key part of the Id that doesn't contain type name.
		/// </summary>
		protected override string GetKeyPartWithoutTypeName()
		{
			// Only the subscription makes up the key, so there is one report request per
			// subscription.
			return SubscriptionId;
		}

		private GenerateCostDetailsReportParams BuildCostDetailsReportParameter()
		{
			QueryTimePeriod queryTimePeriod = QueryTimePeriod.CurrentMonth;
			// The metric is sent as the enum member's name ("ActualCost"), not its numeric value.
			string costMetricType = System.Enum.GetName(typeof(ExportType), ExportType.ActualCost);
			return new GenerateCostDetailsReportParams
			{
				Metric = costMetricType,
				TimePeriod = new GenerateCostDetailsReportParams.TimePeriodData
				{
					Start = queryTimePeriod.from,
					End = queryTimePeriod.to
				}
			};
		}
	}
}
