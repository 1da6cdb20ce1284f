#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Cysavan.Net.Exceptions;

using Dictionary = System.Collections.Generic.Dictionary<string, int>;
#endregion

namespace Cysavan.Net.Data
{
	/// <summary>
	///   Implements a simple data accessor for accessing the members of a <see cref="IDictionary" />.</summary>
	public sealed class DictionaryDataAccessor : IDataAccessor
	{
		#region Fields
		private readonly IDictionary           collection;
		private readonly IDictionary<string,
			int>                               keyindexmap;
		private readonly IList<string>         indexkeymap;
		private EventHandler<FieldChangedEventArgs> fieldChanged;
		#endregion


		#region Constructors
		/// <summary>
		///   Initializes a new instance of the <see cref="DictionaryDataAccessor" /> class.</summary>
		/// <param name="collection">Collection of data fields.</param>
		/// <exception cref="ArgumentNullException"><c>collection</c> is a <c>null</c>.</exception>
		public DictionaryDataAccessor(IDictionary collection)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");

			this.collection = collection;

			foreach (DictionaryEntry entry in collection)
			{
				if (keyindexmap == null)
					keyindexmap = new Dictionary();
				if (indexkeymap == null)
					indexkeymap = new List<string>();

				if (!(entry.Key is String))
					throw new ArgumentException("All the entry keys of the parameter 'collection' should be strings");

				string key = (String)entry.Key;

				keyindexmap.Add(key, indexkeymap.Count);
				indexkeymap.Add(key);
			}
		}
		#endregion


		#region IDataAccessor implementation

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		///   Returns an enumerator that iterates through the collection.</summary>
		/// <returns>
		///   A <see cref="IEnumerator{T}" /> that can be used to iterate through the 
		///   collection.</returns>
		public IEnumerator<IDataField> GetEnumerator()
		{
			return new DictionaryEnumerator(this);
		}
		#endregion


		#region Public members

		#region Properties

		/// <summary>
		///   Gets the <see cref="IDataField">data fields</see> with the specified identifier.</summary>
		public IDataField this[string id]
		{
			get
			{
				int index;

				if (collection.Contains(id) && keyindexmap != null && keyindexmap.TryGetValue(id, out index))
					return new DictionaryDataField(this, collection, id, index);

				return null;
			}
		}

		/// <summary>
		///   Gets the <see cref="IDataField">data fields</see> with the specified index.</summary>
		public IDataField this[int index]
		{
			get
			{
				if (indexkeymap != null && index >= 0 && index < indexkeymap.Count)
				{
					string key = indexkeymap[index];

					if (!collection.Contains(key))
						return null;

					return new DictionaryDataField(this, collection, key, index);
				}

				return null;
			}
		}

		/// <summary>
		///   Gets a value indicating whether this <see cref="IDataAccessor" /> supports identifying the <see cref="IDataField" />.</summary>
		/// <returns>
		///   <c>True</c> if identifying is supported, <c>false</c> if not.</returns>
		public bool SupportsIdentifiers { get { return true; } }

		/// <summary>
		///   Gets the number of fields.</summary>
		/// <returns>
		///   Number of fields as a <see cref="Int32" />.</returns>
		public int Count { get { return collection.Count; } }

		/// <summary>
		///   Gets the object the <see cref="IDataAccessor" /> reads and writes data to.</summary>
		public Object DataObject { get { return collection; } }

		public IList<IDataField> HierarchicalFields
		{
			get { return null; }
		}
		#endregion

		#region Events

		/// <summary>
		///   Occurs when a field's value is changed.</summary>
		public event EventHandler<FieldChangedEventArgs> FieldChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add    { this.fieldChanged = (EventHandler<FieldChangedEventArgs>)Delegate.Combine(this.fieldChanged, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this.fieldChanged = (EventHandler<FieldChangedEventArgs>)Delegate.Remove(this.fieldChanged, value); }
		}
		#endregion

		#endregion

		#region IDataAccessor Members

		public bool SupportsNotifications
		{
			get { return false; }
		}

		#endregion

		#region Private members

		#region IDataAccessorPrivateExtensions Members

		internal void FireFieldChanged(IDataField field)
		{
			if (fieldChanged != null)
				fieldChanged(this, new FieldChangedEventArgs(this, field));
		}
		#endregion
		#endregion

		#region Nested type: DictionaryEnumerator
		/// <summary>
		///   Enumerator nested class.</summary>
		private sealed class DictionaryEnumerator : IEnumerator<IDataField>
		{
			private readonly DictionaryDataAccessor	dataAccessor;
			private readonly IEnumerator			enumerator;
			private IDataField						current;


			#region Constructors
			public DictionaryEnumerator(DictionaryDataAccessor dataAccessor)
			{
				this.dataAccessor = dataAccessor;
				this.enumerator   = dataAccessor.collection.GetEnumerator();
			}
			#endregion


			#region IEnumerator Members
			public void Dispose()
			{
				current = null;

				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}

			public bool MoveNext()
			{
				current = null;
				// Entries whose string key was not present at construction have no position and are skipped.
				while (enumerator.MoveNext())
				{
					string key = ((DictionaryEntry)enumerator.Current).Key as string;
					if (key == null || (dataAccessor.keyindexmap != null && dataAccessor.keyindexmap.ContainsKey(key)))
						return true;
				}

				return false;
			}

			public void Reset()
			{
				current = null;
				enumerator.Reset();
			}

			/// <summary>
			///   Gets the element in the collection at the current position of the enumerator.</summary>
			object System.Collections.IEnumerator.Current
			{
				get { return Current; }
			}

			/// <summary>
			///   Gets the element in the collection at the current position of the enumerator.</summary>
			public IDataField Current
			{
				get
				{
					if (current == null)
					{
						DictionaryEntry entry = (DictionaryEntry)enumerator.Current;

						object entryKey = entry.Key;
						if (!(entryKey is string))
							throw new InvalidCastException("All the items of the enumerator must be of type DictionaryEntry with a key as String");

						string key = (String)entryKey;

						current = new DictionaryDataField(dataAccessor,
							dataAccessor.collection,
							key,
							dataAccessor.keyindexmap[key]);
					}

					return current;
				}
			}
			#endregion
		}
		#endregion
	}
}
