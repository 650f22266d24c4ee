/*
 * Contract that checks a trigger filter string and returns a ValidationResult.
 */
namespace CalnoRix.ZalriVio.Client.IcidentsTriggers.ServicesTriggerValidator
{
    public interface IFilterValidator
    {
        ValidationResult Validate(string triggerFilter);
    }
}
