/*
 * Describes a drop onto a grid and offers ready-made ways to carry it out. DragContentEventArgs
 * holds the target, source control, dragged content, pointer position and key state, and leaves
 * Effect, TargetRow and TargetPosition writable for handlers. DragDropContentEventArgs adds move,
 * link and copy operations. Each bulk operation first thins Content to top-level rows, then clears
 * the target's selection when dragging between controls, and places rows through the per-row
 * overloads. Finally it expands the target row and focuses the last placed row as the grid's
 * drag-and-drop settings ask, and sets Handled.
 */
namespace Cysavan.Net.Ui {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Cysavan.Net.Data;
    using Cysavan.Net.Internal;

    public class DragContentEventArgs : EventArgs {
        private readonly Grid _targetGrid;
        private readonly Control _source;
        /// <summary>
        /// Non-generic because items may be rows or other data objects; DoCopy() copies the non-row
        /// items as well.
        /// </summary>
        private readonly IEnumerable _content;
        private readonly DragDropEffects _allowedEffects;
        private DragDropEffects _effect;
        private readonly IDataObject _data;
        /// <summary>
        /// Null when the drop has no target row; the per-row operations then fall back to the
        /// scrollable root or refuse child positions.
        /// </summary>
        private Row _targetRow;
        private DropRowPosition _targetPosition;
        private Int32 _x;
        private Int32 _y;
        private Int32 _keyState;

        public DragContentEventArgs( Grid targetGrid, Control source, IEnumerable content,
            DragDropEffects allowedEffects, DragDropEffects effect, IDataObject data,
            Row targetRow, DropRowPosition targetPosition, int x, int y, int keyState ) {
            this._targetGrid = targetGrid;
            this._source = source;
            this._content = content;
            this._allowedEffects = allowedEffects;
            this._effect = effect;
            this._data = data;
            this._targetRow = targetRow;
            this._targetPosition = targetPosition;
            this._x = x;
            this._y = y;
            this._keyState = keyState;
        }

        public Grid TargetGrid {
            get { return _targetGrid; }
        }

        public Control Source {
            get { return _source; }
        }

        public IEnumerable Content {
            get { return _content; }
        }

        public IDataObject Data {
            get { return _data; }
        }

        public DragDropEffects AllowedEffects {
            get { return _allowedEffects; }
        }

        public DragDropEffects Effect {
            get { return _effect; }
            set { _effect = value; }
        }

        public Row TargetRow {
            get { return _targetRow; }
            set { _targetRow = value; }
        }

        public DropRowPosition TargetPosition {
            get { return _targetPosition; }
            set { _targetPosition = value; }
        }

        public Int32 X {
            get { return _x; }
        }

        public Int32 Y {
            get { return _y; }
        }

        public Int32 KeyState {
            get { return _keyState; }
        }
    }

    /// <summary>
    /// The bulk operations DoMove(), DoLink() and DoCopy() each set Effect to None when Content is
    /// null, and always set Handled to true, even if nothing was placed.
    /// </summary>
    public sealed class DragDropContentEventArgs : DragContentEventArgs {
        private Boolean _handled;

        public DragDropContentEventArgs( Grid targetGrid, Control source, IEnumerable content,
            DragDropEffects allowedEffects, DragDropEffects effect, IDataObject data,
            Row targetRow, DropRowPosition targetPosition, int x, int y, int keyState )
            : base( targetGrid, source, content, allowedEffects, effect, data, targetRow, targetPosition, x, y, keyState ) { }

