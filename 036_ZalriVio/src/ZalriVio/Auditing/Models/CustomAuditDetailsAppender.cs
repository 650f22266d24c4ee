/*
 * Compares the modified and original models, returning extra details and a changed flag.
 */
using System.Collections.Generic;
namespace ZalriVio.Auditing.Models
{
    public delegate IDictionary<string, object> CustomAuditDetailsAppender<TModel>(TModel modified, TModel original, out bool hasChanges);
}
