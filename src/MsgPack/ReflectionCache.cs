/*
 * Caches one ReflectionCacheEntry per Type in a static dictionary. An entry is built on the first
 * Lookup and dropped by RemoveCache or Clear, and every access locks the dictionary.
 */
using System;
using System.Collections.Generic;

namespace MsgPack {
	public static class ReflectionCache {
		private static Dictionary<Type, ReflectionCacheEntry> _cache;

		static ReflectionCache() {
			_cache = new Dictionary<Type, ReflectionCacheEntry>();
		}

		public static ReflectionCacheEntry Lookup(Type type) {
			ReflectionCacheEntry value;

			lock (_cache) {
				if (_cache.TryGetValue(type, out value)) {
					return value;
				}
			}

			// The entry is built outside the lock, so two threads may each build one for the same
			// type; the later assignment wins.
			value = new ReflectionCacheEntry(type);
			lock (_cache) {
				// Use '=' instead of 'Add' to avoid nested call exception in rare cases.
				_cache[type] = value; 
			}
			return value;
		}

		public static void RemoveCache(Type type) {
			lock (_cache) {
				_cache.Remove(type);
			}
		}

		public static void Clear() {
			lock (_cache) {
				_cache.Clear();
			}
		}
	}
}
