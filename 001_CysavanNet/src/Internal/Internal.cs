/*
 * Provides internal machinery for an editable grid. An editor service hosts in-place cell editors
 * and drop-downs in a local message loop. A TypeConverter-based format handles text. A layout
 * stacks a header and two row contexts. A single-field accessor represents group rows, helpers
 * keep row lists sorted and move blocks of rows, and a key builder hands out column and cell keys.
 * UITypeEditor code receives the editor service as both ITypeDescriptorContext and service
 * provider. ProcessModal blocks its caller until StopModal or CloseCellControl is called, or the
 * hosted control is closed, hidden or disposed.
 */
namespace Cysavan.Net.Internal {
    using Cysavan.Net.Exceptions;
    using Cysavan.Net.Formats;
    using Cysavan.Net.Ui;
	using System;
	using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Xml.Serialization;
    using Cysavan.Net.Events;
    using Cysavan.Net.Editors;

    namespace EditInPlace {
        /// <summary>
        /// DropDownControl and CellEditControl each wrap the control in a holder and run
        /// ProcessModal on it. They return only after the loop ends, and the using block then
        /// disposes the holder.
        /// </summary>
        sealed class WindowsFormsEditorService : System.ComponentModel.ITypeDescriptorContext, IGridEditorService, System.Windows.Forms.Design.IWindowsFormsEditorService, System.IDisposable
        {
            /// <summary>
            /// Null when the two-argument constructor is used or the cell is null. In that case
            /// drop-down commits are not written anywhere and Instance returns null.
            /// </summary>
            private readonly Cysavan.Net.Data.IDataField field;
            private readonly System.Windows.Forms.Control parent;
            private readonly UITypeEditor uiEditor;
            /// <summary>
            /// Holds the open drop-down only while DropDownControl is running, so CloseDropDown has
            /// something to close.
            /// </summary>
            private DropDownHolder holder;
            /// <summary>
            /// Null when the two-argument constructor is used. It is passed unchanged to
            /// DropDownHolder.
            /// </summary>
            private readonly Rectangle? parentBounds;
            /// <summary>
            /// ProcessModal clears this flag on entry and re-checks it after every pass of its
            /// loop. StopModal sets it.
            /// </summary>
            private bool endModal;
            /// <summary>
            /// Once CloseCellControl records a reason, later CloseCellControl calls do not
            /// overwrite it until CellEditControl resets it to Undefined.
            /// </summary>
            private StopEditReason stopEditReason;
            private readonly bool centerHorizontally;
            private readonly Cysavan.Net.Ui.Cell editingCell;
            private readonly bool allowNavigation;

            /// <summary>
            /// Used without a cell: no field, no parent bounds, no horizontal centering and no
            /// navigation.
            /// </summary>
            public WindowsFormsEditorService(System.Windows.Forms.Control parent, System.Drawing.Design.UITypeEditor uiEditor)
            {
                this.parent = parent;
                this.uiEditor = uiEditor;
            }

            public WindowsFormsEditorService(System.Windows.Forms.Control parent, UITypeEditor uiEditor, Rectangle parentBounds, bool centerHorizontally, Cell cell, bool allowNavigation)
            {
                this.parent = parent;
                this.uiEditor = uiEditor;
                this.parentBounds = parentBounds;
                this.centerHorizontally = centerHorizontally;
                this.editingCell = cell;
                this.field = cell != null ? cell.DataField : null;
                this.allowNavigation = allowNavigation;
            }

            public void Dispose()
            {
            }

            public void CloseDropDown()
            {
                // The field is cleared before Close runs, so a second call made during Close finds
                // no holder and does nothing. A holder that is already hidden is dropped without
                // being closed.
                DropDownHolder holder = this.holder;
                this.holder = null;
                if ((holder != null) && holder.Visible)
                {
                    holder.Close();
                }
            }

            public void DropDownControl(Control control)
            {
                // If uiEditor is null, the control is never shown and the call returns
                // immediately.
                if (control == null)
                {
                    throw new ArgumentNullException("control");
                }
                if (this.uiEditor != null)
                {
                    InstanceCreationEditor iCE = null;
                    // An InstanceCreationEditor is looked up only for DropDown-style editors;
                    // otherwise the holder receives null.
                    if ((this.uiEditor != null) && (this.uiEditor.GetEditStyle() == UITypeEditorEditStyle.DropDown))
                    {
                        iCE = TypeDescriptor.GetEditor(this.uiEditor, typeof(InstanceCreationEditor)) as InstanceCreationEditor;
                    }
                    using (DropDownHolder localHolder = new DropDownHolder(this.parent, control, iCE, this, this.uiEditor.IsDropDownResizable, this.parentBounds, this.centerHorizontally))
                    {
                        this.holder = localHolder;
                        if (this.field != null)
                        {
                            // Writes the value the holder commits straight into the edited field.
                            // This handler is attached only when a field exists.
                            EventHandler <ControlHolderEventArgs> evt = new EventHandler<ControlHolderEventArgs>((object sender, ControlHolderEventArgs e) => {
                                this.field.Value = e.Value;
                            });
                            localHolder.CommitValue += evt;
                        }
                        // Blocks here until the drop-down closes, hides or is disposed, or until
                        // StopModal is called.
                        ProcessModal(localHolder);
                        localHolder.ForwardMessagesToParentIfNeed();
                    }
                }
            }

