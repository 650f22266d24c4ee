/*
 * Holds one static version value, kept as a writable public field.
 */
using System;
using ZalriVio.EuemIncidents.BusinessEntities;
using Lorlevo2.SmartScriptsLib;

namespace A
{
    internal class UHA
    {
       
        public static Version R = new Version("9.2.5.544");  //assembly version
   
      
    }
}
