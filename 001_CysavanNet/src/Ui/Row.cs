using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using Cysavan.Net.Data;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Internal;


namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Represents a row in grid.
	/// </summary>
	public sealed class Row
	{
		internal Node node;
		internal IContextLayout layout;

		int layoutVersion;
		Rectangle bounds = Rectangle.Empty;

		internal Row(Node node, IContextLayout layout)
		{
			this.node = node;
			this.layout = layout;
			this.layoutVersion = layout != null ? layout.Version - 1 : -1;
		}

		/// <summary>
		/// Gets the grid.
		/// </summary>
		/// <value>The grid. May be <see langword="null" /> value.</value>
		/// <remarks>
		/// <para><see cref="Grid" /> property gets a <see cref="Cysavan.Net.Grid" /> instance, which represents the grid control.</para>
		/// <para>This property may return <see langword="null" /> value when the object is not connected to a <see cref="Cysavan.Net.Grid" />.</para>
		/// </remarks>
		public Grid Grid
		{
			get { return node.PrivateContext == null ? null : node.PrivateContext.Grid; }
		}

		#region operator[]

		/// <summary>
		/// Gets the value of the cell, under specified id of the column, of this row.
		/// </summary>
		/// <param name="id">The column identifier.</param>
		/// <value>The value of the cell, under the specified column, of this <see cref="Row"/>.</value>
		/// <returns>The <see cref="Cell" /> object, which represents the cell, under specified column, of this <see cref="Row" />.
		/// If the cell not found - empty cell is returned.</returns>
		public Cell this[string id]
		{
			get
			{
				Header header = Header;
				Column column = header == null ? null : header[id];
				return new Cell(this, column);
			}
		}

		/// <summary>
		/// Gets the value of the cell, under the specified column index, of this row.
		/// </summary>
		/// <param name="indexId">The column index value.</param>
		/// <value>The value of the cell, under the specified column, of this <see cref="Row"/>.</value>
		/// <returns>The <see cref="Cell" /> object, which represents the cell, under specified column, of this <see cref="Row" />.
		/// If the cell not found - empty cell is returned.</returns>
		public Cell this[int indexId]
		{
			get
			{
				Header header = Header;
				Column column = header == null ? null : header[indexId];
				return new Cell(this, column);
			}
		}

		/// <summary>
		/// Gets the cell, under specified column, of this row.
		/// </summary>
		internal Cell this[Column column]
		{
			get
			{
				if(column == null)
				{
					throw new ArgumentNullException("column");
				}

				Header header = Header;

				if(header == null || !System.Object.ReferenceEquals(column.Header, header))
				{
					throw new ArgumentException("The column argument does not belong to the row header collection.", "column");
				}

				return new Cell(this, column);
			}
		}

		#endregion

		/// <summary>
		/// Gets the <see name="Header" /> of this <see cref="Row" />.
		/// </summary>
		/// <value>The header of this row.</value>
		public Header Header
		{
			get { return node.Header; }
		}

		/// <summary>
		/// Gets the <see cref="Cysavan.Net.Ui.Appearance" /> object of this <see cref="Row" />.
		/// </summary>
		/// <value>The appearance of this row.</value>
		public Appearance Appearance
		{
			get
			{
				VirtualAppearance.ChangedListener changedListener = null;

				Grid grid = Grid;
				Header header = Header;

				if(grid != null)
				{
					bool isEvenRow = (this.VisibleIndex % 2) == 0;
					long key = node.key;
					PropertyAppearance appearance = grid.impl.CellAppearanceInRows;
					Appearance managedAppearance = header == null ? (isEvenRow ? grid.Appearance.EvenRows : grid.Appearance.OddRows) : (isEvenRow ? header.Appearance.EvenRows : header.Appearance.OddRows);

					if(changedListener == null)
					{
						changedListener = delegate()
						{
							Invalidate();
							Grid grid1 = Grid;

							if(grid1 != null && !grid1.IsDisposed)
							{
								grid1.impl.FireRowAppearanceChanged(this);
							}
						};
					}

					return new VirtualAppearance(key, appearance, managedAppearance ,changedListener);
				}

				return null;
			}
		}

		#region Hierarchy

		/// <summary>
		/// Gets the <see cref="Row" /> that contains this <see cref="Row" />.
		/// </summary>
		/// <value>The parent <see cref="Row" />.</value>
		public Row Parent
		{
			get
			{
				if(node.Parent == null)
				{
					return null;
				}
				else if(node.Parent.Parent == null)
				{
					return null;
				}
				else
				{
					return node.Parent.Row;
				}
			}
		}

		/// <summary>
		/// Gets the children collection.
		/// </summary>
		public NodeCollection Children
		{
			get
			{
				return new NodeCollection(node);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the <see name="Row" /> has visible children or not.
		/// </summary>
		public bool HasNonFilteredChildren
		{
			get
			{
				if(node.Dispatcher.SynchronizationRequired)
				{
					Node.HasNonFilteredChildrenTask task = new Node.HasNonFilteredChildrenTask(node);
					node.Dispatcher.SyncDispatch(task);
					return task.Result;
				}
				else
				{
					return Node.HasNonFilteredChildrenTask.SafeHasNonFilteredChildren(node);
				}
			}
		}

		/// <summary>
		/// Gets the level of this <see cref="Row" />.
		/// </summary>
		public int Level
		{
			get { return node.Level; }
		}

		/// <summary>
		/// Gets the visible index of the row.
		/// </summary>
		public int VisibleIndex
		{
			get { return node.RowIndex; }
		}

		/// <summary>
		/// Gets or sets the index of the row in it's parent children collection.
		/// </summary>
		public int ChildIndex
		{
			get
			{
				if (node.Dispatcher.SynchronizationRequired)
				{
					Node.GetChildIndexTask task = new Node.GetChildIndexTask(node);
					node.Dispatcher.SyncDispatch(task);
					return task.Index;
				}
				else
				{
					return Node.GetChildIndexTask.Execute(node);
				}
			}

			set
			{
				node.MoveChild(value);
			}
		}

		/// <summary>
		/// Gets or sets the index of the row in it's parent visible children collection.
		/// </summary>
		/// <exception cref="OutOfRangeException">IndexOutOfRange</exception>
		public int VisibleChildIndex
		{
			get
			{
				if (node.Dispatcher.SynchronizationRequired)
				{
					Node.GetVisibleChildIndexTask task = new Node.GetVisibleChildIndexTask(node);
					node.Dispatcher.SyncDispatch(task);
					return task.Index;
				}
				else
				{
					return Node.GetVisibleChildIndexTask.Execute(node);
				}
			}

			set
			{
				bool success;

				if (node.Dispatcher.SynchronizationRequired)
				{
					Node.SetVisibleChildIndexTask task = new Node.SetVisibleChildIndexTask(node, value);
					node.Dispatcher.SyncDispatch(task);
					success = task.Success;
				}
				else
				{
					success = Node.SetVisibleChildIndexTask.Execute(node, value);
				}

				if (success == false)
				{
					ExceptionManager.Throw(OutOfRangeExceptionType.IndexOutOfRange);
				}
			}
		}

		#endregion

		/// <summary>
		/// Gets the index of data, represented by this <see cref="Row" />, in underlying data source.
		/// </summary>
		public int DataSourceIndex
		{
			get
			{
				if (node.Dispatcher.SynchronizationRequired)
				{
					Node.GetDataSourceIndexTask task = new Node.GetDataSourceIndexTask(node);
					node.Dispatcher.SyncDispatch(task);
					return task.Index;
				}
				else
				{
					return Node.GetDataSourceIndexTask.Execute(node);
				}
			}
		}

		/// <summary>
		/// Gets or sets the dock style of the row.
		/// </summary>
		public RowDockStyle Dock
		{
			get
			{
				if (node.Dispatcher.SynchronizationRequired)
				{
					Node.GetRowDockStyleTask task = new Node.GetRowDockStyleTask(node);
					node.Dispatcher.SyncDispatch(task);
					return task.RowDockStyle;
				}
				else
				{
					return Node.GetRowDockStyleTask.Execute(node);
				}
			}

			set
			{
				if (node.Dispatcher.SynchronizationRequired)
				{
					Node.SetRowDockStyleTask task = new Node.SetRowDockStyleTask(node, value);
					node.Dispatcher.SyncDispatch(task);
				}
				else
				{
					Node.SetRowDockStyleTask.Execute(node, value);
				}
			}
		}

		/// <summary>
		/// Gets the <see name="VisibleRowCollection" /> of all rows, which are the direct visible children of this <see cref="Row" />.
		/// </summary>
		public VisibleRowCollection VisibleChildren
		{
			get { return new VisibleRowCollection(node); }
		}

		/// <summary>
		/// Gets the value indicating whether this <see cref="Row" /> is the first visible child of its parent.
		/// </summary>
		public bool IsFirstVisibleChild
		{
			get
			{
				if(this.Visible)
				{
					Node parent = node.Parent;

					if(parent != null)
					{
						return (parent.RowIndex + 1) == node.RowIndex;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Gets the value indicating whether this <see cref="Row" /> is the last visible child of its parent.
		/// </summary>
		public bool IsLastVisibleChild
		{
			get
			{
				if(this.Visible)
				{
					Node parent = node.Parent;
					if(parent != null)
					{
						return node.RowIndex == (parent.RowIndex + (parent.TotalVisibleChildren - node.TotalVisibleChildren));
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Gets the previous visible row.
		/// </summary>
		public Row PrevVisible
		{
			get
			{
				if(this.Visible)
				{
					PrivateContext context = node.PrivateContext;

					if(context != null)
					{
						int index = this.VisibleIndex - 1;
						if(index >= 0)
						{
							for(Row row = context.RowCollection[index]; row != null; row = row.Parent)
							{
								if(row.node.Parent == node.Parent)
								{
									return row;
								}
							}
						}
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the next visible row.
		/// </summary>
		public Row NextVisible
		{
			get
			{
				if(this.Visible)
				{
					PrivateContext context = node.PrivateContext;
					if(context != null)
					{
						int index = this.VisibleIndex + node.TotalVisibleChildren + 1;
						Row row = context.RowCollection[index];

						if(row == null || row.node.Parent != node.Parent)
						{
							return null;
						}
						else
						{
							return row;
						}
					}
				}

				return null;
			}
		}

        /// <summary>
        /// Gets the value indicating whether this row is visible.
        /// </summary>
        public bool Visible
        {
            get { return node.Visible; }
        }

        /// <summary>
        /// Gets or sets the value indicating whether this row should be visible, depending on grid filter values.
        /// </summary>
        public bool Filtered
        {
            get
            {
                 return node.Filtered;
            }
            set
            {
                node.Filtered = value;
            }
        }

		/// <summary>
        /// Gets or sets the value indicating whether the children collection of this <see cref="Row" /> is expanded or not.
		/// </summary>
        public bool Expanded
        {
            get
            {
                return node.Expanded;
            }
            set
            {
                node.Expanded = value;
            }
        }

		/// <summary>
		/// Gets the value indicating whether this <see cref="Row" /> should be used as group row.
		/// </summary>
		public bool IsGroup
		{
			get
			{
				return node.GetIsGroupInGuiThread();
			}
		}

		/// <summary>
		/// Gets or sets the value indicating whether this <see cref="Row" /> is selected or not.
		/// </summary>
		public bool Selected
		{
			get
			{
				return node.Selected;
			}

			set
			{
				node.Selected = value;
			}
		}

        /// <summary>
        /// Gets or sets the value indicating whether this <see cref="Row" /> is focused or not.
        /// </summary>
        /// <exception cref="ArgumentException">CanNotFocusInvisibleRow</exception>
        public bool Focused
        {
            get
            {
                if (this.Visible)
                {
                    PrivateContext context = node.PrivateContext;

                    if(context == null)
                    {
                        return false;
                    }

                    return context.FocusedRow == this.VisibleIndex;
                }

                return false;
            }

            set
            {
                if (this.Visible)
                {
                    PrivateContext context = node.PrivateContext;
                    if(context != null)
                    {
                        if (this.Focused && value == false)
                        {
                            context.FocusedRow = -1;
                        }
                        else if(value)
                        {
                            context.FocusedRow = this.VisibleIndex;
                        }
                    }
                }
                else
                {
                    ExceptionManager.Throw(ArgumentExceptionType.CanNotFocusInvisibleRow);
                }
            }
        }

		/// <summary>
		/// Gets the first visible child row.
		/// </summary>
		public Row FirstVisibleChild
		{
			get
			{
				Node next = node.FirstVisibleChild;
				return next == null ? null : next.Row;
			}
		}

		/// <summary>
		/// Gets the last visible child row.
		/// </summary>
		public Row LastVisibleChild
		{
			get
			{
				Node next = node.LastVisibleChild;
				return next == null ? null : next.Row;
			}
		}

		/// <summary>
		/// Gets the value of object, which represents this <see name="Row" /> in underlying data source.
		/// </summary>
		/// <value>The value, which represents this row in underlying data source.</value>
		/// <remarks>
		/// <para>Row data object represents row data in underlying data source. All data objects, that was not created by <see cref="Grid" />,
		/// are converted to <see name="Cysavan.Net.Data.IDataAccessor" /> object, which is created via <see cref="DataHelper.SelectAccessor" />
		/// static method and encapsulates data object.</para>
		/// </remarks>
		public object DataObject
		{
			get { return node.DataAccessor.DataObject; }
		}

		/// <summary>
		/// Gets the underlying data accessor object of this <see name="Row" />.
		/// </summary>
		/// <remarks>
		/// <para>Each data object, that passed to grid via for example <see cref="Add(object, int)" /> method,
		/// is converted to a <see name="Cysavan.Net.Data.IDataAccessor" /> object, which then exposes underlying object via
		/// <see name="Cysavan.Net.Data.IDataAccessor.DataObject" /> property.</para>
		/// </remarks>
		public IDataAccessor DataAccessor
		{
			get { return node.DataAccessor; }
		}

		/// <summary>
		/// Gets the value indicating whether this <see cref="Row" /> was created for inserting new data via data editor.
		/// </summary>
		/// <remarks>
		/// <para>This property indicates whether this <see cref="Row" /> was created for inserting new data, or it's already stored in <see name="Grid" />.</para>
		/// </remarks>
		public bool IsDataInserter
		{
			get
			{
				return node.IsAddDataRow;
			}
		}

		/// <summary>
		/// Gets or sets any application defined data, associated with this <see cref="Row" />.
		/// </summary>
		public object Tag
		{
			get { return node.Tag; }
			set { node.Tag = value; }
		}

		/// <summary>
		/// Adds the specified data as the child <see cref="Row" /> of the parent <see cref="Row" />.
		/// </summary>
		/// <param name="dataObject">The data object to add.</param>
		/// <returns>The <see cref="Row" /> object, that represents the added data object.</returns>
		/// <exception cref="ArgumentNullException">dataObject</exception>
		/// <remarks>
		/// <para>Use this method to add item to <see cref="Row" /></para>
		/// </remarks>
		/// <example>
		/// <code>
		/// // use dataGrid to display data store:
		/// Grid grid = new Grid();
		/// Row root = grid.RootRow; //the fictive top-level row, that cannot be removed
		/// // now display all the elements of the ArrayList in this data source
		/// ArrayList userList = new ArrayList();
		/// userList.Add(new User("Jim", 28, "jim@example.com"));
		/// userList.Add(new User("Susan", 31, "suzie@example.com"));
		/// userList.Add(new User("Paul", 24, "paul@example.com"));
		/// //iterate through the userList with foreach; assume that userList is
		/// // strongly typed with a User class
		/// foreach (User user in userList)
		/// {
		///     root.Add(user); //each user is represented by each individual row
		/// }
		/// // furthermore we set the next node as a child of previous one
		/// Row previous;
		/// // make a new chain of 10 rows, and save the reference to first row
		/// previous = root.Add(new User("Susan", 18, "suzie@example.com"));
		/// for(int i = 0; i &lt; 9; i++)
		/// {
		///     previous = previous.Add(new User());
		/// }
		/// </code>
		/// </example>
		public Row Add(object dataObject)
		{
			if(dataObject == null)
			{
				throw new ArgumentNullException("dataObject");
			}

			IDataAccessor dataAccessor;

			if(dataObject is IDataAccessor)
			{
				dataAccessor = (IDataAccessor) dataObject;
			}
			else
			{
				dataAccessor = DataHelper.SelectAccessor(dataObject);
			}
			
			return this.Add(dataAccessor);
		}

		/// <summary>
		/// Adds the elements of the specified collection to the end of the <see cref="Row" /> children collection.
		/// </summary>
		/// <param name="collection">The <see cref="IList" />, whose elements should be added to the end of the <see cref="Row" /> children collection.</param>
		public Row Add(IList collection)
		{
			return this.Add((IDataAccessor) new ListDataAccessor(collection));
		}

		/// <summary>
		/// Adds the elements of the specified collection to the end of the <see cref="Row" /> children collection.
		/// </summary>
		/// <param name="collection">The <see cref="IDictionary" />, whose elements should be added to the end of the <see cref="Row" /> children collection.</param>
		public Row Add(IDictionary collection)
		{
			return this.Add((IDataAccessor) new DictionaryDataAccessor(collection));
		}
		
		/// <summary>
		/// Adds the specified data accessor as the child node of this node.
		/// </summary>
		/// <exception cref="ArgumentNullException">dataAccessor</exception>
		public Row Add(IDataAccessor dataAccessor)
		{
			if(dataAccessor == null)
			{
				throw new ArgumentNullException("dataAccessor");
			}

			return node.AddRow(dataAccessor);
		}

		/// <summary>
		/// Inserts the specified node as a child of this node at the specified index.
		/// </summary>
		/// <param name="dataObject">The data object to add.</param>
		/// <param name="childIndex">The index in the children collection.</param>
		public Row Add(object dataObject, int childIndex)
		{
			if(dataObject == null)
			{
				throw new ArgumentNullException("dataObject");
			}

			IDataAccessor dataAccessor;

			if(dataObject is IDataAccessor)
			{
				dataAccessor = (IDataAccessor) dataObject;
			}
			else
			{
				dataAccessor = DataHelper.SelectAccessor(dataObject);
			}
			
			return this.Add(dataAccessor, childIndex);
		}

		/// <summary>
		/// Inserts the specified node as a child of this node at the specified index.
		/// </summary>
		/// <exception cref="ArgumentNullException">dataAccessor</exception>
		/// <exception cref="ArgumentOutOfRangeException">childIndex</exception>
		public Row Add(IDataAccessor dataAccessor, int childIndex)
		{
			if(dataAccessor == null)
			{
				throw new ArgumentNullException("dataAccessor");
			}

			Node node = this.node.AddChild(childIndex, dataAccessor);

			if(node == null)
			{
				throw new ArgumentOutOfRangeException("childIndex", "The child index is out of range.");
			}

			return node.Row;
		}

		/// <summary>
		/// Removes this <see cref="Row" /> from the owning <see cref="Grid" />.
		/// </summary>
		/// <returns>Returns <see langword="true" /> if the row was removed, <see langword="false" /> otherwise.</returns>
		/// <remarks>
		/// <para>Any childrens will also be immediately removed from the <see cref="Grid" />, without any warnings or confirmations.</para>
		/// </remarks>
		public bool Remove()
		{
			Node parent = this.node.Parent;

			if (parent == null)
			{
				return false;
			}

			return parent.RemoveChild(node);
		}

		/// <summary>
		/// Removes all children from this <see name="Row" />, excluding child row, that are in data edit mode.
		/// </summary>
		public void RemoveChildren()
		{
			this.node.Clear();
		}

		/// <summary>
		/// Repaints this <see cref="Row" />.
		/// </summary>
        /// <remarks>
        /// <para>If necessary it's possible to repaint <see cref="Row" /> immediately. In order to do that - use
        /// <see name="Control.Update" /> method of bound <see cref="Grid" />, if any.</para>
        /// </remarks>
		public void Invalidate()
		{
			Rectangle rect = this.Bounds;
			Grid grid = this.Grid;
			
			if(rect.Width > 0 && rect.Height > 0 && grid != null)
			{
				grid.Invalidate(new Rectangle(0, rect.Top, rect.Width + rect.Left, rect.Height), false);
			}
		}

		/// <summary>
		/// Expands all children of this <see cref="Row" />, and all their children.
		/// </summary>
		/// <remarks>
		/// <para>Since this method causes all child rows to be expanded recursively, it can be time consumed.</para>
		/// </remarks>
		public void ExpandAll()
		{
			this.node.ExpandAll();
		}

		/// <summary>
		/// Collapses all children of this <see cref="Row" />, and all their children.
		/// </summary>
		/// <remarks>
		/// <para>Since this method causes all child rows to be collapsed recursively, it can be time consumed.</para>
		/// </remarks>
		public void CollapseAll()
		{
			this.node.CollapseAll();
		}

		/// <summary>
		/// Scroll to this <see name="Row" /> and bring it into view.
		/// </summary>
		public void EnsureVisible()
		{
			this.node.EnsureVisible();
		}

		#region Versatile

		/// <summary>
		/// Compares the specified object with this <see cref="Row" />.
		/// </summary>
		/// <returns>Returns <see langword="true" /> if the specified object equals to this <see cref="Row" />,
		/// <see langword="false" /> otherwise.</returns>
		/// <param name="obj">The object to compare.</param>
		public override bool Equals(object obj)
		{
			Row row = obj as Row;
			return row != null && node.key == row.node.key;
		}

		/// <summary>
		/// Gets the hash code of this <see cref="Row" />.
		/// </summary>
		public override int GetHashCode()
		{
			return node.key.GetHashCode();
		}
		#endregion

		/// <summary>
		/// Gets the bounds of this <see cref="Row" />.
		/// </summary>
		/// <value>The bounds of this <see cref="Row" />.</value>
        /// <remarks>
		/// <para><see name="Bounds" /> property returns bounds of this <see cref="Row" />. If the row is not visible, the resulting <see cref="Rectangle" />
		/// structure will be equal to <see cref="Rectangle.Empty" />.</para>
		/// </remarks>
		public Rectangle Bounds
		{
			get
			{
				if(layout != null)
				{
					if(this.layoutVersion != layout.Version)
					{
						bounds = layout.GetBounds(node);
						this.layoutVersion = layout.Version;
					}

					return bounds;
				}

				return Rectangle.Empty;
			}
		}

		/// <summary>
		/// Gets the bounds of the row selection indicator.
		/// </summary>
		public Rectangle RowSelectorBounds
		{
			get
			{
				Grid grid = node.PrivateContext == null ? null : node.PrivateContext.Grid;

				if(grid != null)
				{
					Rectangle rect = this.Bounds;

					if(!rect.IsEmpty)
					{
						int width = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
						rect.X = 0;
						rect.Width = width;
						return rect;
					}
				}

				return Rectangle.Empty;
			}
		}

		/// <summary>
		/// Gets the bounds of expand button.
		/// </summary>
		public Rectangle ExpandButtonBounds
		{
			get
			{
				Rectangle bounds = this.Bounds;

				if(!object.Equals(bounds, Rectangle.Empty))
				{
					Grid.GridHierarchy hierarchy = this.Grid.Hierarchy;
					ExpansionButtonBehaviour behaviour = hierarchy.ButtonBehaviour;

					if(behaviour == ExpansionButtonBehaviour.HideWhenNoChildren ||
						behaviour == ExpansionButtonBehaviour.ShowAlways ||
						behaviour == ExpansionButtonBehaviour.ShowHover)
					{
						int width = hierarchy.ButtonWidth;

						if(width > 0)
						{
							bounds.X = bounds.Left - width;
							bounds.Width = width;
						}
						else
						{
							bounds = Rectangle.Empty;
						}
					}
					else
					{
						bounds = Rectangle.Empty;
					}
				}

				return bounds;
			}
		}

		/// <summary>
		/// Gets the bounds of region, where an appropriate <see cref="Header" /> is painted.
		/// </summary>
		public Rectangle HeaderBounds
		{
			get
			{
				Header header = this.Header;

				if(!this.Visible || this.Level < 1 || header == null || !header.Visible)
				{
					return Rectangle.Empty;
				}

				Node first = node.Parent.FirstVisibleChild;
				Rectangle rect = first == null ? Rectangle.Empty : first.Row.Bounds;

				if(!rect.Equals(Rectangle.Empty))
				{
					int height = header.Height;

					rect.Y -= header.Spacing.Bottom + height;
					rect.Height = height;
					return rect;
				}

				return Rectangle.Empty;
			}
		}

		/// <summary>
		/// Gets the bounds of hierarchy line.
		/// </summary>
		public Rectangle HierarchicalIndent
		{
			get
			{
				Rectangle rect = this.Bounds;
				Grid grid = this.Grid;

				if(grid != null)
				{
					Grid.GridRowSelector selector = this.Grid.RowSelector;
					int width = selector != null && selector.Visible ? selector.Width : 0;

					rect.Width = rect.X - width;
					rect.X = width;
				}

				return rect;
			}
		}

		#region ResizingHeight

		/// <summary>
		/// Gets or sets the height of a <see cref="Row" />.
		/// </summary>
		/// <value>The height of a <see cref="Row" />.</value>
		/// <remarks>
		/// <para>The default value of a row height is equals to <see name="Preferences.RowDefaultHeight" />.</para>
		/// </remarks>
		public int Height
		{
			get { return node.Height; }
			set { node.Height = value; }
		}

		#endregion

		#region Resizing header width

		/// <summary>
		/// Repaints a <see cref="Header" />.
		/// </summary>
        /// <remarks>
        /// <para>If necessary it's possible to repaint <see cref="Header"/> immediately. In order to do that - use
        /// <see name="Control.Update" /> method of bound <see cref="Grid" />, if any.</para>
        /// </remarks>
		public void InvalidateHeader()
		{
			Rectangle rect = this.HeaderBounds;
			if(rect.Height > 0 && rect.Width > 0)
			{
                Grid grid = node.PrivateContext == null ? null : node.PrivateContext.Grid;
				if (grid != null)
				{
					rect.X = 0;
					rect.Width = grid.Width;
					grid.Invalidate(rect, false);
				}
			}
		}

		#endregion

		#region Public VisibleRowCollection structure

		/// <summary>
		/// Represents a collection row, which are: first, children of base row, if any, visible.
        /// </summary>
		public sealed class VisibleRowCollection : IEnumerable<Row>
		{
			readonly Node owner;

			internal VisibleRowCollection(Node owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Gets the number of visible rows, which are the direct children of this <see cref="Row" />.
			/// </summary>
			/// <value>The number of visible rows, which are the direct children of this <see cref="Row" />.</value>
			public int Count
			{
				get
				{
					return owner.Visible ? owner.VisibleChildren : 0;
				}
			}

			/// <summary>
			/// Gets the total number of visible rows, which are the children of this <see cref="Row" />.
			/// </summary>
			/// <value>The total number of visible rows, which are the children of this <see cref="Row" />.</value>
			public int TotalCount
			{
				get
				{
					return owner.Visible ? owner.TotalVisibleChildren : 0;
				}
			}

			/// <summary>
			/// Gets the <see cref="Row" /> at the specified index of the <see name="VisibleRowCollection" />.
			/// </summary>
			public Row this[int index]
			{
				get
				{
					if (index >= 0 && index < owner.VisibleChildren)
					{
						int nonVisibleNodes = 0;
						int visibleIndex = 0;

						foreach (Node row in owner.NodeContainer)
						{
							if (!row.Visible)
							{
								nonVisibleNodes++;
								continue;
							}

							if (owner.VisibleChildren + nonVisibleNodes == owner.ChildrenCount)
							{
								return owner.NodeContainer[index + nonVisibleNodes].Row;
							}

							if (visibleIndex == index)
							{
								return row.Row;
							}

							visibleIndex++;
						}
					}

					return null;
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			/// <summary>
			/// Returns an enumerator that can iterate through the <see name="VisibleRowCollection" />.
			/// </summary>
			/// <returns>An <see cref="IEnumerator" /> for the entire <see name="VisibleRowCollection" />.</returns>
			public IEnumerator<Row> GetEnumerator()
			{
				return new Enumerator(owner);
			}

			private struct Enumerator : IEnumerator<Row>
			{
				readonly Node owner;
				Row current;
				
				public Enumerator(Node owner)
				{
					this.owner = owner;
					current = null;
				}

				#region IDisposable Members
				void IDisposable.Dispose()
				{
				}
				#endregion

				#region IEnumerator Members

				public bool MoveNext()
				{
					if(current == null)
					{
						Node next = owner.FirstVisibleChild;
						current = next == null ? null : next.Row;
						return current != null;
					}
					else
					{
						current = current.NextVisible;
						return current != null;
					}
				}

				public void Reset()
				{
					current = null;
				}

				object System.Collections.IEnumerator.Current
				{
					get { return this.Current; }
				}

				public Row Current
				{
					get { return current; }
				}

				#endregion
			}
		}

		#endregion
	}
}