            public Cell EditingCell
            {
                get { return this.editingCell; }
            }

            /// <summary>
            /// Centers the dialog on the screen and owns it by the parent control. The call blocks
            /// until the dialog closes.
            /// </summary>
            public DialogResult ShowDialog(Form dialog)
            {
                dialog.StartPosition = FormStartPosition.CenterScreen;
                return dialog.ShowDialog(this.parent);
            }

            /// <summary>
            /// Returns whatever reason CloseCellControl or the StopEditReason setter stored while
            /// the loop ran. If the loop ended only because the control was hidden or disposed, the
            /// result is Undefined.
            /// </summary>
            public StopEditReason CellEditControl(Control control, Rectangle bounds, StartEditReason reason, bool forwardMouseMessage)
            {
                this.stopEditReason = StopEditReason.Undefined;
                using (CellControlHolder localHolder = new CellControlHolder(this.parent, control, this, bounds, reason, forwardMouseMessage))
                {
                    ProcessModal(localHolder);
                    localHolder.ForwardMessagesToParentIfNeed();
                }
                return this.stopEditReason;
            }

            /// <summary>
            /// Only the first reason is kept; for example, a later call with a different reason
            /// does not replace it. Every call ends the modal loop.
            /// </summary>
            public void CloseCellControl(StopEditReason reason)
            {
                if (StopEditReason.Undefined.Equals(this.stopEditReason))
                {
                    this.stopEditReason = reason;
                }
                StopModal();
            }

            public StopEditReason StopEditReason
            {
                get
                {
                    return this.stopEditReason;
                }
                set
                {
                    this.stopEditReason = value;
                }
            }

            /// <summary>
            /// Called by ProcessModal to sleep briefly between message pumping passes.
            /// </summary>
            [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
            private static extern int MsgWaitForMultipleObjectsEx(int nCount, IntPtr pHandles, int dwMilliseconds, int dwWakeMask, int dwFlags);

            public bool AllowNavigation
            {
                get { return allowNavigation; }
            }

            /// <summary>
            /// Returns this object for both editor service interfaces and null for every other
            /// type.
            /// </summary>
            public object GetService(Type serviceType)
            {
                if (serviceType == typeof(IGridEditorService))
                {
                    return this;
                }
                if (serviceType == typeof(IWindowsFormsEditorService))
                {
                    return this;
                }
                return null;
            }

            /// <summary>
            /// Under the ITypeDescriptorContext contract, returning false reports that the
            /// component cannot be changed.
            /// </summary>
            public bool OnComponentChanging()
            {
                return false;
            }

            public void OnComponentChanged()
            {
                // Any committed change closes an open drop-down.
                this.CloseDropDown();
            }

            public IContainer Container
            {
                get { return null; }
            }

            public object Instance
            {
                get
                {
                    // Returns the data object behind the edited field, or null when there is no
                    // field or accessor.
                    if (this.field == null || this.field.DataAccessor == null)
                    {
                        return null;
                    }
                    return this.field.DataAccessor.DataObject;
                }
            }

            public PropertyDescriptor PropertyDescriptor
            {
                // Builds a new CustomProperty around the field on each read. The field may be
                // null.
                get { return new CustomProperty(this.field); }
            }

            internal void StopModal()
            {
                this.endModal = true;
            }

            /// <summary>
            /// Pumps messages with Application.DoEvents, then waits up to 10 milliseconds for more
            /// input, which keeps an idle loop from spinning. The loop also ends when the parent is
            /// null or disposed, or when the control is disposed or hidden. A control that is
            /// already invisible returns at once.
            /// </summary>
            internal void ProcessModal(System.Windows.Forms.Control control)
            {
                this.endModal = false;
                while (!this.endModal && (this.parent != null) && !this.parent.IsDisposed && !control.IsDisposed && control.Visible)
                {
                    Application.DoEvents();
                    MsgWaitForMultipleObjectsEx(0, System.IntPtr.Zero, 10, 0xff, 4);
                }
            }
        }
    }
}
namespace Cysavan.Net.Internal.Formats
{
    using Cysavan.Net.Data;
    using Cysavan.Net.Editors;
    using Cysavan.Net.Exceptions;
    using Cysavan.Net.Formats;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Has no state: it formats and parses through the TypeConverter of the field's declared type.
    /// It falls back to ToString when that converter cannot produce text.
    /// </summary>
    sealed class GenericFormat : IFormat, ICloneable
    {
        public GenericFormat()
        {
        }

