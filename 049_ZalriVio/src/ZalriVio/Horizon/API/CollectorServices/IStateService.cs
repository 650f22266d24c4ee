/*
 * Contract for updating state from a ViewData instance.
 */
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API.CollectorServices
{
	public interface IStateService
	{
		void UpdateState(ViewData data);
	}
}
