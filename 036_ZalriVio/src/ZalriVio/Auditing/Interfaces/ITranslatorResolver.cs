/*
 * Maps a type to the audit value translator to use for it.
 */
using CalnoRix.Core.Auditing;

using System;

namespace ZalriVio.Auditing.Interfaces
{
    public interface ITranslatorResolver
    {
        IAuditValTRanlator Resolve(Type type);
    }
}
