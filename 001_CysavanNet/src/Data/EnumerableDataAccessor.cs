using System;
using System.Collections;
using System.Collections.Generic;

using Cysavan.Net.Exceptions;
namespace Cysavan.Net.Data {
	/// <summary>
	/// A data accessor class that provides access to a sequence, an object that implements IEnumerable or IEnumerable&lt;&gt;.
	/// </summary>
	///
	/// <remarks>
	/// This implementation doesn't store any reference counting or size information, so it iterates on the sequence
	/// for each operation.
	/// </remarks>
	public sealed class EnumerableDataAccessor: IEnumerable<IDataField>, IDataAccessor {
		private readonly IEnumerable enumerable;
		private EventHandler<FieldChangedEventArgs> notifier;

		/// <summary>
		/// Creates a new instance of EnumerableDataAccessor class.
		/// </summary>
		/// <param name="enumerable">A IEnumerable-based object reference.</param>
		public EnumerableDataAccessor(IEnumerable enumerable) {
			this.enumerable = enumerable;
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
			return new Enumerator(this);
		}

		#region Nested type Enumerator
		private sealed class Enumerator: IEnumerator<IDataField> {
			private readonly EnumerableDataAccessor accessor;
			private readonly IEnumerator enumerator;
			private int index = -1;
			private IDataField current;

			/// <summary>
			/// Creates a new instance of inner type Enumerator.
			/// </summary>
			/// <param name="accessor">A parent EnumerableDataAccessor instance.</param>
			internal Enumerator(EnumerableDataAccessor accessor) {
				this.accessor = accessor;
				this.enumerator = accessor.enumerable.GetEnumerator();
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
				this.index = -1;
				this.current = null;
				this.enumerator.Reset();
			}

			public IDataField Current {
				get {
					if(this.current == null) {
						object value = this.enumerator.Current;
						this.current = new EnumerableDataField(this.index, this.accessor, value);
					}
					return this.current;
				}
			}
			object IEnumerator.Current { get { return this.Current; } }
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
		/// A field index, the position of the element in the enumerable object.
		/// </param>
		/// <returns>
		/// A IDataField instance corresponding to the field identified by the zero-based index
		/// <paramref name="index"/>, null if none was found.
		/// </returns>
		public IDataField this[int index] {
			get {
				int i = 0;
				foreach(object element in this.enumerable) {
					if(i == index) { return new EnumerableDataField(index, this, element); }
                    i++;
				}
                return null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this data accessor supports records identifiers.
		/// </summary>
		public bool SupportsIdentifiers { get { return false; } }

		/// <summary>
		/// Gets a value inficating whether this accessor supports notifications.
		/// </summary>
		public bool SupportsNotifications { get {return false;} }

		/// <summary>
		/// Gets the number of fields that this data accessor object has.
		/// </summary>
		public int Count {
			get { int i = 0;
				foreach(object element in this.enumerable) { i++; }
                return i;
			}
		}

		/// <summary>
		/// Gets the first level object that this data accessor object manages.
		/// </summary>
		public object DataObject { get { return this.enumerable; } }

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
		#endregion
		#region Internal methods
		/// <summary>
		/// Raises the event <see cref="FieldChanged"/>.
		/// </summary>
		internal void NotifyUpdate(IDataField field) {
			if(this.notifier != null) { this.notifier(this, new FieldChangedEventArgs(this, field)); }
		}
		#endregion
	}
}
