#region Using Index

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;

#endregion

namespace Cysavan.Wpf.Data
{
	/// <summary>
	/// Exposes the public properties of a data object as fields. The property descriptions are
	/// built once per type. An object that implements INotifyPropertyChanged reports its property
	/// changes through FieldChanged while someone listens.
	/// </summary>
	internal sealed class DataObjectAccessor : IDataAccessor
	{
		private static readonly Dictionary<Type, TypeFields> Descriptions = new Dictionary<Type, TypeFields>();

		private readonly object _dataObject;
		private readonly TypeFields _fields;
		private EventHandler<FieldChangedEventArgs> _fieldChanged;

		public DataObjectAccessor(object dataObject)
		{
			if (dataObject == null)
			{
				throw new ArgumentNullException("dataObject");
			}

			_dataObject = dataObject;
			_fields = GetFields(dataObject.GetType());
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<IDataField> GetEnumerator()
		{
			foreach (var descriptor in _fields.Ordered)
			{
				yield return new DataObjectField(this, descriptor);
			}
		}

		public IDataField this[string id]
		{
			get
			{
				DataObjectPropertyDescriptor descriptor;
				return id != null && _fields.ById.TryGetValue(id, out descriptor) ? new DataObjectField(this, descriptor) : null;
			}
		}

		public IDataField this[int index]
		{
			get { return index >= 0 && index < _fields.Ordered.Count ? new DataObjectField(this, _fields.Ordered[index]) : null; }
		}

		public bool SupportsIdentifiers
		{
			get { return true; }
		}

		public bool SupportsNotifications
		{
			get { return _dataObject is INotifyPropertyChanged; }
		}

		/// <summary>
		/// Null when the type has no property marked with HierarchicalFieldAttribute.
		/// </summary>
		public IList<IDataField> HierarchicalFields
		{
			get
			{
				if (_fields.Hierarchical.Count == 0)
				{
					return null;
				}

				var result = new List<IDataField>();
				foreach (var descriptor in _fields.Hierarchical)
				{
					result.Add(new DataObjectField(this, descriptor));
				}
				return result;
			}
		}

		public int Count
		{
			get { return _fields.Ordered.Count; }
		}

		public object DataObject
		{
			get { return _dataObject; }
		}

		/// <summary>
		/// The data object's PropertyChanged is hooked only while FieldChanged has listeners.
		/// </summary>
		public event EventHandler<FieldChangedEventArgs> FieldChanged
		{
			add
			{
				INotifyPropertyChanged notify;
				lock (this)
				{
					notify = _fieldChanged == null ? _dataObject as INotifyPropertyChanged : null;
					_fieldChanged += value;
				}

				if (notify != null)
				{
					notify.PropertyChanged += OnPropertyChanged;
				}
			}
			remove
			{
				INotifyPropertyChanged notify;
				lock (this)
				{
					_fieldChanged -= value;
					notify = _fieldChanged == null ? _dataObject as INotifyPropertyChanged : null;
				}

				if (notify != null)
				{
					notify.PropertyChanged -= OnPropertyChanged;
				}
			}
		}

		private void FireFieldChanged(IDataField field)
		{
			EventHandler<FieldChangedEventArgs> handler;
			lock (this)
			{
				handler = _fieldChanged;
			}

			if (handler != null)
			{
				handler(this, new FieldChangedEventArgs(this, field));
			}
		}

		/// <summary>
		/// An empty property name, or one that names no field, reports a change of the whole
		/// object (a null field).
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			FireFieldChanged(e == null || string.IsNullOrEmpty(e.PropertyName) ? null : this[e.PropertyName]);
		}

		private static TypeFields GetFields(Type type)
		{
			lock (Descriptions)
			{
				TypeFields fields;
				if (!Descriptions.TryGetValue(type, out fields))
				{
					fields = new TypeFields(type);
					Descriptions.Add(type, fields);
				}
				return fields;
			}
		}

		/// <summary>
		/// The fields of one type, in property order; the first property with a given id wins.
		/// </summary>
		private sealed class TypeFields
		{
			public readonly Dictionary<string, DataObjectPropertyDescriptor> ById = new Dictionary<string, DataObjectPropertyDescriptor>();
			public readonly List<DataObjectPropertyDescriptor> Ordered = new List<DataObjectPropertyDescriptor>();
			public readonly List<DataObjectPropertyDescriptor> Hierarchical = new List<DataObjectPropertyDescriptor>();

			public TypeFields(Type type)
			{
				foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(type))
				{
					var descriptor = new DataObjectPropertyDescriptor(Ordered.Count, property);
					if (ById.ContainsKey(descriptor.Id))
					{
						continue;
					}

					ById.Add(descriptor.Id, descriptor);
					Ordered.Add(descriptor);
					if (descriptor.IsHierarchical)
					{
						Hierarchical.Add(descriptor);
					}
				}
			}
		}

		/// <summary>
		/// One property of the data object.
		/// </summary>
		private sealed class DataObjectField : IDataField
		{
			private readonly DataObjectAccessor _owner;
			private readonly DataObjectPropertyDescriptor _descriptor;

			public DataObjectField(DataObjectAccessor owner, DataObjectPropertyDescriptor descriptor)
			{
				_owner = owner;
				_descriptor = descriptor;
			}

			public string Id { get { return _descriptor.Id; } }

			public int Index { get { return _descriptor.Index; } }

			public string DisplayName { get { return _descriptor.DisplayName; } }

			public string Description { get { return _descriptor.Description; } }

			public IValueConverter ValueConverter { get { return _descriptor.ValueConverter; } }

			public bool Browsable { get { return _descriptor.Browsable; } }

			public bool Bindable { get { return _descriptor.Bindable; } }

			public bool Readonly { get { return _descriptor.Readonly; } }

			public Type FieldType { get { return _descriptor.PropertyDescriptor.PropertyType; } }

			public IDataAccessor DataAccessor { get { return _owner; } }

			public bool IsComposite { get { return _descriptor.IsComposite; } }

			public bool IsHierarchical { get { return _descriptor.IsHierarchical; } }

			/// <summary>
			/// Writes to a read-only property are ignored.
			/// </summary>
			public object Value
			{
				get { return _descriptor.GetValue(_owner._dataObject); }
				set { _descriptor.SetValue(_owner._dataObject, value); }
			}

			public void NotifyUpdate()
			{
				_owner.FireFieldChanged(this);
			}

			/// <summary>
			/// Fields are created on every lookup, so two fields of the same property of the same
			/// object are equal.
			/// </summary>
			public override bool Equals(object obj)
			{
				var other = obj as DataObjectField;
				return other != null && ReferenceEquals(other._owner, _owner) && ReferenceEquals(other._descriptor, _descriptor);
			}

			public override int GetHashCode()
			{
				return _descriptor.GetHashCode();
			}
		}
	}
}
