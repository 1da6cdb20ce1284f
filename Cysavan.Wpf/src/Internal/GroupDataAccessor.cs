/*
 * Represents the data of a group row as one read-only field. The constructor reads the source
 * field's value once and keeps it, so the group value does not follow later changes in the data.
 * The field takes its id and index from the GroupInfo. It takes its display name, description,
 * converter, browsability and type from the source field. Lookups succeed only for the field's own
 * id or for index 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Data;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Internal
{
	/// <summary>
	/// The data of a group row: a single read-only field holding the value the group's rows
	/// share, under the id of the grouped column.
	/// </summary>
	internal sealed class GroupDataAccessor : IDataAccessor
	{
		private readonly GroupDataField _dataField;
		private readonly object _groupValue;

		public GroupDataAccessor(GroupInfo groupInfo, IDataField dataField)
		{
			// The value is captured here, once. A null source field gives a null group value.
			_groupValue = dataField == null ? null : dataField.Value;
			_dataField = new GroupDataField(this, groupInfo, dataField);
		}

		public object GroupValue
		{
			get { return _groupValue; }
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<IDataField> GetEnumerator()
		{
			yield return _dataField;
		}

		public IDataField this[string id]
		{
			// Equals compares the string contents. When the GroupInfo has no id, the field's Id is
			// null, so a lookup by a null id finds the field.
			get { return Equals(_dataField.Id, id) ? _dataField : null; }
		}

		public IDataField this[int index]
		{
			// Only index 0 finds the field, whatever its Index property reports. For example, an
			// IndexId of 3 makes Index return 3, but this[3] still returns null.
			get { return index == 0 ? _dataField : null; }
		}

		public bool SupportsIdentifiers
		{
			get { return true; }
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
			get { return 1; }
		}

		public object DataObject
		{
			get { return null; }
		}

		/// <summary>
		/// A group value never changes, so the event is never raised.
		/// </summary>
		public event EventHandler<FieldChangedEventArgs> FieldChanged
		{
			add { }
			remove { }
		}

		private sealed class GroupDataField : IDataField
		{
			private readonly GroupDataAccessor _owner;
			private readonly GroupInfo _groupInfo;
			private readonly IDataField _parentField;

			public GroupDataField(GroupDataAccessor owner, GroupInfo groupInfo, IDataField parentField)
			{
				_owner = owner;
				_groupInfo = groupInfo;
				_parentField = parentField;
			}

			public string Id { get { return _groupInfo.HasId ? _groupInfo.Id : null; } }

			/// <summary>
			/// Without an index id this falls back to 0, the only position the int indexer accepts.
			/// </summary>
			public int Index { get { return _groupInfo.HasIndexId ? _groupInfo.IndexId : 0; } }

			public string DisplayName { get { return _parentField == null ? null : _parentField.DisplayName; } }

			public string Description { get { return _parentField == null ? null : _parentField.Description; } }

			public IValueConverter ValueConverter { get { return _parentField == null ? null : _parentField.ValueConverter; } }

			/// <summary>
			/// A group with no source field is never browsable.
			/// </summary>
			public bool Browsable { get { return _parentField != null && _parentField.Browsable; } }

			/// <summary>
			/// Bindable is false and Readonly is true, so writes to Value are dropped and
			/// NotifyUpdate does nothing.
			/// </summary>
			public bool Bindable { get { return false; } }

			public bool Readonly { get { return true; } }

			public Type FieldType { get { return _parentField == null ? null : _parentField.FieldType; } }

			public IDataAccessor DataAccessor { get { return _owner; } }

			public bool IsComposite { get { return false; } }

			public bool IsHierarchical { get { return false; } }

			public object Value
			{
				// This returns the value captured by the owner, not the source field's current
				// value.
				get { return _owner._groupValue; }
				set { }
			}

			public void NotifyUpdate()
			{
			}
		}
	}
}
