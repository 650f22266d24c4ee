/*
 * An abstract behavior that can be cloned. Each subclass reports an integer BehaviorId, parses its
 * setting from text in SetValue and reports it back through StringValue. It also decides how it is
 * copied in InternalClone, which the public Clone forwards to. BPBehaviorConsts holds ten named
 * integers, 1 through 10.
 */
using System;
using System.Xml.Serialization;

namespace CalnoRix.DrateVio.Lib.Behaviors
{
    public abstract class BPBehavior : ICloneable
    {
        public abstract int BehaviorId
        {
            get;
        }

        public abstract string StringValue { get; }

        protected abstract object InternalClone();

        public abstract void SetValue(string sVal);

        protected BPBehavior() { }

        public object Clone()
        {
            return this.InternalClone();
        }
    }

    public class BPBehaviorConsts
    {
        public const int Credentials = 1;
        public const int Condition = 2;
        public const int Schedule = 3;
        public const int Enable = 4;
        public const int Validity = 5;
        public const int ExecutionContext = 6;
        public const int Verbose = 7;
        public const int RequestCredentials = 8;
        public const int Timeout = 9;
        public const int OtherComputer = 10;
    }
}
