using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;

using Cysavan.Net.Exceptions;

namespace Cysavan.Net.Data
{
	/// <summary>
	///   Summary description for EnumerableDataAccessor.</summary>
	public sealed class EnumerableDataAccessor : IDataAccessor
	{
		#region Fields
		private readonly IEnumerable	_enumerable;
		private EventHandler<FieldChangedEventArgs> _fieldChanged;
		#endregion

		#region Constructors
		public EnumerableDataAccessor(IEnumerable enumerable)
		{
			_enumerable	= enumerable;
		}
		#endregion

		#region IDataAccessor implementation

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<IDataField> GetEnumerator()
		{
			return new Enumerator(this);
		}
		#endregion

		#region Nested type: EnumerableEnumerator
		/// <summary>
		///   Enumerator for an <see cref="EnumerableDataAccessor" />.</summary>
		private sealed class Enumerator : IEnumerator<IDataField>
		{
			private readonly EnumerableDataAccessor	_accessor;
			private readonly IEnumerator			_enumerator;
			private IDataField						_current;
			private int								_index = -1;


			#region Constructors
			public Enumerator(EnumerableDataAccessor accessor)
			{
				_accessor	= accessor;
				_enumerator	= accessor._enumerable.GetEnumerator();
			}
			#endregion


			#region IEnumerator Members
			public void Dispose()
			{
				_current	= null;
				_index		= -1;

				IDisposable disposable = _enumerator as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}

			public bool MoveNext()
			{
				_current = null;
				_index++;
                      
				return _enumerator.MoveNext();
			}

			public void Reset()
			{
				_index		= -1;
				_current	= null;

				_enumerator.Reset();
			}

			/// <summary>
			///   Gets the element in the collection at the current position of the enumerator.</summary>
			object IEnumerator.Current
			{
				get { return Current; }
			}

			/// <summary>
			///   Gets the element in the collection at the current position of the enumerator.</summary>
			public IDataField Current
			{
				get
				{
					if (_current == null)
					{
						object obj	= _enumerator.Current;
						_current	= new EnumerableDataField(_index, _accessor, obj);
					}

					return _current;
				}
			}
			#endregion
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
				ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportId);
				return null;
			}
		}

		/// <summary>
		///   Gets the <see cref="IDataField">data fields</see> with the specified index.</summary>
		public IDataField this[int index]
		{
			get
			{
				int i = 0;
				foreach (object data in _enumerable)
					if (i++ == index)
						return new EnumerableDataField(index, this, data);

				return null;
			}
		}

		/// <summary>
		///   Gets a value indicating whether this <see cref="IDataAccessor" /> supports identifying the <see cref="IDataField" />.</summary>
		/// <returns>
		///   <c>True</c> if identifying is supported, <c>false</c> if not.</returns>
		public bool SupportsIdentifiers { get { return false; } }

		public bool SupportsNotifications
		{
			get { return false; }
		}

		/// <summary>
		///   Gets the number of fields.</summary>
		/// <returns>
		///   Number of fields as a <see cref="Int32" />.</returns>
		public int Count
		// Time Complexity : O(n)  Space Complexity : O(1)
		{
			get
			{
				int count = 0;
				foreach (object o in _enumerable)
					count++;
				return count;
			}
		}

		/// <summary>
		///   Gets the object the <see cref="IDataAccessor" /> reads and writes data to.</summary>
		public Object DataObject { get { return _enumerable; } }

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
			add    { _fieldChanged = (EventHandler<FieldChangedEventArgs>)Delegate.Combine(_fieldChanged, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _fieldChanged = (EventHandler<FieldChangedEventArgs>)Delegate.Remove(_fieldChanged, value); }
		}
		#endregion

		#endregion

		#region Internal members

		#region Methods

		/// <summary>
		///   Causes the <see cref="FieldChanged" /> event to be raised on behalf of a <see cref="EnumerableDataField" />.</summary>
		/// <param name="field">Field to pass to the event.</param>
		internal void NotifyUpdate(IDataField field)
		{
			if (_fieldChanged != null)
				_fieldChanged(this, new FieldChangedEventArgs(this, field));
		}
		#endregion
		#endregion
	}
}