        /// <summary>
        /// Rows that DoMove(Row) refuses are skipped silently; only successful moves count for
        /// expanding the target and focusing the last row.
        /// </summary>
        public void DoMove() {
            if( Content == null ) {
                Effect = DragDropEffects.None;
            } else {
                var sourceRows = new List<Row>();
                Row lastMovedRow = null;
                foreach( Object obj in Content ) {
                    var row = obj as Row;
                    if( row != null ) {
                        // A row is dropped from the list when HasIndirectParent reports one of the
                        // rows already kept, because moving that kept row carries it along. For
                        // Content [A, B under A, C] the list becomes [A, C]. The check only looks
                        // back, so if B came before A both would be kept.
                        var hasIndirect = false;
                        foreach( Row has in sourceRows ) {
                            hasIndirect = row.node.HasIndirectParent( has.node );
                            if( hasIndirect ) {
                                break;
                            }
                        }

                        if( hasIndirect == false ) {
                            sourceRows.Add( row );
                        }
                    }
                }

                // Selection and focus are reset only when rows arrived from another control, and
                // only if at least one row survived filtering.
                if( sourceRows.Count > 0 && TargetGrid != Source ) {
                    this.TargetGrid.Selection.Clear();
                    this.TargetGrid.FocusedRow = null;
                }

                var moved = false;
                foreach( Row row in sourceRows ) {
                    if( DoMove( row ) ) {
                        lastMovedRow = row;
                        moved = true;
                    }
                }

                // Expansion needs both a target row and at least one successful move, so a drop
                // where every row was refused leaves the target collapsed.
                if( this.TargetRow != null ) {
                    if( moved && TargetGrid.DragAndDrop.ExpandTargetRowAfterDropping ) {
                        TargetRow.Expanded = true;
                    }
                }

                // lastMovedRow is the last successfully moved row in Content order, so focus lands
                // on the final row placed.
                if( TargetGrid.DragAndDrop.EnsureVisibleDroppingRow && lastMovedRow != null ) {
                    lastMovedRow.EnsureVisible();
                    lastMovedRow.Focused = true;
                }
            }

            Handled = true;
        }

        /// <summary>
        /// Returns true when sourceRow's node was detached and reattached. Child positions need a
        /// target row; sibling positions fall back to the scrollable root when there is no target
        /// row or the target sits at top level.
        /// </summary>
        public Boolean DoMove( Row sourceRow ) {
            Boolean moved = false;

            switch( TargetPosition ) {
                case DropRowPosition.AsChildToBegin:
                case DropRowPosition.AsChildToEnd:
                    // Refused when HasIndirectParent reports sourceRow among the target's
                    // ancestors, so a row is never reattached beneath its own subtree.
                    if( TargetRow != null && !TargetRow.node.HasIndirectParent( sourceRow.node ) ) {
                        sourceRow.node.Detach();
                        // AsChildToBegin passes index 0 so the row becomes the first child;
                        // AsChildToEnd passes null.
                        var index = TargetPosition == DropRowPosition.AsChildToBegin ? (Int32?)0 : null;
                        sourceRow.node.Attach( TargetRow.node, index );
                        moved = true;
                    }
                    break;

                case DropRowPosition.Begin:
                case DropRowPosition.End:
                case DropRowPosition.BeforeTargetRow:
                case DropRowPosition.AfterTargetRow:
                    // The same guard as above, applied to the target's parent, because that parent
                    // is where sourceRow would be attached.
                    if( TargetRow != null && TargetRow.node.Parent != null && TargetRow.node.Parent.HasIndirectParent( sourceRow.node ) ) {
                        break;
                    }
                    // Detach runs before TargetRow.VisibleChildIndex is read below, so that index
                    // is taken with sourceRow already removed from its old place.
                    sourceRow.node.Detach();
                    Node newDataParent = this.TargetRow != null ? this.TargetRow.node.Parent : null;
                    newDataParent = newDataParent ?? TargetGrid._impl.ScrollableContext.Root;
                    // Null stays for End, and for Before/After when there is no target row. For a
                    // target at visible index 2, BeforeTargetRow gives 2, AfterTargetRow gives 3
                    // and Begin gives 0.
                    Int32? newDataIndex = null;
                    switch( TargetPosition ) {
                        case DropRowPosition.Begin:
                            newDataIndex = 0;
                            break;
                        case DropRowPosition.BeforeTargetRow:
                            newDataIndex = TargetRow != null ? TargetRow.VisibleChildIndex : newDataIndex;
                            break;
                        case DropRowPosition.AfterTargetRow:
                            newDataIndex = TargetRow != null ? TargetRow.VisibleChildIndex + 1 : newDataIndex;
                            break;
                    }

                    sourceRow.node.Attach( newDataParent, newDataIndex );
                    moved = true;
                    break;
            }

            return moved;
        }

