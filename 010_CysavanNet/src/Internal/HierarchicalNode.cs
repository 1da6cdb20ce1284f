/*
 * Builds child rows from a data object's hierarchical fields. Each field gets a holder that turns
 * a list value into a binding-list handler, or a single object into one child node. Holders
 * rebuild when the node is added to a parent and when a field updates. A data object already held
 * by an ancestor gets no children, which stops endless nesting.
 */
namespace Cysavan.Net.Internal {
	using System;
	using System.Collections.Generic;
	using System.Collections;

	using Cysavan.Net.Data;

	/// <summary>
	/// Represents hierarchical Node.
	/// </summary>
	internal class HierarchicalNode : Node {
		private readonly FieldHolder[] _hierarchicalFields;


		/// <summary>
		/// Initializes new HierarchicalNode
		/// </summary>
		public HierarchicalNode(Node parent, IDataAccessor dataAccessor, IList<IDataField> hierarchicalFields)
			: base(parent, dataAccessor) {
			// A null accessor or a recursive data object leaves _hierarchicalFields null, so the
			// node never grows hierarchical children.
			if (dataAccessor != null && IsRecursive(parent, dataAccessor.DataObject) == false) {
				_hierarchicalFields = hierarchicalFields.Count > 0 ? new FieldHolder[hierarchicalFields.Count] : null;

				if (_hierarchicalFields != null) {
					for (int i = 0; i < hierarchicalFields.Count; ++i) {
						_hierarchicalFields[i] = new FieldHolder(this, hierarchicalFields[i]);
					}
				}
			}
		}

		/// <summary>
		/// True when any holder's current value is this exact list instance.
		/// </summary>
		internal bool Contains(IList bindingList) {
			bool result = false;

			if (_hierarchicalFields != null) {
				foreach (FieldHolder fieldHolder in _hierarchicalFields) {
					if (fieldHolder.Contains(bindingList)) {
						result = true;
						break;
					}
				}
			}

			return result;
		}

		protected override void OnFieldUpdated(IDataField field) {
			base.OnFieldUpdated(field);

			if (_hierarchicalFields != null) {
				foreach (FieldHolder fieldHolder in _hierarchicalFields) {
					// A null field or null Id rebuilds every holder; otherwise only the matching
					// one rebuilds.
					if (field == null || field.Id == null || Equals(fieldHolder.HierarchicalField, field)) {
						object newValue = fieldHolder.HierarchicalField.Value;
						fieldHolder.RebuildHierarchy(newValue);
					}
				}
			}
		}

		protected override void OnAddedToParent() {
			if (_hierarchicalFields != null) {
				foreach (FieldHolder fieldHolder in _hierarchicalFields) {
					object newValue = fieldHolder.HierarchicalField.Value;
					fieldHolder.RebuildHierarchy(newValue);
				}
			}
		}

		/// <summary>
		/// Compares by reference up the ancestors. The walk stops with false at the first ancestor
		/// that has no data object.
		/// </summary>
		private static bool IsRecursive(Node parentNode, object childData) {
			object parentData = parentNode != null && parentNode.DataAccessor != null ? parentNode.DataAccessor.DataObject : null;

			return parentData != null && childData != null &&
				(parentData == childData || IsRecursive(parentNode.Parent, childData));
		}

		/// <summary>
		/// Holds one field's current value and what was built from it: a list handler or a single
		/// child node.
		/// </summary>
		private sealed class FieldHolder {
			private readonly IDataField _hierarchicalField;
			private readonly HierarchicalNode _holder;

			private object _value;
			private BindingListHandler _listHandler;
			private Node _valueNode;

			public FieldHolder(HierarchicalNode holder, IDataField hierarchicalField) {
				_hierarchicalField = hierarchicalField;
				_holder = holder;
			}

			/// <summary>
			/// Gets the hierarchical field.
			/// </summary>
			public IDataField HierarchicalField {
				get { return _hierarchicalField; }
			}

			/// <summary>
			/// Rebuilds hierarchy.
			/// </summary>
			public void RebuildHierarchy(object newValue) {
				// Compares by reference. A new instance tears down the old children and builds new
				// ones.
				if (newValue != _value) {
					RemoveExistingHierarchy();

					// Set after removal, because RemoveExistingHierarchy resets _value to null.
					_value = newValue;

					CreateHierarchy();
				} else {
					// the instance is same
					if (newValue != null && _value == null) {
						RemoveExistingHierarchy();

						_value = newValue;

						CreateHierarchy();
					} else if (newValue == null && _value != null) {
						RemoveExistingHierarchy();
					} else {
						// update the old hierarchy
						if (_valueNode != null)
							_valueNode.SafeUpdate();

						// The same instance keeps its children; they are refreshed in place.
						if (_listHandler != null)
							_listHandler.Update();
					}
				}
			}

			internal bool Contains(IList bindingList) {
				return _value == bindingList;
			}

			private void CreateHierarchy() {
				if (_value is IList) {
					_listHandler = new BindingListHandler(_holder, (IList)_value);
				} else if (_value != null && IsRecursive(_holder, _value) == false) {
					IDataAccessor accessor = DataHelper.SelectAccessor(_value);

					if (accessor != null)
						_valueNode = _holder.AddChild(accessor);
				}
			}

			private void RemoveExistingHierarchy() {
				// removes hierarchy
				if (_listHandler != null) {
					_listHandler.Dispose();
					_listHandler = null;
				}

				if (_valueNode != null) {
					_holder.SafeRemoveChild(_valueNode);
					_valueNode = null;
				}

				// Callers that keep a value must assign it after this call.
				_value = null;
			}
		}
	}
}
