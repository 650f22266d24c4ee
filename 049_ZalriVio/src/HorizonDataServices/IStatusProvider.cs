/*
 * Contract for fetching a LicenseInfo2 status asynchronously, with no arguments.
 */
using System.Threading.Tasks;

namespace HorizonDataServices
{
	internal interface IStatusProvider
	{
		Task<LicenseInfo2> FetchStatus();
	}
}
