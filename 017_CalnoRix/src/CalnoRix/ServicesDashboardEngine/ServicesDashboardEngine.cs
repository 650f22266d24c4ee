/*
 * Holds the event-argument and result types used to report service queries and service actions per
 * ProviderDescriptor. The constructors of EngineServiceInfo and GetServicesResults create their
 * dictionaries, so new results start with empty collections rather than null.
 */
using System;
using System.Collections.Generic;
using Dashboards.Shared;
using CalnoRix.ServicesDashboardShared;
using CalnoRix.Collections;

namespace CalnoRix.ServicesDashboardEngine
{
    /// <summary>
    /// Carries the exception raised for a provider together with that provider's descriptor.
    /// </summary>
    public class MachineUnavailableEventArgs : EventArgs
    {
        public MachineUnavailableEventArgs(System.Exception oException, ProviderDescriptor ProviderDescriptor)
        {
            Exception = oException;
            Descriptor = ProviderDescriptor;

        }
        public System.Exception Exception { get; set; }
        public ProviderDescriptor Descriptor { get; set; }
        

    }

    public class ServicesRetrievedEventArgs : EventArgs
    {
        public ServicesRetrievedEventArgs(GetServicesResults results)
        {
            Results = results;
        }
        public GetServicesResults Results { get; set; }
    }

    /// <summary>
    /// Holds per-provider action results in a SynchronizedDictionary, along with a message and the
    /// operation code.
    /// </summary>
    public class ActionCompletedEventArgs : EventArgs
    {
        public ActionCompletedEventArgs(SynchronizedDictionary<ProviderDescriptor, ActionResultValue> results, string msg,
            ServiceProviderOperationCode code)
        {
            Results = results;
            Message = msg;
            Code = code;
        }

        public SynchronizedDictionary<ProviderDescriptor, ActionResultValue> Results { get; set; }
        public string Message { get; set; }

        public ServiceProviderOperationCode Code { get; set; }

    }


    /// <summary>
    /// Groups one service's data across providers, with one ServiceData entry per descriptor.
    /// </summary>
    public class EngineServiceInfo
    {
        public EngineServiceInfo()
        {
            Instances = new Dictionary<ProviderDescriptor, ServiceData>();
            // Starts as true, so an EngineServiceInfo that no caller has compared is treated as
            // having identical properties.
            IsPropertiesIdentical = true;
        }
        public Dictionary<ProviderDescriptor, ServiceData> Instances { get; set; }
        public string Name { get; set; }
        public bool IsPropertiesIdentical { get; set; }
    }


    /// <summary>
    /// Services are keyed by name, and Errors keeps one ActionResultValue for each provider that
    /// failed.
    /// </summary>
    public class GetServicesResults
    {
        public GetServicesResults()
        {
            Services = new Dictionary<string, EngineServiceInfo>();
            Errors = new Dictionary<ProviderDescriptor, ActionResultValue>();
        }

        public Dictionary<string, EngineServiceInfo> Services { get; set; }


        public Dictionary<ProviderDescriptor, ActionResultValue> Errors { get; set; }
    }

}