        /// <summary>
        /// A null value always gives an empty string. Otherwise the converter is used if it can
        /// convert to string, and ToString is used if not.
        /// </summary>
        public string Format(IDataField dataField)
        {
            Type fieldType = dataField.FieldType;
            TypeConverter converter = (fieldType != null) ? TypeDescriptor.GetConverter(fieldType) : null;
            object data = dataField.Value;
            if ((converter != null) && converter.CanConvertTo(typeof(string)))
            {
                if (data == null)
                {
                    return string.Empty;
                }
                return converter.ConvertToString(dataField.Value);
            }
            if (data == null)
            {
                return string.Empty;
            }
            return data.ToString();
        }

        /// <summary>
        /// Ignores the text itself. It only checks that the field type's converter accepts strings,
        /// so Parse can still throw on malformed input.
        /// </summary>
        public bool CanParse(string text, IDataField dataField)
        {
            Type fieldType = dataField.FieldType;
            TypeConverter converter = (fieldType != null) ? TypeDescriptor.GetConverter(fieldType) : null;
            return ((converter != null) && converter.CanConvertFrom(typeof(string)));
        }

        /// <summary>
        /// Does nothing when text is null or no converter accepts strings. Exceptions thrown by
        /// ConvertFromString propagate to the caller.
        /// </summary>
        public void Parse(string text, IDataField dataField)
        {
            Type fieldType = dataField.FieldType;
            TypeConverter converter = (fieldType != null) ? TypeDescriptor.GetConverter(fieldType) : null;
            if ((text != null) && (converter != null) && converter.CanConvertFrom(typeof(string)))
            {
                dataField.Value = converter.ConvertFromString(text);
            }
        }

        /// <summary>
        /// There is no state to copy, so a fresh instance is an exact clone.
        /// </summary>
        public object Clone()
        {
            return new GenericFormat();
        }
    }
}


namespace Cysavan.Net.Internal
{
    using Cysavan.Net.Ui;
    using Cysavan.Net.Exceptions;
    using Cysavan.Net.Internal.Utils;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Threading;
	using System.Collections.Generic;

	/// <summary>
	/// Divides the grid's bounds into a header strip and two stacked contexts, fixed and
	/// scrollable, in the order set by ContextPlacement. It recomputes their rectangles whenever
	/// the bounds, the placement or a context's row height changes.
	/// </summary>
	class GridLayout
    {
        /// <summary>
        /// Same as bounds except for its height, which comes from the grid's header bounds.
        /// </summary>
        Rectangle headerBounds;
        readonly PrivateContext fixedContext;
        readonly HeaderCollection headerCollection;
        readonly PrivateContext scrollableContext;
        ContextPlacement contextPlacement;
        readonly ScrollableLayout scrollableLayout;
		Rectangle bounds;
		Cysavan.Net.Ui.Grid grid;

		public GridLayout(HeaderCollection headerCollection, PrivateContext fixedContext, PrivateContext scrollableContext, ScrollableLayout scrollableLayout, Cysavan.Net.Ui.Grid grid)
		{
			this.headerCollection = headerCollection;
			this.fixedContext = fixedContext;
			this.scrollableContext = scrollableContext;
			this.scrollableLayout = scrollableLayout;
			this.grid = grid;

			// A change in fixed-context height moves or resizes the other context in either
			// placement, so bounds are always recomputed.
			EventHandler<EventArgs> evt = new EventHandler<EventArgs>((object sender, EventArgs e) => {
				UpdateBounds();
			});
			this.fixedContext.VisibleRowsHeightChanged += evt;

			// The scrollable context's height decides where the fixed context sits only when the
			// scrollable context comes first.
			EventHandler<EventArgs> evt2 = new EventHandler<EventArgs>((object sender, EventArgs e) => {
				if (ContextPlacement.ScrollableFirst.Equals(this.contextPlacement))
				{
					UpdateBounds();
				}
			});
			this.scrollableContext.VisibleRowsHeightChanged += evt2;
        }

        /// <summary>
        /// After a sort only the row cache and the scrollable area need refreshing.
        /// </summary>
        internal void SortChanged()
        {
            this.scrollableLayout.RebuildCache();
            this.grid.Invalidate(this.scrollableLayout.Bounds);
        }

