/*
 * Defines an exception that carries an interaction failure reason, two argument carriers, and two
 * single-instance WCF services that work on them. ActionArgumentService resolves a named argument
 * value from a record. When the record's entity type differs from the requested one, it forwards
 * the request to the first related remote entity of that type. ActionService passes remote actions
 * to an actions manager built for the caller's user scope and origin, and writes action output to
 * the event log. It also keeps an in-memory map of ActionArgs keyed by record ID.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.ZalriVio.Client.Global.DataContracts;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Instructions;
using CalnoRix.ZalriVio.Client.Licensing;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.DataContracts;
using CalnoRix.ZalriVio.Client.UI.DataContracts;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Components;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Infrastructure;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.Actions;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.ZalriVio.UI.Extesnsions;
using CalnoRix.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Timers;
using CalnoRix.ZalriVio.Instructions.SBA;

namespace ZalriVio.ClusterMonitor
{
	#region InteractionFailureException
	public class InteractionFailureException : Exception
	{
		/// <summary>
		/// The exception message is the reason's name, and the optional MasterClaim and inner
		/// exception travel with it.
		/// </summary>
		public InteractionFailureException(InteractionFailReason reason, MasterClaim perception = null, Exception inner = null)
			:base(reason.ToString(), inner)
		{
			ErrorCode = reason;
			Perception = perception;
		}
		
		public InteractionFailReason ErrorCode { get; private set;}
		public MasterClaim Perception {get; private set;}
	}
	#endregion
	#region ActionArgs
	public class ActionArgs
	{
		public string InstructionID { get; set; }
		public string RecordID { get; set; }
		public eEntityType TargetEntityType { get; set; }
		public string MonitorID { get; set; }
		/// <summary>
		/// Set once by the private constructor, so it records when this instance was created;
		/// IsEqual relies on it.
		/// </summary>
		public DateTime CurrentTime { get; }
		public uint Timeout { get; set; }
		public eEntityType InputEntityType { get; set; }
		public SbaActionParameters SbaActionParameters { get; set; }
		public List<SBAArgumentDescriptor> SBAArguments { get; set; }
		public UserScope UserScope { get; set; }
        public string Origin { get; set; }
        /// <summary>
        /// Being private, this constructor makes outside code build instances through
        /// CreateActionArgs.
        /// </summary>
        private ActionArgs()
		{
			CurrentTime = DateTime.Now;
		}
		
		/// <summary>
		/// Two instances match only when both creation time and InstructionID agree; every other
		/// property is ignored, and null never matches.
		/// </summary>
		public bool IsEqual(ActionArgs args)
		{
			if (args == null) { return false;}
			if (CurrentTime == args.CurrentTime && InstructionID == args.InstructionID) { return true;}
			return false;
		}
		
		/// <summary>
		/// RecordEntityType is stored as InputEntityType, while Timeout, SBAArguments, UserScope
		/// and Origin stay at their defaults for the caller to fill in.
		/// </summary>
		public static ActionArgs CreateActionArgs(string InstructionID, SbaActionParameters SBAParams, string MonitorID, eEntityType TargetEntityType, string RecordID, eEntityType RecordEntityType)
		{
			return new ActionArgs
			{
				InstructionID = InstructionID,
				SbaActionParameters = SBAParams,
				MonitorID = MonitorID,
				TargetEntityType = TargetEntityType,
				RecordID = RecordID,
				InputEntityType = RecordEntityType
			};
		}
	}
	#endregion
	#region ArgumentResolverArgs
	public class ArgumentResolverArgs
	{
		public string MonitorID { get; set; }
		public string RecordID { get; set; }
		public eEntityType RecordEntityType { get; set; }
		public eEntityType ArgumentEntityType { get; set; }
		public string ArgumentName { get; set; }
		public string ArgumentValue { get; set; }
		/// <summary>
		/// A fresh GUID per instance, fixed after construction.
		/// </summary>
		public string GUID {get; private set;}
		/// <summary>
		/// Stays 0 until GetActionArgument reads the value from a local record, where it becomes 1.
		/// </summary>
		public byte Success {get; set;}

        private ArgumentResolverArgs()
		{
			GUID = Guid.NewGuid().ToString();
		}
		
		public static ArgumentResolverArgs CreateArgumentResolverArgs(string monitorID, string recordID, eEntityType recordEntity, string argumentName, eEntityType argumentEntity)
		{
			return new ArgumentResolverArgs
			{
				MonitorID = monitorID,
				RecordID = recordID,
				RecordEntityType = recordEntity,
				ArgumentName = argumentName,
				ArgumentEntityType = argumentEntity,
                Success = 0
			};
		}
	}
	#endregion
	#region ActionArgService
	/// <summary>
	/// One service object handles all calls, concurrently and outside any synchronization context.
	/// </summary>
	[ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public class ActionArgumentService : IActionArgumentService
	{
		MonitorCluster MasterController = null;
		IRecordsDB paRecordsDB = null;
		
		public ActionArgumentService(MonitorCluster cluster)
		{
			MasterController = cluster;
			if (MasterController != null)
			{
				paRecordsDB = MasterController.DBCatalog["Main"];
			}
		}
		
		static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Fetches the record from the table named after RecordEntityType. If its type matches
		/// ArgumentEntityType, the named property is read here. Otherwise, related entities of that
		/// type are looked up in both directions and the request is forwarded. The args come back
		/// unchanged when RecordID is empty, the record is missing, or no relations are found.
		/// </summary>
		public ArgumentResolverArgs GetActionArgument(ArgumentResolverArgs args)
		{
			if(args == null ||
			   string.IsNullOrEmpty(args.RecordID))
			{ return args;}
			
			paConsoleEngine engine = ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;
			
			paRecord _record = engine.RecordsDB.GetRecord(ZalriVioSchema.EntityTypeToTableName(args.RecordEntityType), args.RecordID);
			
			if ( _record != null )
			{
				if (_record.EntityType != args.ArgumentEntityType)
				{
					IRelatedEntitiesProvider provider = engine.GetProvider<IRelatedEntitiesProvider>() as IRelatedEntitiesProvider;
					CalnoRix.ZalriVio.Client.Records.RemoteRelations.RemoteRelation relMap = null;
					
					try
					{
						relMap = provider.GetRemoteRelatedEntities(_record, EntityTypeSet.For(args.ArgumentEntityType), RelationTraversalModes.UpAndDown);
					} catch (Exception e)
					{
						string extra = "Exception thrown on Record " + _record.ID + " RecordEntity = " + _record.EntityType.ToString() + " TargetType = " + args.ArgumentEntityType.ToString();
						log.Error(extra);
						// The failure is logged with the record ID and both entity types, then
						// rethrown with the original as inner exception.
						throw new Exception(extra, e);
					}
					
					if ( relMap != null )
					{
						if ( relMap.Nodes2IDs.Count > 0 )
						{
							// The forwarded request describes the related entity, so its entity
							// type and ID replace the original ones.
							args.RecordEntityType = relMap.InputEntityType;
							foreach ( string key in relMap.Nodes2IDs.Keys )
							{
                                // No MULTI support as yet
                                    foreach ( string remoteID in relMap.Nodes2IDs[key] )
                                    {
                                        args.RecordID = remoteID;
                                        return ActionForwarder.ForwardActionArgument(key, args);
                                    }
							}
						}
					}
				} else
				{
					// The property is looked up by ArgumentName and its value is converted to
					// text.
					args.ArgumentValue = _record.Properties[args.ArgumentName].Value.ToString();
					args.Success = 1;
				}
			}
			
			return args;
		}
	}
	#endregion
	#region ActionService
	[ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public class ActionService : IActionService
	{
		MonitorCluster MasterController = null;
		IRecordsDB paRecordsDB = null;
		ISystem ZalriVioSystem = null;
		/// <summary>
		/// Holds at most one ActionArgs per record ID.
		/// </summary>
		Dictionary<string, ActionArgs> ActionArgsQueue = null;
		
		public ActionService(MonitorCluster cluster, ISystem system)
		{
			MasterController = cluster;
			if (MasterController != null)
			{
				paRecordsDB = MasterController.DBCatalog["Main"];
			}
			
			// The field starts as null, so each service instance gets its own empty dictionary
			// here.
			if (ActionArgsQueue == null)
			{
				ActionArgsQueue = new Dictionary<string, ActionArgs>();
			}
            ZalriVioSystem = system;
		}
		public void AcceptRemoteActions(ActionArgs args)
		{
			if(args == null ||
			   string.IsNullOrEmpty(args.RecordID))
			{ return;}
			// Args without a RecordID are dropped silently; the rest are queued as an operation on
			// a manager scoped to the caller's UserScope and Origin.
			ZalriVioSystem.CreateActionsManager(args.UserScope, args.Origin).AddOperation(args);
		}
		
		public void AcceptRemoteActionsEx(ActionArgs args, paAction action)
		{
			if(args == null ||
			   string.IsNullOrEmpty(args.RecordID))
			{ return;}
			// Unlike AcceptRemoteActions, this runs the supplied action straight away instead of
			// queuing it.
			ZalriVioSystem.CreateActionsManager(args.UserScope, args.Origin).RunActionFromRemote(args, action);
		}

		public void AcceptActionOutput(string MonitorID, string InstructionID, DateTime AcceptanceTime, SBAoutput output, string recordId)
		{
			paConsoleEngine engine = ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;
			// Appends the output to the event log through the engine's action manager operation
			// queue.
			engine.ActionManager.OperationQ.AddActionOutputToEventLog(output);
		}
		
		public void AddActionArgs(ActionArgs args)
		{
			// Dictionary.Add throws if the record ID is already present or is null.
			ActionArgsQueue.Add(args.RecordID, args);
		}
		
		/// <summary>
		/// Returns null when no args are stored for the record ID.
		/// </summary>
		public ActionArgs GetActionArgs(string recordId)
		{
			if (ActionArgsQueue.ContainsKey(recordId))
			{
				return ActionArgsQueue[recordId];
			}
			
			return null;
		}
		
		public void RemoveActionArgs(string recordId)
		{
			// Removing an ID that isn't stored does nothing.
			if(ActionArgsQueue.ContainsKey(recordId))
			{
				bool ret = ActionArgsQueue.Remove(recordId);
			}
		}
	}
	#endregion
}
