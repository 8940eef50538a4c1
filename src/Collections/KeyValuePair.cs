/*
 * Adds a Create factory so the compiler can infer the KeyValuePair<TKey, TValue> type arguments
 * from the key and value passed in.
 */
using System.Collections.Generic;

namespace Alririo.Collections
{
    public static class KeyValuePair
    {
        public static KeyValuePair<TKey, TValue> Create<TKey, TValue>(TKey key, TValue value) => new KeyValuePair<TKey, TValue>(key, value);
    }
}
