/*
 * Hosts in-place editing for grid cells by acting as the editor service and type-descriptor
 * context passed to a UITypeEditor. When an editor is set, DropDownControl wraps the given control
 * in a dropdown holder. CellEditControl wraps its control in a cell holder. Both then block in
 * ProcessModal, which pumps messages until the holder is hidden or disposed, the parent goes away,
 * or StopModal is called. CloseCellControl records why the edit ended and calls StopModal, and
 * CellEditControl returns that reason. Values committed from a dropdown are written into the
 * cell's data field when one exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Cysavan.Net.Editors;
using Cysavan.Net.Data;
using Cysavan.Net.Ui;


namespace Cysavan.Net.Internal.EditInPlace
{
    /// <summary>
    /// Service implementation
    /// </summary>
    internal sealed class WindowsFormsEditorService:IWindowsFormsEditorService, IGridEditorService, ITypeDescriptorContext, IServiceProvider, IDisposable
    {
        /// <summary>
        /// Null when the two-argument constructor is used or the cell is null. In that case
        /// dropdown commits are not written anywhere and Instance returns null.
        /// </summary>
        private readonly IDataField field;
        private readonly Control parent;
        private readonly UITypeEditor uiEditor;
        /// <summary>
        /// Dropdown holder currently shown; CloseDropDown clears it.
        /// </summary>
        private DropDownHolder holder;
        /// <summary>
        /// Nullable so the two-argument constructor can leave the bounds unset; it is passed
        /// unchanged to DropDownHolder.
        /// </summary>
        private readonly Rectangle? parentBounds;
        /// <summary>
        /// Exit flag for the ProcessModal loop: reset when each loop starts and set by StopModal.
        /// </summary>
        private bool endModal;
        /// <summary>
        /// Why the current cell edit ended. CellEditControl resets it to Undefined, and
        /// CloseCellControl fills it in once per edit.
        /// </summary>
        private StopEditReason stopEditReason;
        private readonly bool centerHorizontally;
        private readonly Cell editingCell;
        private readonly bool allowNavigation;

        /// <summary>
        /// Used by ProcessModal to pause briefly between message-pump passes.
        /// </summary>
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        private static extern int MsgWaitForMultipleObjectsEx(int nCount, IntPtr pHandles, int dwMilliseconds, int dwWakeMask, int dwFlags);
        
        /// <summary>
        /// Ctor
        /// </summary>
        public WindowsFormsEditorService(Control parent, UITypeEditor uiEditor)
        {
            // Field, bounds, cell and flags keep their defaults, so dropdown values are committed
            // to no field and Instance returns null.
            this.parent = parent;
            this.uiEditor = uiEditor;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public WindowsFormsEditorService(Control parent, UITypeEditor uiEditor, Rectangle parentBounds, bool centerHorizontally, Cell cell, bool allowNavigation)
        {
            this.parent = parent;
            this.uiEditor = uiEditor;
            this.parentBounds = parentBounds;
            this.centerHorizontally = centerHorizontally;
            this.editingCell = cell;
            // A null cell is accepted and leaves the field null.
            this.field = cell != null ? cell.DataField : null;
            this.allowNavigation = allowNavigation;
        }

        /// <summary>
        /// Dipose
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Closes the current dropdown control
        /// </summary>
        public void CloseDropDown()
        {
            // The field is cleared before Close runs, so a call that re-enters CloseDropDown
            // during Close finds no holder and returns. A holder that is already hidden is only
            // forgotten.
            DropDownHolder holder = this.holder;
            this.holder = null;
            if (holder != null && holder.Visible)
            {
                holder.Close();
            }
        }

        /// <summary>
        /// Drops down the specified control
        /// </summary>
        public void DropDownControl(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            if (uiEditor != null)
            {
                InstanceCreationEditor instanceCreationEditor = null;
                // An InstanceCreationEditor is looked up only for dropdown-style editors; for
                // other styles null is passed to the holder.
                if (uiEditor != null && uiEditor.GetEditStyle() == UITypeEditorEditStyle.DropDown)
                {
                    instanceCreationEditor = (InstanceCreationEditor)TypeDescriptor.GetEditor(uiEditor, typeof(InstanceCreationEditor));
                }

                // The holder is disposed as soon as the modal loop ends, whatever ended it.
                using (DropDownHolder dropDownHolder = new DropDownHolder(this.parent, control, instanceCreationEditor, this, uiEditor.IsDropDownResizable, this.parentBounds, this.centerHorizontally))
                {
                    // Stored so CloseDropDown, whether called by the editor or through
                    // OnComponentChanged, can close this holder.
                    this.holder = dropDownHolder;
                    if (field != null)
                    {
                        // Each value the holder commits is written straight into the field's
                        // Value. Without a field, commits go nowhere.
                        dropDownHolder.CommitValue += (sender, e) =>
                        {
                            field.Value = e.Value;
                        };
                    }

                    // Blocks here, pumping messages, until the holder is hidden or disposed, the
                    // parent is gone or disposed, or StopModal is called.
                    ProcessModal(dropDownHolder);
                    // Runs after the loop has ended but before the holder is disposed.
                    dropDownHolder.ForwardMessagesToParentIfNeed();
                }
            }
        }

        /// <summary>
        /// Кэшированная ячейка.
        /// </summary>
        public Cell EditingCell
        {
            get { return editingCell; }
        }

        /// <summary>
        /// Shows the specified dialog 
        /// </summary>
        public DialogResult ShowDialog(Form dialog)
        {
            // The dialog is always centered on screen and owned by the parent control.
            dialog.StartPosition = FormStartPosition.CenterScreen;
            return dialog.ShowDialog(parent);
        }

        /// <summary>
        /// Changes the currently edited cell to edit the specified control.
        /// </summary>
        public StopEditReason CellEditControl(Control control, Rectangle bounds, StartEditReason reason)
        {
            // Reset first so CloseCellControl can record the reason for this edit. If the loop
            // ends some other way, Undefined is returned.
            this.stopEditReason = StopEditReason.Undefined;
            using (var holder = new CellHolder(parent, control, this, bounds, reason))
            {
                ProcessModal(holder);
            }

            return this.stopEditReason;
        }
            
        /// <summary>
        /// Stops to editing of the currently edited cell.
        /// </summary>
        public void CloseCellControl(StopEditReason reason)
        {
            // Only the first reason after CellEditControl's reset is kept. Later calls still stop
            // the loop but leave the reason unchanged.
            if (this.stopEditReason.Equals(StopEditReason.Undefined))
            {
                this.stopEditReason = reason;
            }

            this.StopModal();
        }

        /// <summary>
        /// Причина окончательного завершения редактирования ячейки
        /// </summary>
        public StopEditReason StopEditReason 
        {
            get { return this.stopEditReason; }
            // Unlike CloseCellControl, the setter overwrites whatever reason is already stored.
            set { this.stopEditReason = value; }
        }

        /// <summary>
        /// Разрешена навигация при запуске редактирования в случае ошибок валидации
        /// </summary>
        public bool AllowNavigation
        {
            get { return this.allowNavigation; }
        }

        /// <summary>
        /// Retrieves the specified service and returns an instance of it.
        /// </summary>
        public object GetService(System.Type serviceType)
        {
            // Only the two editor-service interfaces are answered, both with this instance; any
            // other type, ITypeDescriptorContext included, yields null.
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
        /// Indicates whether a component is in the process of changing
        /// </summary>
        public bool OnComponentChanging()
        {
            return false;
        }

        /// <summary>
        /// Indicates that a component has been changed
        /// </summary>
        public void OnComponentChanged()
        {
            // A change reported by the editor closes any open dropdown.
            this.CloseDropDown();
        }

        /// <summary>
        /// Container in which the component is sited
        /// </summary>
        public IContainer Container 
        {
            get { return null; }
        }

        /// <summary>
        /// An object that represents the value being edited
        /// </summary>
        public object Instance
        {
            get 
            {
                // Null when there is no field or the field has no data accessor.
                if (field == null || field.DataAccessor == null)
                {
                    return null;
                }

                return field.DataAccessor.DataObject; 
            }
        }

        /// <summary>
        /// The member being examined
        /// </summary>
        public PropertyDescriptor PropertyDescriptor
        {
            // A new CustomProperty wrapping the field is built on every read, and the field may be
            // null.
            get { return new CustomProperty(field); }
        }

        /// <summary>
        /// Only sets the flag. The loop sees it on its next pass, after at most one DoEvents and
        /// one short wait.
        /// </summary>
        internal void StopModal()
        {
            this.endModal = true;
        }

        internal void ProcessModal(Control control)
        {
            // Reset so a StopModal left over from an earlier loop does not end this one at once.
            this.endModal = false;
            while (!endModal && parent != null && !parent.IsDisposed && !control.IsDisposed && control.Visible)
            {
                // Messages are handled here, so event handlers, including the ones that call
                // StopModal or close the holder, run inside this loop.
                Application.DoEvents();
                // Waits at most 10 milliseconds between passes so the loop does not spin
                // continuously; the return value is ignored.
                MsgWaitForMultipleObjectsEx(0, IntPtr.Zero, 10, 255, 4);
            }
        }
    }
}
