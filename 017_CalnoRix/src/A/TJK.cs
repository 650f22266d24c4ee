using Dashboards.Shared;

namespace A
{
	/// <summary>
	/// Interface that represent a log configuration.
	/// </summary>
	internal interface TJK
	{
		/// <summary>
		/// Enables trace log.
		/// </summary>
		void M();

		/// <summary>
		/// Enables debug log.
		/// </summary>
		void N();
	}
}