        public Rectangle HeaderBounds
        {
            get { return this.headerBounds; }
        }

        public ScrollableLayout ScrollableLayout
        {
            get {
                return this.scrollableLayout; }
        }

        public Rectangle Bounds
        {
            get { return this.bounds; }
        }

        public ContextPlacement ContextPlacement {
            get
            {
                return this.contextPlacement;
            }
            set
            {
                // Assigning the current value is ignored, which avoids a needless relayout.
                if (this.contextPlacement != value)
                {
                    this.contextPlacement = value;
                    UpdateBounds();
                }
            }
        }

        public void SetBounds(Rectangle newBounds)
        {
            if (!this.bounds.Equals(newBounds))
            {
                // Repaints a one-pixel-wide column at the narrower of the old and new widths minus
                // one, using the old Y and height. For example, shrinking from 200 to 150 wide
                // repaints x = 149.
                if ((this.grid != null) && !this.grid.IsDisposed)
                {
                    int width = System.Math.Min(newBounds.Width, this.bounds.Width);
                    Rectangle rect = new Rectangle(width - 1, this.bounds.Y, 1, this.bounds.Height);
                    this.grid.Invalidate(rect);
                }
                this.bounds = newBounds;
                UpdateBounds();
            }
        }

        /// <summary>
        /// A full refresh: recompute bounds, rebuild the row cache, then repaint the whole grid.
        /// </summary>
        internal void Update()
        {
            UpdateBounds();
            this.scrollableLayout.RebuildCache();
            this.grid.Invalidate();
        }

        /// <summary>
        /// Example with bounds (0,0,200,300), header height 20 and fixed height 50. With
        /// FixedFirst, the fixed context gets Y 20 and height 50, and the scrollable context gets Y
        /// 70 and height 230. With the other placement and 100 pixels of scrollable rows, the
        /// scrollable context takes Y 20 to 120 and the fixed context starts at 120.
        /// </summary>
        internal void UpdateBounds()
        {
            // The header collection is told the available width before the header height is read.
            this.headerCollection.impl.ScreenWidth = this.bounds.Width;
            Rectangle headerBounds = this.grid.impl.HeaderBounds;
            int height = headerBounds.Height;
            this.headerBounds = this.bounds;
            this.headerBounds.Height = height;
            Rectangle fixedContextBounds = new Rectangle(this.bounds.X, 0, this.bounds.Width, fixedContext.Height);
            // The scrollable context starts with whatever height is left after the header and the
            // fixed context, and that can be negative. Intersecting with the bounds clips it.
            Rectangle scrollableContextBounds = new Rectangle(this.bounds.X, 0, this.bounds.Width, this.bounds.Height - (height + fixedContext.Height));
            if (ContextPlacement.FixedFirst.Equals(this.contextPlacement))
            {
                fixedContextBounds.Y = this.bounds.Y + height;
                scrollableContextBounds.Y = fixedContextBounds.Y + fixedContextBounds.Height;
                fixedContextBounds.Intersect(this.bounds);
                scrollableContextBounds.Intersect(this.bounds);
            }
            else
            {
                scrollableContextBounds.Y = this.bounds.Y + height;
                // When the scrollable context comes first, it shrinks to its content height so the
                // fixed context sits directly below its last row rather than at the bottom.
                scrollableContextBounds.Height = Math.Min(scrollableContext.Height, scrollableContextBounds.Height);
                fixedContextBounds.Y = scrollableContextBounds.Y + scrollableContextBounds.Height;
                fixedContextBounds.Intersect(this.bounds);
            }
            this.fixedContext.SafeSetBounds(fixedContextBounds);
            this.scrollableContext.SafeSetBounds(scrollableContextBounds);
        }
    }
}


namespace Cysavan.Net.Internal
{
    using Cysavan.Net.Data;
    using Cysavan.Net.Exceptions;
    using System;
    using System.Collections;
    using System.Collections.Generic;
	using System.Drawing.Design;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Exposes exactly one field, a GroupDataField that wraps the given field and points back here.
	/// The group identity in GroupInfo controls which id or index finds that field.
	/// </summary>
	sealed class GroupDataAccessor : IEnumerable<IDataField>, IEnumerable, IDataAccessor
    {
        readonly IDataField dataField;
        readonly GroupInfo groupInfo;

