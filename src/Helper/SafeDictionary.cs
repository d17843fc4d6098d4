/*
 * Wraps a Dictionary behind one private lock, so concurrent reads, writes, adds, removes and
 * clears are serialized, and exposes it as a read-only dictionary with extra write methods. Keys
 * and Values depend on the process-wide flag in SafeDictionaryConfig: when it is set, they return
 * a copy taken under the lock, and otherwise they return the dictionary's own collections.
 * Enumeration always walks a snapshot list, so callers can iterate while other threads change the
 * contents.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace DataRecoveryParser.Helper
{
    /// <summary>
    /// 线程安全操作SafeDictionary
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class SafeDictionary<TKey, TValue> : IReadOnlyDictionary<TKey, TValue>
    {
        private readonly object _syncRoot = new object();
        private readonly Dictionary<TKey, TValue> _innerDic;

        /// <summary>
        /// Reads the process-wide flag shared by every instance, not a per-instance setting.
        /// </summary>
        public bool IsReadOnly => SafeDictionaryConfig.ValueReadOnly;

        public int Count
        {
            get
            {
                lock (_syncRoot)
                {
                    return _innerDic.Count;
                }
            }
        }


        public SafeDictionary()
        {
            _innerDic = new Dictionary<TKey, TValue>();
        }

        /// <summary>
        /// The comparer decides key equality; for example, StringComparer.OrdinalIgnoreCase makes
        /// "A" and "a" the same key.
        /// </summary>
        public SafeDictionary(IEqualityComparer<TKey> comparer)
        {
            _innerDic = new Dictionary<TKey, TValue>(comparer);
        }

        public TValue this[TKey key]
        {
            get
            {
                lock (_syncRoot)
                {
                    // Throws KeyNotFoundException for a missing key, unlike TryGetValue.
                    return _innerDic[key];
                }
            }
            set
            {
                lock (_syncRoot)
                {
                    // Adds the key if absent and overwrites the value if present.
                    _innerDic[key] = value;
                }
            }
        }

        public IEnumerable<TKey> Keys
        {
            get
            {
                lock (_syncRoot)
                {
                    // With the flag set, the caller gets a fixed copy of the keys; otherwise it
                    // gets the live key collection, which reflects later changes.
                    return SafeDictionaryConfig.ValueReadOnly ? _innerDic.Keys.ToList() : _innerDic.Keys;
                }
            }
        }

        public IEnumerable<TValue> Values
        {
            get
            {
                lock (_syncRoot)
                {
                    return SafeDictionaryConfig.ValueReadOnly ? _innerDic.Values.ToList() : _innerDic.Values;
                }
            }
        }

        public bool ContainsKey(TKey key)
        {
            lock (_syncRoot)
            {
                return _innerDic.ContainsKey(key);
            }
        }

        public bool TryAdd(TKey key, TValue value)
        {
            lock (_syncRoot)
            {
                // The check and the add run under one lock, so two threads adding the same key
                // cannot both succeed; a duplicate returns false and keeps the existing value.
                var r = !_innerDic.ContainsKey(key);
                if (r)
                {
                    _innerDic.Add(key, value);
                }

                return r;
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (_syncRoot)
            {
                return _innerDic.TryGetValue(key, out value);
            }
        }

        public bool TryRemove(TKey key, out TValue value)
        {
            lock (_syncRoot)
            {
                // A missing key returns false with value left at default.
                var r = _innerDic.TryGetValue(key, out value);
                if (r)
                {
                    _innerDic.Remove(key);
                }

                return r;
            }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            lock (_syncRoot)
            {
                // ToList copies the pairs under the lock, so changes made during iteration do not
                // affect the caller's enumerator.
                return _innerDic.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Clear()
        {
            lock (_syncRoot)
            {
                _innerDic.Clear();
            }
        }
    }
}
