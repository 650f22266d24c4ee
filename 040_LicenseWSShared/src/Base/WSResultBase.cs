/*
 * Error codes for license requests and environment updates; None comes first in each enum, so a
 * default value means no error.
 */
using License.WS.Shared.DataContracts;

namespace License.WS.Shared.Base
{
	public enum LicenseErrors
	{
		None,
		EnvironmentIdIsNull,
		BadLicenseId
	}

	public enum InvalidEnvironmentUpdateErrors
	{
		None,
		EnvironmentWasUpdatedAfterInitialRetrieval
	}
}
