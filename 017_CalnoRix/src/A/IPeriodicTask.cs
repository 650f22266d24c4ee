/*
 * Declares a unit of work with a Period and a synchronous Execute method.
 */
using System;

namespace A
{
    internal interface IPeriodicTask
    {
        TimeSpan Period { get; }

        void Execute();
    }
}