        public GroupDataAccessor(GroupInfo groupInfo, IDataField dataField)
        {
            this.groupInfo = groupInfo;
            this.dataField = new GroupDataField(this, dataField);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IEnumerator<IDataField> GetEnumerator()
        {
            return new Enumerator(this.dataField);
        }

        public event EventHandler<FieldChangedEventArgs> FieldChanged;

        /// <summary>
        /// Reports through ExceptionManager when the group has no string id. It returns the field
        /// only for a matching id, and null for any other id.
        /// </summary>
        IDataField IDataAccessor.this[string id]
        {
            get {
                if (!this.groupInfo.HasId)
                {
                    ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportId);
                }
                if ((this.groupInfo.Id == null) || !this.groupInfo.Id.Equals(id))
                {
                    return null;
                }
                return this.dataField;
            }
        }

        /// <summary>
        /// Same as the string indexer, but matches the group's integer index id.
        /// </summary>
        IDataField IDataAccessor.this[int index]
        {
            get {
                if (!this.groupInfo.HasIndexId)
                {
                    ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportIndexId);
                }
                if (!this.groupInfo.IndexId.Equals(index))
                {
                    return null;
                }
                return this.dataField;
            }
        }

        /// <summary>
        /// Stays true whichever kind of identifier GroupInfo holds; the indexers report the
        /// unsupported kind when it is used.
        /// </summary>
        public bool SupportsIdentifiers
        {
            get { return true; }
        }

        public bool SupportsNotifications
        {
            get { return false; }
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
        /// Raises FieldChanged even though SupportsNotifications is false.
        /// GroupDataField.NotifyUpdate is the caller shown here.
        /// </summary>
        internal void NotifyUpdate(IDataField field)
        {
            if (this.FieldChanged != null)
            {
                this.FieldChanged(this, new FieldChangedEventArgs(this, field));
            }
        }

        /// <summary>
        /// Yields the single field once. It starts before the first element, with count 0.
        /// </summary>
        class Enumerator : IEnumerator<IDataField>, IEnumerator, IDisposable
        {
            readonly IDataField dataField;
            int count;

            public Enumerator(IDataField dataField)
            {
                this.dataField = dataField;
            }

            public void Dispose()
            {
            }

            /// <summary>
            /// Returns true only on the first call after construction or Reset; each later call
            /// just increases count.
            /// </summary>
            public bool MoveNext()
            {
                this.count++;
                return (this.count <= 1);
            }

            public void Reset()
            {
                this.count = 0;
            }

            public IDataField Current
            {
                // Returns null before the first MoveNext and after the end, so only count 1
                // exposes the field.
                get {
                    if (this.count != 1)
                    {
                        return null;
                    }
                    return this.dataField;
                }
            }

            object IEnumerator.Current
            {
                get { return this.Current; }
            }
        }
    }
}

namespace Cysavan.Net.Internal
{
    using Cysavan.Net.Data;
    using Cysavan.Net.Editors;
    using Cysavan.Net.Exceptions;
    using Cysavan.Net.Formats;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;

    /// <summary>
    /// A read-only view of a parent field. Metadata is forwarded to the parent, while the value is
    /// a snapshot taken at construction, so later changes to the parent are not seen.
    /// </summary>
    sealed class GroupDataField : IDataField
    {
        readonly IDataField parentField;
        readonly GroupDataAccessor dataAccessor;
		/// <summary>
		/// Captured once from parentField.Value. It stays null when the parent is null.
		/// </summary>
		readonly object fieldValue;

		/// <summary>
		/// Links the field to its owning group accessor, which then takes precedence in
		/// DataAccessor and receives NotifyUpdate.
		/// </summary>
		public GroupDataField(GroupDataAccessor dataAccessor, IDataField parentField) : this(parentField)
        {
            this.dataAccessor = dataAccessor;
        }

        /// <summary>
        /// Without an owning accessor, DataAccessor falls back to the parent field's accessor and
        /// NotifyUpdate does nothing.
        /// </summary>
        public GroupDataField(IDataField parentField)
        {
            this.parentField = parentField;
            if (parentField != null)
            {
                this.fieldValue = parentField.Value;
            }
        }

        public string Id
        {
            get {
                // Id and Index throw NotSupportedException without a parent. The other metadata
                // returns null or false instead.
                if (this.parentField == null)
                {
                    throw new NotSupportedException();
                }
                return this.parentField.Id;
            }
        }

        public int Index
        {
            get {
                if (this.parentField == null)
                {
                    throw new NotSupportedException();
                }
                return this.parentField.Index;
            }
        }

        public string DisplayName
        {
            get {
                if (this.parentField == null)
                {
                    return null;
                }
                return this.parentField.DisplayName;
            }
        }

        public string Description
        {
            get {
                if (this.parentField == null)
                {
                    return null;
                }
                return this.parentField.Description;
            }
        }

