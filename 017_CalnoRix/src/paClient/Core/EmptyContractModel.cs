/*
 * Defines an internal class with no members, fields or behavior.
 */
namespace paClient.Core
{
	internal class EmptyContractModel
	{
	}
}
