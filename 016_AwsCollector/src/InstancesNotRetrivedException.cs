/*
 * An exception carrying a message and an inner exception, with no members of its own.
 */
using System;

namespace AwsCollector
{
    public class InstancesNotRetrivedException : Exception
    {
        public InstancesNotRetrivedException(string msg, Exception inner)
            : base(msg, inner)
        {

        }
    }
}