        /// <summary>
        /// Filters Content the same way as DoMove(), but leaves the originals in place and adds
        /// copies through DoCopy(Row, withHierarchy). Each new copy is selected, so after the drop
        /// the selection holds the copies.
        /// </summary>
        public void DoLink( Boolean withHierarchy ) {
            if( Content == null ) {
                Effect = DragDropEffects.None;
            } else {
                var moved = false;
                var sourceRows = new List<Row>();
                Row lastCopiedRow = null;
                foreach( Object obj in Content ) {
                    var row = obj as Row;
                    if( row != null ) {
                        var hasIndirect = false;
                        foreach( Row has in sourceRows ) {
                            hasIndirect = row.node.HasIndirectParent( has.node );
                            if( hasIndirect ) {
                                break;
                            }
                        }

                        if( hasIndirect == false ) {
                            sourceRows.Add( row );
                        }
                    }
                }

                if( sourceRows.Count > 0 && TargetGrid != Source ) {
                    this.TargetGrid.Selection.Clear();
                    this.TargetGrid.FocusedRow = null;
                }

                foreach( Row row in sourceRows ) {
                    Row copy = DoCopy( row, withHierarchy );
                    if( copy != null ) {
                        lastCopiedRow = copy;
                        copy.Selected = true;
                        moved = true;
                    }
                }

                // Within the same grid, focus is cleared and every row in Content is deselected,
                // including any dropped by filtering, so only the copies stay selected.
                if( sourceRows.Count > 0 && TargetGrid == Source ) {
                    TargetGrid.FocusedRow = null;
                    foreach( Object obj in Content ) {
                        var row = obj as Row;
                        if( row != null ) {
                            row.Selected = false;
                        }
                    }
                }

                if( this.TargetRow != null ) {
                    if( moved && TargetGrid.DragAndDrop.ExpandTargetRowAfterDropping ) {
                        TargetRow.Expanded = true;
                    }
                }

                if( TargetGrid.DragAndDrop.EnsureVisibleDroppingRow && lastCopiedRow != null ) {
                    lastCopiedRow.EnsureVisible();
                    lastCopiedRow.Focused = true;
                }
            }

            Handled = true;
        }

        /// <summary>
        /// Copies rows together with their whole hierarchy. Non-row items are turned into rows
        /// through DoCopy(Object).
        /// </summary>
        public void DoCopy() {
            if( Content == null ) {
                Effect = DragDropEffects.None;
            } else {
                var copied = false;
                Row lastCopiedRow = null;

                var sourceRows = new List<Row>();
                foreach( Object obj in Content ) {
                    var row = obj as Row;
                    if( row != null ) {
                        var hasIndirect = false;
                        foreach( Row has in sourceRows ) {
                            hasIndirect = row.node.HasIndirectParent( has.node );
                            if( hasIndirect ) {
                                break;
                            }
                        }

                        if( hasIndirect == false ) {
                            sourceRows.Add( row );
                        }
                    } else {
                        // Non-row items are placed right away, during the scan, so they land
                        // before any row copy and before the selection is cleared. They are
                        // neither selected nor tracked as the last copied row, and copied takes
                        // only that item's outcome.
                        copied = (DoCopy( obj ) != null);
                    }
                }

                if( sourceRows.Count > 0 && TargetGrid != Source ) {
                    this.TargetGrid.Selection.Clear();
                    this.TargetGrid.FocusedRow = null;
                }

                foreach( Row row in sourceRows ) {
                    Row copy = DoCopy( row, true );
                    if( copy != null ) {
                        lastCopiedRow = copy;
                        copy.Selected = true;
                        copied = true;
                    }
                }

                if( sourceRows.Count > 0 && TargetGrid == Source ) {
                    TargetGrid.FocusedRow = null;
                    foreach( Object obj in Content ) {
                        var row = obj as Row;
                        if( row != null ) {
                            row.Selected = false;
                        }
                    }
                }

                if( this.TargetRow != null ) {
                    if( copied && TargetGrid.DragAndDrop.ExpandTargetRowAfterDropping ) {
                        this.TargetRow.Expanded = true;
                    }
                }

                if( TargetGrid.DragAndDrop.EnsureVisibleDroppingRow && lastCopiedRow != null ) {
                    lastCopiedRow.EnsureVisible();
                    lastCopiedRow.Focused = true;
                }
            }

            Handled = true;
        }

