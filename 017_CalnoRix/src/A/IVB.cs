/*
 * Contract with one method that takes a name and returns a bool.
 */
namespace A
{
	internal interface IVB
	{
		bool W(string name);
	}
}