        public IFormat Format
        {
            get {
                if (this.parentField == null)
                {
                    return null;
                }
                return this.parentField.Format;
            }
        }

        public bool Browsable
        {
            get
            {
                if (this.parentField == null)
                {
                    return false;
                }
                return this.parentField.Browsable;
            }
        }

        public bool Bindable
        {
            get { return false; }
        }

        public bool Readonly
        {
            get { return true; }
        }

        public UITypeEditor Editor
        {
            get { return null; }
        }

        public Type FieldType
        {
            get {
                if (this.parentField == null)
                {
                    return null;
                }
                return this.parentField.FieldType;
            }
        }

        public IDataAccessor DataAccessor
        {
            get {
                // Prefers the owning group accessor. It falls back to the parent's accessor, and
                // returns null when neither exists.
                IDataAccessor accessor = this.dataAccessor;
                if (accessor == null)
                {
                    if (this.parentField == null)
                    {
                        return null;
                    }
                    accessor = this.parentField.DataAccessor;
                }
                return accessor;
            }
        }

        public object Value
        {
            get { return this.fieldValue; }
            set {
                // Every assignment is reported through ExceptionManager, in keeping with Readonly
                // being true.
                ExceptionManager.NotSupportedException("Unexpected exception 51");
            }
        }

        public void NotifyUpdate()
        {
            if (this.dataAccessor != null)
            {
                this.dataAccessor.NotifyUpdate(this);
            }
        }
    }
}


namespace Cysavan.Net.Internal
{
    using Cysavan.Net.Exceptions;
    using System;

    /// <summary>
    /// Holds one group identifier: a string id or an integer index id, depending on the constructor
    /// used.
    /// </summary>
    sealed class GroupInfo
    {
        readonly string id;
        readonly int? indexId;

        /// <summary>
        /// A null id leaves HasId false, the same as having no id at all.
        /// </summary>
        public GroupInfo(string id)
        {
            this.id = id;
        }

        public GroupInfo(int indexId)
        {
            this.indexId = indexId;
        }

        public string Id
        {
            get
            {
                if (this.id == null)
                {
                    ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportId);
                }
                return this.id;
            }
        }

        /// <summary>
        /// Reports through ExceptionManager when the group was built from a string id.
        /// </summary>
        public int IndexId
        {
            get
            {
                int? indexId = this.indexId;
                if (!indexId.HasValue)
                {
                    ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportIndexId);
                }
                indexId = this.indexId;
                return indexId.Value;
            }
        }

        public bool HasId
        {
            get { return (this.id != null); }
        }

        public bool HasIndexId
        {
            get { return this.indexId.HasValue; }
        }
    }
}


namespace Cysavan.Net.Internal
{
    using Cysavan.Net.Ui;
    using System;
    using System.Collections.Generic;
    using Cysavan.Net.Utils;
    using Cysavan.Net.Exceptions;
    using System.ComponentModel;
    using System.Collections;

    /// <summary>
    /// Static helpers for node trees and sorted ArrayLists of rows.
    /// </summary>
    static class Helper
    {
        /// <summary>
        /// Walks the deeper node up until both nodes are at one level, then climbs both until they
        /// share a parent. It returns 0 and leaves n1 and n2 as those siblings. If walking up
        /// reaches the other node, the result is -1 when n1 is an ancestor of n2 and 1 when n2 is
        /// an ancestor of n1. For example, with n1 a child of A and n2 = A, n1 climbs to A and the
        /// result is 1.
        /// </summary>
        public static int SelectNode(ref Node n1, ref Node n2)
        {
            int n1Level = n1.RealLevel;
            int n2Level = n2.RealLevel;
            while ((n1Level >= -1) && (n2Level >= -1) && (n1 != null) && (n2 != null))
            {
                if (n2Level > n1Level)
                {
                    n2 = n2.Parent;
                    n2Level--;
                    if ((object)n1 == (object)n2)
                    {
                        return -1;
                    }
                }
                else if (n1Level > n2Level)
                {
                    n1 = n1.Parent;
                    n1Level--;
                    if ((object)n1 == (object)n2)
                    {
                        return 1;
                    }
                }
                // This check runs in the same pass as a climb, so nodes that have just reached
                // equal levels are compared at once.
                if (n1Level == n2Level)
                {
                    if ((object)n1.Parent == (object)n2.Parent)
                    {
                        return 0;
                    }
                    n1 = n1.Parent;
                    n2 = n2.Parent;
                    n1Level--;
                    n2Level--;
                }
            }
            // Reached only when a level drops below -1 or a node becomes null before a common
            // parent is found.
            throw new CysavanException("Unexpected exception 18");
        }

