/*
 * Declares adding a Func<bool> action paired with a syncObj object.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.Repositories
{
    public interface IActionsRepository
    {
        void Add(object syncObj, Func<bool> action);
    }
}
