/*
 * Background or foreground operation kind; the default value is BackgroundOperation.
 */
namespace CalnoRix.ZalriVio.CoreAdapter
{
    public enum OperationType
    {
        BackgroundOperation,
        ForegroundOperation
    }
}
