/*
 * Declares a formatter that turns one value into its text form for a given input column mapping.
 */
namespace CalnoRix.ZalriVio.Uploader
{
    public interface IActivityFormatter
    {
        string GetValueString(object value, InputColumnMap col);
    }
}
