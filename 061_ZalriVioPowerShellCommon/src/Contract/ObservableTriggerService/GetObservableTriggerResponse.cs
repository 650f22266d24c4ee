/*
 * Plain response holding a table name with filter and folder lists; it carries no serialization
 * attributes.
 */
namespace ZalriVio.PowerShell.Common.Contract.ObservableTriggerService
{
    public class GetObservableTriggerResponse
    {
        public string Table { get; set; }
        public string[] Filters { get; set; }
        public string[] Folders { get; set; }
    }
}
