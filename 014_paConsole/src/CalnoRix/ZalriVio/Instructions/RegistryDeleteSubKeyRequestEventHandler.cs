/*
 * Registry write handler that adds nothing to RegistryWriteRequestEventHandler, so it keeps the
 * base bag and behaviour.
 */
using CalnoRix.ZalriVio.Actions.Workers.DriversAdvanced;

namespace CalnoRix.ZalriVio.Instructions
{
	public class RegistryDeleteSubKeyRequestEventHandler : RegistryWriteRequestEventHandler
	{
		public RegistryDeleteSubKeyRequestEventHandler():
			base()
		{ }

	}
}
