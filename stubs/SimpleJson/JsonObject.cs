// Stand-in for the simple-json library: a parsed JSON object, a dictionary from key to value.
using System.Collections;
using System.Collections.Generic;

namespace SimpleJson
{
	/// <summary>
	/// The indexer reads straight from a Dictionary, so a missing key throws KeyNotFoundException.
	/// ToString writes the members as JSON text, or an empty string when SerializeObject gives
	/// null.
	/// </summary>
	public class JsonObject : IDictionary<string, object>
	{
		private readonly Dictionary<string, object> m_Members = new Dictionary<string, object>();

		public object this[string key]
		{
			get { return m_Members[key]; }
			set { m_Members[key] = value; }
		}

		public ICollection<string> Keys
		{
			get { return m_Members.Keys; }
		}

		public ICollection<object> Values
		{
			get { return m_Members.Values; }
		}

		public int Count
		{
			get { return m_Members.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public void Add(string key, object value)
		{
			m_Members.Add(key, value);
		}

		public void Add(KeyValuePair<string, object> item)
		{
			m_Members.Add(item.Key, item.Value);
		}

		public bool ContainsKey(string key)
		{
			return m_Members.ContainsKey(key);
		}

		public bool Contains(KeyValuePair<string, object> item)
		{
			return ((ICollection<KeyValuePair<string, object>>)m_Members).Contains(item);
		}

		public bool Remove(string key)
		{
			return m_Members.Remove(key);
		}

		public bool Remove(KeyValuePair<string, object> item)
		{
			return ((ICollection<KeyValuePair<string, object>>)m_Members).Remove(item);
		}

		public bool TryGetValue(string key, out object value)
		{
			return m_Members.TryGetValue(key, out value);
		}

		public void Clear()
		{
			m_Members.Clear();
		}

		public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<string, object>>)m_Members).CopyTo(array, arrayIndex);
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return m_Members.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_Members.GetEnumerator();
		}

		public override string ToString()
		{
			return SimpleJson.SerializeObject(this) ?? string.Empty;
		}
	}
}
