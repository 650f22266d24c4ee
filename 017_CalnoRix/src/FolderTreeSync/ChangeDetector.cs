namespace FolderTreeSync
{
    using System;
    using System.Collections.Generic;

    using Newtonsoft.Json;

    internal static class ChangeDetector
    {
        /// <summary>
        /// Returns a Before/After map when both sides have a value, just the formatted current
        /// value when only it exists, and null otherwise; hasChanges mirrors a non-null result.
        /// </summary>
        public static object CompareValues<TSource, TReturn>(TSource currentItem, TSource previousItem, Func<TSource, TReturn> valueSelector, Func<TReturn, object, object> formatter, out bool hasChanges, Func<object, object, bool> compareFunction = null)
        {
            // A null item yields the default value, so a missing item compares like an unset
            // value.
            var currentValue = currentItem != null ? valueSelector(currentItem) : default(TReturn);
            var previousValue = previousItem != null ? valueSelector(previousItem) : default(TReturn);
            var current = currentValue == null ? null : formatter(currentValue, currentItem);
            var previous = previousValue == null ? null : formatter(previousValue, previousItem);
            object difference = null;
            if (!AreEqual(currentValue, previousValue, compareFunction))
            {
                if (current != null && previous != null)
                {
                    difference = new Dictionary<string, object>{
                        ["Before"] = previous,
                        ["After"] = current
                    };
                }
                else if (current != null)
                {
                    difference = current;
                }
            }
            hasChanges = difference != null;
            return difference;
        }

        /// <summary>
        /// Compares two objects of the same type using `Equals`. Optionally allows specifying a
        /// custom function to compare the objects.
        /// </summary>
        /// <param name="firstObject">First object to compare</param>
        /// <param name="secondObject">Second object to compare</param>
        /// <param name="compareFunction">Optional custom function to compare the objects</param>
        /// <typeparam name="TSource">Type of the first object to compare</typeparam>
        /// <returns>Returns a boolean value indicating whether the objects are equal</returns>
        private static bool AreEqual<TSource>(TSource firstObject, TSource secondObject, Func<object, object, bool> compareFunction = null)
        {
            if (firstObject == null && secondObject == null)
                return true;
            if (firstObject == null || secondObject == null)
                return false;

            // The custom function is only consulted when both values are non-null.
            return compareFunction != null ? compareFunction(firstObject, secondObject) : firstObject.Equals(secondObject);
        }
    }
}
