/*
 * Builds the default property bag for registry write requests. It adds an IsRead property set to
 * false, then merges in the base handler's properties whose lowercased names are not already keys.
 * Errors are traced as warnings and the partly built bag is returned.
 */
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.General;

using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
	#region RegistryWriteRequestEventHandler

	/// <summary>
	/// Define <see cref="RegistryWriteRequestEventHandler"/> for instructions of ZalriVio console.
	/// </summary>
	public class RegistryWriteRequestEventHandler : RegistryRequestsEventHandler
	{
		#region C'Tor

		/// <summary>
		/// Initializes new instance of <see cref="RegistryWriteRequestEventHandler"/> class.
		/// </summary>
		public RegistryWriteRequestEventHandler()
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
				// Added before the merge so that a base entry under the same lowercased key is not
				// copied over it. Handlers derived from this class inherit the false value through
				// their own merge.
				ActionProperty oIsReadProperty = new ActionProperty("IsRead", ActionPropertyType.Int32, false,
																		 "Request read or write operation.");
				oPropertyBag.AddOrEdit(oIsReadProperty);
				oIsReadProperty.SetValue(false);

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
					String.Format("Unexpected error occurred during create propety bag for registry write request./r/nError: {0}", ex.Message));
			}

			return oPropertyBag;
		}

		#endregion
	}



	#endregion RegistryWriteRequestEventHandler
}
