/*
 * A tree node that turns the current value of each of its hierarchical fields into nested content:
 * a list value is handed to a BindingListHandler, and any other value becomes a child node whose
 * accessor DataHelper chooses. Each FieldHolder remembers the value it built from and rebuilds
 * only when the field returns a different object reference; otherwise it refreshes what exists.
 * Building happens when the node is added to its parent and again on field updates. Data objects
 * are compared by reference with each ancestor's so that an object does not nest inside itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Internal
{
	internal class HierarchicalNode : Node
	{
		private readonly FieldHolder[] _hierarchicalFields;

		public HierarchicalNode(
			Node parent, 
			IDataAccessor dataAccessor,
			IList<IDataField> hierarchicalFields)
			: base(parent, dataAccessor)
		{
			if (dataAccessor != null)
			{
				// When this node's data object already appears among its ancestors, no holders are
				// made, so the node gets no nested content.
				if (!IsRecursive(parent, dataAccessor.DataObject))
				{
					_hierarchicalFields = hierarchicalFields.Count > 0 ? 
						new FieldHolder[hierarchicalFields.Count] : null;

					if (_hierarchicalFields != null)
					{
						for (int i = 0; i < hierarchicalFields.Count; i++)
						{
							_hierarchicalFields[i] = new FieldHolder(this, hierarchicalFields[i]);
						}
					}
				}
			}
		}

		internal bool Contains(IList bindingList)
		{
			if (_hierarchicalFields != null)
			{
				for (int i = 0; i < _hierarchicalFields.Length; i++)
				{
					var field = _hierarchicalFields[i];

					if (field.Contains(bindingList))
					{
						return true;
					}
				}
			}

			return false;
		}

		protected override void OnFieldUpdated(IDataField field)
		{
			base.OnFieldUpdated(field);

			if (_hierarchicalFields != null)
			{
				for (int i = 0; i < _hierarchicalFields.Length; i++)
				{
					var holder = _hierarchicalFields[i];

					// A null field, or one without an id, counts as a change to everything and
					// rebuilds every holder; otherwise only the holder of the matching field is
					// rebuilt.
					if (field == null || field.Id == null || Equals(holder.HierarchicalField, field))
					{
						var newValue = holder.HierarchicalField.Value;
						holder.RebuildHierarchy(newValue);
					}
				}
			}
		}

		protected override void OnAddedToParent()
		{
			if (_hierarchicalFields != null)
			{
				for (int i = 0; i < _hierarchicalFields.Length; i++)
				{
					var holder = _hierarchicalFields[i];

					var newValue = holder.HierarchicalField.Value;
					holder.RebuildHierarchy(newValue);
				}
			}
		}

		/// <summary>
		/// The walk stops at the first ancestor that has no accessor, or where either data object
		/// is null, so a match above that point is not found. For a chain A(data d1) &gt; B(no
		/// accessor) &gt; C(data d2), checking d1 with C as parent passes C, stops at B and returns
		/// false.
		/// </summary>
		private static bool IsRecursive(Node parentNode, object childData)
		{
			while (parentNode != null)
			{
				var dataAccessor = parentNode.DataAccessor;

				if (dataAccessor != null)
				{
					object parentData = parentNode.DataAccessor.DataObject;

					if (parentData != null && childData != null)
					{
						if (parentData == childData)
						{
							return true;
						}
					}
					else
					{
						break;
					}
				}
				else
				{
					break;
				}

				parentNode = parentNode.Parent;
			}

			return false;
		}

		private sealed class FieldHolder
		{
			private readonly IDataField _hierarchicalField;
			private readonly HierarchicalNode _holder;
			private object _value;
			private BindingListHandler _listHandler;
			private Node _valueNode;

			public FieldHolder(HierarchicalNode holder, IDataField hierarchicalField)
			{
				_hierarchicalField = hierarchicalField;
				_holder = holder;
			}

			public IDataField HierarchicalField
			{
				get { return _hierarchicalField; }
			}

			public void RebuildHierarchy(object newValue)
			{
				// Compares by reference: a different object tears down the old content and builds
				// from the new one, and a change to null simply clears.
				if (newValue != _value)
				{
					RemoveExistingHierarchy();

					_value = newValue;
					CreateHierarchy();

					return;
				}

				if (newValue != null && _value == null)
				{
					RemoveExistingHierarchy();

					_value = newValue;
					CreateHierarchy();

					return;
				}

				if (newValue == null && _value != null)
				{
					RemoveExistingHierarchy();

					return;
				}

				// The same object as before keeps its content, which is refreshed in place.
				if (_valueNode != null)
				{
					_valueNode.SafeUpdate();
				}

				if (_listHandler != null)
				{
					_listHandler.Update();
				}
			}

			/// <summary>
			/// Reference equality, so only the exact list instance this holder built from matches.
			/// </summary>
			internal bool Contains(IList bindingList)
			{
				return _value == bindingList;
			}

			private void CreateHierarchy()
			{
				// Lists take precedence: a list value never becomes a child node, even if an
				// accessor could be selected for it.
				var bindingList = _value as IList;
				if (bindingList != null)
				{
					_listHandler = new BindingListHandler(_holder, (IList)_value);
					return;
				}

				if (_value != null && !IsRecursive(_holder, _value))
				{
					var newAccessor = DataHelper.SelectAccessor(_value);
					// Values for which DataHelper selects no accessor produce no nested content.
					if (newAccessor != null)
					{
						_valueNode = _holder.AddChild(newAccessor);
					}
				}
			}

			private void RemoveExistingHierarchy()
			{
				if (_listHandler != null)
				{
					_listHandler.Dispose();
					_listHandler = null;
				}

				if (_valueNode != null)
				{
					_holder.SafeRemoveChild(_valueNode);
					_valueNode = null;
				}

				// Clearing the value means the next RebuildHierarchy call treats any non-null
				// value as new.
				_value = null;
			}
		}
	}
}
