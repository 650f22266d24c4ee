/*
 * Gives lookup-only access to a ClientAgentCollection, holding the same instance, so agents added
 * or removed through the original show up here. Both lookups go through the collection's locked
 * TryGetValue.
 */
using System;

namespace CalnoRix.ZalriVio.Client
{
    public class ReadOnlyClientCollection
    {
        private ClientAgentCollection clients;
        
        public ReadOnlyClientCollection(ClientAgentCollection clients)
        {
            this.clients = clients;
        }

        public paClientCommAgent this[Guid key]
        {
            get
            {
                paClientCommAgent oClient;
                if (clients.TryGetValue(key, out oClient))
                {
                    return oClient;
                }

                // An unknown Guid gives null rather than throwing.
                return null;
            }
        }

        public bool TryGetValue(Guid key, out paClientCommAgent client)
        {
            return clients.TryGetValue(key, out client);
        }
    }
}
