/*
 * Registry read handler adding nothing to RegistryReadRequestEventHandler, so base bag and
 * behaviour apply unchanged.
 */
using CalnoRix.ZalriVio.Actions.Workers.DriversAdvanced;

namespace CalnoRix.ZalriVio.Instructions
{
	public class RegistryGetValuesRequestEventHandler : RegistryReadRequestEventHandler
	{
		public RegistryGetValuesRequestEventHandler() :
			base()
		{ }
	}
}
