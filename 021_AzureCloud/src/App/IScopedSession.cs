/*
 * A disposable session that narrows to a subscription scope and runs queries by scope.
 */
using System;

namespace App
{
    internal interface IScopedSession : IDisposable
    {
        IScopedSession ForSubscription(string scope);
        object Query(string scope);
    }
}
