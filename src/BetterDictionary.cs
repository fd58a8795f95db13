/*
 * Wraps a Dictionary so Unity can serialize it and show it in the inspector. Before serialization
 * the map is flattened into parallel key and value arrays. After deserialization those arrays are
 * rebuilt into the map and then set to null. The map is created lazily, so every member first
 * checks it for null. On a missing map, reads return false, zero, default or an empty enumerator,
 * while writes and the Keys and Values getters create it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Version of Dictionary that allows for editing through the inspector in Unity
/// </summary>
[Serializable]
public class BetterDictionary<TKey, TValue> : IDictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    /// <summary>
    /// Live storage, which Unity's serializer skips; it sees only the two arrays below. It stays
    /// null until a write or the Keys or Values getter creates it.
    /// </summary>
    [NonSerialized] private Dictionary<TKey, TValue> _dict;

    /// <summary>
    /// Parallel arrays: the value for _keys[i] is _values[i]. Between the two callbacks these are
    /// the only copy Unity writes.
    /// </summary>
    [SerializeField] private TKey[] _keys;
    [SerializeField] private TValue[] _values;

    // save the dictionary to lists
    void ISerializationCallbackReceiver.OnBeforeSerialize()
    {
        // A null or empty map is stored as null arrays. OnAfterDeserialize reads null arrays as
        // nothing to load and leaves any existing map untouched.
        if (_dict == null || _dict.Count == 0)
        {
            _keys = null;
            _values = null;
        }
        else
        {
            int count = _dict.Count;
            _keys = new TKey[count];
            _values = new TValue[count];

            // Each key and its value are written at the same index during one enumeration, which
            // keeps the pairs aligned.
            int index = 0;
            foreach (var kvp in _dict)
            {
                _keys[index] = kvp.Key;
                _values[index] = kvp.Value;
                ++index;
            }
        }
    }

    // load dictionary from lists
    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        // If either array is null the map is left as it is; only the arrays are cleared below.
        if (_keys != null && _values != null)
        {
            if (_dict == null)
            {
                _dict = new Dictionary<TKey, TValue>(_keys.Length);
            }
            else
            {
                // The existing map is reused but cleared, so entries removed from the arrays in
                // the inspector don't survive the reload.
                _dict.Clear();
            }

            // The key array drives the loop: extra values are dropped, and missing ones become
            // default(TValue). Indexer assignment lets a duplicate key keep its last value, e.g.
            // keys [a, a] with values [1, 2] load as a→2, where Add would throw.
            for (int i = 0; i < _keys.Length; ++i)
            {
                if (i < _values.Length)
                {
                    _dict[_keys[i]] = _values[i];
                }
                else
                {
                    _dict[_keys[i]] = default(TValue);
                }
            }
        }

        // After loading, the map holds the only copy of the data until the next OnBeforeSerialize.
        _keys = null;
        _values = null;
    }

    #region IDictionary<TKey,TValue> implementation

    /// <summary>
    /// The map is created on first use; as with Dictionary.Add, a key already present throws.
    /// </summary>
    public void Add(TKey key, TValue value)
    {
        if (_dict == null)
        {
            _dict = new Dictionary<TKey, TValue>();
        }
        _dict.Add(key, value);
    }

    public bool ContainsKey(TKey key)
    {
        if (_dict == null)
        {
            return false;
        }
        return _dict.ContainsKey(key);
    }

    /// <summary>
    /// An empty map is created rather than returning null, so the collection returned is a live
    /// view of the same map that later writes change.
    /// </summary>
    public ICollection<TKey> Keys
    {
        get
        {
            if (_dict == null)
            {
                _dict = new Dictionary<TKey, TValue>();
            }
            return _dict.Keys;
        }
    }

    public bool Remove(TKey key)
    {
        if (_dict == null)
        {
            return false;
        }
        return _dict.Remove(key);
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
        if (_dict == null)
        {
            value = default(TValue);
            return false;
        }
        return _dict.TryGetValue(key, out value);
    }

    public ICollection<TValue> Values
    {
        get
        {
            if (_dict == null)
            {
                _dict = new Dictionary<TKey, TValue>();
            }
            return _dict.Values;
        }
    }

    public TValue this[TKey key]
    {
        // Reading a key that is not there throws KeyNotFoundException whether or not the map
        // exists yet.
        get
        {
            if (_dict == null)
            {
                throw new KeyNotFoundException();
            }
            return _dict[key];
        }
        set
        {
            if (_dict == null)
            {
                _dict = new Dictionary<TKey, TValue>();
            }
            _dict[key] = value;
        }
    }

    #endregion

    #region ICollection<KeyValuePair<TKey,TValue>> implementation

    /// <summary>
    /// With no map there is nothing to clear, and no map is created.
    /// </summary>
    public void Clear()
    {
        if (_dict != null)
        {
            _dict.Clear();
        }
    }

    void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
    {
        if (_dict == null)
        {
            _dict = new Dictionary<TKey, TValue>();
        }
        (_dict as ICollection<KeyValuePair<TKey, TValue>>).Add(item);
    }

    bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
    {
        if (_dict == null)
        {
            return false;
        }
        return (_dict as ICollection<KeyValuePair<TKey, TValue>>).Contains(item);
    }

    /// <summary>
    /// Nothing is copied when there is no map.
    /// </summary>
    void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
    {
        if (_dict == null)
        {
            return;
        }
        (_dict as ICollection<KeyValuePair<TKey, TValue>>).CopyTo(array, arrayIndex);
    }

    bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
    {
        if (_dict == null)
        {
            return false;
        }
        return (_dict as ICollection<KeyValuePair<TKey, TValue>>).Remove(item);
    }

    /// <summary>
    /// Zero when the map hasn't been created.
    /// </summary>
    public int Count
    {
        get { return _dict != null ? _dict.Count : 0; }
    }

    bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
    {
        get { return false; }
    }

    #endregion

    #region IEnumerable implementation

    /// <summary>
    /// With no storage this returns an enumerator over an empty dictionary, so foreach over an
    /// empty instance does nothing.
    /// </summary>
    public Dictionary<TKey, TValue>.Enumerator GetEnumerator()
    {
        if (_dict == null)
        {
            return new Dictionary<TKey, TValue>().GetEnumerator();
        }

        return _dict.GetEnumerator();
    }

    /// <summary>
    /// Without a map, both the non-generic and the generic interface versions fall back to an empty
    /// list's enumerator, which yields nothing, as an empty map would.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        if (_dict == null)
        {
            return new List<KeyValuePair<TKey, TValue>>().GetEnumerator();
        }

        return (_dict as IEnumerable<KeyValuePair<TKey, TValue>>).GetEnumerator();
    }

    IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
    {
        if (_dict == null)
        {
            return new List<KeyValuePair<TKey, TValue>>().GetEnumerator();
        }

        return (_dict as IEnumerable<KeyValuePair<TKey, TValue>>).GetEnumerator();
    }

    #endregion
}
