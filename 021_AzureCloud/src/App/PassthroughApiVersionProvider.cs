using AzureCloud.API.Interfaces;

namespace App
{
	/// <summary>
	/// Always uses the default API version requested by the caller.
	/// </summary>
	internal sealed class PassthroughApiVersionProvider : IApiVersionProvider
	{
		/// <summary>
		/// Returns the input unchanged, even null, so the caller's default always decides.
		/// </summary>
		public string GetApiVersion(string defaultVersion)
		{
			return defaultVersion;
		}
	}
}
