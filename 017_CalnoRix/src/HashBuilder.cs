using System.Collections.Generic;

/// <summary>
/// Builds a hash code from several values in order: start from Start, add each value with AddItem
/// and read Hash. A null value adds zero.
/// </summary>
public struct HashBuilder
{
    private readonly int _hash;

    private HashBuilder(int hash)
    {
        _hash = hash;
    }

    public static HashBuilder Start => new HashBuilder(17);

    public HashBuilder AddItem<T>(T item)
    {
        return new HashBuilder(unchecked(_hash * 31 + EqualityComparer<T>.Default.GetHashCode(item)));
    }

    public int Hash => _hash;
}
