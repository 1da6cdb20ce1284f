/*
 * Wraps another data accessor and forwards every query to it, rewrapping each field it returns in
 * a nested DataField whose DataAccessor is this wrapper rather than the base. Counts,
 * capabilities, the data object and the hierarchical field list come straight from the base.
 * Field-change events are relayed: the wrapper subscribes to the base only while it has listeners
 * of its own, and it re-raises each base event with itself as sender. Fields come from the
 * indexers and the enumerator, and both build a fresh DataField on every call.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;
#endregion

namespace Cysavan.Net.Data
{
	
	public class HierarchicalDataAccessor : IDataAccessor
	{

		#region Fields
		private readonly IDataAccessor	_baseAccessor;

		#endregion

		#region Events
		private EventHandler<FieldChangedEventArgs> _internalFieldChanged;
		#endregion

		#region Constructors

		public HierarchicalDataAccessor(IDataAccessor baseAccessor)
		{
			this._baseAccessor = baseAccessor;
		}
		#endregion

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new Enumerator(this);
		}

		public IEnumerator<IDataField> GetEnumerator()
		{
			return new Enumerator(this);
		}

		/// <summary>
		/// This is an explicit implementation, so it can only be reached through an IDataAccessor
		/// reference. A null from the base, such as for an unknown id, passes through unwrapped.
		/// </summary>
		IDataField IDataAccessor.this[string id]
		{
			get
			{
				IDataField baseField = _baseAccessor[id];
				if (baseField == null)
					return null;

				return new DataField(this, baseField);
			}
		}

		/// <summary>
		/// An index the base rejects comes back as null, unwrapped; otherwise the base field is
		/// wrapped so that its DataAccessor reports this wrapper.
		/// </summary>
		IDataField IDataAccessor.this[int index]
		{
			get
			{
				IDataField baseField = _baseAccessor[index];
				if (baseField == null)
					return null;

				return new DataField(this, baseField);
			}
		}

		public bool SupportsIdentifiers
		{
			get { return _baseAccessor.SupportsIdentifiers; }
		}

		public bool SupportsNotifications
		{
			get { return _baseAccessor.SupportsNotifications; }
		}

		public int Count
		{
			get { return   _baseAccessor.Count; }
		}

		public object DataObject
		{
			get
			{
				return _baseAccessor.DataObject;
			}
		}

		public event  EventHandler<FieldChangedEventArgs> FieldChanged
		{
			add
			{
				// The wrapper subscribes to the base only when the first handler arrives, so the
				// base carries no handler from this wrapper while no one listens here.
				bool initEvent	= (_internalFieldChanged == null);
				_internalFieldChanged += value;

				if (initEvent)
				{
					_baseAccessor.FieldChanged	+= new EventHandler<FieldChangedEventArgs>(OnFieldChanged);
				}
			}

			remove
			{
				_internalFieldChanged -= value;

				// Once the last handler is gone, the base subscription is dropped. A new delegate
				// works for removal because delegates with the same target and method compare
				// equal.
				if (_internalFieldChanged == null)
				{
					_baseAccessor.FieldChanged	-= new EventHandler<FieldChangedEventArgs>(OnFieldChanged);
				}
			}
		}

		public IList<IDataField> HierarchicalFields
		{
			get { return _baseAccessor.HierarchicalFields; }
		}

		/// <summary>
		/// Relays a base event with this wrapper as sender and accessor. The field passed on is the
		/// base field from the event, not a DataField wrapper.
		/// </summary>
		private void OnFieldChanged(object sender, FieldChangedEventArgs e)
		{
			FireFieldChanged(e.Field);
		}

		private void FireFieldChanged(IDataField field)
		{
			if (_internalFieldChanged != null)
				_internalFieldChanged(this, new FieldChangedEventArgs(this, field));
		}

		#region DataField
		/// <summary>
		/// A field view that hands every property and every Value read or write to the base field,
		/// except DataAccessor, which reports the wrapper.
		/// </summary>
		private class DataField : IDataField
		{
			private readonly IDataField				_baseField;
			private readonly HierarchicalDataAccessor _owner;
			
			public DataField(HierarchicalDataAccessor owner, IDataField baseField)
			{
				_owner		= owner;
				_baseField	= baseField;
			}

			public string Id { get { return _baseField.Id; } }

			public int Index { get { return _baseField.Index; } }

			public string DisplayName { get { return _baseField.DisplayName; } }

			public string Description { get { return _baseField.Description; } }

			public IFormat Format { get { return _baseField.Format; } }

			public bool Browsable { get { return _baseField.Browsable; } }

			public bool Bindable { get { return _baseField.Bindable; } }

			public bool Readonly { get { return _baseField.Readonly; } }

			public UITypeEditor Editor { get { return _baseField.Editor; } }

			public Type FieldType { get { return _baseField.FieldType; } }

			public IDataAccessor DataAccessor { get { return _owner; } }

			public bool IsComposite { get { return _baseField.IsComposite; } }

			public bool IsHierarchical { get { return _baseField.IsHierarchical; }}

			public object Value
			{
				get { return _baseField.Value; }

				set
				{
					_baseField.Value	= value;
				}
			}
			/// <summary>
			/// Raises only the wrapper's FieldChanged. The base accessor's listeners are not
			/// notified by this call.
			/// </summary>
			public void NotifyUpdate()
			{
				_owner.FireFieldChanged(this);
			}

			#region Equals & Hashcode
			/// <summary>
			/// Equality follows the wrapped base field, so separate wrappers around equal base
			/// fields compare equal, which matters because the indexers and the enumerator create a
			/// new wrapper on every call.
			/// </summary>
			public override bool Equals(object obj)
			{
				DataField dataField = obj as DataField;
				return (dataField != null) && Object.Equals(dataField._baseField, _baseField);
			}

			public override int GetHashCode()
			{
				return _baseField == null ? 0 : _baseField.GetHashCode();
			}
			#endregion
			
			
		}
		#endregion

		#region Nested type: Enumerator
		/// <summary>
		///   Enumerator nested class.</summary>
		private class Enumerator : IEnumerator<IDataField>
		{
			private readonly IEnumerator<IDataField> _baseEnumerator;
			private readonly HierarchicalDataAccessor _owner;


			#region Constructors
			public Enumerator(HierarchicalDataAccessor owner)
			{
				_owner			= owner;
				_baseEnumerator	= _owner._baseAccessor.GetEnumerator();
			}
			#endregion


			#region IEnumerator Members
			public void Dispose()
			{
				_baseEnumerator.Dispose();
			}

			public bool MoveNext()
			{
				return _baseEnumerator.MoveNext();
			}

			public void Reset()
			{
				_baseEnumerator.Reset();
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
				// Builds a new DataField on each read rather than caching one, so repeated reads
				// of Current return distinct objects that compare equal through Equals.
				get
				{
					IDataField baseField	= _baseEnumerator.Current;
					if (baseField == null)
						return null;

					return new DataField(_owner, baseField);
				}
			}
			#endregion
		}
		#endregion
	}
}
