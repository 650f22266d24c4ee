/*
 * Contract with a string-returning method and one returning an SNN instance.
 */
namespace A
{
	internal interface HNN
	{
		string M();

		SNN N();
	}
}
