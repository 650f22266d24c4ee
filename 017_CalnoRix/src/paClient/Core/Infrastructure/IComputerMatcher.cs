/*
 * Predicate that decides whether a computer name matches a rule held by the implementation.
 */
namespace paClient.Core.Infrastructure
{
	internal interface IComputerMatcher
	{
		bool IsMatch(string computerName);
	}
}
