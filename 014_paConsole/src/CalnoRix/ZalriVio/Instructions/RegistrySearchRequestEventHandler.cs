/*
 * Builds the property bag for registry search requests and forwards search messages from agents to
 * the stored registry factory. A message without the finishedSearch flag set is passed on as a
 * partial result. A finishing message passes on its results first, when it carries a result list,
 * and then signals that the search has finished. Any exception during forwarding is wrapped and
 * rethrown.
 */
using CalnoRix.Collections;
using CalnoRix.ZalriVio;
using CalnoRix.General;
using CalnoRix.RegMasterEngine;

using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
	#region RegistrySearchRequestEventHandler

	/// <summary>
	/// Define <see cref="RegistrySearchRequestEventHandler"/> for instructions of ZalriVio console.
	/// </summary>
	public class RegistrySearchRequestEventHandler : RegistryReadRequestEventHandler
	{
		#region C'Tor

		/// <summary>
		/// Initializes new instance of <see cref="RegistrySearchRequestEventHandler"/> class.
		/// </summary>
		public RegistrySearchRequestEventHandler()
		{
		}

		#endregion C'Tor

		#region Public Methods

		/// <summary>
		///	Create default <see cref="ActionPropertyBag"/>.
		/// </summary>
		/// <returns>An <see cref="ActionPropertyBag"/> instance.</returns>
		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag oPropertyBag = new ActionPropertyBag();

			try
			{
				ActionProperty oActionProperty = new ActionProperty("providerhash", ActionPropertyType.Int32, false,
																		 "The provider Hash.");
				oPropertyBag.AddOrEdit(oActionProperty);

				oActionProperty = new ActionProperty("searchSessionId", ActionPropertyType.Int32, false,
																		 "The search session id.");
				oPropertyBag.AddOrEdit(oActionProperty);

				oActionProperty = new ActionProperty("searchRequest", ActionPropertyType.String, false,
																		 "The path search request.");
				oPropertyBag.AddOrEdit(oActionProperty);

				oActionProperty = new ActionProperty("rootKey", ActionPropertyType.Int32, false,
																		 "The root key search request.");
				oPropertyBag.AddOrEdit(oActionProperty);

				oActionProperty = new ActionProperty("finishedSearch", ActionPropertyType.Boolean, false,
																		 "Search finished.");
				oPropertyBag.AddOrEdit(oActionProperty);

				oActionProperty = new ActionProperty("oneSearchResult", ActionPropertyType.Boolean, false,
																		"One search result.");
				oPropertyBag.AddOrEdit(oActionProperty);

				// The base is the read handler, so the merged bag also carries IsRead set to true.
				foreach (ActionProperty property in base.CreateDefaultActionPropertyBag().Values)
				{
					if (!oPropertyBag.ContainsKey(property.Name.ToLower()))
					{
						oPropertyBag.AddOrEdit(property);
					}
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Warning,
					String.Format("Unexpected error occurred during create propety bag for Search registry Controller./r/nError: {0}", ex.Message));
			}

			return oPropertyBag;
		}

		/// <summary>
		/// This function raise when a UpdateNotification message received in the console.
		/// </summary>
		/// <param name="oMessage">The message that console received.</param>
		public override void OnMessageReceived(paAction oMessage)
		{
			try
			{
				RegMasterEngine.ZalriVioRegMasterFactory factory = (InstructionFactory.CreateFactory() as InstructionFactory).GetStoredObject("regFactory") as RegMasterEngine.ZalriVioRegMasterFactory;
				// With no stored factory, search messages are ignored.
				if(null == factory) { return; }

				// Convert.ToBoolean returns false for a null property, so a message without
				// finishedSearch is treated as a partial result.
				if(!Convert.ToBoolean(oMessage.GetProperty("finishedSearch")))
				{
					factory.NotifyOnSearcResult(oMessage);
					return;
				}

				// Results are forwarded only when oneSearchResult is a List of
				// RegistrySearchResult; otherwise only the finished notification goes out.
				var result = oMessage.GetProperty("oneSearchResult") as List<RegistrySearchResult>;
				if(null != result)
				{
					factory.NotifyOnSearcResult(oMessage);
					
				}

				factory.NotifyOnSearcFinished(oMessage);				
			}
			catch(Exception ex)
			{
				// Unlike the property-bag builders, failures here propagate to the caller, wrapped
				// with the original exception as inner.
				throw new Exception("An error occured during recieve Registry event handler message.", ex);
			}
		
		}
		#endregion
	}

	#endregion RegistrySearchRequestEventHandler
}
