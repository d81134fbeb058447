using System.Collections.Generic;

namespace Common
{
	/// <summary>
	/// A map of at most capacity entries; adding past it drops the entry least recently read or written.
	/// A missing key reads as the default value.
	/// </summary>
	public class LRUCache<TKey, TValue>
	{
		private readonly uint m_capacity;
		private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> m_map = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
		private readonly LinkedList<KeyValuePair<TKey, TValue>> m_order = new LinkedList<KeyValuePair<TKey, TValue>>();

		public LRUCache(uint capacity)
		{
			m_capacity = capacity;
		}

		public TValue this[TKey key]
		{
			get
			{
				LinkedListNode<KeyValuePair<TKey, TValue>> node;
				if (!m_map.TryGetValue(key, out node))
				{
					return default(TValue);
				}
				m_order.Remove(node);
				m_order.AddFirst(node);
				return node.Value.Value;
			}
			set
			{
				LinkedListNode<KeyValuePair<TKey, TValue>> node;
				if (m_map.TryGetValue(key, out node))
				{
					m_order.Remove(node);
				}
				else if (m_map.Count >= m_capacity && m_order.Last != null)
				{
					m_map.Remove(m_order.Last.Value.Key);
					m_order.RemoveLast();
				}
				m_map[key] = m_order.AddFirst(new KeyValuePair<TKey, TValue>(key, value));
			}
		}

		public virtual bool IsExsits(TKey key)
		{
			return m_map.ContainsKey(key);
		}
	}
}
