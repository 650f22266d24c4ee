/*
 * String helpers: emptying a StringBuilder and reading a sequence item that is never null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LinuxAccessor;

public static class MyExtensions
{
    public static void Clear(this StringBuilder value)
    {
        value.Length = 0;
        // Length is zeroed first because Capacity cannot be set below the current Length.
        value.Capacity = 0;
    }

    public static string GetElementByIndex(this IEnumerable<string> list, int index)
    {
        var value = list.ElementAtOrDefault(index);
        return value == null ? string.Empty : value;
    }
}
