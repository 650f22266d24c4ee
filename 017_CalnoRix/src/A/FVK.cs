using System.Security.Claims;

namespace A
{
	/// <summary>
	/// An interface for handling Kayros authentication.
	/// </summary>
	internal interface FVK
	{
		/// <summary>
		/// Builds the kayros authentication header.
		/// </summary>
		/// <param name="detachedToken">The detached token.</param>
		/// <param name="machineDetails">The machine details.</param>
		/// <returns>The kayros authentication header.</returns>
		string I(CalnoRix.ZalriVio.Client.FolderTreeSync.Models.MachineDetails machineDetails, string detachedToken);
	}
}
