/*
 * Publishes the incident buffer's count and clear operations as a WCF service by forwarding each
 * call to an IIncidentsBuffer supplied at construction.
 */
using System;
using System.ServiceModel;
using CalnoRix.ZalriVio.Communication.Services;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    /// <summary>
    /// One shared instance serves concurrent calls off the synchronization context, so thread
    /// safety depends on the wrapped provider.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class IncidentsBufferManager : IIncidentsBuffer
    {
        private IIncidentsBuffer mBufferService;  

        public IncidentsBufferManager(IIncidentsBuffer provider)
        {
            mBufferService = provider;            
        }

        public int GetIncidentsBufferCount()
        {
            return mBufferService.GetIncidentsBufferCount();             
        }

        public void ClearIncidentsBuffer()
        {
            mBufferService.ClearIncidentsBuffer();
        }
    }
}
