/*
 * Builds a name-to-FieldInfo map of a type's instance fields, public and non-public, storing
 * fields named like '<Name>k__BackingField' under Name.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

namespace MsgPack {
	public class ReflectionCacheEntry {
		private const BindingFlags FieldBindingFlags = BindingFlags.Instance
			| BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.SetField;
		
		public ReflectionCacheEntry(Type t) {
			var fieldInfos = t.GetFields(FieldBindingFlags);
			var fieldMap = new Dictionary<string, FieldInfo>(fieldInfos.Length);
			for (int i = 0; i < fieldInfos.Length; i++) {
				FieldInfo fi = fieldInfos[i];
				string key = fi.Name;

				// for auto property i.e. '<field>k__BackingField'
				if (key[0] == '<') {
					int keyClosingAngleBracketIndex;
					// Example: for '<Age>k__BackingField' the '>' is at index 4, so Substring(1,
					// 3) yields 'Age'; a '>' at index 1 keeps the full name.
					if ((keyClosingAngleBracketIndex = key.IndexOf('>')) > 1) {
						key = key.Substring(1, keyClosingAngleBracketIndex - 1);
					}
				}
				
				// Indexer assignment: a later field with the same key replaces the earlier one
				// instead of throwing.
				fieldMap[key] = fi;
			}

			FieldMap = fieldMap;
		}
		
		public IDictionary<string, FieldInfo> FieldMap { get; private set; }
	}
}
