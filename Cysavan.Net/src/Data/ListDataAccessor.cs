/*
 * Presents the items of an IList as data fields addressed by position only, where each
 * ListDataField reads and writes the list slot at its index at the time it is accessed. Fields are
 * created on demand by the int indexer and by the nested enumerator. When a field's NotifyUpdate
 * is called, the field raises the accessor's FieldChanged through FireFieldChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Cysavan.Net.Exceptions;
namespace Cysavan.Net.Data
{
	public sealed class ListDataAccessor :  IDataAccessor
	{
		#region Fields
		private readonly IList	list;
		private EventHandler<FieldChangedEventArgs> fieldChanged;
		#endregion
		#region Constructors
		public ListDataAccessor(IList list)
		{
			this.list = list;
		}
		#endregion
		#region IDataAccessor implementation
		/// <summary>
		/// Non-generic enumeration returns the list's own enumerator, so it yields the raw items
		/// rather than IDataField objects.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return list.GetEnumerator();
		}
		public IEnumerator<IDataField> GetEnumerator()
		{
			return new ListEnumerator(this);
		}
		public IDataField this[string id]
		{
			get
			{
				// Lookup by id is unsupported. The return below is reached only if this call
				// returns.
				ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportId);
				return null;
			}
		}
		public IDataField this[int index]
		{
			get
			{
				IDataField dataField = null;
				// Out-of-range indexes, negatives included, yield null; for a 3-item list, index 3
				// returns null.
				if (index >= 0 && index < list.Count)
					dataField = new ListDataField(this, list, index);

				return dataField;
			}
		}
		public bool SupportsIdentifiers
		{
			get { return false; }
		}
		public int Count
		{
			get { return list.Count; }
		}
		public Object DataObject
		{
			get { return list; }
		}
		public IList<IDataField> HierarchicalFields
		{
			get { return null; }
		}
		/// <summary>
		/// The synchronized accessors lock the instance while they combine or remove handlers.
		/// </summary>
		public event EventHandler<FieldChangedEventArgs> FieldChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add    { this.fieldChanged = (EventHandler<FieldChangedEventArgs>)Delegate.Combine(this.fieldChanged, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this.fieldChanged = (EventHandler<FieldChangedEventArgs>)Delegate.Remove(this.fieldChanged, value); }
		}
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

		#region Nested type: ListEnumerator
		/// <summary>
		///   Enumerator nested class.</summary>
		private sealed class ListEnumerator : IEnumerator<IDataField>
		{
			private readonly ListDataAccessor	dataAccessor;
			private readonly IEnumerator		enumerator;
			private IDataField					current;
			private int							index;


			#region Constructors
			public ListEnumerator(ListDataAccessor dataAccessor)
			{
				this.dataAccessor	= dataAccessor;
				this.enumerator		= dataAccessor.list.GetEnumerator();
				this.index			= -1;
			}
			#endregion


			#region IEnumerator Members
			public void Dispose()
			{
				current = null;
				index	= -1;

				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}

			public bool MoveNext()
			{
				current = null;
				// The position advances together with the list enumerator, so after the first
				// MoveNext the index is 0 and Current refers to list[0].
				index++;
				return enumerator.MoveNext();
			}

			public void Reset()
			{
				current = null;
				index	= -1;
				enumerator.Reset();
			}

			/// <summary>
			///   Gets the element in the collection at the current position of the enumerator.</summary>
			public IDataField Current
			{
				get
				{
					// The field is cached until the next MoveNext or Reset. It holds only the
					// index, so its Value reads the list as it is at the time of access.
					if (current == null)
						current = new ListDataField(dataAccessor, dataAccessor.list, index);

					return current;
				}
			}

			/// <summary>
			///   Gets the element in the collection at the current position of the enumerator.</summary>
			object IEnumerator.Current
			{
				get { return Current; }
			}
			#endregion
		}
		#endregion
	}
}
