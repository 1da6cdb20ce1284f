/*
 * Hosts a UITypeEditor's UI for a grid cell. It acts as the IWindowsFormsEditorService an editor
 * calls to show a drop-down or dialog, and as the ITypeDescriptorContext that gives the editor the
 * edited object and property. DropDownControl and CellEditControl wrap the control in a holder and
 * block in ProcessModal, a nested message loop that runs until StopModal is called, the holder is
 * hidden or disposed, or the parent is disposed. The stop reason recorded during a cell edit is
 * returned to the caller, and values committed from a drop-down are written straight to the cell's
 * data field.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System;

using Cysavan.Net.Ui;
using Cysavan.Net.Data;
using Cysavan.Net.Editors;
using Appearance = Cysavan.Net.Ui.Appearance;

using Cysavan.Net.Exceptions;

namespace Cysavan.Net.Internal.EditInPlace {
        internal sealed class WindowsFormsEditorService: ITypeDescriptorContext, IGridEditorService, IDisposable, IWindowsFormsEditorService {

                #region Fields
                
                /// <summary>
                /// Data field of the edited cell. It is null when the object is built with the
                /// two-argument constructor or without a cell; then values are not written back and
                /// Instance is null.
                /// </summary>
                readonly IDataField field;

                readonly bool _rtl;
                readonly Control _parent;
                readonly UITypeEditor _uiEditor;

                DropDownHolder _holder;
                /// <summary>
                /// Null unless the full constructor supplied bounds; it is passed to the drop-down
                /// holder.
                /// </summary>
                readonly Rectangle? _parentBounds;
                
                /// <summary>
                /// Set by StopModal and cleared at the start of ProcessModal; the loop checks it on
                /// every pass.
                /// </summary>
                private bool _endModal;

                /// <summary>
                /// Why the current cell edit ended; CloseCellControl only overwrites it while it is
                /// still Undefined.
                /// </summary>
                private StopEditReason _stopEditReason;
                private readonly bool _centerHorizontally;

                private readonly Cell _editingCell;

                private readonly bool _allowNavigation;

                private Appearance _theme;

                private bool _closeDropDownOnOutsideControlClick;
                
                #endregion
                
                #region Native methods
                
                /// <summary>
                /// With no handles, this waits until input matching the wake mask arrives or 10 ms
                /// pass, so the modal loop does not spin the CPU between message batches.
                /// </summary>
                [System.Runtime.InteropServices.DllImport("user32.dll", ExactSpelling=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
                private static extern int MsgWaitForMultipleObjectsEx(int nCount, IntPtr pHandles, int dwMilliseconds, int dwWakeMask, int dwFlags);

                #endregion
                
                #region Constructor

                /// <summary>
                /// Minimal form used when only dialogs or drop-downs are needed: it has no cell,
                /// field, bounds or theme, and navigation is not allowed.
                /// </summary>
                public WindowsFormsEditorService(Control parent, UITypeEditor uiEditor) {
                        _parent = parent;
                        _uiEditor = uiEditor;
                }
                
                public WindowsFormsEditorService(Control parent, UITypeEditor uiEditor, Rectangle parentBounds, bool centerHorizontally, Cell cell, bool allowNavigation, bool rtl, Appearance theme) {
                        
                        _rtl = rtl;
                        
                        _parent = parent;
                        _uiEditor = uiEditor;
                        _parentBounds = parentBounds;
                        
                        _centerHorizontally = centerHorizontally;

                        _editingCell = cell;
                        field = cell != null ? cell.DataField : null;
                        _allowNavigation = allowNavigation;

                        _theme = theme;
                }

                #endregion
                
                #region IDisposable implementation

                public void Dispose() {

                }

                #endregion

                #region IWindowsFormsEditorService implementation

                /// <summary>
                /// _holder is cleared before closing, so a nested call made while the holder closes
                /// finds nothing to close. Hiding the holder ends the ProcessModal loop in
                /// DropDownControl, which then returns.
                /// </summary>
                public void CloseDropDown() {
                        
                        var holder = _holder;
                        
                        _holder = null;
                        
                        if (holder != null && holder.Visible) {
                                holder.Close();
                        }
                }
                
                /// <summary>
                /// Blocks until the drop-down ends, as the IWindowsFormsEditorService contract
                /// expects, and disposes the holder once the loop exits. Without an editor the call
                /// does nothing.
                /// </summary>
                public void DropDownControl(Control control) {
                        
                        if (control == null) {
                                throw new ArgumentNullException("control");
                        }
                        
                        if (_uiEditor != null) {

                                InstanceCreationEditor instanceCreationEditor = null;

                                // Only drop-down style editors are asked for an
                                // InstanceCreationEditor; for any other style null is passed to
                                // the holder.
                                if (_uiEditor != null && _uiEditor.GetEditStyle() == UITypeEditorEditStyle.DropDown) {
                                        instanceCreationEditor = TypeDescriptor.GetEditor(_uiEditor, typeof(InstanceCreationEditor)) as InstanceCreationEditor;        
                                }
                                
                                using (var holder = new DropDownHolder(_parent, control, instanceCreationEditor, this, _uiEditor.IsDropDownResizable, _parentBounds, _centerHorizontally)) {
                                        
                                        // Copied once at open time, so changing the property while
                                        // the drop-down is shown does not reach this holder.
                                        holder.CloseDropDownOnOutsideControlClick = CloseDropDownOnOutsideControlClick;

                                        if (_theme != null) {
                                                holder.BackColor = _theme.BackColor;
                                                holder.ForeColor = _theme.ForeColor;
                                        }

                                        // Stored so that CloseDropDown, called by the editor from
                                        // inside the modal loop, can reach it.
                                        _holder = holder;
                                        
                                        if (field != null) {
                                                // Each commit writes the value directly to the data
                                                // field, before the drop-down closes.
                                                holder.CommitValue += delegate(object sender, ControlHolderEventArgs e) { field.Value = e.Value; };
                                        }
                                        
                                        ProcessModal(holder);

                                        // Runs after the loop ends but before the holder is
                                        // disposed.
                                        holder.ForwardMessagesToParentIfNeed();
                                }
                        }
                }
                
                public Cell EditingCell {
                        get {
                                return _editingCell;
                        }
                }

                public bool CloseDropDownOnOutsideControlClick {
                        get {
                                return _closeDropDownOnOutsideControlClick;
                        }
                        set {
                                _closeDropDownOnOutsideControlClick = value;
                        }
                }
                
                /// <summary>
                /// The dialog is centred on the screen and owned by the parent control; its result
                /// is returned unchanged.
                /// </summary>
                public DialogResult ShowDialog(Form dialog) {
                        dialog.StartPosition = FormStartPosition.CenterScreen;
                        return  dialog.ShowDialog(_parent);
                }
                
                public StopEditReason CellEditControl(Control control, Rectangle bounds, StartEditReason reason) {
                        
                        // Reset so that a reason left from a previous edit can't be returned for
                        // this one.
                        _stopEditReason = StopEditReason.Undefined;
                        
                        using (var holder = new CellHolder(_parent, control, this, bounds, reason)) {
                                ProcessModal(holder);
                        }
                        
                        // Undefined if the loop ended without CloseCellControl or the setter being
                        // called, for example when the control was hidden or the parent disposed.
                        return _stopEditReason;
                }
                
                /// <summary>
                /// The first reason wins: if CloseCellControl(A) and then CloseCellControl(B) are
                /// called, A is returned, but each call still ends the loop.
                /// </summary>
                public void CloseCellControl(StopEditReason reason) {
                        if (StopEditReason.Undefined.Equals(_stopEditReason)) {
                                _stopEditReason = reason;
                        }
                        StopModal();
                }
                
                /// <summary>
                /// Unlike CloseCellControl, the setter replaces any reason already recorded and
                /// does not stop the loop.
                /// </summary>
                public StopEditReason StopEditReason {
                        get {
                                return _stopEditReason;
                        }
                        set {
                                _stopEditReason = value;
                        }
                }

                public bool AllowNavigation {
                        get {
                                return _allowNavigation;
                        }
                }

                #endregion

                #region ITypeDescriptorContext implementation

                /// <summary>
                /// Editors asking for either editor service get this object; every other service
                /// type yields null.
                /// </summary>
                public object GetService(Type serviceType) {
                        
                        if (serviceType == typeof(IGridEditorService)) {
                                return this;
                        }
                        
                        if (serviceType == typeof(IWindowsFormsEditorService)) {
                                return this;
                        }
                        
                        return null;
                }
                
                /// <summary>
                /// Returning false reports that the component may not be changed.
                /// </summary>
                public bool OnComponentChanging() {
                        return false;
                }
                
                /// <summary>
                /// Any change notification from the editor closes an open drop-down.
                /// </summary>
                public void OnComponentChanged() {
                        CloseDropDown();
                }
                
                public IContainer Container {
                        get {
                                return null;
                        }
                }
                
                public object Instance {
                        get {
                                // The object behind the cell's row, taken from the field's data
                                // accessor; null when there is no field or no accessor.
                                return field == null || field.DataAccessor == null ? null : field.DataAccessor.DataObject;
                        }
                }
                
                public PropertyDescriptor PropertyDescriptor {
                        get {
                                // A new CustomProperty wrapping the field is built on each read.
                                return new CustomProperty(field);
                        }
                }
                
                #endregion
                
                #region Internal methods
                
                internal bool IsRtl {
            
                        get {
                                return _rtl;
                        }
                }
                
                internal void StopModal() {
                        
                        // Only sets the flag; the loop notices it on its next pass, after the
                        // current wait of up to 10 ms.
                        _endModal = true;
                }
                
                /// <summary>
                /// Clearing the flag first means a StopModal made before this call is ignored.
                /// Nested loops share the one flag, so stopping an inner loop also ends the outer
                /// loop once control returns to it.
                /// </summary>
                internal void ProcessModal(Control control) {
                        
                        _endModal = false;
                        
                        // The loop also ends when the parent is missing or disposed, or when the
                        // control is disposed or hidden, so closing the holder is enough to
                        // return.
                        while (!_endModal && _parent != null && !_parent.IsDisposed && !control.IsDisposed && control.Visible) {
                                // Pending messages are dispatched through MessageQueueHelper with
                                // a 1 ms span, then the thread waits for more input.
                                MessageQueueHelper.ProcessModal(TimeSpan.FromMilliseconds(1));
                                MsgWaitForMultipleObjectsEx(0, IntPtr.Zero, 10, 0x00FF, 0x000004);
                        }
                }
        
                #endregion
    }
}
