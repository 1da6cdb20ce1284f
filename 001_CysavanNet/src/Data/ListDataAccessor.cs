using System;
using System.Collections;
using System.Collections.Generic;

using Cysavan.Net.Exceptions;
using System.Runtime.CompilerServices;

namespace Cysavan.Net.Data {
	/// <summary>
	/// Implementation of IDataAccessor for IList provider.
	/// </summary>
	public sealed class ListDataAccessor: IEnumerable<IDataField>, IDataAccessor {
		private readonly IList list;
		private EventHandler<FieldChangedEventArgs> notifier;

		/// <summary>
		/// Creates a new instance of ListDataAccessor.
		/// </summary>
		public ListDataAccessor(IList list) {
			this.list = list;
		}

		#region IEnumerable implementation
		IEnumerator IEnumerable.GetEnumerator() {
			return this.list.GetEnumerator();
		}

		/// <summary>
		/// Returns a IDataField-sequential enumerator over the fields on this data accessor.
		/// </summary>
		/// <returns>An IEnumerator&lt;IDataField&gt; instance with the columns data from this data accessor instance.</returns>
		public IEnumerator<IDataField> GetEnumerator() {
			return new ListEnumerator(this);
		}

		#region Nested type ListEnumerator
		private sealed class ListEnumerator: IEnumerator<IDataField> {
			private readonly ListDataAccessor dataAccessor;
			private readonly IEnumerator enumerator;
			private IDataField current;
			private int index;

			/// <summary>
			/// Creates a new instance of inner type ListEnumerator.
			/// </summary>
			/// <param name="dataAccessor">A parent ListDataAccessor instance.</param>
			internal ListEnumerator(ListDataAccessor dataAccessor) {
				this.dataAccessor = dataAccessor;
				this.enumerator = dataAccessor.list.GetEnumerator();
				this.index = -1;
			}

			#region IEnumerator implementation
			public void Dispose() {
				this.current = null;
				this.index = -1;
				IDisposable disp = this.enumerator as IDisposable;
				disp?.Dispose();
			}

			public bool MoveNext() {
				this.current = null;
				this.index++;
				return this.enumerator.MoveNext();
			}

			public void Reset() {
				this.current = null;
				this.index = -1;
				this.enumerator.Reset();
			}

			public IDataField Current {
				get {
					if(this.current == null) {
						this.current = new ListDataField(this.dataAccessor, this.dataAccessor.list, this.index);
					}
					return this.current;
				}
			}

			object System.Collections.IEnumerator.Current { get { return this.Current; } }
			#endregion
		}
		#endregion
		#endregion
		#region IDataAccessor implementation
		/// <summary>
		/// Gets a field identified by a given field id, the value is considered the field name. In this implementation, the property
		/// will throw a <see cref="NotSupportedException"/> exception.
		/// </summary>
		/// <exception cref="NotSupportedException">Thrown when there is an attempt to use this property since it's not supported by the
		/// used provider.</exception>
		public IDataField this[string id] {
			get {
				ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportId);
				return null;
			}
		}

		/// <summary>
		/// Gets a field identified by a given field index.
		/// </summary>
		/// <param name="index">
		/// A field index, the position of the element in the list object.
		/// </param>
		/// <returns>
		/// A IDataField instance corresponding to the field identified by the zero-based index
		/// <paramref name="index"/>, null if none was found.
		/// </returns>
		public IDataField this[int index] { get {
				IDataField data = null;
                if(index >= 0 && index < this.list.Count) {
					data = new ListDataField(this, this.list, index);
				}
				return data;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this data accessor supports records identifiers.
		/// </summary>
		public bool SupportsIdentifiers { get { return false; } }
		/// <summary>
		/// Gets the number of fields that this data accessor object has.
		/// </summary>
		public int Count { get { return this.list.Count; } }
		/// <summary>
		/// Gets the first level object that this data accessor object manages.
		/// </summary>
		public object DataObject { get { return this.list; } }

		/// <summary>
		/// Represents an event that is fired when a field value is updated and the implementation supports
		/// notifications.
		/// </summary>
		public event EventHandler<FieldChangedEventArgs> FieldChanged {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.notifier += value; }

			[MethodImpl(MethodImplOptions.Synchronized)]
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
