/*
 * Event data for an added keyed model; the constructor throws ArgumentNullException on null, so
 * Object is never null.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
	public class ObjectAddedEventArgs<TModel> : EventArgs
		where TModel : class, ICoreKeyedModel, IEquatable<TModel>
	{
		public ObjectAddedEventArgs(TModel obj)
		{
			Object = obj ?? throw new ArgumentNullException(nameof(obj));
		}

		public TModel Object { get; }
	}
}
