/*
 * Builds an empty response of type T for a given configuration request.
 */
namespace CalnoRix.Configuration.Communicaton
{
	public interface IEmptyResponse<T>
	{
		T GenerateEmptyResponse(ConfigurationRequest request);
	}
}
