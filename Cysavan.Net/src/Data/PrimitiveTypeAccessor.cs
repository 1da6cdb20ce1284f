/*
 * Wraps a single value so that it serves both as an accessor and as that accessor's only field.
 * The accessor members return this object itself as field 0, and the field members read and write
 * the wrapped value. Setting Value raises nothing on its own. A caller raises FieldChanged by
 * calling NotifyUpdate, which reports this object as both accessor and field.
 */
using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;

using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Data
{
	public class PrimitiveTypeAccessor : IDataAccessor, IDataField
	{
		private object	_data;
		private EventHandler<FieldChangedEventArgs> _fieldChanged;
		#region Constructors

		public PrimitiveTypeAccessor(object data)
		{
			_data = data;
		}
		#endregion

		#region IEnumerable<IDataField> Members

		public IEnumerator<IDataField> GetEnumerator()
		{
			return new Enumerator(this);
		}
		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion

		#region IDataAccessor Members

		IDataField IDataAccessor.this[string id]
		{
			get 
			{ 
				ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportId);
				return null;
			}
		}

		IDataField IDataAccessor.this[int index]
		{
			get 
			{
				// Only index 0 exists; any other index, negative or greater, yields null instead
				// of throwing.
				if (index != 0)
					return null;

				return this;
			}
		}

		public bool SupportsIdentifiers
		{
			get { return false; }
		}

		public bool SupportsNotifications
		{
			get { return true; }
		}

		public int Count
		{
			get { return  1; }
		}

		public object DataObject
		{
			get { return _data; }
		}

		public IList<IDataField> HierarchicalFields
		{
			get { return null; }
		}

		public event EventHandler<FieldChangedEventArgs> FieldChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add    { _fieldChanged = (EventHandler<FieldChangedEventArgs>)Delegate.Combine(_fieldChanged, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _fieldChanged = (EventHandler<FieldChangedEventArgs>)Delegate.Remove(_fieldChanged, value); }
		}

		internal void FireFieldChanged(IDataField field)
		{
			if (_fieldChanged != null)
				_fieldChanged(this, new FieldChangedEventArgs(this, field));
		}
		#endregion

		#region IDataField Members

		public string Id
		{
			get { return null; }
		}

		public int Index
		{
			get { return 0; }
		}

		public string DisplayName
		{
			get { return "Value"; }
		}

		public string Description
		{
			get { return null; }
		}

		public IFormat Format
		{
			get { return null; }
		}

		public bool Browsable
		{
			get { return true; }
		}

		public bool Bindable
		{
			get { return true; }
		}

		public bool Readonly
		{
			get { return false; }
		}

		public UITypeEditor Editor
		{
			// Looks up the editor registered for the value's runtime type, so assigning a value of
			// another type can change the editor. A null value has no type and gives no editor.
			get { return _data == null ? null : (UITypeEditor)TypeDescriptor.GetEditor(_data.GetType(), typeof(UITypeEditor)); }
		}

		public Type FieldType
		{
			get { return _data == null ? null : _data.GetType(); }
		}

		public IDataAccessor DataAccessor
		{
			get { return this; }
		}

		public object Value
		{
			get { return _data; }

			// Assignment does not raise FieldChanged; call NotifyUpdate afterwards to notify
			// listeners.
			set { _data = value; }
		}

		public bool IsComposite
		{
			get { return false; }
		}

		public bool IsHierarchical
		{
			get { return false; }
		}

		public void NotifyUpdate()
		{
			FireFieldChanged(this);
		}
		#endregion

		#region Nested type: Enumerator
		private class Enumerator : IEnumerator<IDataField>
		{
			private readonly PrimitiveTypeAccessor	accessor;
			private int								id = -1;

			public Enumerator(PrimitiveTypeAccessor	accessor)
			{
				this.accessor = accessor;
			}

			#region IEnumerator<IDataField> Members

			public void Dispose()
			{
			}

			/// <summary>
			/// id starts at -1, so the first call moves it to 0 and returns true. The second call
			/// moves it to 1 and returns false, as do later calls, which gives exactly one item.
			/// </summary>
			public bool MoveNext()
			{
				id++;
				return id ==0;
			}

			public void Reset()
			{
				id = -1;
			}

			public IDataField Current
			{
				// Null before the first MoveNext and after the end; at position 0 it yields the
				// accessor itself.
				get { return id == 0 ? accessor : null;}
			}
			#endregion

			#region IEnumerator Members

			object System.Collections.IEnumerator.Current
			{
				get { return Current; }
			}
			#endregion
		}
		#endregion
	}
}
