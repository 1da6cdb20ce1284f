/*
 * Wraps an IList so that each element appears as a data field addressed by its position, with no
 * string identifier. Fields are made on demand by the enumerator and the int indexer. Each field
 * holds the accessor, the list and a fixed index, so reads and writes go straight to whatever
 * element sits at that position now. A field's NotifyUpdate goes through FireFieldChanged to raise
 * the accessor's FieldChanged event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysavan.Wpf.Exceptions;

namespace Cysavan.Wpf.Data
{
	/// <summary>
	/// Exposes the items of a list as fields addressed by position; lookups by id are not
	/// supported.
	/// </summary>
	public sealed class ListDataAccessor : IDataAccessor
	{
		private readonly IList _list;

		public ListDataAccessor(IList list)
		{
			_list = list;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<IDataField> GetEnumerator()
		{
			// Count is read again on every step, so items added or removed during enumeration
			// change how many fields are yielded.
			for (var i = 0; i < _list.Count; i++)
			{
				yield return new ListDataField(this, _list, i);
			}
		}

		public IDataField this[string id]
		{
			get
			{
				ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportId);
				// Throw always throws, so this return is never reached; the getter still needs a
				// return statement.
				return null;
			}
		}

		public IDataField this[int index]
		{
			// An index outside the list gives null rather than an exception; with three items,
			// both -1 and 3 return null.
			get { return index >= 0 && index < _list.Count ? new ListDataField(this, _list, index) : null; }
		}

		public bool SupportsIdentifiers
		{
			get { return false; }
		}

		public bool SupportsNotifications
		{
			get { return false; }
		}

		public IList<IDataField> HierarchicalFields
		{
			get { return null; }
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public object DataObject
		{
			get { return _list; }
		}

		public event EventHandler<FieldChangedEventArgs> FieldChanged;

		internal void FireFieldChanged(IDataField field)
		{
			// Copying the handler to a local keeps it from being unsubscribed between the null
			// check and the call.
			var handler = FieldChanged;
			if (handler != null)
			{
				handler(this, new FieldChangedEventArgs(this, field));
			}
		}

		/// <summary>
		/// A list item addressed by its position.
		/// </summary>
		private sealed class ListDataField : IDataField
		{
			private readonly ListDataAccessor _dataAccessor;
			private readonly int _index;
			private readonly IList _list;

			public ListDataField(ListDataAccessor dataAccessor, IList list, int index)
			{
				_dataAccessor = dataAccessor;
				_list = list;
				_index = index;
			}

			public string Id { get { return null; } }

			public int Index { get { return _index; } }

			public string DisplayName { get { return null; } }

			public string Description { get { return null; } }

			public System.Windows.Data.IValueConverter ValueConverter { get { return null; } }

			public bool Browsable { get { return true; } }

			public bool Bindable { get { return true; } }

			public bool Readonly { get { return _list.IsReadOnly; } }

			public Type FieldType
			{
				get
				{
					// The type comes from the current value, so it is null for a null item and can
					// change when the item is replaced.
					var value = Value;
					return value == null ? null : value.GetType();
				}
			}

			public IDataAccessor DataAccessor { get { return _dataAccessor; } }

			public bool IsComposite { get { return false; } }

			public bool IsHierarchical { get { return false; } }

			public object Value
			{
				// The index is fixed when the field is made, so an insert or remove before it
				// makes the field read a different item.
				get { return _list[_index]; }
				set
				{
					if (Readonly)
					{
						throw new NotSupportedException("Trying to change the value of a read only field.");
					}
					// Setting an element does not raise FieldChanged; NotifyUpdate must be called
					// for that.
					_list[_index] = value;
				}
			}

			public void NotifyUpdate()
			{
				_dataAccessor.FireFieldChanged(this);
			}
		}
	}
}
