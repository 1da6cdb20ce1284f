/*
 * Paints a printed grid and binds the grid to its data source. The print methods read each
 * column's horizontal extent from _printingBounds and build paint event args for captions, merged
 * column bands, group rows, rows, cells and hierarchy buttons. They raise the grid's paint
 * handlers with a PaintPart set that leaves out focus and row-selector images, and leaves out
 * selection unless PrintSettings.PrintSelection is on. On the binding side, SetDataSource and
 * EndInit lead to RebuildContent, which replaces the Node.BindingListHandler array and the hooked
 * CurrencyManager. ChangeCurrent and OnCurrentChanged then keep the grid's focused row and the
 * manager's Position in step, using _currentChanging so that neither one triggers the other again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Cysavan.Net.Internal;
using Cysavan.Net.Threading;
namespace Cysavan.Net.Ui
{
	public partial class Grid
	{
		internal sealed partial class Impl : IDisposable
		{
			/// <summary>
			/// Walks columnsToPrint in order and paints each caption that overlaps args.ClipBounds.
			/// Runs of adjacent columns that share a MergedColumn are gathered into one band above
			/// their captions, and each band is painted once its run ends. The loop also stops once
			/// the next column would run past the page edge.
			/// </summary>
			internal void PrintColumnCaptions(PaintColumnPanelEventArgs args,IList<Column> columnsToPrint)
			{
				bool rightToLeft=IsRightToLeft;
				// An empty list gives null here, so the loop body never runs and no band is left
				// pending.
				Column localColumn=(columnsToPrint.Count>0) ? columnsToPrint[0] : null;
				MergedColumn localMergedColumn=null;
				Rectangle localRectangle=Rectangle.Empty;
				// num tracks the trailing edge of the last column placed: its right edge
				// left-to-right, its left edge right-to-left. The fit test at the bottom of the
				// loop uses it.
				int num=(!rightToLeft?(args.Bounds.Left):(args.Bounds.Right));
				for (int i=0;(localColumn!=null) && (i<columnsToPrint.Count);i++)
				{
					Header.Impl.XVector xVector;
					// A column with no entry leaves xVector null, so it is not painted and the
					// loop only moves on to the next column.
					_printingBounds.TryGetValue(localColumn,out xVector);
					if ((xVector!=null) && (xVector.Width>0))
					{
						xVector=new Header.Impl.XVector(xVector.X-args.Bounds.Left,xVector.Width);
						num=(!rightToLeft) ? (xVector.X+xVector.Width) : (xVector.X);
						Rectangle rectangle=(args.Bounds);
						rectangle.X=xVector.X;
						rectangle.Width=xVector.Width;
						Rectangle rectangle2=rectangle;
						rectangle2.X=rectangle2.X+args.Bounds.X;
						rectangle.X=rectangle.X+args.Bounds.X;
						// rectangle2 is the caption in page coordinates. Only a caption with a
						// non-empty intersection with the clip is painted.
						Rectangle item=Rectangle.Intersect(rectangle2,args.ClipBounds);
						if (item.Width>0 && item.Height>0)
						{
							PaintPart printPaintParts=PaintPart.All;
							printPaintParts&=~PaintPart.Borders;
							printPaintParts&=~PaintPart.Focus;
							printPaintParts&=~PaintPart.RowSelectorImages;
							if (!_grid.PrintSettings.PrintSelection)
							{
								printPaintParts&=~PaintPart.Selection;
							}
							Rectangle rectangle3=Rectangle.Intersect(rectangle2,rectangle);
							Appearance finalCaptionAppearance=localColumn.Appearance.GetFinalCaptionAppearance();
							// A caption colour proxy whose setter was called replaces the resolved
							// caption appearance for this caption.
							ProxyAppearance proxyAppearance=localColumn.Appearance.CaptionColor as ProxyAppearance;
							if ((proxyAppearance!=null) && proxyAppearance.SetterCalled)
							{
								finalCaptionAppearance=proxyAppearance;
							}
							if (localColumn.impl.MergedColumn!=null)
							{
								// A column under a merged header gives the top MergedColumn.Height
								// pixels to the band and keeps the rest for its own caption.
								// Example: height 40 and merged height 18 give num2 22, so Y moves
								// down 18 and the height becomes 22. Math.Max keeps the height at
								// 0 when the band is taller than the row.
								int num2=rectangle.Height;
								num2-=localColumn.impl.MergedColumn.Height;
								num2=Math.Max(0,num2);
								rectangle.Y+=rectangle.Height-num2;
								rectangle.Height=num2;
								rectangle2.Y+=rectangle2.Height-num2;
								rectangle2.Height=num2;
								rectangle3.Intersect(rectangle2);
								// Columns next to each other with the same merged column widen the
								// pending band. A different merged column first flushes the
								// pending band, then starts a new one at this column's X with the
								// merged column's height.
								if (localColumn.impl.MergedColumn==localMergedColumn)
								{
									localRectangle.Width+=rectangle2.Width;
								}
								else
								{
									if (localMergedColumn!=null)
									{
										using (Region region=new Region(localRectangle))
										{
										  // The clip is limited to the band while the handler runs
										  // and is then put back, so later captions are not
										  // clipped to it.
										  Region clip=args.Graphics.Clip;
										  args.Graphics.Clip=region;
										  _grid.OnPaintMergedColumn(new PaintMergedColumnEventArgs(_grid,localMergedColumn.Header,localMergedColumn,new ProxyAppearance(localMergedColumn.Appearance,(ProxyAppearance.AppearanceChangedCallback)null),new ProxyTextSettings(localMergedColumn.TextSettings,null),localMergedColumn.TextAlignment,new ProxyImageSettings(localMergedColumn.ImageSettings,null),localMergedColumn.Text,localMergedColumn.Image,localMergedColumn.Font,localRectangle,localRectangle,localRectangle,args.Graphics,printPaintParts,args.Render));
										  args.Graphics.Clip=clip;
										}
									}
									localMergedColumn=localColumn.impl.MergedColumn;
									localRectangle=new Rectangle(rectangle2.X,args.Bounds.Y,rectangle2.Width,localColumn.impl.MergedColumn.Height);
								}
							}
							else if (localMergedColumn!=null)
							{
								PaintMergedColumnEventArgs paintMergedColumnEventArgs=new PaintMergedColumnEventArgs(_grid,localMergedColumn.Header,localMergedColumn,new ProxyAppearance(localMergedColumn.Appearance,(ProxyAppearance.AppearanceChangedCallback)null),new ProxyTextSettings(localMergedColumn.TextSettings,null),localMergedColumn.TextAlignment,new ProxyImageSettings(localMergedColumn.ImageSettings,null),localMergedColumn.Text,localMergedColumn.Image,localMergedColumn.Font,localRectangle,localRectangle,localRectangle,args.Graphics,printPaintParts,args.Render);
								using (Region region2=new Region(localRectangle))
								{
									Region clip2=args.Graphics.Clip;
									args.Graphics.Clip=region2;
									_grid.OnPaintMergedColumn(paintMergedColumnEventArgs);
									args.Graphics.Clip=clip2;
								}
								localMergedColumn=null;
								localRectangle=Rectangle.Empty;
							}
							PaintColumnCaptionEventArgs paintColumnCaptionEventArgs=new PaintColumnCaptionEventArgs(_grid,args.Header,localColumn,new ProxyAppearance(finalCaptionAppearance,(ProxyAppearance.AppearanceChangedCallback)null),new ProxyTextSettings(localColumn.Appearance.CaptionTextSettings,null),localColumn.Appearance.CaptionTextAlignment,new ProxyImageSettings(localColumn.Appearance.CaptionImageSettings,null),localColumn.Name,localColumn.CaptionImage,localColumn.Appearance.CaptionFont,rectangle,rectangle2,rectangle3,args.Graphics,printPaintParts,args.Render);
							// Only when the caption starts left of rectangle2 is the handler
							// clipped to the visible part rectangle3.
							if (rectangle.X<rectangle2.X)
							{
								using (Region region3=new Region(rectangle3))
								{
									Region clip3=args.Graphics.Clip;
									args.Graphics.Clip=region3;
									_grid.OnPaintColumnCaption(paintColumnCaptionEventArgs);
									args.Graphics.Clip=clip3;
								}
							}
							else
							{
								_grid.OnPaintColumnCaption(paintColumnCaptionEventArgs);
							}
						}
					}
					else if ((xVector!=null) && (args.ClipBounds.Right<xVector.X))
					{
						break;
					}
					// Sets up the next column and drops it, which ends the loop, when its width
					// added to num would pass the page edge. Example left-to-right: num 700, width
					// 120 and Bounds.Right 800 give 820 > 800, so the loop stops.
					localColumn=((i+1)<columnsToPrint.Count) ? columnsToPrint[i+1] : null;
					int num3=(localColumn!=null)?(localColumn.Width):(0);
					switch(rightToLeft)
					{
						case(false):
							if (num+num3>args.Bounds.Right)
							{
								localColumn=null;
							}
							break;
						case(true):
							if (num-num3<args.Bounds.Left)
							{
								localColumn=null;
							}
							break;
					}
				}
				// A run still open when the loop ends belongs to the last painted columns, so its
				// band is flushed here with the same parts rule.
				if (localMergedColumn!=null)
				{
					PaintPart mergedPaintParts=PaintPart.All&~PaintPart.Borders&~PaintPart.Focus&~PaintPart.RowSelectorImages;
					if (!_grid.PrintSettings.PrintSelection)
					{
						mergedPaintParts&=~PaintPart.Selection;
					}
					using (Region mergedRegion=new Region(localRectangle))
					{
						Region mergedClip=args.Graphics.Clip;
						args.Graphics.Clip=mergedRegion;
						_grid.OnPaintMergedColumn(new PaintMergedColumnEventArgs(_grid,localMergedColumn.Header,localMergedColumn,new ProxyAppearance(localMergedColumn.Appearance,(ProxyAppearance.AppearanceChangedCallback)null),new ProxyTextSettings(localMergedColumn.TextSettings,null),localMergedColumn.TextAlignment,new ProxyImageSettings(localMergedColumn.ImageSettings,null),localMergedColumn.Text,localMergedColumn.Image,localMergedColumn.Font,localRectangle,localRectangle,localRectangle,args.Graphics,mergedPaintParts,args.Render));
						args.Graphics.Clip=mergedClip;
					}
				}
			}
			/// <summary>
			/// Raises OnPaintGroupRow for one printed row. For a group row with a GroupDataAccessor
			/// and a matching column, the text is "Name = value". For example, column City with
			/// cell text Paris gives "City = Paris", and a null cell text gives "City = ".
			/// </summary>
			internal void PrintGroupRow(Row row,Rectangle rowBounds,Rectangle clipBounds,Rectangle pageBounds,Graphics graphics,bool printRowSelector)
			{
				PaintPart printPaintParts=PaintPart.All;
				printPaintParts&=~PaintPart.Focus;
				printPaintParts&=~PaintPart.RowSelectorImages;
				if (!_grid.PrintSettings.PrintSelection)
				{
					printPaintParts&=~PaintPart.Selection;
				}
				// Horizontal lines follow the grid's own setting. The row selector part is removed
				// when the selector is not printed.
				if (_grid.Appearance.HorizontalLines)
				{
					printPaintParts|=PaintPart.HorizontalLines;
				}
				if (!printRowSelector)
				{
					printPaintParts&=~PaintPart.RowSelector;
				}
				Header header=row.Header;
				// For a row that is not a group, or has no GroupDataAccessor or matching column,
				// the text stays empty. The column and group value then go out as null.
				GroupDataAccessor groupDataAccessor=(row.IsGroup?(row.DataAccessor as GroupDataAccessor):null);
				StringBuilder stringBuilder=new StringBuilder();
				Column column=null;
				if (header!=null && groupDataAccessor!=null)
				{
					column=header[groupDataAccessor.GroupId];
					if (column!=null)
					{
						string text=row[column].Text;
						stringBuilder.AppendFormat("{0} = {1}",column.Name,(text ?? string.Empty));
					}
				}
				Appearance rowSelectorAppearance=Helper.GetRowSelectorAppearance(_grid,row.RowSelectorBounds);
				PaintGroupRowEventArgs e=new PaintGroupRowEventArgs(_grid,row,_grid._impl.Render.DefaultFont,new ProxyAppearance(row.Appearance,(ProxyAppearance.AppearanceChangedCallback)null),new ProxyAppearance(rowSelectorAppearance,(ProxyAppearance.AppearanceChangedCallback)null),rowBounds,clipBounds,pageBounds,graphics,_grid._impl.Render,printPaintParts,_grid.Appearance.GroupRowsImageSettings,_grid.Appearance.GroupRowsTextSettings,_grid.Appearance.GroupRowsTextAlignment,null,stringBuilder.ToString(),false,column,(groupDataAccessor!=null)?(groupDataAccessor.GroupValue):null);
				_grid.OnPaintGroupRow(e);
			}
			/// <summary>
			/// Raises OnPaintRow with a callback that prints this row's cells through PrintCells
			/// with the same column list. Afterwards it paints the hierarchy button strip at the
			/// indent of the parent level.
			/// </summary>
			internal void PrintRow(Row row,Rectangle rowBounds,Rectangle clipBounds,Rectangle pageBounds,Graphics graphics,IList<Column> columnsToPrint,bool printRowSelector)
			{
				bool rightToLeft=_grid._impl.IsRightToLeft;
				PaintPart printPaintParts=PaintPart.All;
				printPaintParts&=~PaintPart.Focus;
				printPaintParts&=~PaintPart.RowSelectorImages;
				if (!_grid.PrintSettings.PrintSelection)
				{
					printPaintParts&=~PaintPart.Selection;
				}
				if (_grid.Appearance.HorizontalLines)
				{
					printPaintParts|=PaintPart.HorizontalLines;
				}
				if (!printRowSelector)
				{
					printPaintParts&=~PaintPart.RowSelector;
				}
				Appearance rowSelectorAppearance=Helper.GetRowSelectorAppearance(_grid,row.RowSelectorBounds);
				PaintRowEventArgs paintRowEventArgs=new PaintRowEventArgs(_grid,row,_grid._impl.Render.DefaultFont,new ProxyAppearance(row.Appearance,(ProxyAppearance.AppearanceChangedCallback)null),new ProxyAppearance(rowSelectorAppearance,(ProxyAppearance.AppearanceChangedCallback)null),rowBounds,Rectangle.Empty,clipBounds,pageBounds,graphics,_grid._impl.Render,printPaintParts,delegate(PaintRowEventArgs e2)
				{
					this.PrintCells(e2,columnsToPrint,printRowSelector);
				});
				_grid.OnPaintRow(paintRowEventArgs);
				Rectangle clipBounds2=Rectangle.Empty;
				GridHierarchy hierarchy=_grid.Hierarchy;
				// The strip sits at the indent of level RealLevel-1 and is ButtonWidth wide.
				// Right-to-left mirrors it against pageBounds. Example: Right 1000, X 40 and width
				// 16 give X 944.
				clipBounds2.X=HierarchicalIndent(row.node.RealLevel-1,printRowSelector);
				clipBounds2.Width=hierarchy.ButtonWidth;
				if (rightToLeft)
				{
					clipBounds2.X=pageBounds.Right-clipBounds2.X-clipBounds2.Width;
				}
				clipBounds2.Y=row.Bounds.Y;
				clipBounds2.Height=row.Bounds.Height;
				if ((clipBounds2.Width>0) && (clipBounds2.Height>0))
				{
					// The background is always painted. The expansion button is added for
					// ShowAlways, or for HideWhenNoChildren when the row has unfiltered children.
					// HideAlways and any other value give background only.
					PaintPart paintPart=PaintPart.Background;
					if (!Equals(ExpansionButtonBehaviour.HideAlways,hierarchy.ButtonBehaviour))
					{
						if (Equals(ExpansionButtonBehaviour.ShowAlways,hierarchy.ButtonBehaviour))
						{
							paintPart|=PaintPart.ExpansionButton;
						}
						else if (Equals(ExpansionButtonBehaviour.HideWhenNoChildren,hierarchy.ButtonBehaviour) && row.HasNonFilteredChildren)
						{
							paintPart|=PaintPart.ExpansionButton;
						}
					}
					PaintHierarchyEventArgs e=new PaintHierarchyEventArgs(_grid,row,clipBounds2,clipBounds2,clipBounds2,paintPart,graphics,_grid._impl.Render);
					_grid.OnPaintHierarchy(e);
				}
			}
			/// <summary>
			/// Paints each column's cell for args.Row at its printing extent, then a filler cell
			/// with no column over the rest of the row.
			/// </summary>
			internal void PrintCells(PaintRowEventArgs args,IList<Column> columnsToPrint,bool printRowSelector)
			{
				bool rightToLeft=IsRightToLeft;
				Header header=args.Row.Header;
				Column column=(columnsToPrint.Count>0) ? columnsToPrint[0] : null;
				int num=(!rightToLeft ? args.Bounds.Left : args.Bounds.Right);
				int num2=num;
				// Starts as a zero-width rectangle at the leading edge. If no column has bounds,
				// the filler then covers the whole row.
				Rectangle rectangle=new Rectangle(num2,args.Bounds.Top,0,args.Bounds.Height);
				for (int i=0;(column!=null) && (i<columnsToPrint.Count);i++)
				{
					Cell cell=new Cell(args.Row,column);
					Header.Impl.XVector xVector;
					_printingBounds.TryGetValue(column,out xVector);
					if (xVector!=null)
					{
						rectangle=new Rectangle(xVector.X,args.Bounds.Top,xVector.Width,args.Bounds.Height);
						if (i==0)
						{
							// The first cell is indented by the row's depth below its header times
							// ButtonWidth, capped at the cell width. Example: RealLevel 3, header
							// level 1 and ButtonWidth 16 give 32. With width 20 it caps at 20,
							// leaving width 0. Right-to-left only narrows the cell, since the
							// indent is on its right.
							int num3=(cell.Row.node.RealLevel-cell.Row.Header.Level)*_grid.Hierarchy.ButtonWidth;
							num3=Math.Min(num3,rectangle.Width);
							if (!rightToLeft)
							{
								rectangle.X+=num3;
							}
							rectangle.Width-=num3;
						}
						cell.SetPrintBounds(rectangle);
						PaintPart paintPart=PaintPart.All;
						paintPart&=~PaintPart.Focus;
						paintPart&=~PaintPart.RowSelectorImages;
						if (!_grid.PrintSettings.PrintSelection)
						{
							paintPart&=~PaintPart.Selection;
						}
						// The editor part is shown when the cell is being edited or drop buttons
						// always show. With no edit in progress, it is also shown for an editable
						// cell under the mouse cursor.
						bool flag=((_grid._impl._editingCell!=null) && Equals(_grid._impl._editingCell,cell)) || _grid.EditInPlace.AlwaysShowDropButtons;
						if (!flag)
						{
							if (cell.Editable && _grid._impl._editingCell==null)
							{
								Rectangle virtualBounds=cell.VirtualBounds;
								flag=virtualBounds.Contains(_grid.PointToClient(Cursor.Position));
							}
						}
						if (flag)
						{
							paintPart|=PaintPart.Editor;
						}
						if (_grid._impl.gridAppearance.VerticalLines)
						{
							paintPart|=PaintPart.VerticalLines;
						}
						if (_grid._impl.gridAppearance.HorizontalLines)
						{
							paintPart|=PaintPart.HorizontalLines;
						}
						// The cell's own appearance is used only when one is stored for this row
						// node and column key. Otherwise the row's appearance applies.
						bool flag2=_grid._impl.CellAppearance.IsSet(KeyBuilder.GetCellKey(cell._row.node,column.impl._key));
						ProxyAppearance proxyAppearance=new ProxyAppearance(flag2 ? cell.Appearance : args.Appearance,(ProxyAppearance.AppearanceChangedCallback)null);
						// Right-to-left, a cell whose X is negative is not painted, but its
						// highlight container is still updated.
						if (!rightToLeft || rightToLeft && rectangle.X>=0)
						{
							PaintCellEventArgs e=new PaintCellEventArgs(_grid,cell,cell.Text,column.Appearance.CellFont ?? args.Font,new ProxyTextSettings(column.Appearance.CellTextSettings,null),PaintHelper.AutoAlignment(column.Appearance.CellTextAlignment,cell.DataField),cell.Image,new ProxyImageSettings(column.Appearance.CellImageSettings,null),proxyAppearance,paintPart,rectangle,args.Render,args.Graphics,false,cell.HighlightColor,cell.HighlightForeColor);
							_grid.OnPaintCell(e);
						}
						_grid._impl.UpdateHighlightVisibleContainer(cell);
					}
					column=((i+1)<columnsToPrint.Count) ? columnsToPrint[i+1] : null;
				}
				Cell cell2=new Cell(args.Row,(Column)null);
				// The filler spans from the last cell rectangle to the row's far edge. Example
				// left-to-right: last right 600 and row right 800 give X 600 and width 200. A zero
				// or negative width paints nothing.
				Rectangle bounds=rightToLeft ? new Rectangle(args.Bounds.Left,rectangle.Top,rectangle.Left-args.Bounds.Left,rectangle.Height) : new Rectangle(rectangle.Right,rectangle.Top,args.Bounds.Right-rectangle.Right,rectangle.Height);
				cell2.SetPrintBounds(bounds);
				if ((bounds.Width>0) && (bounds.Height>0))
				{
					Appearance appearance=args.Appearance;
					PaintPart paintPart2=PaintPart.All;
					paintPart2&=~PaintPart.Focus;
					paintPart2&=~PaintPart.RowSelectorImages;
					if (!_grid.PrintSettings.PrintSelection)
					{
						paintPart2&=~PaintPart.Selection;
					}
					// The filler gets horizontal lines only when both HorizontalLines and
					// HorizontalFullSizeLines are set.
					if ((_grid._impl.gridAppearance.HorizontalLines) && gridAppearance.HorizontalFullSizeLines)
					{
						paintPart2|=PaintPart.HorizontalLines;
					}
					PaintCellEventArgs e2=new PaintCellEventArgs(_grid,cell2,cell2.Text,null,null,ContentAlignment.MiddleCenter,cell2.Image,null,new ProxyAppearance(appearance,(ProxyAppearance.AppearanceChangedCallback)null),paintPart2,bounds,args.Render,args.Graphics,false,cell2.HighlightColor,cell2.HighlightForeColor);
					_grid.OnPaintCell(e2);
				}
			}

			/// <summary>
			/// Without a printed row selector, the indent loses the selector's width when the
			/// selector is visible.
			/// </summary>
			internal int HierarchicalIndent(int level,bool withRowSelector)
			{
				int num=PaintHelper.HierarchicalIndent(_grid,level);
				if (!withRowSelector)
				{
					num-=_grid.RowSelector.Visible?(_grid.RowSelector.Width): 0;
				}
				return num;
			}
			public bool                                 CanCurrentChange
			{
				get{ return _canCurrentChange; }
				set{ _canCurrentChange=value; }
			}
			internal BindingListAddHandler				CurrentAddHandler
			{
				get{ return _currentAddHandler; }
			}
			internal IList<Row>                         BoundRows
			{
				get
				{
					// Rows are exposed only when exactly one list handler exists. Zero, several or
					// a null slot give _emptyCollection.
					if ((_listHandlers==null) || (_listHandlers.Length!=1) || (_listHandlers[0]==null))
					{
						return _emptyCollection;
					}
					return _listHandlers[0].BoundRows;
				}
			}
			public                               object DataSource
			{
				get
				{
					object local=null;
					// When the dispatcher requires synchronization, the field is read inside a
					// task passed to SyncDispatch, and the captured local is returned after the
					// call.
					if (_grid._impl.ScrollableContext.Dispatcher!=null && _grid._impl.ScrollableContext.Dispatcher.SynchronizationRequired)
					{
						_grid._impl.ScrollableContext.Dispatcher.SyncDispatch(new DelegateTask(delegate
						{
							local=_dataSource;
						}));
					}
					else
					{
						local=_dataSource;
					}
					return local;
				}
			}
			public                               string DataMember
			{
				get
				{
					string local=null;
					if (_grid._impl.ScrollableContext.Dispatcher!=null && _grid._impl.ScrollableContext.Dispatcher.SynchronizationRequired)
					{
						_grid._impl.ScrollableContext.Dispatcher.SyncDispatch(new DelegateTask(delegate
						{
							local=_dataMember;
						}));
					}
					else
					{
						local=_dataMember;
					}
					return local;
				}
			}
			public                GridDataConnection DataConnection
			{
				get
				{
					// Created on first access and reused afterwards.
					return _dataConnection??(_dataConnection=new GridDataConnection(_grid));
				}
			}
			/// <summary>
			/// Asks each handler in array order and returns the first non-negative index. That
			/// index is within that handler's list. A null node or no match gives -1.
			/// </summary>
			public int GetDataRowIndex(Node node)
			{
				int num=-1;
				if (_listHandlers!=null)
				{
					Node.BindingListHandler[] listHandlers=_listHandlers;
					for (int i=0;i<listHandlers.Length;i++)
					{
						Node.BindingListHandler bindingListHandler=listHandlers[i];
						if (bindingListHandler!=null)
						{
							num=((node!=null)?(bindingListHandler.GetNodeIndex(node)):(-1));
							if (num>=0)
							{
								break;
							}
						}
					}
				}
				return num;
			}
			public void BeginInit()
			{
					// While set, SafeSetDataSource only records the source and member.
					_initializing=true;
			}
			public void EndInit()
			{
					_initializing=false;
					// Builds content from whatever source and member were stored during
					// initialization.
					RebuildContent(_dataSource,_dataMember);
			}
			public void SetDataSource(object dataSource,string dataMember,bool design)
			{
				// When synchronization is required, the assignment runs through the dispatcher and
				// this method returns without doing it again.
				if (_grid._impl.ScrollableContext.Dispatcher!=null && _grid._impl.ScrollableContext.Dispatcher.SynchronizationRequired)
				{
					_grid._impl.ScrollableContext.Dispatcher.SyncDispatch(new DelegateTask(delegate
					{
						SafeSetDataSource(dataSource,dataMember,design);
					}));
					return;
				}
				SafeSetDataSource(dataSource,dataMember,design);
			}
			/// <summary>
			/// Inside BeginUpdate/EndUpdate: in design mode it only regenerates columns and stores
			/// the values. At run time it regenerates columns when there are none and AutoGenerate
			/// is on. It rebuilds content when the source or member changed, or when a change was
			/// recorded during initialization.
			/// </summary>
			private void SafeSetDataSource(object dataSource,string dataMember,bool design)
			{
				_grid.BeginUpdate();
				if (design)
				{
					if (!_initializing)
					{
						ReBuildColumns(dataSource,dataMember);
					}
					_dataSource=dataSource;
					_dataMember=dataMember;
				}
				else
				{
					if (!_initializing)
					{
						if ((_grid.Headers.Count==0) && _grid.Headers.AutoGenerate)
						{
							ReBuildColumns(dataSource,dataMember);
						}
						// Both sources null means nothing to bind, so only the member is kept.
						if ((_dataSource==null) && (dataSource==null))
						{
							_dataMember=dataMember;
						}
						else
						{
							if ((_dataSource!=dataSource) || (_dataMember!=dataMember) || _forceRebuildContent)
							{
								_dataSource=dataSource;
								_dataMember=dataMember;
								RebuildContent(dataSource,dataMember);
							}
							// The flag is cleared whether or not a rebuild happened, so a recorded
							// change forces at most one rebuild.
							_forceRebuildContent=false;
						}
					}
					else
					{
						// During initialization, a change is recorded in _forceRebuildContent for
						// the first assignment after initialization ends.
						if ((_dataSource!=dataSource) || (_dataMember!=dataMember))
						{
						  _forceRebuildContent=true;
						}
						_dataSource=dataSource;
						_dataMember=dataMember;
					}
				}
				_grid.EndUpdate();
			}
			/// <summary>
			/// Sorting is disabled while the handlers are replaced. The old CurrentChanged hook and
			/// handlers are released before new ones are created, then an existing sort is applied
			/// again to the new rows.
			/// </summary>
			private void RebuildContent(object dataSource,string dataMember)
			{
				ScrollableContext.SortDisabled=true;
				if (_currencyManager!=null)
				{
					_currencyManager.CurrentChanged-=OnCurrentChanged;
					_currencyManager=null;
				}
				if (_listHandlers!=null)
				{
					Node.BindingListHandler[] listHandlers=_listHandlers;
					for (int i=0;i<listHandlers.Length;i++)
					{
						Node.BindingListHandler bindingListHandler=listHandlers[i];
						if (bindingListHandler!=null)
						{
							bindingListHandler.Dispose();
						}
					}
					_listHandlers=null;
				}
				if (dataSource!=null)
				{
					// An IListSource without a list collection binds its single list. With a list
					// collection and no member, each item that is itself an IList gets a handler
					// at the same index. Other items leave null slots, and with no list items
					// _listHandlers stays null. With a member, the list comes from a new
					// BindingContext's CurrencyManager.
					IListSource listSource=dataSource as IListSource;
					if (listSource!=null)
					{
						if (!listSource.ContainsListCollection)
						{
							dataSource=listSource.GetList();
							if (dataSource!=null)
							{
								_listHandlers=new Node.BindingListHandler[1];
								_listHandlers[0]=new Node.BindingListHandler(_scrollableContext.Root,dataSource as IList);
							}
						}
						else if (string.IsNullOrEmpty(dataMember))
						{
							// Cleared so the add handler and current tracking below find no
							// IBindingList or BindingSource.
							dataSource=null;
							IList list=listSource.GetList();
							if (list!=null)
							{
								Node.BindingListHandler[] array=new Node.BindingListHandler[list.Count];
								bool flag=false;
								for (int j=0;j<list.Count;j++)
								{
									IList list2=list[j] as IList;
									if (list2!=null)
									{
										flag=true;
										array[j]=new Node.BindingListHandler(_scrollableContext.Root,list2);
									}
								}
								if (flag)
								{
									_listHandlers=array;
								}
							}
						}
						else
						{
							BindingContext bindingContext=new BindingContext();
							CurrencyManager currencyManager=(bindingContext[dataSource,dataMember] as CurrencyManager);
							if (currencyManager!=null && currencyManager.List!=null)
							{
								dataSource=currencyManager.List;
								dataMember=null;
								_listHandlers=new Node.BindingListHandler[1];
								_listHandlers[0]=new Node.BindingListHandler(_scrollableContext.Root,currencyManager.List);
							}
						}
					}
					else
					{
						// A plain IList gets one handler. Any other object leaves the grid with no
						// handlers.
						IList list3=dataSource as IList;
						if (list3!=null)
						{
							_listHandlers=new Node.BindingListHandler[1];
							_listHandlers[0]=new Node.BindingListHandler(_scrollableContext.Root,list3);
						}
					}
					UpdateBindingListAddHandler(dataSource,dataMember);
					BindingSource bindingSource=dataSource as BindingSource;
					// Current-row tracking happens only for a BindingSource. Calling
					// OnCurrentChanged once selects the source's current item right away.
					_currencyManager=((bindingSource!=null)?(bindingSource.CurrencyManager):(null));
					if (_currencyManager!=null)
					{
						_currencyManager.CurrentChanged+=OnCurrentChanged;
						OnCurrentChanged(_currencyManager,EventArgs.Empty);
					}
				}
				ScrollableContext.SortDisabled=false;
				if (ScrollableContext.HasSort)
				{
					ScrollableContext.SortChanged();
				}
			}

			/// <summary>
			/// Cancels a pending add row and disposes the old add handler. A new one is created
			/// only when the grid's DataConnection and the IBindingList both allow new rows and
			/// exactly one list handler exists.
			/// </summary>
			public void UpdateBindingListAddHandler(object dataSource,string dataMember)
			{
				if (_currentAddHandler!=null)
				{
					_currentAddHandler.CancelAddRow();
				}
				_currentAddHandler=null;
				if (_bindingListAddHandler!=null)
				{
					_bindingListAddHandler.Dispose();
					_bindingListAddHandler=null;
				}
				IBindingList bindingList=dataSource as IBindingList;
				if ((_grid.DataConnection.AllowNew) && (bindingList!=null) && bindingList.AllowNew && (_listHandlers!=null) && (_listHandlers.Length==1) && (_listHandlers[0]!=null))
				{
					BindingSource bindingSource=dataSource as BindingSource;
					// A BindingSource supplies its own manager. Otherwise one comes from a new
					// BindingContext for the source and member.
					BindingManagerBase currencyManager=(bindingSource!=null)?(bindingSource.CurrencyManager):(null);
					if (currencyManager==null)
					{
						BindingContext bindingContext=new BindingContext();
						currencyManager=bindingContext[dataSource,dataMember];
					}
					_bindingListAddHandler=new BindingListAddHandler(_grid,_scrollableContext.Root,_listHandlers[0],currencyManager);
				}
			}
			/// <summary>
			/// Replaces all headers with one built from the item properties. This happens when a
			/// source arrives and there are no headers, or when the stored source differs from the
			/// new one. A null new source in the second case only clears the headers.
			/// </summary>
			private void                ReBuildColumns(object dataSource,string dataMember)
			{
				if (((dataSource!=null) && (_grid.Headers.Count==0)) || ((_dataSource!=null) && (_dataSource!=dataSource)))
				{
					_grid.Headers.Clear();
					if (dataSource!=null)
					{
						BindingContext bindingContext=new BindingContext();
						CurrencyManager currencyManager=bindingContext[dataSource,dataMember] as CurrencyManager;
						PropertyDescriptorCollection propertyDescriptorCollection=(currencyManager!=null)?(currencyManager.GetItemProperties()):(null);
						if (propertyDescriptorCollection!=null)
						{
							Header header=Header.FromPropertyDescriptorCollection(propertyDescriptorCollection);
							_grid.Headers.Add(header);
						}
					}
				}
			}
			public bool  SupportCurrent
			{
				get{ return !(_currencyManager==null); }
			}
			public void  UpdateCurrent()
			{
				if (_currencyManager!=null)
				{
					OnCurrentChanged(_currencyManager,EventArgs.Empty);
				}
			}
			/// <summary>
			/// Moves the CurrencyManager to the node's index in the handler bound to the manager's
			/// list. An index outside the list is ignored, and a null node sets Position -1.
			/// _currentChanging is set around each assignment so that the resulting CurrentChanged
			/// does not refocus the grid.
			/// </summary>
			public void ChangeCurrent(Node node)
			{
				if ((_canCurrentChange) && (_listHandlers!=null) && (_currencyManager!=null) && (!_currentChanging))
				{
					if (node!=null)
					{
						Node.BindingListHandler[] listHandlers=_listHandlers;
						for (int i=0;i<listHandlers.Length;i++)
						{
							Node.BindingListHandler bindingListHandler=listHandlers[i];
							if (bindingListHandler!=null && bindingListHandler.BoundList==_currencyManager.List)
							{
								int nodeIndex=bindingListHandler.GetNodeIndex(node);
								if (nodeIndex>=0 && nodeIndex<_currencyManager.List.Count)
								{
									_currentChanging=true;
									_currencyManager.Position=nodeIndex;
									_currentChanging=false;
								}
							}
						}
					}
					else
					{
						_currentChanging=true;
						_currencyManager.Position=-1;
						_currentChanging=false;
					}
				}
			}
			/// <summary>
			/// Finds the node at the manager's Position in the handler bound to the same list. If
			/// it is visible, it is focused and made the only selected row. The flag stops the
			/// focus change from calling ChangeCurrent back, and the first match ends the search.
			/// </summary>
			private void                OnCurrentChanged(object sender,EventArgs e)
			{
				CurrencyManager currencyManager=sender as CurrencyManager;
				if ((_listHandlers!=null) && (currencyManager!=null) && (!_currentChanging))
				{
					Node.BindingListHandler[] listHandlers=_listHandlers;
					for (int i=0;i<listHandlers.Length;i++)
					{
						Node.BindingListHandler bindingListHandler=listHandlers[i];
						if (bindingListHandler!=null && bindingListHandler.BoundList==currencyManager.List)
						{
							Node node=bindingListHandler.GetNode(currencyManager.Position);
							if (node!=null && node.Visible)
							{
								_currentChanging=true;
								node.Row.Focused=true;
								_grid.Selection.Clear();
								node.Row.Selected=true;
								_currentChanging=false;
								break;
							}
						}
					}
				}
			}

			private void OnCellPartialTextTimerTick(object sender,EventArgs e)
			{
				// Stopped first, so each start of the timer gives one tick. The cell under the
				// cursor is then found by hit test, and group rows and column-less cells are
				// ignored.
				_cellPartialTextTimer.Stop();
				Cell cell=_grid.HitTests.CellTest(_grid.PointToClient(Cursor.Position));
				if (((cell!=null) && (cell.Column!=null)) && ((cell.Row!=null) && (!cell.Row.IsGroup)))
				{
					int optimalWidth=cell.OptimalWidth;
					Rectangle virtualBounds=cell.VirtualBounds;
					int width=virtualBounds.Width;
				}
			}
		}
	}
}
