/*
 * A tree node whose data object has fields that lead to more data. Each such field gets a
 * FieldHolder, which turns the field's value into children: a BindingListHandler for list values,
 * or a single child node for other objects. Children are built when the node is added to its
 * parent, and rebuilt or refreshed when a field is updated. No holders are created when the data
 * object already belongs to an ancestor, which stops self-referencing data from nesting without
 * end.
 */
using System.Collections;
using System.Collections.Generic;
using Cysavan.Net.Data;

namespace Cysavan.Net.Internal
{
	/// <summary>
	/// A node that builds child nodes from the hierarchical fields of its data object.
	/// </summary>
	internal class HierarchicalNode : Node
	{
		#region Private fields...

		private readonly FieldHolder[] _hierarchicalFields;

		#endregion

		#region Constructors...

		public HierarchicalNode( Node parent, IDataAccessor dataAccessor, IList<IDataField> hierarchicalFields )
			: base( parent, dataAccessor )
		{
			if( dataAccessor != null && !IsRecursive( parent, dataAccessor.DataObject ) )
			{
				// With no hierarchical fields the array stays null, and each member checks for
				// null before using it.
				_hierarchicalFields = hierarchicalFields.Count > 0 ? new FieldHolder[hierarchicalFields.Count] : null;
				if( _hierarchicalFields != null )
				{
					for( int i = 0; i < hierarchicalFields.Count; i++ )
					{
						_hierarchicalFields[i] = new FieldHolder( this, hierarchicalFields[i] );
					}
				}
			}
		}

		#endregion

		internal bool Contains( IList bindingList )
		{
			bool contains = false;
			if( _hierarchicalFields != null )
			{
				foreach( FieldHolder holder in _hierarchicalFields )
				{
					if( holder.Contains( bindingList ) )
					{
						contains = true;
						break;
					}
				}
			}
			return contains;
		}

		protected override void OnFieldUpdated( IDataField field )
		{
			base.OnFieldUpdated( field );
			if( _hierarchicalFields != null )
			{
				foreach( FieldHolder holder in _hierarchicalFields )
				{
					// A null field, or a field with a null Id, rebuilds every holder; otherwise
					// only the holder of the matching field is rebuilt.
					if( field == null || field.Id == null || Equals( holder.HierarchicalField, field ) )
					{
						object value = holder.HierarchicalField.Value;
						holder.RebuildHierarchy( value );
					}
				}
			}
		}

		protected override void OnAddedToParent()
		{
			if( _hierarchicalFields != null )
			{
				foreach( FieldHolder holder in _hierarchicalFields )
				{
					object value = holder.HierarchicalField.Value;
					holder.RebuildHierarchy( value );
				}
			}
		}

		private static bool IsRecursive( Node parentNode, object childData )
		{
			object parentData = parentNode != null && parentNode.DataAccessor != null ? parentNode.DataAccessor.DataObject : null;
			// Compares by reference against each ancestor's data object, and stops climbing at the
			// first ancestor that has no data.
			return parentData != null && childData != null && ( parentData == childData || IsRecursive( parentNode.Parent, childData ) );
		}

		private sealed class FieldHolder
		{
			private readonly IDataField _hierarchicalField;
			private readonly HierarchicalNode _holder;
			private object _value;
			private BindingListHandler _listHandler;
			private Node _valueNode;

			public FieldHolder( HierarchicalNode holder, IDataField hierarchicalField )
			{
				_hierarchicalField = hierarchicalField;
				_holder = holder;
			}

			public IDataField HierarchicalField
			{
				get { return _hierarchicalField; }
			}

			public void RebuildHierarchy( object newValue )
			{
				// A new value reference tears down the old children and builds new ones. The same
				// reference only refreshes the existing child or list handler. While the value is
				// null, as it is at first, nothing is built.
				if( newValue != _value )
				{
					RemoveExistingHierarchy();
					// Assigned after RemoveExistingHierarchy, because that call clears _value.
					_value = newValue;
					CreateHierarchy();
					return;
				}
				if( _valueNode != null )
				{
					_valueNode.SafeUpdate();
				}
				if( _listHandler != null )
				{
					_listHandler.Update();
				}
			}

			internal bool Contains( IList bindingList )
			{
				return _value == bindingList;
			}

			private void CreateHierarchy()
			{
				// List values are checked before the ancestor check, so that check applies only to
				// single objects.
				if( _value is IList )
				{
					_listHandler = new BindingListHandler( _holder, (IList)_value );
					return;
				}
				if( _value != null && !IsRecursive( _holder, _value ) )
				{
					IDataAccessor accessor = DataHelper.SelectAccessor( _value );
					if( accessor != null )
					{
						_valueNode = _holder.AddChild( accessor );
					}
				}
			}

			private void RemoveExistingHierarchy()
			{
				if( _listHandler != null )
				{
					_listHandler.Dispose();
					_listHandler = null;
				}
				if( _valueNode != null )
				{
					_holder.SafeRemoveChild( _valueNode );
					_valueNode = null;
				}
				_value = null;
			}
		}
	}
}
