/*
 * Exposes a non-generic dictionary with string keys as an IDataAccessor, where each entry becomes
 * a field that can be found by key or by position. The constructor records the dictionary's
 * enumeration order in a key-to-position map and a position-to-key list. Both indexers and the
 * enumerator resolve entries through that record, while values and Count come from the live
 * dictionary. Fields are created anew on each lookup, each with a reference to this accessor and
 * the dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Cysavan.Wpf.Data
{
	public sealed class DictionaryDataAccessor : IDataAccessor
	{
		private readonly IDictionary _collection;
		/// <summary>
		/// Both maps stay null when the dictionary is empty at construction; the indexers and
		/// MoveNext check for null before using them.
		/// </summary>
		private readonly IDictionary<string, int> _keyindexmap;
		private readonly IList<string> _indexkeymap;

		public DictionaryDataAccessor(IDictionary collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			_collection = collection;

			// Positions follow the order the dictionary enumerates at this moment: for entries "a"
			// and "b" the map holds a→0 and b→1, and the list holds ["a","b"]. Entries added later
			// get no position.
			foreach (DictionaryEntry item in collection)
			{
				if (_keyindexmap == null)
				{
					_keyindexmap = new Dictionary<string, int>();
				}

				if (_indexkeymap == null)
				{
					_indexkeymap = new List<string>();
				}

				// Any non-string key aborts construction; keys added to the dictionary afterwards
				// are not checked here.
				if (!(item.Key is string))
				{
					throw new ArgumentException(FreezedResource.DictionaryKeyIsNotString);
				}

				var key = (string)item.Key;
				_keyindexmap.Add(key, _indexkeymap.Count);
				_indexkeymap.Add(key);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<IDataField> GetEnumerator()
		{
			return new DictionaryEnumerator(this);
		}

		public IDataField this[string id]
		{
			get
			{
				// The key must be both still present in the dictionary and recorded at
				// construction; otherwise null is returned rather than an exception thrown.
				if (_collection.Contains(id))
				{
					if (_keyindexmap != null)
					{
						int index;
						if (_keyindexmap.TryGetValue(id, out index))
						{
							return new DictionaryDataField(this, _collection, id, index);
						}
					}
				}

				return null;
			}
		}

		public IDataField this[int index]
		{
			get
			{
				// Out-of-range positions, and positions whose key has since been removed, yield
				// null.
				if (_indexkeymap != null && index >= 0 && index < _indexkeymap.Count)
				{
					string key = _indexkeymap[index];

					if (_collection.Contains(key))
					{
						return new DictionaryDataField(this, _collection, key, index);
					}
				}

				return null;
			}
		}

		public bool SupportsIdentifiers
		{
			get { return true; }
		}

		public int Count
		{
			// Read from the live dictionary, so after later additions or removals it can differ
			// from the number of positions the indexers accept.
			get { return _collection.Count; }
		}

		public object DataObject
		{
			get { return _collection; }
		}

		public IList<IDataField> HierarchicalFields
		{
			get { return null; }
		}

		public event EventHandler<FieldChangedEventArgs> FieldChanged;

		public bool SupportsNotifications
		{
			get { return false; }
		}

		/// <summary>
		/// Does nothing when there are no subscribers; the event arguments name this accessor as
		/// the source.
		/// </summary>
		internal void FireFieldChanged(IDataField field)
		{
			if (FieldChanged != null)
			{
				FieldChanged(this, new FieldChangedEventArgs(this, field));
			}
		}

		private sealed class DictionaryEnumerator : IEnumerator<IDataField>
		{
			private readonly DictionaryDataAccessor _dataAccessor;
			private readonly IEnumerator _enumerator;
			private IDataField _current;

			public DictionaryEnumerator(DictionaryDataAccessor dataAccessor)
			{
				_dataAccessor = dataAccessor;
				_enumerator = dataAccessor._collection.GetEnumerator();
			}

			public void Dispose()
			{
				_current = null;

				var disposable = _enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}

			public bool MoveNext()
			{
				_current = null;
				// Entries whose string key was not present at construction have no position and are skipped.
				while (_enumerator.MoveNext())
				{
					// A non-string key is not skipped here: MoveNext returns true for it, and
					// reading Current then throws.
					var key = ((DictionaryEntry)_enumerator.Current).Key as string;
					if (key == null || (_dataAccessor._keyindexmap != null && _dataAccessor._keyindexmap.ContainsKey(key)))
					{
						return true;
					}
				}

				return false;
			}

			public void Reset()
			{
				_current = null;
				_enumerator.Reset();
			}
			
			object IEnumerator.Current
			{
				get { return Current; }
			}
			
			public IDataField Current
			{
				get
				{
					// The field is built on first read and cached until the next MoveNext or
					// Reset, so repeated reads return the same instance.
					if (_current == null)
					{
						var item = (DictionaryEntry)_enumerator.Current;

						var key = item.Key as string;
						if (key != null)
						{
							_current = new DictionaryDataField(_dataAccessor, _dataAccessor._collection, key, _dataAccessor._keyindexmap[key]);
						}
						else
						{
							throw new InvalidCastException(FreezedResource.NotImplementedKey);
						}
					}

					return _current;
				}
			}
		}
	}
}
