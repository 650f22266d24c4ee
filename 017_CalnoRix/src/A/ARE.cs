/*
 * Holds a configuration change request alongside its batch result.
 */
using ZalriVio.PowerShell.Configuration;

namespace A
{
	internal class ARE
	{
		public ARE()
		{
		}

		public ChangeConfigurationRequest Request { get; set; }

		public BatchResult Result { get; set; }
	}
}