        /// <summary>
        /// Finds the position of value itself, matched with Equals, among items that the comparer
        /// ranks equal. Example: for [a1,a2,a3], all ranking equal, with value a3 and a search hit
        /// at 1, a2 fails, a1 fails on the left scan, and the right scan returns 2.
        /// </summary>
        public static int FindIndexInSortedArray(ArrayList list, object value, IComparer comparer)
        {
            // The search may land on any item in a run of equal items, so the run is scanned in
            // both directions afterwards.
            int index = list.BinarySearch(0, list.Count, value, comparer);
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("value");
            }
            if (((object)value).Equals(list[index]))
            {
                return index;
            }
            // Each scan stops at the first item that no longer ranks equal, so only the run of
            // equal items is examined.
            for (int i = index - 1; i >= 0; i--)
            {
                if (comparer.Compare(list[i], value) != 0)
                {
                    break;
                }
                if (((object)value).Equals(list[i]))
                {
                    return i;
                }
            }
            for (int j = index + 1; j < list.Count; j++)
            {
                if (comparer.Compare(list[j], value) != 0)
                {
                    break;
                }
                if (((object)value).Equals(list[j]))
                {
                    return j;
                }
            }
            throw new ArgumentOutOfRangeException("value");
        }

        /// <summary>
        /// Moves the item at index to its sorted position, assuming the rest of the list is sorted.
        /// It returns the new index. Example: in [1,4,6,2,9] with index 3, the left search gives
        /// insertion point 1, so 2 moves there and the list becomes [1,2,4,6,9].
        /// </summary>
        public static int SingleNodeSort(ArrayList list, int index, IComparer comparer)
        {
            // Searches the left part first. An insertion point equal to index means the item is
            // not smaller than anything to its left.
            int newIndex = list.BinarySearch(0, index, list[index], comparer);
            if (newIndex < 0)
            {
                newIndex = ~newIndex;
            }
            else
            {
                // Steps past items that rank equal, so the item is placed after existing equal
                // items. For example, in [1,2,4,2,9] the 2 at index 3 moves to 2.
                while (newIndex < index)
                {
                    if (comparer.Compare(list[index], list[newIndex + 1]) != 0)
                    {
                        break;
                    }
                    newIndex++;
                }
                newIndex++;
                // If the item already follows every equal item on the left, it is in order and
                // does not move.
                if (newIndex >= index)
                {
                    return index;
                }
            }
            if (newIndex >= index)
            {
                // Searches the right part. Example: in [1,3,8,5,7] with index 2, the search over 5
                // and 7 gives 5, and after the decrement below, 8 moves to 4.
                newIndex = list.BinarySearch(index + 1, list.Count - index - 1, list[index], comparer);
                if (newIndex < 0)
                {
                    newIndex = ~newIndex;
                }
                else
                {
                    // Steps back before items that rank equal, so the item is placed ahead of
                    // equal items on the right.
                    while (newIndex > index)
                    {
                        if (comparer.Compare(list[index], list[newIndex - 1]) != 0)
                        {
                            break;
                        }
                        newIndex--;
                    }
                }
                // Subtracts one because removing the item from index shifts later positions left
                // by one.
                if (newIndex > index)
                {
                    newIndex--;
                }
                else
                {
                    return index;
                }
            }
            DisplaceRow(list, index, newIndex);
            return newIndex;
        }

        /// <summary>
        /// Moves one item from from to to and shifts the items in between by one. Example: moving 1
        /// to 3 in [a,b,c,d,e] gives [a,c,d,b,e].
        /// </summary>
        public static void DisplaceRow(ArrayList list, int from, int to)
        {
            if (from != to)
            {
                if (from < to)
                {
                    object item = list[from];
                    list.SetRange(from, list.GetRange(from + 1, to - from));
                    list[to] = item;
                }
                else
                {
                    object obj2 = list[from];
                    list.SetRange(to + 1, list.GetRange(to, from - to));
                    list[to] = obj2;
                }
            }
        }

