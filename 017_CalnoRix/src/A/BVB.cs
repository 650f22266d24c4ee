/*
 * Contract with one parameterless method returning a float.
 */
namespace A
{
	internal interface BVB
	{
		float T();
	}
}
