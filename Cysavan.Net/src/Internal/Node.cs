using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using Cysavan.Net.Data;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Threading;
using Cysavan.Net.Ui;
using Column = Cysavan.Net.Ui.Column;
using Exception=System.Exception;

namespace Cysavan.Net.Internal
{
	internal class Node : IDisposable
	{
		public enum DockingState : byte
		{
			NotDocked = 0,
			DockingUp = 1,
			DockedUp = 2,
			UndockingUp = 3,
			DockingDown = 4,
			DockedDown = 5,
			UndockingDown = 6,
		}

		[Flags]	
		public enum StateFlags : ushort
		{
			Initialized = 0x1,
			Disposed = 0x2,
			Filtered = 0x4,
			Expanded = 0x8,
			Selected = 0x10,
			Group = 0x20,
			Removing = 0x40,
			dock0 = 0x0100,
			dock1 = 0x0200,
			dock2 = 0x0400,
			AddDataRow = 0x0800,
			NonAdjustable = 0x1000

		}

		private static long ClassKey;
		private IDataAccessor _dataAccessor;
		internal readonly long _key;
		private NodeContainer _children;
		private GroupsCache _groupCache;
		private GroupCollection _groupCollection;
		private Node _parent;
		private RowItem _rowItem;
		internal ValueCache[] _sortCache;
		private StateFlags _state;
		private int _totalVisibleChildren;
		private int _visibleChildren;
		private int _height;
		internal int _index = -1;
		internal int _cachedChildIndex = -1;

		protected Node()
		{
			_key = Interlocked.Increment(ref ClassKey);

			_height = Preferences.Grid.RowDefaultHeight;
		}

		public Node(Node parent, IDataAccessor dataAccessor)
		{
			_key = Interlocked.Increment(ref ClassKey);

			if (dataAccessor == null)
			{
				throw new ArgumentNullException(Strings.Key_DataAccessor);
			}

			_parent = parent;
			_dataAccessor = dataAccessor;
			_height = Preferences.Grid.RowDefaultHeight;

			if (Dispatcher.SynchronizationRequired)
			{
				Dispatcher.SyncDispatch(new UpdateSnapshotsTask(this));
			}
			else
			{
				UpdateSortSnapshot();
				UpdateGroupSnapshot();
			}

			dataAccessor.FieldChanged += OnFieldChanged;
		}