        /// <summary>
        /// Swaps two adjacent blocks, count1 items at from and count2 items after them (forward) or
        /// before them (backward). It returns false and leaves the list unchanged when a block
        /// would fall outside it. The smaller block goes through a temporary copy while the other
        /// is shifted in place. Example, forward: [a,b,c,d,e] with from 0, count1 1, count2 2 gives
        /// [b,c,a,d,e].
        /// </summary>
        public static bool SwapRows(ArrayList list, int from, int count1, int count2, bool forward)
        {
            if (forward)
            {
                if ((from + count1 + count2) > list.Count)
                {
                    return false;
                }
                if (count1 < count2)
                {
                    ArrayList r = new ArrayList(list.GetRange(from, count1));
                    list.SetRange(from, list.GetRange(from + count1, count2));
                    list.SetRange(from + count2, r);
                }
                else
                {
                    ArrayList r = new ArrayList(list.GetRange(from + count1, count2));
                    list.SetRange(from + count2, list.GetRange(from, count1));
                    list.SetRange(from, r);
                }
            }
            else
            {
                // Backward example: [a,b,c,d,e] with from 2, count1 1, count2 2 moves [c] before
                // [a,b], giving [c,a,b,d,e].
                if ((from - count2) < 0)
                {
                    return false;
                }
                if ((from + count1) > list.Count)
                {
                    return false;
                }
                if (count1 < count2)
                {
                    ArrayList s = new ArrayList(list.GetRange(from, count1));
                    list.SetRange(from + count1 - count2, list.GetRange(from - count2, count2));
                    list.SetRange(from - count2, s);
                }
                else
                {
                    ArrayList r = new ArrayList(list.GetRange(from - count2, count2));
                    list.SetRange(from - count2, list.GetRange(from, count1));
                    list.SetRange(from + count1 - count2, r);
                }
            }
            return true;
        }

        /// <summary>
        /// Checks that a depth-first walk of the tree numbers rows exactly as their RowIndex values
        /// do, and that the walk visits as many rows as context.Rows holds.
        /// </summary>
        public static bool CheckContext(PrivateContext context)
        {
            int count = 0;
            if (!CheckContextRecurcively(ref count, context.Root))
            {
                return false;
            }
            return (context.Rows.Count == count);
        }

        private static bool CheckContextRecurcively(ref int currentIndex, Node node)
        {
            if (node.NodeContainer != null)
            {
                foreach (Node childNode in node.NodeContainer)
                {
                    // Nodes without a RowItem are skipped together with their children, so the
                    // walk neither counts nor checks them.
                    if (childNode.RowItem != null)
                    {
                        if (currentIndex++ != childNode.RowIndex)
                        {
                            return false;
                        }
                        if (!CheckContextRecurcively(ref currentIndex, childNode))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// A null header gives 0. Spacing above and below is added only for a visible header, so a
        /// hidden header returns its bare Height.
        /// </summary>
        public static int GetHeaderHeight(Header header)
        {
            int headerHeight = 0;
            if (header != null)
            {
                headerHeight = header.Height;
                if (header.Visible)
                {
                    headerHeight += header.Spacing.Top + header.Spacing.Bottom;
                    return headerHeight;
                }
            }
            return headerHeight;
        }
    }
}


namespace Cysavan.Net.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// Hands out numeric keys for column ids and combines them with node keys into cell keys.
    /// </summary>
    static class KeyBuilder
    {
        /// <summary>
        /// Incremented before use, so the first column key handed out is 2.
        /// </summary>
        static long fieldKey = 1;
        static Dictionary<string, long> keys = new Dictionary<string, long>();

        internal static long GetOrCreateColumnKeyById(string id)
        {
            Dictionary<string, long> dictionary;
            // Taking the dictionary out of the field works as a spin lock: other threads see null
            // and keep spinning until the finally block puts it back.
            while ((dictionary = Interlocked.Exchange<Dictionary<string, long>>(ref keys, null)) == null)
            {
            }
            long key;
            try
            {
                if (!dictionary.TryGetValue(id, out key))
                {
                    // An id seen for the first time gets the next counter value; later calls with
                    // the same id get the same key.
                    key = Interlocked.Increment(ref KeyBuilder.fieldKey);
                    dictionary.Add(id, key);
                }
            }
            finally
            {
                Interlocked.Exchange<Dictionary<string, long>>(ref keys, dictionary);
            }
            return key;
        }

        /// <summary>
        /// Reverses the nibble order of the column key into the high bits and puts the node key,
        /// shifted left by one, in the low bits. Example: column key 0x12 becomes 0x21, which is
        /// then shifted to 0x2100000000000000.
        /// </summary>
        internal static long GetCellKey(Node node, long columnId)
        {
            ulong t = (ulong)columnId;
            ulong result = 0;
            int i = 64;
            // Each pass moves the lowest remaining nibble of t into result and leaves 4 fewer bits
            // to fill.
            while (t > 0 && i >= 0)
            {
                result <<= 4;
                result |= t & 15;
                t >>= 4;
                i -= 4;
            }
            // Shifts the reversed nibbles up to the top of the 64-bit value.
            result <<= i;
            // Clears bit 0 of the column part.
            result &= ~(ulong)1;
            // The node key is shifted left before the OR, because shift binds more tightly than |.
            return (long)result | node.key << 1;
        }
    }
}
