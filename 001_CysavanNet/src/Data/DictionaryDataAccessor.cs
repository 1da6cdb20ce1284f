using System;
using System.Collections;
using System.Collections.Generic;
namespace Cysavan.Net.Data {
	/// <summary>
	/// The Dictionary accessor class implements the IDataAccessor interface to provide access to a IDictionary implementation.
	/// </summary>
	///
	/// <remarks>
	/// The way that you must organize your data to be accessed by this data accessor, is to use a IDictionary object,
	/// that is the "header definition of the grid", where the keys are the field name or a textual reference like
	/// "Name", "Id", "Description" or any other you need, and the values are the field values.
	/// </remarks>
	public sealed class DictionaryDataAccessor: IEnumerable<IDataField>, IDataAccessor { 
		private readonly IDictionary collection;
		private readonly IDictionary<string, int> keyindexmap;
		private readonly IList<string> indexkeymap;
		private EventHandler<FieldChangedEventArgs> notifier;

		/// <summary>
		/// Creates a new DictionaryDataAccessor instance.
		/// </summary>
		/// <param name="collection">A IDictionary implementation has parameter.</param>
		/// <exception cref="ArgumentNullException">Thrown when the parameter <paramref name="collection"/> is null.</exception>
		/// <exception cref="ArgumentException">Thrown when a key of <paramref name="collection"/> is not a string.</exception>
		public DictionaryDataAccessor(IDictionary collection) {
			if(collection == null) { throw new ArgumentNullException(nameof(collection)); }

			this.collection = collection;
			foreach(DictionaryEntry entry in collection) {
				if(keyindexmap == null) { keyindexmap = new Dictionary<string, int>(); }
				if(indexkeymap == null) { indexkeymap = new List<string>(); }
				if((entry.Key as string) == null) { throw new ArgumentException("Key must be of a type string,"); }
				string key = (string) entry.Key;
				keyindexmap.Add(key, indexkeymap.Count);
				indexkeymap.Add(key);
			}
		}

		#region IEnumerable implementation
		IEnumerator IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}

		/// <summary>
		/// Returns a IDataField-sequential enumerator over the fields on this data accessor.
		/// </summary>
		/// <returns>An IEnumerator&lt;IDataField&gt; instance with the columns data from this data accessor instance.</returns>
		public IEnumerator<IDataField> GetEnumerator() {
			return new DictionaryEnumerator(this);
		}

		private sealed class DictionaryEnumerator : IEnumerator<IDataField> {
			private readonly DictionaryDataAccessor dataAccessor;
			private readonly IEnumerator enumerator;
			private IDataField current;

			#region DictionaryEnumerator constructor
			public DictionaryEnumerator(DictionaryDataAccessor dataAccessor) {
				this.dataAccessor = dataAccessor;
				this.enumerator = dataAccessor.collection.GetEnumerator();
			}
			#endregion
			#region IEnumerator implementation
			public void Dispose() {
				this.current = null;
				IDisposable disp = this.enumerator as IDisposable;
				disp?.Dispose();
			}

			public bool MoveNext() {
				this.current = null;
				return this.enumerator.MoveNext();
			}

			public void Reset() {
				this.current = null;
				this.enumerator.Reset();
			}

			object System.Collections.IEnumerator.Current { get { return this.Current; } }

			public IDataField Current {
				get {
					if(this.current == null) {
						DictionaryEntry entry = (DictionaryEntry)this.enumerator.Current;
						object key = entry.Key;
						if(!(key is string)) { throw new InvalidCastException("The key is expected to be string type."); }
						this.current = new DictionaryDataField(this.dataAccessor, this.dataAccessor.collection, (string)key, this.dataAccessor.keyindexmap[(string)key]);
					}
					return this.current;
				}
			}
			#endregion
		}
		#endregion

		#region IDataAccessor implementation
		/// <summary>
		/// Gets a field identified by a given field id, the value is considered the field name.
		/// </summary>
		/// <param name="id">A field id, the key of the field in the IDictionary object.</param>
		/// <returns>
		/// A IDataField instance corresponding to the field identified by the <paramref name="id"/>, null
		/// if none was found.
		/// </returns>
		public IDataField this[string id] { get {
				if(this.collection.Contains(id) && this.keyindexmap != null) {
					if(this.keyindexmap.TryGetValue(id, out int index)) {
						return new DictionaryDataField(this, this.collection, id, index);
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Gets a field identified by a given field index.
		/// </summary>
		/// <param name="index">
		/// A field index, the position of the key in the IDictionary object.
		/// </param>
		/// <returns>
		/// A IDataField instance corresponding to the field identified by the zero-based index
		/// <paramref name="index"/>, null if none was found.
		/// </returns>
		public IDataField this[int index] { get {
				if(this.indexkeymap != null && index >= 0 && index < this.indexkeymap.Count) {
					string key = this.indexkeymap[index];
					return this.collection.Contains(key) ? new DictionaryDataField(this, this.collection, key, index) : null;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this data accessor supports records identifiers.
		/// </summary>
		public bool SupportsIdentifiers { get { return true;} }

		/// <summary>
		/// Gets the number of fields that this data accessor object has.
		/// </summary>
		public int Count { get { return this.collection.Count; } }

		/// <summary>
		/// Gets the first level object that this data accessor object manages.
		/// </summary>
		public object DataObject { get { return this.collection; } }

		/// <summary>
		/// Represents an event that is fired when a field value is updated and the implementation supports
		/// notifications.
		/// </summary>
		public event EventHandler<FieldChangedEventArgs> FieldChanged {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.notifier += value; }

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.notifier -= value; }
		}

		/// <summary>
		/// Gets a value inficating whether this accessor supports notifications.
		/// </summary>
		public bool SupportsNotifications { get { return false; } }
		#endregion
		#region Internal methods
		internal void FireFieldChanged(IDataField field) {
			if(this.notifier != null) { this.notifier(this, new FieldChangedEventArgs(this, field)); }
		}
		#endregion
	}
}
