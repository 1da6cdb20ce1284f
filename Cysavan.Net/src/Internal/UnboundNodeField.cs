/*
 * Exposes one grid column of an unbound node as a data field whose value lives in the owning
 * grid's cell-value store rather than on the node. Each read and write finds the grid again
 * through the node's private context. The cell is addressed by a key built from the node and the
 * column's internal key. A node without a grid reads as null and is read-only.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Cysavan.Net.Data;
using Cysavan.Net.Ui;

#pragma warning disable 1591

namespace Cysavan.Net.Internal
{
	internal sealed class UnboundNodeField : IDataField
	{
		private readonly UnboundNodeAccessor accessor;
		private readonly Column column;

		public UnboundNodeField(UnboundNodeAccessor accessor, Column column)
		{
			this.accessor = accessor;
			this.column = column;
		}

		private Grid Grid
		{
			get
			{
				var privateContext = accessor.Node.PrivateContext;
				if (privateContext == null) return null;
				return privateContext.Grid;
			}
		}

		public string Id => column.Id;
		public int Index => column.Index;
		public string DisplayName => column.Id;
		public string Description => null;
		public Cysavan.Net.Formats.IFormat Format => null;
		public bool Browsable => true;
		public bool Bindable => true;
		public bool Readonly => Grid == null;
		/// <summary>
		/// Taken from the current value's runtime type, so it is null whenever the cell holds null
		/// or the node has no grid.
		/// </summary>
		public Type FieldType => Value?.GetType();
		public System.Drawing.Design.UITypeEditor Editor => null;
		public IDataAccessor DataAccessor => accessor;

		public object Value
		{
			get
			{
				Grid grid = Grid;
				object value = null;
				if (grid != null)
				{
					grid._impl.Cells.CellValues.GetValue(KeyBuilder.GetCellKey(accessor.Node, column.impl._key), out value);
				}
				return value;
			}

			set
			{
				if (Readonly)
				{
					Exceptions.ExceptionManager.NotSupportedException(nameof(value));
				}

				Grid grid = Grid;
				if (grid != null)
				{
					grid._impl.Cells.CellValues.SetValue(KeyBuilder.GetCellKey(accessor.Node, column.impl._key), value);
				}
			}
		}

		public bool IsComposite => false;
		public bool IsHierarchical => false;

		public void NotifyUpdate()
		{
			accessor.NotifyUpdate(this);
		}
	}
}
