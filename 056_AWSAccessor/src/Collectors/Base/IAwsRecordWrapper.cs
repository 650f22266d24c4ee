/*
 * Exposes a record's read-only string GUID alongside a separate, settable Guid value.
 */
using System;

namespace AwsAccessor.Collectors.Base
{
    public interface IAwsRecordWrapper
    {
        String GUID { get; }

        Guid CreatedGUID { get; set; }
    }
}
