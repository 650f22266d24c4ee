/*
 * Stores values under a pair of keys as a two-level map from K1 to an inner map from K2 to T. Keys
 * pass through the overridable IsValidKey checks, and an invalid key makes reads return empty,
 * default or false and makes writes do nothing. Inner dictionaries are created lazily by the
 * two-key setter and GetOrAdd. SetData can store any inner dictionary, including null, which most
 * read paths then treat as absent.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.Collections
{
  public class Dictionary<K1, K2, T>
  {
    /// <summary>
    /// Inner values may be null when stored through SetData or the one-key setter.
    /// </summary>
    private Dictionary<K1, Dictionary<K2, T>> _dictionary = new Dictionary<K1, Dictionary<K2, T>>();

    public Dictionary()
    {
    }

    public IEnumerable<K1> Keys => _dictionary.Keys;

    /// <summary>
    /// Returns the stored inner dictionary, or a new empty one when the key is invalid, absent or
    /// mapped to null; that new one is not stored, so adding to it changes nothing here.
    /// </summary>
    public Dictionary<K2, T> GetData(K1 key)
    {
      if (IsValidKey(key) && _dictionary.TryGetValue(key, out var d1) && d1 != null)
        return d1;
      else
        return new Dictionary<K2, T>();
    }

    /// <summary>
    /// No key validation here: a null key throws from the underlying Dictionary.
    /// </summary>
    public void SetData(K1 key, Dictionary<K2, T> value)
    {
      _dictionary[key] = value;
    }

    public Dictionary<K2, T> this[K1 key]
    {
      get
      {
        return GetData(key);
      }
      set
      {
        SetData(key, value);
      }
    }

    public bool TryGetData(K1 key, out Dictionary<K2, T> data)
    {
      data = null;
      if (!IsValidKey(key))
        return false;

      return _dictionary.TryGetValue(key, out data) && data != null;
    }

    /// <summary>
    /// Creates the inner dictionary and then the value on first use, calling valueGenerator only
    /// when key2 is missing; neither key goes through IsValidKey.
    /// </summary>
    public T GetOrAdd(K1 key1, K2 key2, Func<T> valueGenerator)
    {
      if (!_dictionary.TryGetValue(key1, out var innerDic))
      {
        innerDic = new Dictionary<K2, T>();
        _dictionary.Add(key1, innerDic);
      }

      if (!innerDic.TryGetValue(key2, out var value))
      {
        value = valueGenerator();
        innerDic.Add(key2, value);
      }

      return value;
    }

    public T this[K1 key1, K2 key2]
    {
      get
      {
        // Invalid keys or a missing entry yield default(T), e.g. 0 for int, so a stored default
        // cannot be told apart; TryGetValue can.
        T value = default;
        if (!IsValidKey(key1) || !IsValidKey(key2))
          return value;
        GetData(key1).TryGetValue(key2, out value);
        return value;
      }
      set
      {
        if (!IsValidKey(key1) || !IsValidKey(key2))
          return;

        if (!_dictionary.TryGetValue(key1, out var d) || d == null)
        {
          d = new Dictionary<K2, T>();
          _dictionary[key1] = d;
        }

        d[key2] = value;
      }
    }

    public void Clear(K1 key)
    {
      if (!IsValidKey(key))
      {
        return;
      }

      var removed = _dictionary.Remove(key);
    }
    public void Clear()
    {
      _dictionary.Clear();
    }

    public void Remove(K1 key1, K2 key2)
    {
      if (!IsValidKey(key1))
      {
        return;
      }

      if (!IsValidKey(key2))
      {
        return;
      }

      if (!_dictionary.TryGetValue(key1, out var d) || d == null)
      {
        return;
      }

      d.Remove(key2);
    }

    public bool TryGetValue(K1 key1, K2 key2, out T item)
    {
      item = default;

      if (!IsValidKey(key1))
      {
        return false;
      }

      if (!IsValidKey(key2))
      {
        return false;
      }

      if (!_dictionary.TryGetValue(key1, out var d) || d == null)
      {
        return false;
      }

      if (!d.TryGetValue(key2, out item))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Innner dictionary getter
    /// </summary>
    public Dictionary<K2, T> GetInnerDictionary(K1 key)
    {
      // Unlike GetData, this returns null rather than an empty dictionary and skips IsValidKey.
      return _dictionary.TryGetValue(key, out var inner) ? inner : null;
    }

    /// <summary>
    /// Innner key validation - allow generic validation of key names
    /// </summary>
    protected virtual bool IsValidKey(K2 key) => key != null;

    /// <summary>
    /// Outer key validation - allow generic validation of key names
    /// </summary>
    protected virtual bool IsValidKey(K1 key) => key != null;

    public bool Contains(K1 p)
    {
      if (!IsValidKey(p))
      {
        return false;
      }

      return _dictionary.ContainsKey(p);
    }

    public bool Contains(K1 key1, K2 key2)
    {
      if (!IsValidKey(key1) || !IsValidKey(key2))
      {
        return false;
      }

      if (_dictionary.TryGetValue(key1, out var subDict))
      {
        return subDict.ContainsKey(key2);
      }

      return false;
    }
  }
}
