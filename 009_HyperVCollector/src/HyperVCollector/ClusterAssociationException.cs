/*
 * Defines an exception that carries a message plus two settable strings, an expected cluster and
 * an actual cluster, which callers fill in after construction.
 */
using System;
using System.Collections.Concurrent;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Principal;

namespace HyperVCollector
{
    public class ClusterAssociationException : Exception
    {
        string expectedCluster;
        string actualCluster;

        /// <summary>
        /// Passes the message to the base class; ExpectedCluster and ActualCluster stay null until
        /// assigned.
        /// </summary>
        public ClusterAssociationException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Stores any value, null included, without checks.
        /// </summary>
        public string ExpectedCluster
        {
            get
            {
                return expectedCluster;
            }

            set
            {
                expectedCluster = value;
            }
        }

        public string ActualCluster
        {
            get
            {
                return actualCluster;
            }

            set
            {
                actualCluster = value;
            }
        }
    }
}
