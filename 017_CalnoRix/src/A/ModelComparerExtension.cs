using System;
using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// Change detection between two versions of a model.
	/// </summary>
	internal static class ModelComparerExtension
	{
		/// <summary>
		/// Compares two model items and fills flags to identify type of changes
		/// </summary>
		/// <typeparam name="TOriginalModel">Original model data type</typeparam>
		/// <typeparam name="TTargetModel">Target model data type</typeparam>
		/// <param name="original">Original data model</param>
		/// <param name="target">Target data model</param>
		/// <param name="getDataFunction">Getter to get data before compare</param>
		/// <param name="targetModelBuilder">Function to create target model in case the item was updated</param>
		/// <param name="areUpdated">Return value to identify if data has changed</param>
		/// <param name="isEqualityOperator">The equality operator to make initial comparison</param>
		/// <returns>Null if there are no changes, the built original item if only it exists, else the items before and after the change</returns>
		public static object Compare<TOriginalModel, TTargetModel>(
			TOriginalModel original,
			TOriginalModel target,
			Func<TOriginalModel, TTargetModel> getDataFunction,
			Func<TTargetModel, object, object> targetModelBuilder,
			out bool areUpdated,
			Func<object, object, bool> isEqualityOperator = null)
		{
			// A null side is treated as having no data, and the getter is never called with null.
			TTargetModel myControlData = original == null ? default(TTargetModel) : getDataFunction(original);
			TTargetModel templateItemData = target == null ? default(TTargetModel) : getDataFunction(target);

			var myControlItem = myControlData == null ? null : targetModelBuilder(myControlData, original);
			var templateItem = templateItemData == null ? null : targetModelBuilder(templateItemData, target);

			object updateObject = null;
			// The comparison uses the extracted data, not the built items. A custom equality
			// operator replaces Equals only when both values are non-null.
			if (!AreEqual(myControlData, templateItemData, isEqualityOperator))
			{
				if (myControlItem != null && templateItem != null)
				{
					// The target is reported as "Before" and the original as "After".
					updateObject = new Dictionary<string, object>
					{
						["Before"] = templateItem,
						["After"] = myControlItem
					};
				}
				else if (myControlItem != null)
				{
					updateObject = myControlItem;
				}
			}

			// areUpdated is true exactly when a non-null change object is returned.
			areUpdated = updateObject != null;
			return updateObject;
		}

		/// <summary>
		/// Compares two values where both could be null
		/// </summary>
		/// <typeparam name="T">Type to be compared</typeparam>
		/// <param name="original">Original item</param>
		/// <param name="target">Target item</param>
		/// <param name="isEqualityOperator">The equality operator to make comparison</param>
		/// <returns>False if has changes</returns>
		private static bool AreEqual<T>(T original, T target, Func<object, object, bool> isEqualityOperator = null)
		{
			// Two nulls count as equal, and exactly one null counts as a change.
			if (original == null && target == null)
			{
				return true;
			}

			if (original != null && target != null)
			{
				if (isEqualityOperator != null)
				{
					return isEqualityOperator(original, target);
				}

				return original.Equals(target);
			}
			return false;
		}
	}
}