        /// <summary>
        /// Returns null for a null sourceRow or when the data could not be placed. With
        /// withHierarchy, the copy also receives all descendants and mirrors sourceRow's Selected
        /// and Expanded flags; without it, only the row's own data is placed.
        /// </summary>
        public Row DoCopy( Row sourceRow, Boolean withHierarchy ) {
            Row result = null;

            if( sourceRow != null ) {
                result = DoCopy( sourceRow.DataAccessor );

                if( withHierarchy ) {
                    if( result != null ) {
                        CopyRecursively( result, sourceRow );
                        result.Selected = sourceRow.Selected;
                        result.Expanded = sourceRow.Expanded;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adds sourceData as a new node at the drop position, using the same parent and index
        /// rules as DoMove(Row). Returns null when AddChild returns null, or for a child position
        /// with no target row.
        /// </summary>
        public Row DoCopy( IDataAccessor sourceData ) {
            Row result = null;

            if( sourceData != null ) {
                switch( TargetPosition ) {
                    case DropRowPosition.Begin:
                    case DropRowPosition.End:
                    case DropRowPosition.BeforeTargetRow:
                    case DropRowPosition.AfterTargetRow:
                        Node newDataParent = this.TargetRow != null ? this.TargetRow.node.Parent : null;
                        newDataParent = newDataParent ?? TargetGrid._impl.ScrollableContext.Root;
                        Int32? newDataIndex = null;
                        switch( TargetPosition ) {
                            case DropRowPosition.Begin:
                                newDataIndex = 0;
                                break;
                            case DropRowPosition.BeforeTargetRow:
                                newDataIndex = TargetRow != null ? TargetRow.VisibleChildIndex : newDataIndex;
                                break;
                            case DropRowPosition.AfterTargetRow:
                                newDataIndex = TargetRow != null ? TargetRow.VisibleChildIndex + 1 : newDataIndex;
                                break;
                        }

                        Node node;
                        Node added = newDataParent.AddChild( newDataIndex, sourceData, out node );
                        result = added != null ? added.Row : null;
                        break;

                    case DropRowPosition.AsChildToBegin:
                    case DropRowPosition.AsChildToEnd:
                        if( TargetRow != null ) {
                            var index = TargetPosition == DropRowPosition.AsChildToBegin ? (Int32?)0 : null;
                            Node childNode;
                            Node addedChild = TargetRow.node.AddChild( index, sourceData, out childNode );
                            result = addedChild != null ? addedChild.Row : null;
                        }
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Data that already implements IDataAccessor is used as is; anything else gets an accessor
        /// chosen by DataHelper.SelectAccessor.
        /// </summary>
        public Row DoCopy( Object dataObject ) {
            IDataAccessor accessor = dataObject is IDataAccessor
                ? (IDataAccessor)dataObject
                : DataHelper.SelectAccessor( dataObject );
            return DoCopy( accessor );
        }

        public Boolean Handled {
            get { return _handled; }
            set { _handled = value; }
        }

        /// <summary>
        /// Depth-first copy: each child of source is added under target at the child's ChildIndex,
        /// then its own children are copied. Selected and Expanded are applied only after the
        /// subtree exists. A child that fails to be added is skipped along with its whole subtree.
        /// </summary>
        private static void CopyRecursively( Row target, Row source ) {
            foreach( Row child in source.Children ) {
                Row newChild = target.Add( child.DataAccessor, child.ChildIndex );
                if( newChild != null ) {
                    CopyRecursively( newChild, child );
                    newChild.Selected = child.Selected;
                    newChild.Expanded = child.Expanded;
                }
            }
        }
    }
}
