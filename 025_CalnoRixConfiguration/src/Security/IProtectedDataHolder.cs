/*
 * Objects that protect or restore their own data using a supplied renderer.
 */
namespace CalnoRix.Configuration.Security
{
	public interface IProtectedDataHolder
	{
		void PrepareForSubmission(IDataRenderProvider renderer);
		void ParseProtectedData(IDataRenderProvider renderer);
	}
}
