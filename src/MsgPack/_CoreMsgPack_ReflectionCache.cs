/*
 * Caches, per Type, a name-to-field map covering public and non-public instance fields, so the
 * reflection scan runs once per type. Lookup checks the cache under a lock, builds an entry
 * outside it, then stores it under the lock. Two threads that miss at once can both build an
 * entry, and the last one stored wins. RemoveCache and Clear force rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MsgPack
{
    public static class ReflectionCache
    {
        static Dictionary<Type, ReflectionCacheEntry> _cache = new Dictionary<Type, ReflectionCacheEntry>();

        public static ReflectionCacheEntry Lookup(Type type)
        {
            ReflectionCacheEntry entry;

            lock (_cache)
            {
                if (_cache.TryGetValue(type, out entry))
                    return entry;
            }

            // create new entry
            entry = new ReflectionCacheEntry(type);

            lock (_cache)
                _cache[type] = entry;

            return entry;
        }

        public static void RemoveCache(Type type)
        {
            lock (_cache)
                _cache.Remove(type);
        }

        public static void Clear()
        {
            lock (_cache)
                _cache.Clear();
        }
    }

    public class ReflectionCacheEntry
    {
        private const BindingFlags FieldBindingFlags = BindingFlags.Public |
                                                       BindingFlags.NonPublic |
                                                       BindingFlags.Instance |
                                                       BindingFlags.GetField |
                                                       BindingFlags.SetField;

        public ReflectionCacheEntry(Type t)
        {
            var fields = t.GetFields(FieldBindingFlags);
            IDictionary<string, FieldInfo> map = new Dictionary<string, FieldInfo>(fields.Length);

            for (int i = 0; i < fields.Length; i++)
            {
                var fi = fields[i];
                string name = fi.Name;

                // Names like <Count>k__BackingField are keyed by the text between the brackets:
                // end is 6, so Substring(1, 5) gives Count.
                if (name[0] == '<')
                {
                    int end = name.IndexOf('>');

                    // end > 1 requires at least one character inside the brackets; otherwise the
                    // full name is kept.
                    if (end > 1)
                        name = name.Substring(1, end - 1);
                }

                // The indexer overwrites, so a later field with the same key replaces an earlier
                // one.
                map[name] = fi;
            }

            FieldMap = map;
        }

        public IDictionary<string, FieldInfo> FieldMap { get; private set; }
    }
}
