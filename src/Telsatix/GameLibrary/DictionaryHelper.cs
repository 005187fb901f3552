/*
 * IDictionary extensions that read a key without throwing on a miss, or that add a value only when
 * the key is absent; Logging.GetLogger uses them to create each named logger once.
 */
using System.Collections.Generic;

namespace Telsatix.GameLibrary
{
    public static class DictionaryHelper
    {
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
        {
            var value = default(TValue);
            if (dict.TryGetValue(key, out value)) {
                return value;
            }
            return default(TValue);
        }

        public static TValue GetValueOrAddDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, System.Func<TValue> defaultValue)
        {
            var value = default(TValue);
            if (!dict.TryGetValue(key, out value)) {
                // The factory runs only on a miss, and the stored value is what gets returned.
                dict.Add(key, value = defaultValue());
            }
            return value;
        }

        public static TValue GetValueOrAddDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key) where TValue : new()
        {
            // For value types default(TValue) is non-null and is used as is, so int gives 0; for
            // reference types it is null, so new TValue() is built.
            return GetValueOrAddDefault(dict, key, () => default(TValue) != null ? default(TValue) : new TValue());
        }

        public static void EnsureValue<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, System.Func<TValue> value)
        {
            if (!dict.ContainsKey(key)) {
                dict.Add(key, value());
            }
        }
    }
}
