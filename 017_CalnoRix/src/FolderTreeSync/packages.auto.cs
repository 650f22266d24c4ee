/*
 * Extension methods that build keyed configuration collections from a sequence by calling Add on
 * each item in enumeration order. The typed overloads create the caller's own collection subclass
 * through its parameterless constructor. The Nullable variants turn a null sequence into a null
 * result.
 */
using System.Collections.Generic;

namespace FolderTreeSync
{
	internal static class ConfigurationCollectionExtensions
	{
		public static CalnoRix.Configuration.KeyedConfigurationCollection<TItem> ToKeyedCollection<TItem>(this IEnumerable<TItem> items) where TItem : CalnoRix.Configuration.IKeyedItem
		{
			var collection = new CalnoRix.Configuration.KeyedConfigurationCollection<TItem>();
			// Passing a null sequence throws when the foreach starts. Use the Nullable variants
			// where null input is expected.
			foreach (var item in items)
			{
				collection.Add(item);
			}
			return collection;
		}
		public static TCollection ToKeyedCollection<TCollection, TItem>(this IEnumerable<TItem> items) where TCollection : CalnoRix.Configuration.KeyedConfigurationCollection<TItem>, new() where TItem : CalnoRix.Configuration.IKeyedItem
		{
			// The new() constraint lets the caller choose a KeyedConfigurationCollection subclass,
			// which is created empty and then filled.
			TCollection result = new TCollection();
			foreach (var item in items)
			{
				result.Add(item);
			}
			return result;
		}
		/// <summary>
		/// As ToKeyedCollection, but a null sequence gives a null collection rather than an empty one.
		/// </summary>
		public static CalnoRix.Configuration.KeyedConfigurationCollection<TItem> ToConfigurationDictionaryNullable<TItem>(this IEnumerable<TItem> items) where TItem : CalnoRix.Configuration.IKeyedItem
		{
			return items?.ToKeyedCollection();
		}
		public static TCollection ToConfigurationDictionaryNullable<TCollection, TItem>(this IEnumerable<TItem> items) where TCollection : CalnoRix.Configuration.KeyedConfigurationCollection<TItem>, new() where TItem : CalnoRix.Configuration.IKeyedItem
		{
			// The ?. operator skips enumeration entirely for a null sequence and returns a null
			// TCollection.
			return items?.ToKeyedCollection<TCollection, TItem>();
		}
	}
}
