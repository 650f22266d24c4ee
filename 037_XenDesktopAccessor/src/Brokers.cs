/*
 * Pairs a controller definition with its health info and meets IKeyedDef by delegating to the
 * health info, so Value must not be null when FetchKey is called.
 */
using CommonLibrary.CommonClass;
using XenDesktopAccessor.DataUnits;

namespace XenDesktopAccessor
{
    public class Brokers : IKeyedDef
    {
        public Brokers(InertControllerDefinition key, BrokerHealthInfo value)
        {
            this.Key = key;
            this.Value = value;
        }
        public InertControllerDefinition Key { get; private set; }
        public BrokerHealthInfo Value { get; private set; }
        public string FetchKey()
        {
            return this.Value.FetchKey();
        }

    }
}
