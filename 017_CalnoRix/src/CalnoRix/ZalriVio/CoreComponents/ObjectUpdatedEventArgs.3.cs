/*
 * Event data pairing a keyed model's old and new instances for an update; both are stored as
 * given, without null checks.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
	public class ObjectUpdatedEventArgs<TModel> : EventArgs
		where TModel : class, ICoreKeyedModel, IEquatable<TModel>
	{
		public ObjectUpdatedEventArgs(TModel oldObject, TModel newObject)
		{
			OldObject = oldObject;
			NewObject = newObject;
		}

		public TModel OldObject { get; }

		public TModel NewObject { get; }
	}
}
