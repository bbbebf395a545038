using System;
using System.Collections;

namespace CodeMeter.Managing
{
	/// <summary>
	/// Looks up the marshal size of a value type.
	/// </summary>
	public class ValueTypeSizeDictionary : DictionaryBase
	{
		/// <summary>
		/// Constructor for a <see cref="ValueTypeSizeDictionary"/> from an array of key-value-pairs.
		/// </summary>
		/// <param name="entryArr">The initial array.</param>
		public ValueTypeSizeDictionary(DictionaryEntry[] entryArr)
		{
			// Only the first entry's key and value types are checked. A later mismatching entry
			// throws InvalidCastException, and a duplicate Type throws from Add. A null or empty
			// array leaves the dictionary empty.
			if (entryArr == null || entryArr.Length <= 0 || !(entryArr[0].Key is Type) ||
			    !(entryArr[0].Value is int)) return;
			foreach (var entry in entryArr)
			{
				Add((Type) entry.Key, (int) entry.Value);
			}
		}

		/// <summary>
		/// Size indexer. The type must exist.
		/// </summary>
		public int this[Type key]
		{
			// The underlying Hashtable returns null for a missing key, and unboxing null throws,
			// so the key must exist. The setter adds or replaces.
			get => (int) Dictionary[key];
			set => Dictionary[key] = value;
		}

		/// <summary>
		/// Adds a <see cref="Type"/>/uint-key-value-pair to the dictionary.
		/// </summary>
		/// <param name="key">The key (a value type).</param>
		/// <param name="value">The size of the value type in number of bytes.</param>
		public void Add(Type key, int value) => Dictionary.Add(key, value);

		/// <summary>
		/// Removes a value type from the dictionary.
		/// </summary>
		/// <param name="key">The value type to remove.</param>
		public void Remove(Type key) => Dictionary.Remove(key);

		/// <summary>
		/// Checks the existence of an entry for a <see cref="Type"/> key.
		/// </summary>
		/// <param name="key">The key to be checked.</param>
		/// <returns>true if the key was found in the dictionary; otherwise, false.</returns>
		public bool Contains(Type key) => Dictionary.Contains(key);
	}
}
