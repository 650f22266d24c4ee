/*
 * Base class for one machine to be resolved; subclasses supply DoResolve and the conversion to a
 * result. Resolve wraps DoResolve to set the success flags and Description, and always reports
 * completion to the state. Flush copies the entry's progress into its bound DataRow.
 */
using System;
using System.Data;
using ZalriVio.ServiceDiscovery.Common.Types;
using log4net;
using CalnoRix.ZalriVio.Client.Query.Interfaces;

namespace CalnoRix.ZalriVio.Client.Query
{
    public abstract class ResolveEntry
	{
		public const string Done = "Done";
		public const string NOT_FULLY_SUPPORTED = "This Linux flavor is not fully supported and may cause missing or incorrect data. Please refer to Release Notes to learn what flavors and version are supported.";

		public string Name { get; set; }
		public string DnsName { get; set; }
		public string Description { get; set; }
		public string DomainDnsName { get; set; }
		public bool Succuess { get; set; }
		public bool Completed { get; set; }
		public DataRow DataRow { get; set; }

		/// <summary>
		/// Until Resolve finishes the status is Start. After that a failure gives Failed, the
		/// not-fully-supported message gives NotFullySupported, and anything else gives Succuess.
		/// </summary>
		public ResolveEntryStatus Status
		{
			get
			{
				if (Completed == false)
					return ResolveEntryStatus.Start;
				else if (Succuess == false)
					return ResolveEntryStatus.Failed;
                else if (Description.CompareTo(NOT_FULLY_SUPPORTED) == 0)
                {
                    return ResolveEntryStatus.NotFullySupported;
                }
			    return ResolveEntryStatus.Succuess;
			}
		}

        public void Flush(IResolveState state, bool completed)
		{
			DataRow["Description"] = Description;
			// Description is written on every flush so progress text shows. Status, DNS name and
			// the completed count are written only once, on the final flush.
			if (completed == false)
				return;

			DataRow["Status"] = Status;
			DataRow["DnsHostName"] = DnsName;
			state.IncreaseCompleted();
		}

		public virtual void Resolve(ResolveState state)
		{
			Completed = false;
			Succuess = false;

			try
			{
				DoResolve(state);
			    // A not-fully-supported warning set by DoResolve is kept rather than being
			    // replaced by "Done".
			    if (Description.CompareTo(NOT_FULLY_SUPPORTED) != 0)
			    {
			        Description = Done;
			    }
			    Succuess = true;
			}
			catch (Exception exp)
			{
				Succuess = false;
				// A failure's message becomes the Description that Flush shows.
				Description = exp.Message;
			}
			finally
			{// In any case when resolve this entry, notify the state when resolve is completed.
				Completed = true;
				state.EntryCompleted(this);
			}
		}

		public abstract ResultMachineInfo ToResultMachineInfo();
		public abstract void DoResolve(ResolveState state);
	}
}
