/*
 * Declares a single method returning a version as a float.
 */
namespace A
{
	internal interface IVersionProvider
	{
		float GetVersion();
	}
}