		public void SubscribeToAccessor()
		{
			if (_dataAccessor != null)
			{
				_dataAccessor.FieldChanged += OnFieldChanged;
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			if ((_state & StateFlags.Disposed) == 0)
			{
				if (_dataAccessor != null)
				{
					_dataAccessor.FieldChanged -= OnFieldChanged;
				}
				_state |= StateFlags.Disposed;
			}
		}

		#endregion

		protected void OnFieldChanged(object sender, FieldChangedEventArgs e)
		{
			Update(e.Field, false);
		}

		public IDataAccessor DataAccessor
		{
			get { return _dataAccessor == null ? new UnboundNodeAccessor(this) : _dataAccessor; }
			set
			{
				if (_dataAccessor != null)
				{
					_dataAccessor.FieldChanged -= OnFieldChanged;
					_dataAccessor = null;
				}

				_dataAccessor = value;

				_dataAccessor.FieldChanged += OnFieldChanged;

				UpdateSortSnapshot();

				Update(null, false);
			}
		}

		internal Header Header
		{
			get { return _parent == null ? null : _parent.ChildrenHeader; }
		}

		public bool CanShowSubHeader
		{
			get
			{
				var header = ChildrenHeader;

				return header != null && header.Visible && header.Height > 0 && Visible &&
				       VisibleChildren > 0 && header.Level == Level + 1;
			}
		}

		internal Header ChildrenHeader
		{
			get
			{
				if (IsGroup && _parent != null)
				{
					return _parent.ChildrenHeader;
				}

				var context = PrivateContext;

				if (context != null && context.HeaderCollection != null)
				{
					var nextLevel = Level + 1;

					if (nextLevel < context.HeaderCollection.Count)
					{
						return context.HeaderCollection[nextLevel];
					}
				}

				return _parent == null ? null : _parent.ChildrenHeader;
			}
		}

		public int RowIndex
		{
			get
			{
				var context = PrivateContext;
				var rows = context == null ? null : context.Rows;

				return _rowItem == null || rows == null ? -1 : rows.Find(_rowItem, context);
			}
		}

		public int DataSourceIndex
		{
			get
			{
				var context = PrivateContext;

				return context != null && context.Grid != null ? context.Grid._impl.GetDataRowIndex(this) : -1;
			}
		}

		public RowItem RowItem
		{
			get { return _rowItem; }
		}

		public bool IsRoot
		{
			get { return _parent == null; }
		}

		public bool HasIndirectParent(Node indirectParent)
		{
			for (var node = this; node != null; node = node._parent)
			{
				if (node == indirectParent)
				{
					return true;
				}
			}

			return false;
		}

		public bool IsInitialized
		{
			get { return (_state & StateFlags.Initialized) != 0; }
		}

		public int Level
		{
			get { return _parent == null ? -1 : _parent.Level + (_parent.IsGroup ? 0 : 1); }
		}

		public int RealLevel
		{
			get { return _parent == null ? -1 : _parent.RealLevel + 1; }
		}

		public PrivateContext PrivateContext
		{
			get
			{
				var node = this as RootNode;

				return node == null ? (_parent == null ? null : _parent.PrivateContext) : node._privateContext;
			}
		}

		public Node Parent
		{
			get { return _parent; }
		}

		public Row Row
		{
			get
			{
				var context = PrivateContext;

				return new Row(this, context == null ? null : context.Layout);
			}
		}

		public Node FirstVisibleChild
		{
			get
			{
				if (_rowItem == null)
				{
					return null;
				}

				if (_children == null || _visibleChildren <= 0)
				{
					return null;
				}

				var context = PrivateContext;

				if (context == null)
				{
					return null;
				}

				var firstChild = context.Rows.Find(RowIndex + 1);

				return firstChild == null || firstChild.Node.Parent != this ? null : firstChild.Node;
			}
		}

		public Node LastVisibleChild
		{
			get
			{
				if (_rowItem == null)
				{
					return null;
				}

				if (_children == null || _visibleChildren <= 0)
				{
					return null;
				}

				var context = PrivateContext;

				return context == null ? null : context.Rows.FindLastVisibleChild(this);
			}
		}

		public bool Visible
		{
			get { return _parent == null || _rowItem != null; }
		}

		public bool GroupFiltered
		{
			get
			{
				if (_children == null)
				{
					return true;
				}

				var filtered = false;

				foreach (var child in _children)
				{
					if (child.IsGroup)
					{
						filtered = !child.GroupFiltered;
					}
					else
					{
						filtered = !child.Filtered;
					}

					if (filtered)
					{
						break;
					}
				}

				return !filtered;
			}
		}

		public bool Filtered
		{
			get { return _parent != null && (_state&StateFlags.Filtered) != 0; }
			set
			{
				var oldFiltered = Filtered;
				var invalidateStartRowIndex = -1;
				var realLevel = RealLevel;

				if (value && _parent != null)
				{
					_state |= StateFlags.Filtered;

					if (Visible)
					{
						// invalidate area TOP indent
						invalidateStartRowIndex =
							(realLevel > 0 ? RowIndex - 1 : -1);

						Hide();

						// Hide filtered groups
						_parent.HideToTopGroupParent();
					}
				}
				else if (!value && _parent != null)
				{
					_state = _state & ~StateFlags.Filtered;

					if (!Visible && _parent.Visible && _parent.Expanded)
					{
						Show();

						// invalidate area TOP indent
						invalidateStartRowIndex = (realLevel > 0 ? RowIndex : -1);

						if ((_state & StateFlags.Initialized) != 0)
						{
							ShowFromTopGroupParent();
						}
					}
				}

				if (realLevel > 0 && oldFiltered != Filtered && _parent != null && _parent.Visible)
				{
					Node topLevelParent = this;

					while (topLevelParent != null && topLevelParent.RealLevel > 0)
					{
						topLevelParent = topLevelParent._parent;
						break;
					}

					// invalidate TOP indent
					if (topLevelParent != null && topLevelParent != this)
					{
						var context2 = topLevelParent.PrivateContext;
						var grid = context2 == null ? null : context2.Grid;

						if (grid != null)
						{
							var layout = context2.Layout;
							var firstVisibleRowIndex = layout.FirstVisibleIndex;
							var bottomVisibleRowIndex = layout.BottomVisibleIndex;
							invalidateStartRowIndex = invalidateStartRowIndex >= 0
								                          ? invalidateStartRowIndex
								                          : topLevelParent.RowIndex;

							if (topLevelParent.RowIndex <= bottomVisibleRowIndex &&
							    invalidateStartRowIndex >= firstVisibleRowIndex)
							{
								var bounds = topLevelParent.Row.Bounds;
								var topInvalidateArea = bounds.Top;

								if (bounds.Height == 0)
								{
									// hidden group
									topInvalidateArea = layout.Bounds.Top;
								}

								Rectangle lastVisibleRect = invalidateStartRowIndex < grid.Rows.Count
									                            ? grid.Rows[invalidateStartRowIndex].Bounds
									                            : Rectangle.Empty;

								int bottomInvalidateArea = lastVisibleRect.Bottom;

								if (lastVisibleRect.Height == 0)
								{
									// hidden group
									bottomInvalidateArea = bounds.Bottom;
								}

								var rect =
									new Rectangle(
										0, topInvalidateArea,
										PaintHelper.HierarchicalIndent(grid, RealLevel),
										bottomInvalidateArea - topInvalidateArea);
								grid.Invalidate(rect, false);
							}
						}
					}
				}
			}
		}

		public RowDockStyle Dock
		{
			get
			{
				var oldDock = DockState;

				switch (oldDock)
				{
					case DockingState.NotDocked:
					case DockingState.UndockingUp:
					case DockingState.UndockingDown:
						return RowDockStyle.None;
						
					case DockingState.DockingUp:
					case DockingState.DockedUp:
						return RowDockStyle.Top;	
					
					case DockingState.DockingDown:
					case DockingState.DockedDown:
						return RowDockStyle.Bottom;

					default:
						return RowDockStyle.None;
				}
			}
			set
			{
				var oldDock = DockState;

				if (oldDock == DockingState.NotDocked)
				{
					if (value == RowDockStyle.Top)
					{
						DockState = DockingState.DockingUp;
						SafeUpdate();
					}
					else if (value == RowDockStyle.Bottom)
					{
						DockState = DockingState.DockingDown;
						SafeUpdate();
					}
				}
				else if (oldDock == DockingState.DockedUp)
				{
					if (value == RowDockStyle.None)
					{
						DockState = DockingState.UndockingUp;
						SafeUpdate();
						return;
					}
					if (value == RowDockStyle.Bottom)
					{
						DockState = DockingState.UndockingUp;
						SafeUpdate();
						DockState = DockingState.DockingDown;
						SafeUpdate();
					}
				}
				else if (oldDock == DockingState.DockedDown)
				{
					if (value == RowDockStyle.None)
					{
						DockState = DockingState.UndockingDown;
						SafeUpdate();
					}
					if (value == RowDockStyle.Top)
					{
						DockState = DockingState.UndockingDown;
						SafeUpdate();
						DockState = DockingState.DockingUp;
						SafeUpdate();
					}
				}
			}
		}

		public DockingState DockState
		{
			get
			{
				switch (_state & (StateFlags.dock0 | StateFlags.dock1 | StateFlags.dock2))
				{
					case StateFlags.dock0: return DockingState.DockingUp;
					case StateFlags.dock1: return DockingState.DockedUp;
					case StateFlags.dock0 | StateFlags.dock1: return DockingState.UndockingUp;
					case StateFlags.dock2: return DockingState.DockingDown;
					case StateFlags.dock0 | StateFlags.dock2: return DockingState.DockedDown;
					case StateFlags.dock1 | StateFlags.dock2: return DockingState.UndockingDown;
					default: return DockingState.NotDocked;
				}
			}
			set
			{
				switch (value)
				{
					case DockingState.NotDocked:
						_state ^= (StateFlags.dock0 & _state);
						_state ^= (StateFlags.dock1 & _state);
						_state ^= (StateFlags.dock2 & _state);
						break;

					case DockingState.DockingUp:
						_state |= StateFlags.dock0;
						_state ^= (StateFlags.dock1 & _state);
						_state ^= (StateFlags.dock2 & _state);
						break;

					case DockingState.DockedUp:
						_state ^= (StateFlags.dock0 & _state);
						_state |= StateFlags.dock1;
						_state ^= (StateFlags.dock2 & _state);
						break;

					case DockingState.UndockingUp:
						_state |= StateFlags.dock0;
						_state |= StateFlags.dock1;
						_state ^= (StateFlags.dock2 & _state);
						break;

					case DockingState.DockingDown:
						_state ^= (StateFlags.dock0 & _state);
						_state ^= (StateFlags.dock1 & _state);
						_state |= StateFlags.dock2;
						break;

					case DockingState.DockedDown:
						_state |= StateFlags.dock0;
						_state ^= (StateFlags.dock1 & _state);
						_state |= StateFlags.dock2;
						break;

					case DockingState.UndockingDown:
						_state ^= (StateFlags.dock0 & _state);
						_state |= StateFlags.dock1;
						_state |= StateFlags.dock2;
						break;
				}
			}
		}

		public bool Expanded
		{
			get { return _parent == null || (_state & StateFlags.Expanded) != 0; }
			set
			{
				var cancel = false;
				var context = PrivateContext;
				var grid = context == null ? null : context.Grid;

				if (grid != null)
				{
					cancel = grid._impl.FireRowExpansionChanging(
						new Row(this, context.Layout), value);
				}

				if (!cancel)
				{
					if (value != Expanded)
					{
						var invalidateArea =
							grid != null && !grid.IsDisposed ? Row.Bounds : Rectangle.Empty;

						if (grid != null && invalidateArea.Width > 0 && invalidateArea.Height > 0)
						{
							var rtl = grid._impl.IsRightToLeft;

							Row.Invalidate();

							if (Selected)
							{
								// invalidate selection line
								var rect = invalidateArea;

								if (!rtl)
								{
									rect.Width += rect.X;
									rect.X = 0;
								}
								else
								{
									var rect1 = grid._impl.ScrollableContext.Bounds;

									rect.Width = rect1.Width;
									rect.X = 0;
								}

								rect.Y = rect.Bottom - 1;
								rect.Height = 1;
								grid.Invalidate(rect, false);
							}

							var selectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;

							// invalidate TOP indent
							var leftIndentArea = invalidateArea;

							if (!rtl)
							{
								leftIndentArea.Width = invalidateArea.X - selectorWidth;
								leftIndentArea.X = selectorWidth;
							}
							else
							{
								leftIndentArea.Width = grid._impl.ScrollableContext.Bounds.Width -
								                       invalidateArea.Right - selectorWidth;
								leftIndentArea.X = invalidateArea.Right;
							}

							if (leftIndentArea.Width > 0)
							{
								grid.Invalidate(leftIndentArea, false);
							}
						}
					}

					if (value && _parent != null)
					{
						var expanded = value != Expanded;
						var oldExpanded = !Expanded;

						_state |= StateFlags.Expanded;

						if (!Visible || (Visible && oldExpanded != false))
						{
							if (!Filtered && _parent.Visible && _parent.Expanded)
							{
								Show();

								var first = FirstVisibleChild;

								if (first != null)
								{
									first.Row.InvalidateHeader();
								}
							}
						}

						if (expanded && context != null && context.RowCollection.Grid != null)
						{
							context.RowCollection.Grid._impl.FireRowExpansionChanged(new Row(this, context.Layout));
						}
					}
					else if (!value && _parent != null)
					{
						var expanded = value != Expanded;

						_state &= ~StateFlags.Expanded;

						if (Visible && _children != null)
						{
							foreach (var child in _children)
							{
								child.Hide();
							}
						}

						if (expanded && context != null && grid != null)
						{
							grid._impl.FireRowExpansionChanged(new Row(this, context.Layout));
						}
					}
				}
			}
		}

		public bool Selected
		{
			get { return (_state & StateFlags.Selected) != 0; }
			set
			{
				var cancel = value;
				var context = PrivateContext;
				var grid = context == null ? null : context.Grid;

				if (grid != null)
				{
					cancel = grid._impl.FireSelectionChanging(new Row(this, PrivateContext.Layout), cancel);
				}


				if (cancel)
				{
					if (grid != null)
					{
						if (!grid.Selection.Enabled)
						{
							return;
						}

						if (!grid.Selection.MultipleEnabled && grid._impl.Selection.Count >= 1)
						{
							return;
						}
					}

					var changed = cancel != Selected;
					_state |= StateFlags.Selected;

					if (changed && grid != null)
					{
						UpdateSelection();
						InvalidateSelection();
						grid._impl.FireSelectionChanged(new Row(this, PrivateContext.Layout));
					}
				}
				else
				{
					var changed = cancel != Selected;
					_state &= ~StateFlags.Selected;

					if (changed && grid != null)
					{
						UpdateSelection();
						InvalidateSelection();
						grid._impl.FireSelectionChanged(new Row(this, PrivateContext.Layout));
					}
				}
			}
		}

		private void InvalidateSelection()
		{
			var context = PrivateContext;
			var grid = context == null ? null : context.Grid;

			if (Visible && grid != null)
			{
				var row = Row;
				row.Invalidate();

				var previousRow = context.Find(RowIndex - 1);

				if (previousRow != null && previousRow.Selected)
				{
					var prevRow = previousRow.Row;

					// invalidate the selection interval
					var selectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
					var rect = grid.ClientRectangle;
					rect.Width -= selectorWidth;
					rect.X = selectorWidth;
					rect.Y = prevRow.Bounds.Top;
					rect.Height = row.Bounds.Top - prevRow.Bounds.Top;

					if (rect.Height > 0 && rect.Width > 0)
					{
						grid.Invalidate(rect, false);
					}
				}

				var nextRow = context.Find(RowIndex + 1);

				if (nextRow != null && nextRow.Selected)
				{
					var nxtRow = nextRow.Row;

					// invalidate the selection interval
					var selectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
					var rect = grid.ClientRectangle;
					rect.Width -= selectorWidth;
					rect.X = selectorWidth;
					rect.Y = row.Bounds.Bottom;
					rect.Height = nxtRow.Bounds.Bottom - row.Bounds.Bottom;

					if (rect.Height > 0 && rect.Width > 0)
					{
						grid.Invalidate(rect, false);
					}
				}
			}
		}

		public void UpdateSelection()
		{
			var context = PrivateContext;
			var grid = context == null ? null : context.Grid;

			if (grid != null)
			{
				grid._impl.UpdateSelection(this);
			}
		}

		public bool IsGroup
		{
			get { return (_state & StateFlags.Group) != 0; }
		}

		public bool IsRemoving
		{
			get { return (_state & StateFlags.Removing) != 0; }
		}

		public bool IsAddDataRow
		{
			get { return (_state & StateFlags.AddDataRow) != 0; }
		}

		public bool IsAddDataRowIndirectly
		{
			get
			{
				if (IsAddDataRow)
				{
					return true;
				}

				if (Parent == null)
				{
					return false;
				}

				return Parent.IsAddDataRowIndirectly;
			}
		}

		public bool Adjustable
		{
			get { return (_state & StateFlags.NonAdjustable) == 0; }
			set
			{
				if (value)
					_state = _state ^ (_state & StateFlags.NonAdjustable);
				else
					_state = _state | StateFlags.NonAdjustable;
			}
		}

		public int ChildrenCount
		{
			get { return _children == null ? 0 : _children.Count; }
		}

		public int VisibleChildren
		{
			get { return _visibleChildren; }
		}

		public int TotalVisibleChildren
		{
			get { return _totalVisibleChildren; }
		}

		public bool IsFirstVisibleChild
		{
			get
			{
				if ((_rowItem != null) && (_parent != null))
				{
					var context = PrivateContext;

					if (context != null)
					{
						var parentRow = context.Rows.Find(_parent._index + 1);

						if (parentRow != null && parentRow.Node.Equals(this))
						{
							return true;
						}
					}
				}

				return false;
			}
		}

		// ChildIndex property
		public int ChildIndex
		{
			get
			{
				var context = PrivateContext;
				if (_parent != null && context != null)
				{
					var sort = context.GetSort(this);

					return sort == null
						       ? _parent._children.Find(this)
						       : _parent._children.FindIndexInSortedContainer(sort, context.CustomSort, this);
				}

				return -1;
			}
		}

		// VisibleChildIndex property
		public int VisibleChildIndex
		{
			get
			{
				var result = -1;

				if (Visible)
				{
					var parent = Parent;

					if (parent != null)
					{
						var realIndex = 0;
						int i;
						for (i = 0; i < parent.ChildrenCount; i++)
						{
							if (!parent.NodeContainer[i].Filtered)
							{
								if (parent.NodeContainer[i] == this)
								{
									break;
								}

								if (parent.VisibleChildren + realIndex != parent.ChildrenCount)
								{
									continue;
								}

								i = ChildIndex;
								break;
							}
							realIndex++;
						}
						result = i - realIndex;
					}
				}

				return result;
			}
			set
			{
				var parent = Parent;
				var row = new Row.VisibleRowCollection(parent)[value];

				if (row != null)
				{
					var index = row.ChildIndex;
					SafeMoveChildWithDockingCheck(index);
				}
			}
		}

		public int Height
		{
			get { return _height; }
			set
			{
				if (Dispatcher.SynchronizationRequired)
				{
					Dispatcher.SyncDispatch(new NewHeightTask(this, value));
				}
				else
				{
					NewHeightTask.Execute(this, value);
				}
			}
		}

		internal NodeContainer NodeContainer
		{
			get { return _children; }
		}

		public IDispatcher Dispatcher
		{
			get
			{
				var node = this as RootNode;

				return node == null ? (_parent == null ? DispatcherProvider.Dispatcher : _parent.Dispatcher) : node._dispatcher;
			}
		}

		public object Tag
		{
			get
			{
				if (Dispatcher != null && Dispatcher.SynchronizationRequired)
				{
					var task = new GetTagTask(this);
					Dispatcher.SyncDispatch(task);
					return task.Tag;
				}
				return GetTagTask.Execute(this);
			}
			set
			{
				if (Dispatcher != null && Dispatcher.SynchronizationRequired)
				{
					Dispatcher.SyncDispatch(new SetTagTask(this, value));
				}
				else
				{
					SetTagTask.Execute(this, value);
				}
			}
		}

		public Row AddRow(IDataAccessor dataObjectAccessor)
		{
			if (dataObjectAccessor == null)
			{
				throw new ArgumentNullException(Strings.Key_DataAccessor);
			}

			var context = PrivateContext;
			var grid = context == null ? null : context.Grid;
			var node = AddChild(dataObjectAccessor);
			var row = node == null ? null : node.Row;

			if (row != null && grid != null && grid.Headers.Count == row.Level &&
			    grid.Headers.AutoGenerate)
			{
				var header = Header.FromDataAccessor(dataObjectAccessor);
				grid.Headers.Add(header);
				header.AdjustColumns(true, true);
			}

			return row;
		}

		public Node AddChild(IDataAccessor childDataAccessor)
		{
			Node fakeNode;

			return AddChild(null, childDataAccessor, out fakeNode);
		}

		public Node AddChild(int? where, IDataAccessor childDataAccessor, out Node fakeNode)
		{
			fakeNode = null;

			if (Dispatcher.SynchronizationRequired)
			{
				var task = new AddToChildrenTask(this, childDataAccessor, where);
				Dispatcher.SyncDispatch(task);
				fakeNode = task.FakeNode;
				return task.Result;
			}

			return AddToChildrenTask.Execute(this, childDataAccessor, where, out fakeNode);
		}

		protected virtual void OnAddedToParent() { }

		public object DataSource
		{
			get
			{
				if (Dispatcher.SynchronizationRequired)
				{
					var task = new GetDataSourceTask(this);
					Dispatcher.SyncDispatch(task);
					return task.DataSource;
				}

				return GetDataSourceTask.Execute(this);
			}
			set
			{
				Exception exception;

				if (Dispatcher.SynchronizationRequired)
				{
					var task = new SetDataSourceTask(this, value);
					Dispatcher.SyncDispatch(task);
					exception = task.Exception;
				}
				else
				{
					exception = SetDataSourceTask.Execute(this, value);
				}

				if (exception != null)
				{
					throw exception;
				}
			}
		}

		private void SafeRemoveCollection(EmptyNode fakeNode)
		{
			if (_children != null)
			{
				_children.RemoveBindingList(fakeNode);

				if (_children.Count == 0 && _children.BindingListCount == 0)
				{
					_children = null;
				}
			}
		}

		private Node SafeAddCollection(IList collection)
		{
			EmptyNode fakeNode = null;

			if (collection != null)
			{
				if (_children == null)
				{
					_children = new NodeContainer();
				}

				fakeNode = new EmptyNode();
				_children.AddBindingList(this, fakeNode, collection);
			}

			return fakeNode;
		}

		private bool SafeAddToChildren(Node node, int? where)
		{
			var parent = this;
			var context = PrivateContext;

			if (context == null)
			{
				return false;
			}

			var groups = Level + 1 < context.Groups.Count ? context.Groups[Level + 1] : null;

			if (groups != null && groups.Count > 0 && !node.IsGroup)
			{
				parent = FindOrCreateGroup(groups, node);
				node._parent = parent;
				where = null;
			}

			var index = where != null ? (int) where : parent._children != null ? parent._children.Count : 0;

			if (where != null)
			{
				if (parent._children != null && index > parent._children.Count)
				{
					index = parent._children.Count;
				}
				else if (parent._children == null)
				{
					index = 0;
				}
			}

			if (
				index < 0 || (parent._children == null && index > 0) ||
				(parent._children != null && index > parent._children.Count)
			)
			{
				if (parent._children != null && parent._children.Count == 0)
				{
					parent._children = null;
				}

				return false;
			}

			if (parent._children == null)
			{
				parent._children = new NodeContainer();
			}

			var sort = context.GetSort(node);

			if (sort != null)
			{
				index = parent._children.FindInsertionPosition(sort, context.CustomSort, node);
			}

			if (index > 0 && index <= parent._children.Count && parent._children[index - 1].DockState == DockingState.DockedUp)
			{
                for (int i = index; i < parent._children.Count; i++)
                {
                    if (parent._children[i].DockState != DockingState.DockedUp)
                    {
                        break;
                    }
                    index = i + 1;
                }
			}

			if (index > 0 && index <= parent._children.Count && 
				(parent._children[index - 1].DockState == DockingState.DockedDown || parent._children[index-1].IsAddDataRow))
			{
			    for (int i = index - 1; i >= 0; i--)
			    {
			        if (parent._children[i].DockState != DockingState.DockedDown && !parent._children[i].IsAddDataRow)
			        {
			            break;
			        }
			        index = i;
			    }
			}

			if (this.IsAddDataRow && index > 0 && index < parent._children.Count && parent._children[index].IsAddDataRow)
			{
				for (int i = index - 1; i >= 0; i--)
				{
					if (!parent._children[i].IsAddDataRow)
					{
						break;
					}
					index = i;
				}
			}

			parent._children.Insert(index, node, sort != null);

			if (!context.AttachingRow)
			{
				if (node.IsGroup)
				{
					node.Filtered = node.GroupFiltered;
				}
				else
				{
					node.Filtered = node.CheckIfFiltered;
				}
			}

			node._state |= StateFlags.Initialized;

			if (context.UseObjectReferrer)
			{
				context.AddNodeToReferrer(node);
			}

			var grid = context.RowCollection.Grid;

			if (grid != null)
			{
				if (!context.AttachingRow)
				{
					grid._impl.FireRowAdded(node.Row);
				}

				grid._impl.SafeSetHotInspectedNode(null);
			}

			if (!context.AttachingRow)
			{
				node.ShowFromTopGroupParent();
			}

			node.OnAddedToParent();
			return true;
		}

		private void ShowFromTopGroupParent()
		{
			Node topParent = null;

			for (var currparent = _parent;
			     currparent != null && currparent.IsGroup && !currparent.Visible && !currparent.GroupFiltered;
			     currparent = currparent.Parent)
			{
				topParent = currparent;
			}

			if (topParent != null)
			{
				topParent.Show();

				if (Visible)
				{
					for (var currparent = _parent;
					     currparent != null && currparent.IsGroup && currparent.Visible && currparent.Filtered;
					     currparent = currparent.Parent)
					{
						currparent._state = currparent._state & ~StateFlags.Filtered;
					}
				}
			}
		}

		private void HideToTopGroupParent()
		{
			Node topParent = null;

			for (var currparent = this;
			     currparent != null && currparent.IsGroup && currparent.Visible && currparent.GroupFiltered;
			     currparent = currparent.Parent)
			{
				topParent = currparent;
			}

			if (topParent != null)
			{
				topParent.Hide();
			}
		}

		private Node FindOrCreateGroup(IList<GroupInfo> groups, Node node)
		{
			if (node.IsGroup)
			{
				return node.Parent;
			}

			if (node.IsAddDataRow || !Equals(node.Dock, RowDockStyle.None))
			{
				Node realParent = node.Parent;

				while (realParent != null && realParent.IsGroup) 
				{
					realParent = realParent.Parent;
				}

				return realParent;
			}

			Node child = node.Parent;

			while (child != null && child.IsGroup)
			{
				child = child.Parent;
			}

			Node parent = child;

			if (parent != null && groups != null)
			{
				for (var i = 0; i < groups.Count; i++)
				{
					var currgroup = groups[i];
					var value = node.GetGroupValue(currgroup);
					var accessor = node.DataAccessor;
					var field = accessor.SupportsIdentifiers ? accessor[currgroup.Id] : accessor[currgroup.IndexId];
					var next = parent._groupCollection == null ? null : parent._groupCollection.GetGroup(field);

					if (next == null)
					{
						var group = new Node(parent,
							                 new GroupDataAccessor(currgroup, value));
						group.Height = Preferences.Grid.GroupRowDefaultHeight;
						group._state |= StateFlags.Group;
						group._children = new NodeContainer();
						if (parent._groupCollection == null)
						{
							parent._groupCollection = new GroupCollection();
						}
						parent._groupCollection.AddGroup(group);
						parent.AttachGroupToParent(group);

						if (Preferences.Grid.ExpandGroups)
						{
							group.Expanded = true;
						}

						parent = group;
					}
					else
					{
						parent = next;
					}
				}
			}

			return parent;
		}

		private void AttachGroupToParent(Node group)
		{
			var refNode = group;

			SafeAddToChildren(refNode, _children == null ? null : (int?) _children.Count);
		}

		public void Clear()
		{
			if (Dispatcher.SynchronizationRequired)
			{
				var task = new ClearTask(this);
				Dispatcher.SyncDispatch(task);
			}

			ClearInGuiThread();
		}

		public void ClearInGuiThread()
		{
			if (_children == null)
			{
				return;
			}

			IList<Node> nodes = new List<Node>();

			for (var i = _children.Count - 1; i >= 0; i--)
			{
				nodes.Add(_children[i]);
			}

			foreach (var node in nodes)
			{
				SafeRemoveChild(node);
			}
		}

		public bool RemoveChild(Node node)
		{
			if (Dispatcher.SynchronizationRequired)
			{
				var task = new RemoveFromChildrenTask(this, node);
				Dispatcher.SyncDispatch(task);
				return task.Success;
			}

			return SafeRemoveChild(node);
		}

		protected bool SafeRemoveChild(Node node)
		{
			var removed = false;

			if (node.Parent != null)
			{
				var context = PrivateContext;
				var i = node.ChildIndex;

				if (i >= 0 && context != null)
				{
					var grid = context.RowCollection.Grid;

					var list = new List<Node>();
					list.Add(node);
					node.CopyAllChildrenRecursively(list);

					foreach (var child in list)
					{
						child._state |= StateFlags.Removing;

						if (context.RowCollection.Grid != null)
						{
							context.RowCollection.Grid._impl.FireRowRemoving(child.Row);
						}
					}

					if (node.Visible)
					{
						node.Hide();
					}

					_children.Remove(i);
					node._parent = null;

					if (_children.Count == 0 && _children.BindingListCount == 0)
					{
						_children = null;
					}

					if (node.IsGroup && _groupCollection != null)
					{
						_groupCollection.RemoveGroup(node);

						if (_groupCollection.Count == 0)
						{
							_groupCollection = null;
						}
					}

					foreach (var child in list)
					{
						if (context.UseObjectReferrer)
						{
							context.RemoveNodeFromReferrer(child);
						}

						if (child._children != null)
						{
							child._children.ClearBindingHandlers();
						}

						if (grid != null)
						{
							grid._impl.InternalRemoveSelection(child);
							grid._impl.FireRowRemoved(child.Row);
						}
					}

					if (grid != null)
					{
						grid._impl.SafeSetHotInspectedNode(null);
					}

					HideToTopGroupParent();
					removed = true;

					foreach (var child in list)
					{
						child.Dispose();
					}
				}
			}

			return removed;
		}

		public void ShowChildren()
		{
			if (_children != null)
			{
				if (_parent == null || Visible)
				{
					foreach (var child in _children)
					{
						child.Show();
					}
				}
			}
		}

		public bool Show()
		{
			var result = false;

			if (_parent == null || !_parent.Visible)
			{
				return true;
			}

			if (!_parent.Visible || !_parent.Expanded)
			{
				return false;
			}

			if (Filtered)
			{
				if (!IsGroup)
				{
					return false;
				}

				if (GroupFiltered)
				{
					return false;
				}
			}

			var oldVisible = Visible;
			var context = PrivateContext;

			if (context == null)
			{
				return false;
			}

			if (_rowItem == null)
			{
				var index = context.Rows.FindInsertionPosition(context, this);

				if (index >= 0)
				{
					_rowItem = new RowItem(this);

					// increment the number of children visible of this parent
					_parent.OnShowChild(this);

					context.Rows.Insert(index, _rowItem, context.HasSort);

					if (context.FocusedRow >= 0 && context.FocusedRow >= index)
					{
						context.FocusedRow += 1;
					}

					result = true;
				}
			}

			if (_children != null)
			{
				foreach (var child in _children)
				{
					child.Show();
				}
			}

			if (Selected)
			{
				UpdateSelection();
			}


			if (!oldVisible && Visible)
			{
				if (_parent != null && _parent.IsGroup)
				{
					_parent.Row.Invalidate();
				}
			}

			return result;
		}

		public bool Hide()
		{
			if (_parent == null || _rowItem == null)
			{
				return true;
			}

			var context = PrivateContext;

			if (context == null)
			{
				return false;
			}

			if (Visible && _parent.IsGroup)
			{
				_parent.Row.Invalidate();
			}

			var rowIndex = RowIndex;
			var invisibleRowCount = rowIndex + _totalVisibleChildren;

			for (var i = invisibleRowCount; i >= rowIndex; i--)
			{
				var node = context.Find(i);

				if (node.Parent != null)
				{
					// decrement the number of children visible of this parent
					node.Parent.OnHideChild(node);
				}

				if (context.FocusedRow >= 0 && context.FocusedRow == i)
				{
					context.FocusedRow = -1;
				}

				node._rowItem = null;
			}

			var count = invisibleRowCount - rowIndex + 1;
			context.Rows.Remove(rowIndex, count);

			if (context.FocusedRow >= 0 && context.FocusedRow >= rowIndex + count)
			{
				context.FocusedRow -= count;
			}

			return true;
		}

		public void EnsureVisible()
		{
			if (Dispatcher.SynchronizationRequired)
			{
				Dispatcher.Dispatch(new DelegateTask(() => EnsureVisible()));
				return;
			}

			var context = PrivateContext;

			if ((context != null) && (context.Layout != null) && context.Layout.CanEnsureVisible())
			{
				if (!Visible)
				{
					for (var parent = Parent; parent != null && !parent.IsRoot; parent = parent.Parent)
					{
						parent.Expanded = true;
					}
				}

				if (Visible)
				{
					context.Layout.EnsureVisible(this);
				}
			}
		}

		public void CollapseAll()
		{
			if (Dispatcher.SynchronizationRequired)
			{
				Dispatcher.Dispatch(new DelegateTask(() => SafeExpandAll(false)));
				return;
			}

			SafeExpandAll(false);
		}

		public void ExpandAll()
		{
			if (Dispatcher.SynchronizationRequired)
			{
				Dispatcher.Dispatch(new DelegateTask(() => SafeExpandAll(true)));
				return;
			}

			SafeExpandAll(true);
		}

		private void SafeExpandAll(bool expand)
		{
			if (!IsRoot)
			{
				Expanded = expand;
			}

			if (_children != null)
			{
				for (var i = 0; i < _children.Count; i++)
				{
					_children[i].SafeExpandAll(expand);
				}
			}
		}

		public void MoveChild(int position)
		{
			var success = false;
			if (Dispatcher.SynchronizationRequired)
			{
				Dispatcher.SyncDispatch(new DelegateTask(() => success = SafeMoveChildWithDockingCheck(position)));
			}
			else
			{
				success = SafeMoveChildWithDockingCheck(position);
			}

			if (!success)
			{
				ExceptionManager.Throw(OutOfRangeExceptionType.IndexOutOfRange);
			}
		}

		public bool SafeMoveChildWithDockingCheck(int position)
		{
			if (IsAddDataRow)
			{
				int newPos = position;

				if (position >= 0 && position < _parent._children.Count && !_parent._children[position].IsAddDataRow)
				{
					newPos = position + 1;

					for (int i = ChildIndex - 1; i > position; i--)
					{
						if (!_parent._children[i].IsAddDataRow)
						{
							newPos = i + 1;
							break;
						}
					}
				}

				return SafeMoveChild(newPos, true);
			}

			if (DockState == DockingState.NotDocked)
			{
				int newPos = position;

				if (position >= 0 && position < _parent._children.Count && _parent._children[position].DockState == DockingState.DockedUp)
				{
					for (int i = position + 1; i <= ChildIndex; i++)
					{
						if (_parent._children[i].DockState != DockingState.DockedUp)
						{
							newPos = i;
							break;
						}
					}
				}

				if (position >= 0 && position < _parent._children.Count)
				{
					if (_parent._children[position].DockState == DockingState.DockedDown || _parent._children[position].IsAddDataRow)
					{
						for (int i = position; i > ChildIndex; i--)
						{
							if (_parent._children[i].DockState != DockingState.DockedDown && !_parent._children[i].IsAddDataRow)
							{
								newPos = i;
								break;
							}
						    newPos = i - 1;
						}
					}
				}

				return SafeMoveChild(newPos, false);
			}

			if (DockState == DockingState.DockedUp)
			{
				int newPos = position;

				if (position >= 0 && position < _parent._children.Count && _parent._children[position].DockState != DockingState.DockedUp)
				{
					newPos = position - 1;

					for (int i = ChildIndex + 1; i < position; i++)
					{
						if (_parent._children[i].DockState != DockingState.DockedUp)
						{
							newPos = i - 1;
							break;
						}
					}
				}

				return SafeMoveChild(newPos, true);
			}

			if (DockState == DockingState.DockedDown)
			{
				int newPos = position;

				if (position >= 0 && position < _parent._children.Count && _parent._children[position].DockState != DockingState.DockedDown && !_parent._children[position].IsAddDataRow)
				{
					newPos = position + 1;

					for (int i = ChildIndex - 1; i > position; i--)
					{
						if (_parent._children[i].DockState != DockingState.DockedDown && !_parent._children[i].IsAddDataRow)
						{
							newPos = i + 1;
							break;
						}
					}
				}

				return SafeMoveChild(newPos, true);
			}


			return false;
		}

		public bool SafeMoveChild(int position, bool force)
		{
			if ((position < 0) || (position >= _parent.ChildrenCount))
			{
				return false;
			}

			var context = PrivateContext;

			if (context != null)
			{
				var focusedRow = context.FocusedRow >= 0 ? context.Rows.Find(context.FocusedRow) : null;
				var focusedNode = focusedRow == null ? null : focusedRow.Node;
				var sort = context.GetSort(this);

				if (sort == null || force)
				{
					int i = _parent._children.Find(this);
					int nodeIndex = RowIndex;
					var refNode = _parent._children[position];

					if (nodeIndex >= 0)
					{
						var index = nodeIndex >= 0 ? 1 + TotalVisibleChildren : 0;

						if ((refNode != null) && !Equals(refNode))
						{
							var refIndex = -1;
							var refCount = 0;

							if (refNode.RowItem == null)
							{
								// find a visible neighbor index
								var j = _parent._children.Find(refNode);

								if (j > i)
								{
									for (var ii = j - 1; (ii > 0) && (ii > i); ii--)
									{
										if (_parent._children[ii].RowItem != null)
										{
											refIndex = _parent._children[ii].RowIndex;
											refCount = _parent._children[ii].TotalVisibleChildren;
											break;
										}
									}
								}
								else
								{
									for (var ii = j + 1; (ii < _parent._children.Count) && (ii < i); ii++)
									{
										if (_parent._children[ii].RowItem != null)
										{
											refIndex = _parent._children[ii].RowIndex;
											refCount = _parent._children[ii].TotalVisibleChildren;
											break;
										}
									}
								}
							}
							else
							{
								refIndex = refNode.RowIndex;
								refCount = refNode.TotalVisibleChildren;
							}

							var upperRow = -1;
							var upperCount = 0;

							if (refIndex > nodeIndex)
							{
								var invariantCount = refIndex - nodeIndex - index + refCount + 1;
								context.Rows.SwapItems(nodeIndex, index, invariantCount, true);

								upperRow = nodeIndex;
								upperCount = index + invariantCount;
							}
							else if (refIndex >= 0)
							{
								var invariantCount = nodeIndex - refIndex;
								context.Rows.SwapItems(nodeIndex, index, invariantCount, false);
								upperRow = nodeIndex - invariantCount;
								upperCount = index + invariantCount;
							}

							UpdateSwapedRows(upperRow, upperCount);
						}
					}


					if (i < position)
					{
						_parent._children.SwapRows(i, 1, position - i, true);
					}
					else
					{
						_parent._children.SwapRows(i, 1, i - position, false);
					}
				}

				if (focusedNode != null && context.Grid != null)
				{
					context.FocusedRow = focusedNode.RowIndex;
				}
			}

			if (Visible)
			{
				if (Selected || _children != null)
				{
					var grid = context == null ? null : context.Grid;

					if (grid != null)
					{
						grid._impl.SelectionMove(this);
					}
				}
			}

			return true;
		}

		private void UpdateSwapedRows(int topIndex, int count)
		{
			var context = PrivateContext;

			if ((context != null) && (context.Layout != null) && (count > 0))
			{
				var firstRow = context.Find(topIndex);
				var lastRow = context.Find(topIndex + count - 1);
				var blendFirstLayout = false;
				var blendLastLayout = false;

				if ((firstRow != null) && (lastRow != null))
				{
					blendFirstLayout = blendLastLayout = firstRow.Selected != lastRow.Selected;
				}

				var grid = context.Grid;

				if (grid != null)
				{
					var cell = grid.HitTests.CellTest(grid.PointToClient(System.Windows.Forms.Cursor.Position));
					grid._impl.MouseManager.SetHotCell(cell);
					grid._impl.MouseManager.SetCurrentCell(cell);
				}

				context.Layout.OnUpdateSwapedRows(topIndex, count, blendFirstLayout, blendLastLayout);
			}
		}

		public int FastCompare(Node x, Node y)
		{
			var context = PrivateContext;
			var sort = _children.Count > 0 ? context.GetSort(x) : null;

			if (sort != null)
			{
				return _children.Compare(x, y, new NodeContainer.NodeRowComparer(sort, context.CustomSort));
			}
			
			return _children.FastCompare(x, y);
		}

		public void Update(IDataField field, bool highlightRowIfFieldNull)
		{
			if (Dispatcher.SynchronizationRequired)
			{
				var context = PrivateContext;
				if ((context != null) && (context.Grid != null))
				{
					if (context.Grid._impl.asynchronousUpdates)
					{
						Dispatcher.Dispatch(new PropertyIdChangedTask(this, field, highlightRowIfFieldNull));
					}
					else
					{
						Dispatcher.SyncDispatch(new PropertyIdChangedTask(this, field, highlightRowIfFieldNull));
					}
				}
			}
			else
			{
				PropertyIdChangedTask.Execute(this, field, highlightRowIfFieldNull);
			}
		}

		protected virtual void OnFieldUpdated(IDataField field)
		{
		}

		public void SafeUpdate()
		{
			if ((_state & StateFlags.Initialized) == 0)
			{
				return;
			}

			var context = PrivateContext;
			var grid = context == null ? null : context.Grid;

			if (grid != null && !grid.IsDisposed)
			{
				var focusedNode = context.Find(context.FocusedRow);

				if (!UpdateGroup())
				{
					var sort = context.GetSort(this);

					if (sort != null)
					{
						var oldIndex = RowIndex;
						var oldContainerIndex = _parent._children.FindIndexInSortedContainer(
							sort, context.CustomSort, this);

						UpdateSortSnapshot();

						if (DockState == DockingState.DockingUp)
						{
							DockState = DockingState.DockedUp;
						}
						else if (DockState == DockingState.DockingDown)
						{
							DockState = DockingState.DockedDown;
						}
						else if (DockState == DockingState.UndockingUp || DockState == DockingState.UndockingDown)
						{
							DockState = DockingState.NotDocked;
						}

						var newContainerIndex = _parent._children.MoveNodeToUpdatedPosition(
							sort, context.CustomSort, this, oldContainerIndex);

						if (oldContainerIndex != newContainerIndex)
						{
							if (_rowItem != null)
							{
								int topIndex;
								int tmp;

								context.Rows.MoveRowToUpdatedPosition(
									oldIndex, this, context,
									(newContainerIndex > oldContainerIndex ? -1 : 1),
									out topIndex, out tmp);

								if (Visible)
								{
									if (Selected || _children != null)
									{
										grid._impl.SelectionMove(this);
									}
								}

								var visibleCount = tmp;

								UpdateSwapedRows(topIndex, visibleCount);
							}

							grid._impl.FireRowMoved(Row);
						}
					}
					else if (DockState == DockingState.DockingUp || DockState == DockingState.DockedUp)
					{
						var index = ChildIndex;

						if (index > 0 && _parent._children[index-1].DockState != DockingState.DockedUp)
						{
						    int newIndex = index;

						    for (int i = 0; i < index; i++)
						    {
						        if (_parent._children[i].DockState != DockingState.DockedUp)
						        {
						            newIndex = i;
						            break;
						        }
						    }

							SafeMoveChild(newIndex, true);
						}
					}
					else if (DockState == DockingState.DockingDown || DockState == DockingState.DockedDown)
					{
						var index = ChildIndex;

						if (index < _parent._children.Count - 1 && _parent._children[index + 1].DockState != DockingState.DockedDown)
						{
							int newIndex = index;

							for (int i = _parent._children.Count - 1; i > index; i--)
							{
								if (_parent._children[i].DockState != DockingState.DockedDown)
								{
									newIndex = i;
									break;
								}
							}

							SafeMoveChild(newIndex, true);
						}
					}
					else
					{
						var index = ChildIndex;

						if (index < _parent._children.Count - 1 && _parent._children[index + 1].DockState == DockingState.DockedUp)
						{
							int newIndex = _parent._children.Count - 1;

							for (int i = index + 1; i < _parent._children.Count; i++)
							{
								if (_parent._children[i].DockState != DockingState.DockedUp)
								{
									newIndex = i - 1;
									break;
								}
							}

							SafeMoveChild(newIndex, true);
						}
						else if (index > 0 && _parent._children[index - 1].DockState == DockingState.DockedDown)
						{
							int newIndex = 0;

							for (int i = index - 1; i >= 0; i--)
							{
								if (_parent._children[i].DockState != DockingState.DockedDown)
								{
									newIndex = i + 1;
									break;
								}
							}

							SafeMoveChild(newIndex, true);
						}
					}
				}

				if (IsGroup)
				{
					if (Visible && GroupFiltered)
					{
						Hide();
					}
					else if (!Visible && !GroupFiltered)
					{
						Show();
					}
				}
				else
				{
					if (Visible && CheckIfFiltered)
					{
						Filtered = true;
					}
					else if (!Visible && !CheckIfFiltered)
					{
						Filtered = false;

						if (_parent != null && _parent.IsGroup && !_parent.Visible)
						{
							ShowFromTopGroupParent();
						}
					}
				}

				var currentFocusedNode = context.Find(context.FocusedRow);

				if (currentFocusedNode != focusedNode)
				{
					context.SetNewFocusedRow(-1, false);
					context.FocusedRow = focusedNode.RowIndex;
				}
			}

			if (DockState == DockingState.DockingUp)
			{
				DockState = DockingState.DockedUp;
			}
			else if (DockState == DockingState.DockingDown)
			{
				DockState = DockingState.DockedDown;
			}
			else if (DockState == DockingState.UndockingUp || DockState == DockingState.UndockingDown)
			{
				DockState = DockingState.NotDocked;
			}
		}

		private bool CheckIfFiltered
		{
			get
			{
				var context = PrivateContext;
				var filtered = false;

				if (context != null && !IsAddDataRow)
				{
					Row row = null;

					if (context.Filter != null)
					{
						row = new Row(this, context.Layout);
						filtered = context.Filter.IsFiltered(row);
					}

					if (!filtered)
					{
						var header = Header;

						if (header != null && header._impl.Filter != null)
						{
							row = row ?? new Row(this, context.Layout);
							filtered = header._impl.Filter.IsFiltered(row);
						}
					}
				}

				return filtered;
			}
		}

		public void UpdateGroupSnapshotsRecurcively()
		{
			UpdateGroupSnapshot();

			if (_children != null)
			{
				foreach (var child in _children)
				{
					child.UpdateGroupSnapshotsRecurcively();
				}
			}
		}

		public void AddRecurcivelyRealDirectChildren(Node realParent, IList<Node> realChildren)
		{
			if (!IsGroup)
			{
				_parent = realParent;
				_index = -1;
				_cachedChildIndex = -1;
				_totalVisibleChildren = 0;
				_visibleChildren = 0;
				_rowItem = null;
				realChildren.Add(this);
			}
			else
			{
				if ((_children != null) && (_children.Count > 0))
				{
					foreach (var child in _children)
					{
						child.AddRecurcivelyRealDirectChildren(realParent, realChildren);
					}
				}
			}
		}

		public void ClearChildren(bool dispose)
		{
			if (_children != null)
			{
				foreach (var child in _children)
				{
					child._parent = null;
					child._rowItem = null;

					if (dispose)
					{
						child.Dispose();
					}
				}

				_children.Clear();

				_totalVisibleChildren = 0;
				_visibleChildren = 0;
				_groupCollection = null;
			}
		}


		public void UpdateGroupRecurcively(IList<Node> groups, IDictionary<Node, Node> dico)
		{
			if ((_children != null) && (_children.Count > 0))
			{
				var realChildren = new List<Node>();

				foreach (var child in _children)
				{
					child.AddRecurcivelyRealDirectChildren(this, realChildren);
				}

				ClearChildren(false);

				if (!IsGroup)
				{
					foreach (var child in realChildren)
					{
						child._parent = this;
						AttachGroupToParent(child);

						var tmp = child._parent;

						while (tmp != null && tmp.IsGroup)
						{
							if (!dico.ContainsKey(tmp))
							{
								dico.Add(tmp, tmp);
								groups.Add(tmp);
							}

							tmp = tmp._parent;
						}
					}
				}

				foreach (var child in realChildren)
				{
					child.UpdateGroupRecurcively(groups, dico);
				}
			}
		}

		private bool UpdateGroup()
		{
			var context = PrivateContext;

			if (!IsGroup && context != null)
			{
				var level = Level;
				var groups = level >= 0 && level < context.Groups.Count ? context.Groups[level] : null;

				if (groups == null && _groupCache == null)
				{
					return false;
				}

				UpdateGroupSnapshot();

				var newGroupFolder = FindOrCreateGroup(groups, this);
				var oldGroupFolder = _parent;

				if (!Equals(oldGroupFolder, newGroupFolder))
				{
					oldGroupFolder.SafeRemoveChild(this);
					_parent = newGroupFolder;
					_state = _state ^ (_state & (StateFlags.Disposed | StateFlags.Removing));

					SubscribeToAccessor();
					UpdateSortSnapshot();

					newGroupFolder.AttachGroupToParent(this);

					var tmp = oldGroupFolder;

					while (tmp.IsGroup && tmp.Parent != null && tmp.ChildrenCount == 0)
					{
						var child = tmp;
						tmp = tmp.Parent;
						tmp.RemoveChild(child);
					}

					return true;
				}
			}

			return false;
		}

		public void UpdateGroupSnapshot()
		{
			var context = PrivateContext;
			var level = Level;
			var groupCollection = context != null && level >= 0 ? context.Groups : null;
			var groups = groupCollection != null && level < groupCollection.Count ? groupCollection[level] : null;

			if (groups != null && groups.Count > 0)
			{
				if (_groupCache == null)
				{
					_groupCache = new GroupsCache();
				}

				_groupCache.BuildCache(groups, DataAccessor);
			}
			else
			{
				_groupCache = null;
			}
		}

		internal IDataField GetGroupValue(GroupInfo groupInfo)
		{
			if (_groupCache == null)
			{
				return null;
			}

			return _groupCache.GetValue(groupInfo);
		}

		public void UpdateSortSnapshot()
		{
			var context = PrivateContext;
			var sort = context == null ? null : context.GetSort(this);

			if (sort != null)
			{
				_sortCache = new ValueCache[sort.Count];

				for (var i = 0; i < sort.Count; i++)
				{
					var currsort = sort[i];

					var field =
						_dataAccessor.SupportsIdentifiers ? _dataAccessor[currsort.Id] : _dataAccessor[currsort.Index];
					_sortCache[i] = new ValueCache(field == null ? null : field.Value);
				}
			}
			else
			{
				_sortCache = null;
			}
		}

		public bool GetIsGroupInGuiThread()
		{
			if (Dispatcher.SynchronizationRequired)
			{
				var isGroup = false;

				Dispatcher.SyncDispatch(new DelegateTask(() =>
				{
					isGroup = IsGroup;
				}));

				return isGroup;
			}

			return IsGroup;
		}

		#region Temporary algorithm

		public void UpdateFilterRecursively(IFilter filter)
		{
			IList<Node> groups = new List<Node>();
			IList<Node> toFilter = new List<Node>();
			IList<Node> toUnfilter = new List<Node>();

			var header = ChildrenHeader;

			UpdateFilterRecursively2(filter, header == null ? null : header._impl.Filter, groups,
			                         toFilter, toUnfilter);

			for (var i = 0; i < toUnfilter.Count; i++)
			{
				toUnfilter[i].Filtered = false;
			}

			for (var i = toFilter.Count - 1; i >= 0; i--)
			{
				toFilter[i].Filtered = true;
			}

			for (var i = groups.Count - 1; i >= 0; i--)
			{
				var node = groups[i];
				var filtered = true;

				if ((node._children != null))
				{
					foreach (var child in node._children)
					{
						if (!child.Filtered)
						{
							filtered = false;
							break;
						}
					}
				}

				node.Filtered = filtered;
			}
		}

		public void UpdateFilterRecursively2(IFilter filter, IFilter headerFilter, IList<Node> groups,
		                                     IList<Node> toFilter, IList<Node> toUnfilter)
		{
			if (!IsRoot)
			{
				if (!IsGroup)
				{
					var row = Row;
					var filtered = false;

					if (!IsAddDataRow && filter != null)
					{
						filtered = filter.IsFiltered(row);
					}

					if (!filtered && !IsAddDataRow && headerFilter != null)
					{
						filtered = headerFilter.IsFiltered(row);
					}

					if (Filtered && !filtered)
					{
						toUnfilter.Add(this);
					}

					if (!Filtered)
					{
						if (filtered)
						{
							toFilter.Add(this);
						}
					}
				}
				else
				{
					groups.Add(this);
				}
			}

			if (_children != null)
			{
				foreach (var child in _children)
				{
					var childHeader = child.Header;
					child.UpdateFilterRecursively2(filter, childHeader == null ? null : childHeader._impl.Filter,
					                               groups, toFilter, toUnfilter);
				}
			}
		}

		#endregion

		public void UpdateSortSnapshotRecursively()
		{
			if (!IsRoot)
			{
				UpdateSortSnapshot();
			}

			if (_children != null)
			{
				foreach (var child in _children)
				{
					child.UpdateSortSnapshotRecursively();
				}
			}
		}

		public void SortChildrenRecursively()
		{
			var context = PrivateContext;

			if (context != null)
			{
				if (_children != null && _children.Count > 0)
				{
					var sort = context.GetSort(_children[0]);

					if (sort != null)
					{
						_children.Sort(sort, context.CustomSort);
					}
				}
			}

			if (_children != null)
			{
				foreach (var child in _children)
				{
					child.SortChildrenRecursively();
				}
			}
		}

		private void CopyAllChildrenRecursively(ICollection<Node> list)
		{
			if (_children != null)
			{
				foreach (var child in _children)
				{
					list.Add(child);
					child.CopyAllChildrenRecursively(list);
				}
			}
		}

		#region AddDataRow stuff

		public void DropAddDataRowFlag()
		{
			_state = _state ^ (_state & StateFlags.AddDataRow);

			Dock = RowDockStyle.None;

			SafeUpdate();
		}

		public void SetAddDataRowFlag()
		{
			_state |= StateFlags.AddDataRow;

			var context = PrivateContext;

			if (context != null)
			{
				if (context.Grid != null)
				{
					context.RemoveNodeFromReferrer(this);
				}
			}

			if (_parent != null && _parent._children != null)
			{
				SafeMoveChildWithDockingCheck(_parent._children.Count - 1);
			}

			SafeUpdate();
		}

		public void AddToReferrerRecursively(PrivateContext referrer)
		{
			if (!IsAddDataRow)
			{
				referrer.AddNodeToReferrer(this);
			}

			if (_children != null)
			{
				foreach (var child in _children)
				{
					child.AddToReferrerRecursively(referrer);
				}
			}
		}

		#endregion

		internal void Attach(Node parent, int? index)
		{
			if (_parent == null)
			{
				var children = _children;
				_children = null;
				_groupCache = null;
				_groupCollection = null;
				_index = -1;
				_cachedChildIndex = -1;
				_rowItem = null;
				_sortCache = null;
				_totalVisibleChildren = 0;
				_visibleChildren = 0;
				_parent = parent;
				UpdateSortSnapshot();
				UpdateGroupSnapshot();

				if (_dataAccessor != null)
				{
					_dataAccessor.FieldChanged += OnFieldChanged;
				}

				parent.SafeAddToChildren(this, index);

				if (children != null)
				{
					foreach (var child in children)
					{
						child._parent = null;
						child.Attach(this, null);
					}
				}
			}
		}

		internal void Detach()
		{
			if (_parent != null)
			{
				_parent.SafeRemoveChild(this);
			}
		}

		public override bool Equals(object obj)
		{
			var other = obj as Node;
			return other != null && other._key == _key;
		}

		public override int GetHashCode()
		{
			return _key.GetHashCode();
		}

		private void OnShowChild(Node node)
		{
			// increment the number of children visible of this parent
			if (ReferenceEquals(node._parent, this))
			{
				_visibleChildren++;
			}
			_totalVisibleChildren++;

			if (_parent != null)
			{
				_parent.OnShowChild(node);
			}
		}

		private void OnHideChild(Node node)
		{
			// decrement the number of children visible of this parent
			if (ReferenceEquals(node._parent, this))
			{
				_visibleChildren--;
			}
			_totalVisibleChildren--;

			if (_parent != null)
			{
				_parent.OnHideChild(node);
			}
		}

		private sealed class AddToChildrenTask : ITask
		{
			private readonly IDataAccessor _childAccessor;
			private readonly Node _parent;
			private readonly int? _where;
			private Node _fakeNode;
			private Node _result;

			public AddToChildrenTask(Node parent, IDataAccessor childAccessor, int? where)
			{
				_parent = parent;
				_childAccessor = childAccessor;
				_where = where;
			}

			public Node Result
			{
				get { return _result; }
			}

			public Node FakeNode
			{
				get { return _fakeNode; }
			}

			public void Execute()
			{
				_result = Execute(_parent, _childAccessor, _where, out _fakeNode);
			}

			public static Node Execute(Node parent, IDataAccessor childAccessor, int? where, out Node fakeNode)
			{
				fakeNode = null;
				Node node = null;

				if (parent != null)
				{
					var grid = parent.PrivateContext == null ? null : parent.PrivateContext.Grid;
					var dataObject = childAccessor.DataObject;
					var insertionType = InsertionType.AsChild;

					if (grid != null && dataObject != null)
					{
						grid._impl.FireRowAdding(parent.IsRoot ? null : parent.Row, ref dataObject, ref insertionType);

						if (insertionType == InsertionType.AsDataRelation)
						{
							var dataRow = childAccessor.DataObject as DataRow;

							var dataRowView = childAccessor.DataObject as DataRowView;
							if (dataRowView != null)
							{
								dataRow = dataRowView.Row;
							}

							DataRow[] childRows = null;

							if (dataRow != null)
							{
								var dataRelationName = dataObject as string;

								if (dataRelationName != null)
								{
									childRows = dataRow.GetChildRows(dataRelationName);
								}
								else if (dataObject is DataRelation)
								{
									childRows = dataRow.GetChildRows((DataRelation)dataObject);
								}
							}

							if (childRows != null && childRows.Length > 0)
							{
								insertionType = InsertionType.AsChildAndCollection;
								dataObject = childRows;
							}
							else
							{
								insertionType = InsertionType.AsChild;
								dataObject = childAccessor.DataObject;
							}
						}

						switch (insertionType)
						{
							case InsertionType.AsCollection:
								var list = dataObject as IList;

								if (dataObject != null && list == null)
								{
									return null;
								}
								fakeNode = parent.SafeAddCollection(list);
								return null;
							case InsertionType.AsChild:
								if (dataObject != null && dataObject != childAccessor.DataObject)
								{
									childAccessor = DataHelper.SelectAccessor(dataObject);
								}
								break;
							case InsertionType.Skip:
								return null;
						}
					}

					if (grid != null && !grid.Hierarchy.EnableHierarchicalFields)
					{
						node = new Node(parent, childAccessor);
					}

					if (node == null)
					{
						var hierarchicalFields = childAccessor.HierarchicalFields;
						node = hierarchicalFields == null || hierarchicalFields.Count == 0
							       ? new Node(parent, childAccessor)
							       : new HierarchicalNode(parent, childAccessor, hierarchicalFields);
					}

					if (!parent.SafeAddToChildren(node, where))
					{
						node.Dispose();
						node = null;
					}
					else if (Equals(InsertionType.AsChildAndCollection, insertionType))
					{
						var list = dataObject as IList;
						if (dataObject != null && list != null)
						{
							fakeNode = node.SafeAddCollection(list);
						}
					}
				}

				return node;
			}
		}

		internal sealed class BindingListHandler : IDisposable
		{
			private readonly IList _list;
			private readonly Node _parent;
			private IList<Node> _children;
			private IDictionary<Node, int> _indexes;
			private Node _lastAddedNode;
			private IEditableObject _lastEditableObject;
			private int _version;

			public BindingListHandler(Node parent, IList list)
			{
				_parent = parent;
				_list = list;

				var binding = _list as IBindingList;

				if (binding != null)
				{
					binding.ListChanged += OnUnsafeListChanged;
				}

				CreateHierarchy();
			}

			public int GetNodeIndex(Node node)
			{
				if (_children != null && _indexes == null)
				{
					_indexes = new Dictionary<Node, int>();

					for (var i = 0; i < _children.Count; i++)
					{
						var child = _children[i];

						if (!_indexes.ContainsKey(child))
						{
							_indexes.Add(child, i);
						}
					}
				}

				int index;

				return _indexes == null || node == null || !_indexes.TryGetValue(node, out index) ? -1 : index;
			}

			public Node GetNode(int index)
			{
				var node = _children != null && index >= 0 && index < _children.Count ? _children[index] : null;

				return node is EmptyNode ? null : node;
			}

			public IList<Row> BoundRows
			{
				get { return new RowCollection(this); }
			}

			public IList BoundList
			{
				get { return _list; }
			}

			public void Update() { }

			#region IDisposable Members

			public void Dispose()
			{
				var binding = _list as IBindingList;

				if (binding != null)
				{
					binding.ListChanged -= OnUnsafeListChanged;
				}

				RemoveExistingHierarchy();
			}

			#endregion

			public Node LastAddedNode
			{
				get { return _lastAddedNode is EmptyNode ? null : _lastAddedNode; }
			}

			private void RemoveExistingHierarchy()
			{
				if (_children != null)
				{
					_version++;
					
					for (var i = _children.Count - 1; i >= 0; i--)
					{
						var child = _children[i];

						if (ReferenceEquals(child.Parent, _parent))
						{
							_parent.SafeRemoveChild(child);
						}
						else if (child is EmptyNode)
						{
							_parent.SafeRemoveCollection((EmptyNode) child);
						}
						else
						{
							for (var node = child.Parent; node != null; node = node.Parent)
							{
								if (ReferenceEquals(node, _parent))
								{
									child.Parent.SafeRemoveChild(child);
									break;
								}
							}
						}
					}

					_children = null;
				}

				_indexes = null;
			}

			private void CreateHierarchy()
			{
				foreach (var dataObject in _list)
				{
					AddNewObject(dataObject, _children != null ? _children.Count : 0);
				}
			}

			private Node AddNewObject(object value, int index)
			{
				Node node = null;

				var accessor = DataHelper.SelectAccessor(value);

				if (accessor != null)
				{
					_version++;
					Node fakeNode;
					node = _parent.AddChild(index, accessor, out fakeNode) ?? fakeNode;

					if (node != null)
					{
						if (_children == null)
						{
							_children = new List<Node>();
						}

						if (index >= 0 && index < _children.Count)
						{
							_children.Insert(index, node);
							_indexes = null;
						}
						else
						{
							_children.Add(node);

							if (_indexes != null)
							{
								_indexes.Add(node, _children.Count - 1);
							}
						}
					}
				}

				return node;
			}

			private sealed class ListChangedTask : ITask
			{
				private readonly BindingListHandler _owner;
				private readonly object _sender;
				private readonly ListChangedEventArgs _e;

				public ListChangedTask(BindingListHandler owner, object sender, ListChangedEventArgs e)
				{
					_owner = owner;
					_sender = sender;
					_e = e;
				}

				public void Execute()
				{
					Execute(_owner, _sender, _e);
				}

				public static void Execute(BindingListHandler node, object sender, ListChangedEventArgs e)
				{
					node.OnSafeListChanged(sender, e);
				}
			}

			private void OnSafeListChanged(object sender, ListChangedEventArgs e)
			{
				var list = sender as IBindingList;

				if (list == null)
				{
					return;
				}

				switch (e.ListChangedType)
				{
					case ListChangedType.ItemAdded:
						_version++;
						var value = e.NewIndex >= 0 && e.NewIndex < list.Count ? list[e.NewIndex] : null;
						var lastEditable = value as IEditableObject;

						if (_lastEditableObject != null && ReferenceEquals(_lastEditableObject, lastEditable))
						{
							if (_lastAddedNode != null && _lastAddedNode.Parent != null)
							{
								_lastAddedNode.Parent.RemoveChild(_lastAddedNode);
							}

							_lastAddedNode = null;
							_lastEditableObject = null;
						}

						_lastEditableObject = lastEditable;
						_lastAddedNode = AddNewObject(value, e.NewIndex);
						
						// invalidate the parent sub-header
						if (!_parent.IsRoot && _parent.Visible)
						{
							_parent.Row.Invalidate();
						}

						var grid = _parent != null && _parent.PrivateContext != null
							           ? _parent.PrivateContext.Grid
							           : null;

						if (grid != null)
						{
							grid._impl.UpdateCurrent();
						}
						break;

					case ListChangedType.ItemDeleted:
						_version++;
						if (_children != null && e.NewIndex >= 0 && e.NewIndex < _children.Count)
						{
							var oldChild = _children[e.NewIndex];
							_children.RemoveAt(e.NewIndex);

							if (_indexes != null)
							{
								if (_children.Count == e.NewIndex && oldChild != null)
								{
									_indexes.Remove(oldChild);
								}
								else
								{
									_indexes = null;
								}
							}

							if (oldChild != null)
							{
								// find our termination
								var node = oldChild.Parent;

								while (node != null && node.IsGroup)
								{
									node = node.Parent;
								}

								if (ReferenceEquals(node, _parent))
								{
									oldChild.Parent.SafeRemoveChild(oldChild);
								}
								else if (_parent != null && oldChild is EmptyNode)
								{
									_parent.SafeRemoveCollection((EmptyNode) oldChild);
								}
							}
						}

						// invalidate the parent sub-header
						if (_parent != null && !_parent.IsRoot && _parent.Visible)
						{
							_parent.Row.Invalidate();
						}

						var grid1 = _parent != null && _parent.PrivateContext != null
						            	? _parent.PrivateContext.Grid
						            	: null;

						if (grid1 != null)
						{
							grid1._impl.UpdateCurrent();
						}
						break;

					case ListChangedType.ItemMoved:
						_version++;
						_indexes = null;

						if (_children != null && e.OldIndex >= 0 && e.OldIndex < _children.Count && e.NewIndex >= 0 &&
						    e.NewIndex < _children.Count && e.OldIndex != e.NewIndex)
						{
							var child = _children[e.OldIndex];
							_children.RemoveAt(e.OldIndex);
							_children.Insert(e.NewIndex, child);
						}

						// invalidate the parent sub-header
						if (!_parent.IsRoot && _parent.Visible)
						{
							_parent.Row.Invalidate();
						}
						var grid2 = _parent != null && _parent.PrivateContext != null
							            ? _parent.PrivateContext.Grid
							            : null;

						if (grid2 != null)
						{
							grid2._impl.UpdateCurrent();
						}
						break;

					case ListChangedType.ItemChanged:
					case ListChangedType.PropertyDescriptorAdded:
					case ListChangedType.PropertyDescriptorDeleted:
					case ListChangedType.PropertyDescriptorChanged:
						if (_children != null && e.NewIndex >= 0 && e.NewIndex < _children.Count)
						{
							var child = _children[e.NewIndex];

							if (child != null)
							{
								var dataObject = list[e.NewIndex];								

								if (dataObject is ValueType || dataObject is string)
								{
									child.DataAccessor = DataHelper.SelectAccessor(dataObject);
								}

								IDataField field = null;

								if (e.PropertyDescriptor != null && child.DataAccessor != null && 
									child.DataAccessor.SupportsIdentifiers)
								{
									field = child.DataAccessor[e.PropertyDescriptor.Name];
								}

								child.Update(field, false);
							}
						}
						break;

					case ListChangedType.Reset:
						_version++;
						RemoveExistingHierarchy();
						CreateHierarchy();

						if (!_parent.IsRoot && _parent.Visible)
						{
							_parent.Row.Invalidate();
						}

						var grid3 = _parent != null && _parent.PrivateContext != null
							            ? _parent.PrivateContext.Grid
							            : null;

						if (grid3 != null)
						{
							grid3._impl.UpdateCurrent();
						}
						break;
				}
			}

			private void OnUnsafeListChanged(object sender, ListChangedEventArgs e)
			{
				if (_parent.Dispatcher != null && _parent.Dispatcher.SynchronizationRequired)
				{
					_parent.Dispatcher.SyncDispatch(new ListChangedTask(this, sender, e));
				}
				else
				{
					ListChangedTask.Execute(this, sender, e);
				}
			}

			internal class RowCollection : IList<Row>
			{
				private readonly BindingListHandler _owner;
				private readonly IList<Node> _nodes;

				public RowCollection(BindingListHandler owner)
				{
					_nodes = owner._children;
					_owner = owner;
				}

				#region IList<Row> Members

				public IEnumerator<Row> GetEnumerator()
				{
					return new Enumarator(this);
				}

				IEnumerator IEnumerable.GetEnumerator()
				{
					return GetEnumerator();
				}

				public void Add(Row item)
				{
					throw new NotSupportedException();
				}

				public void Clear()
				{
					throw new NotSupportedException();
				}

				public bool Contains(Row item)
				{
					return _nodes != null && item != null && _nodes.Contains(item.node);
				}

				public void CopyTo(Row[] array, int arrayIndex)
				{
					if (_nodes != null)
					{
						for (var i = 0; i < _nodes.Count; i++)
						{
							if (arrayIndex + i >= array.Length)
							{
								break;
							}

							var node = _nodes[i];
							array[arrayIndex + i] = node is EmptyNode ? null : node.Row;
						}
					}
				}

				public bool Remove(Row item)
				{
					throw new NotSupportedException();
				}

				public int Count
				{
					get { return _nodes == null ? 0 : _nodes.Count; }
				}

				public bool IsReadOnly
				{
					get { return true; }
				}

				public int IndexOf(Row item)
				{
					return _nodes == null || item == null ? -1 : _nodes.IndexOf(item.node);
				}

				public void Insert(int index, Row item)
				{
					throw new NotSupportedException();
				}

				public void RemoveAt(int index)
				{
					throw new NotSupportedException();
				}

				public Row this[int index]
				{
					get
					{
						var node = _nodes != null && index >= 0 && index < _nodes.Count ? _nodes[index] : null;

						return node == null || node is EmptyNode ? null : (node.Row);
					}
					set { throw new NotSupportedException(); }
				}

				#endregion

				#region Nested type: Enumarator

				private class Enumarator : IEnumerator<Row>
				{
					private readonly RowCollection _owner;
					private readonly IEnumerator<Node> _enumerator;
					private readonly int _version;

					public Enumarator(RowCollection owner)
					{
						_owner = owner;
						_enumerator = owner._nodes != null ? owner._nodes.GetEnumerator() : null;
						_version = owner._owner._version;
					}

					#region IEnumerator<Node> Members

					public void Dispose()
					{
						if (_enumerator != null)
						{
							_enumerator.Dispose();
						}
					}

					public bool MoveNext()
					{
						return _enumerator != null && _enumerator.MoveNext();
					}

					public void Reset()
					{
						if (_enumerator != null)
						{
							_enumerator.Reset();
						}
					}

					public Row Current
					{
						get
						{
							if (_version != _owner._owner._version)
							{
								ExceptionManager.Throw(InvalidOperationType.CollectionChanged);
							}

							var node = _enumerator == null ? null : _enumerator.Current;

							return node == null || node is EmptyNode ? null : node.Row;
						}
					}

					#endregion

					#region IEnumerator Members

					object IEnumerator.Current
					{
						get { return Current; }
					}

					#endregion
				}

				#endregion
			}
		}

		private sealed class ClearTask : ITask
		{
			private readonly Node node;

			public ClearTask(Node node)
			{
				this.node = node;
			}

			public void Execute()
			{
				node.ClearInGuiThread();
			}
		}

		internal sealed class GetChildIndexTask : ITask
		{
			private readonly Node node;
			private int index;

			public GetChildIndexTask(Node node)
			{
				this.node = node;
			}

			public static int Execute(Node node)
			{
				return node.ChildIndex;
			}

			public int Index
			{
				get { return index; }
			}

			public void Execute()
			{
				index = Execute(node);
			}
		}

		internal sealed class GetDataSourceIndexTask : ITask
		{
			private readonly Node _node;
			private int _index;

			public GetDataSourceIndexTask(Node node)
			{
				_node = node;
			}

			public static int Execute(Node node)
			{
				return node.DataSourceIndex;
			}

			public int Index
			{
				get { return _index; }
			}

			public void Execute()
			{
				_index = Execute(_node);
			}
		}

		private class GetDataSourceTask : ITask
		{
			private readonly Node _node;
			private object _dataSource;

			public GetDataSourceTask(Node node)
			{
				_node = node;
			}

			public static object Execute(Node node)
			{
				return node._children == null ? null : node._children.GetDataSource(node);
			}

			public object DataSource
			{
				get { return _dataSource; }
			}

			public void Execute()
			{
				_dataSource = Execute(_node);
			}
		}

		internal sealed class GetRowDockStyleTask : ITask
		{
			private readonly Node node;
			private RowDockStyle style;

			public GetRowDockStyleTask(Node node)
			{
				this.node = node;
			}

			public static RowDockStyle Execute(Node node)
			{
				return node.Dock;
			}

			public RowDockStyle RowDockStyle
			{
				get { return style; }
			}

			public void Execute()
			{
				style = Execute(node);
			}
		}

		private sealed class GetTagTask : ITask
		{
			private readonly Node node;
			private object tag;

			public GetTagTask(Node node)
			{
				this.node = node;
			}

			public static object Execute(Node node)
			{
				object tag = null;
				var context = node.PrivateContext;
				var grid = context == null ? null : context.Grid;

				if (grid != null)
				{
					grid._impl.RowTags.GetValue(node._key, out tag);
				}

				return tag;
			}

			public object Tag
			{
				get { return tag; }
			}

			public void Execute()
			{
				tag = Execute(node);
			}
		}

		internal sealed class GetTooltipMessageTask : ITask
		{
			private readonly Cell _cell;
			private string _tooltipMessage;

			public GetTooltipMessageTask(Cell cell)
			{
				_cell = cell;
			}

			public string TooltipMessage
			{
				get { return _tooltipMessage; }
			}

			public void Execute()
			{
				_tooltipMessage = Execute(_cell);
			}

			public static string Execute(Cell cell)
			{
				if (cell._row != null &&
				    cell._row.Grid != null &&
				    cell._column != null &&
				    cell._row.Grid._impl._tooltips != null
					)
				{
					string result;

					return
						cell._row.Grid.Tooltips._cellMessages.GetValue(
							KeyBuilder.GetCellKey(cell._row.node, cell._column.impl._key),
							out result)
						       	? result
						       	: null;
				}

				return null;
			}
		}

		internal sealed class GetVisibleChildIndexTask : ITask
		{
			private readonly Node node;
			private int index;

			public GetVisibleChildIndexTask(Node node)
			{
				this.node = node;
			}

			public static int Execute(Node node)
			{
				return node.VisibleChildIndex;
			}

			public int Index
			{
				get { return index; }
			}

			public void Execute()
			{
				index = Execute(node);
			}
		}

		private class GroupCollection
		{
			private Dictionary<object, Node> _groups;
			private Node _nullGroup;

			public void AddGroup(Node group)
			{
				if (_groups == null)
				{
					_groups = new Dictionary<object, Node>();
				}

				var accessor = group.DataAccessor;
				IDataField first = null;

				foreach (var field in accessor)
				{
					first = field;
					break;
				}

				var value = first == null ? null : first.Value;

				if (value != null)
				{
					_groups.Add(value, group);
				}
				else
				{
					_nullGroup = group;
				}
			}

			public void RemoveGroup(Node group)
			{
				if (_groups == null)
				{
					_groups = new Dictionary<object, Node>();
				}

				var accessor = group.DataAccessor;
				IDataField first = null;

				foreach (var field in accessor)
				{
					first = field;
					break;
				}

				var value = first == null ? null : first.Value;

				if (value != null)
				{
					_groups.Remove(value);

					if (_groups.Count == 0)
					{
						_groups = null;
					}
				}
				else
				{
					_nullGroup = null;
				}
			}

			public Node GetGroup(IDataField dataField)
			{
				var value = dataField == null ? null : dataField.Value;
				Node node;

				if (value != null && _groups != null && _groups.TryGetValue(value, out node))
				{
					return node;
				}

				if (value == null)
				{
					return _nullGroup;
				}

				return null;
			}

			public int Count
			{
				get { return (_groups == null ? 0 : (_groups.Count)) + (_nullGroup == null ? 0 : 1); }
			}
		}

		private class GroupsCache
		{
			private Cache[] _cache;

			public void BuildCache(IList<GroupInfo> groups, IDataAccessor accessor)
			{
				if (groups.Count > 0)
				{
					_cache = new Cache[groups.Count];

					for (var i = 0; i < groups.Count; i++)
					{
						var info = groups[i];
						var field = accessor.SupportsIdentifiers ? accessor[info.Id] : accessor[info.IndexId];
						_cache[i] = new Cache(info, new GroupDataField(field));
					}
				}
				else
				{
					_cache = null;
				}
			}

			public IDataField GetValue(GroupInfo groupInfo)
			{
				IDataField field = null;

				if (_cache != null)
				{
					foreach (var cache in _cache)
					{
						if (groupInfo.Id != null)
						{
							if (!Equals(groupInfo.Id, cache.Info.Id))
							{
								continue;
							}

							field = cache.Field;
							break;
						}

						if (Equals(groupInfo.IndexId, cache.Info.IndexId))
						{
							field = cache.Field;
							break;
						}
					}
				}

				return field;
			}

			private struct Cache
			{
				private readonly GroupInfo _info;
				private readonly IDataField _field;

				public Cache(GroupInfo info, IDataField field)
				{
					_info = info;
					_field = field;
				}

				public GroupInfo Info
				{
					get { return _info; }
				}

				public IDataField Field
				{
					get { return _field; }
				}
			}
		}

		internal sealed class HasNonFilteredChildrenTask : ITask
		{
			private readonly Node node;
			private bool result;


			public HasNonFilteredChildrenTask(Node node)
			{
				this.node = node;
			}

			public bool Result
			{
				get { return result; }
			}

			public void Execute()
			{
				result = SafeHasNonFilteredChildren(node);
			}

			public static bool SafeHasNonFilteredChildren(Node parent)
			{
				if (parent.VisibleChildren > 0)
				{
					return true;
				}

				if (!parent.Expanded && parent.NodeContainer != null)
				{
					foreach (var child in parent.NodeContainer)
					{
						if (!child.Filtered)
						{
							return true;
						}
					}
				}

				return false;
			}
		}

		private sealed class NewHeightTask : ITask
		{
			private readonly Node node;
			private readonly int newHeight;

			public NewHeightTask(Node node, int newHeight)
			{
				this.node = node;
				this.newHeight = newHeight;
			}

			public void Execute()
			{
				Execute(node, newHeight);
			}

			public static void Execute(Node node, int newHeight)
			{
				if (node._height != newHeight)
				{
					var oldHeight = node._height;
					newHeight = Math.Max(newHeight, Preferences.Grid.RowMinimalHeight);
					node._height = newHeight;
					var context = node.PrivateContext;

					if (context != null && context.Grid != null)
					{
						context.Grid._impl.FireRowHeightChanged(node.Row);
						context.FireRowHeightChanged(oldHeight, newHeight, node);
					}
				}
			}
		}

		private sealed class PropertyIdChangedTask : ITask
		{
			private readonly IDataField _field;
			private readonly Node _node;
			private readonly bool _highlightRow;

			public PropertyIdChangedTask(Node node, IDataField field, bool highlightRow)
			{
				_node = node;
				_field = field;
				_highlightRow = highlightRow;
			}

			public void Execute()
			{
				Execute(_node, _field, _highlightRow);
			}

			public static void Execute(Node node, IDataField field, bool highlightRow)
			{
				node.SafeUpdate();
				node.OnFieldUpdated(field);

				var context = node.PrivateContext;
				var row = context != null && context.Grid != null ? node.Row : null;

				if (field != null && row != null)
				{
					var cell = field.DataAccessor.SupportsIdentifiers ? row[field.Id] : row[field.Index];

					if (cell != null && cell.Column != null && cell.Column.Visible)
					{
						cell.Invalidate();

						if (context.Grid.Highlighting.Enabled &&
						    !(field is DataObjectAccessor.DummyField)
						    && !(field is CompositeObjectAccessor.DummyField))
						{
							cell.Highlight(node.Row.Grid.Highlighting.Interval,
							               node.Row.Grid.Highlighting.Color);
						}
					}

					context.Grid._impl.FireRowUpdated(node.Row, (field is DataObjectAccessor.DummyField ||
					                                        field is CompositeObjectAccessor.DummyField)
					                                       	? null
					                                       	: field);
				}
				else if (row != null)
				{
					if (highlightRow && context.Grid.Highlighting.Enabled)
					{
						// highlight all columns if field doesn't exist
						var header = row.Header;

						if (header != null)
						{
							foreach (Column column in header.VisibleColumns)
							{
								var cell = row[column];

								if (cell != null)
								{
									cell.Highlight(node.Row.Grid.Highlighting.Interval,
									               node.Row.Grid.Highlighting.Color);
								}
							}
						}
					}

					context.Grid._impl.FireRowUpdated(node.Row, null);
					row.Invalidate();
				}
			}
		}

		private sealed class RemoveFromChildrenTask : ITask
		{
			private readonly Node child;
			private readonly Node parent;
			private bool success;

			public RemoveFromChildrenTask(Node parent, Node child)
			{
				this.parent = parent;
				this.child = child;
			}

			public bool Success
			{
				get { return success; }
			}

			public void Execute()
			{
				success = parent.SafeRemoveChild(child);
			}
		}

		private class SetDataSourceTask : ITask
		{
			private readonly Node _node;
			private readonly object _dataSource;
			private Exception _exception;

			public SetDataSourceTask(Node node, object dataSource)
			{
				_node = node;
				_dataSource = dataSource;
			}

			public Exception Exception
			{
				get { return _exception; }
			}

			public void Execute()
			{
				_exception = Execute(_node, _dataSource);
			}

			public static Exception Execute(Node node, object dataSource)
			{
				if (dataSource != null)
				{
					var list = dataSource as IList;

					if (list != null)
					{
						if (node._children == null)
						{
							node._children = new NodeContainer();
						}

						node._children.AddBindingList(node, node, list);
					}
					else
					{
						return new ArgumentException(Strings.Key_Array);
					}
				}
				else if (node._children != null)
				{
					node._children.RemoveBindingList(node);
				}

				return null;
			}
		}

		internal sealed class SetRowDockStyleTask : ITask
		{
			private readonly Node node;
			private readonly RowDockStyle style;

			public SetRowDockStyleTask(Node node, RowDockStyle style)
			{
				this.node = node;
				this.style = style;
			}

			public static void Execute(Node node, RowDockStyle style)
			{
				node.Dock = style;
			}

			public void Execute()
			{
				Execute(node, style);
			}
		}

		private sealed class SetTagTask : ITask
		{
			private readonly Node node;
			private readonly object tag;

			public SetTagTask(Node node, object tag)
			{
				this.node = node;
				this.tag = tag;
			}

			public static void Execute(Node node, object tag)
			{
				var context = node.PrivateContext;
				var grid = context == null ? null : context.Grid;

				if (grid != null)
				{
					if (tag == null)
					{
						grid._impl.RowTags.ResetValue(node._key);
					}
					else
					{
						grid._impl.RowTags.SetValue(node._key, tag);
					}
				}
			}

			public void Execute()
			{
				Execute(node, tag);
			}
		}

		internal sealed class SetTooltipMessageTask : ITask
		{
			private readonly Cell _cell;
			private readonly string _tooltipMessage;

			public SetTooltipMessageTask(Cell cell, string tooltipMessage)
			{
				_cell = cell;
				_tooltipMessage = tooltipMessage;
			}

			public void Execute()
			{
				Execute(_cell, _tooltipMessage);
			}

			public static void Execute(Cell cell, string tooltipMessage)
			{
				if (cell._row != null && cell._row.Grid != null && cell._column != null)
				{
					if (string.IsNullOrEmpty(tooltipMessage))
					{
						cell._row.Grid.Tooltips._cellMessages.ResetValue(
							KeyBuilder.GetCellKey(cell._row.node, cell._column.impl._key));
					}
					else
					{
						cell._row.Grid.Tooltips._cellMessages.SetValue(
							KeyBuilder.GetCellKey(cell._row.node, cell._column.impl._key), tooltipMessage);
					}

					cell.Invalidate();
				}
			}
		}

		internal sealed class SetVisibleChildIndexTask : ITask
		{
			private readonly Node _node;
			private readonly int _index;
			private bool _success;

			public SetVisibleChildIndexTask(Node node, int index)
			{
				_node = node;
				_index = index;
			}

			public static bool Execute(Node node, int index)
			{
				if (node.Visible && index >= 0 && index < node.Parent.VisibleChildren)
				{
					node.VisibleChildIndex = index;

					var context = node.PrivateContext;
					var grid = context == null ? null : context.Grid;

					if (grid != null && !grid.IsDisposed)
					{
						grid._impl.FireRowMoved(node.Row);
					}

					return true;
				}

				return false;
			}

			public int Index
			{
				get { return _index; }
			}

			public void Execute()
			{
				_success = Execute(_node, _index);
			}

			public bool Success
			{
				get { return _success; }
			}
		}

		private sealed class UpdateSnapshotsTask : ITask
		{
			private readonly Node node;

			public UpdateSnapshotsTask(Node node)
			{
				this.node = node;
			}

			public void Execute()
			{
				node.UpdateSortSnapshot();
				node.UpdateGroupSnapshot();
			}
		}
	}
}
