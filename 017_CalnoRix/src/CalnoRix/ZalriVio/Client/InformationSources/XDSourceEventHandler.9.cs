/*
 * Turns one XenDesktop application instance record into named values for reporting, as the
 * Tuple<string, object> pairs that the reporter methods accept.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
	public partial class XDSourceEventHandler: AgentsManagement.InformationSources.BackwardCompatibilitySupport, IExtensionSourceEventHandler
	{
		private sealed class ApplicationInstanceContext
		{
			public paXDApplicationInstanceRecord Record;
			public Func<DateTime?> EndDateProvider;

			/// <summary>
			/// Fields that are missing or of another type become null through the as-casts. GUIDs
			/// use the hyphenated D format, and dates are converted to UTC and written in the
			/// sortable u format ending in Z. EndDateProvider is invoked on every build and must
			/// not be null.
			/// </summary>
			internal Tuple<string, object>[] BuildArgs()
			{
				return new Tuple<string, object>[]
					{
						Tuple.Create<string, object>("recordId", Record.ID),
						Tuple.Create<string, object>("connectionId", Record["XDSiteGuid"] as string),
						Tuple.Create<string, object>("sessionKey", (Record["xdInstanceSessionKey"] as Guid?)?.ToString("D")),
						Tuple.Create<string, object>("applicationName", Record.ObjectName),
						Tuple.Create<string, object>("applicationId", (Record["xdInstanceApplicationId"] as Guid?)?.ToString("D")),
						Tuple.Create<string, object>("applicationInstanceId", Record["xdInstanceInstanceID"] as long?),
						Tuple.Create<string, object>("startDate", (Record["xdInstanceStartDate"] as DateTime?)?.ToUniversalTime().ToString("u")),
						Tuple.Create<string, object>("endDate", EndDateProvider()?.ToUniversalTime().ToString("u")),
					};
			}
		}
	}
}
