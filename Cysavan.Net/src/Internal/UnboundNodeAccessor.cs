using System;
using System.Collections;
using System.Collections.Generic;

using Cysavan.Net.Data;
using Cysavan.Net.Ui;

#pragma warning disable 1591

namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Data accessor of a node that has no data object: one field per column of the node's
	/// header, whose values the grid keeps per cell.
	/// </summary>
	internal sealed class UnboundNodeAccessor : IDataAccessor
	{
		private readonly Node node;

		public UnboundNodeAccessor(Node node)
		{
			this.node = node;
		}

		public Node Node
		{
			get { return node; }
		}

		public IDataField this[string id]
		{
			get
			{
				var header = node.Header;
				var column = header == null ? null : header[id];
				return column == null ? null : new UnboundNodeField(this, column);
			}
		}

		public IDataField this[int index]
		{
			get
			{
				var header = node.Header;
				var column = header == null ? null : header[index];
				return column == null ? null : new UnboundNodeField(this, column);
			}
		}

		public bool SupportsIdentifiers => true;
		public bool SupportsNotifications => true;
		public IList<IDataField> HierarchicalFields => null;
		public int Count => node.Header == null ? 0 : node.Header.Count;
		public object DataObject => null;

		public event EventHandler<FieldChangedEventArgs> FieldChanged;

		public IEnumerator<IDataField> GetEnumerator()
		{
			for (int i = 0; i < Count; i++)
			{
				yield return this[i];
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Raises FieldChanged and updates the node, as a bound node does on its accessor's event.
		/// </summary>
		internal void NotifyUpdate(UnboundNodeField field)
		{
			FieldChanged?.Invoke(this, new FieldChangedEventArgs(this, field));
			node.Update(field, false);
		}
	}
}
