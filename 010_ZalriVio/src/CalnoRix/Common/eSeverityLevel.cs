/*
 * Six severity levels valued by order, from None 0 to Resolved 5.
 */
namespace CalnoRix.Common
{
    public enum eSeverityLevel
    {
        None, Normal, Warning, Error, Advanced, Resolved
    }
}
