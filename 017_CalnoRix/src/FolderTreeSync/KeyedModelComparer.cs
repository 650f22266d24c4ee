/*
 * Treats two keyed models as equal when they are the same reference or have the same runtime type
 * and key. Hashing uses only the key.
 */
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.ZalriVio.Store;

namespace FolderTreeSync
{
	internal class KeyedModelComparer<TModel> : IEqualityComparer<TModel> where TModel : ICoreKeyedModel
	{
		public bool Equals( TModel x, TModel y )
		{
			if ( ReferenceEquals( x, y ) )
			{
				return true;
			}

			if ( ( object ) x == null || ( object ) y == null )
			{
				return false;
			}

			// A subclass and its base type never match, even when their keys are the same.
			if ( x.GetType() != y.GetType() )
			{
				return false;
			}

			return x.GetKey() == y.GetKey();
		}

		public int GetHashCode( TModel obj )
		{
			// A null key hashes to 0, so all models with a null key land in the same bucket.
			return obj.GetKey()?.GetHashCode() ?? 0;
		}
	}
}
