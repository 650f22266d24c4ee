/*
 * Groups one snapshot of collected Horizon data into string-keyed dictionaries, one per object
 * kind, together with an RDS timeout flag. Machines are held in two separate maps, Computers and
 * RDSComputers, although both use HorizonComputer.
 */
using System.Collections.Generic;
using ZalriVio.Horizon.API.Reps;

namespace HorizonCommon.HorizonObjects
{
	public class HorizonViewData
	{
		/// <summary>
		/// Creates all ten maps empty, so a fresh instance can be filled or read without null
		/// checks; the setters are public, though, and a caller can still replace a map.
		/// </summary>
		public HorizonViewData()
		{
			ConnectionServers = new Dictionary<string, HorizonConnectionServer>();
			Pools = new Dictionary<string, HorizonPool>();
			Applications = new Dictionary<string, HorizonApplication>();
			Farms = new Dictionary<string, HorizonFarm>();
			Computers = new Dictionary<string, HorizonComputer>();
			RDSComputers = new Dictionary<string, HorizonComputer>();
			Sessions = new Dictionary<string, HorizonSession>();
			Pods = new Dictionary<string, HorizonPod>();
			Uag = new Dictionary<string, HorizonUag>();
			UagNic = new Dictionary<string, HorizonUagNic>();
		}
		/// <summary>
		/// Default string keys compare case-sensitively, so ids that differ only in case become
		/// separate entries.
		/// </summary>
		public Dictionary<string, HorizonConnectionServer> ConnectionServers { get; set; }

		public Dictionary<string, HorizonPool> Pools { get; set; }

		public Dictionary<string, HorizonApplication> Applications { get; set; }

		public Dictionary<string, HorizonFarm> Farms { get; set; }

		public Dictionary<string, HorizonComputer> Computers { get; set; }

		public Dictionary<string, HorizonComputer> RDSComputers { get; set; }

		public Dictionary<string, HorizonSession> Sessions { get; set; }

		public Dictionary<string, HorizonPod> Pods { get; set; }

		public Dictionary<string, HorizonUag> Uag { get; set; }
		public Dictionary<string, HorizonUagNic> UagNic { get; set; }


		/// <summary>
		/// Not set by the constructor, so it starts as false.
		/// </summary>
		public bool IsRDSTimeout { get; set; }
	}
}
