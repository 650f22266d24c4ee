/*
 * Holds one shared version number in a public static field that callers can replace.
 */
using System;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.Security.Cryptography;
namespace A
{
    class SMQ
    {
        public static System.Version Z = new System.Version("9.2.0.733");
    }

}
