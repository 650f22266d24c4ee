/*
 * Reads a value from a model by property path, given as one string or as segments.
 */
using System.Collections.Generic;
namespace ZalriVio.Auditing.Interfaces
{
    public interface IPropertyAccessor<TModel>
    {
        object GetPropertyValue(TModel model, string propertyPath);

        object GetPropertyValue(TModel model, IEnumerable<string> propertyPath);
    }
}
