/*
 * Reports a load figure as a float; its unit and range are left to implementations.
 */
namespace paClient.Core.Infrastructure
{
	internal interface ILoadProvider
	{
		float GetLoad();
	}
}
