/*
 * Holds proxy connection settings: an address, port, credentials and a mode. The constructor sets
 * all four, and each can be changed afterward.
 */
using System;
using System.Net;

namespace AwsCollector
{
    public  class Proxy
    {
        public Proxy(string ip, int port, ICredentials creds, ProxyType type)
        {
            this.IpAddress = ip;
            this.Port = port;
            this.Credentials = creds;
            this.Type = type;

        }
        public string IpAddress { get; set; }
        public int Port { get; set; }
        public ICredentials Credentials { get; set; }
        public ProxyType Type { get; set; }

        /// <summary>
        /// Distinguishes no proxy, the system's configured proxy, and settings given explicitly.
        /// </summary>
        public enum ProxyType{
            NoProxy,
            SystemProxySettings,
            Manual

        }
        
    }
}
