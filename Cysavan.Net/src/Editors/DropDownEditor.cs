/*
 * Shows a value editor as a borderless, owner-drawn list inside a drop-down and returns the item
 * the user commits. EditValue builds the list and asks the subclass's Populate to fill it, which
 * may also change the text alignment. It then sizes the list to its items and the editing cell and
 * hands it to the editor service. A mouse click or Enter runs the subclass's EndEdit to turn the
 * selection into the result. Escape, and Tab when the grid allows navigation, close without
 * changing the value, and with a grid editing service present each closing path records why
 * editing stopped.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Cysavan.Net.Data;
using Cysavan.Net.Internal.EditInPlace;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Editors
{
    public abstract class DropDownEditor : UITypeEditorEx
    {
        protected DropDownEditor()
        {
        }

        /// <summary>
        /// Returns value unchanged when no IWindowsFormsEditorService is available or when the
        /// drop-down closes without a click or Enter; otherwise returns EndEdit's result. newValue
        /// is captured by the event handlers below and read once DropDownControl returns.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var newValue = value;
            PreviewKeyDownEventHandler onPreviewKeyDown = null;

            var gridService = provider.GetService(typeof(IGridEditorService)) as IGridEditorService;
            var edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            bool isRtl = false;
            if (edSvc != null)
            {
                // Right-to-left is read only from the concrete WindowsFormsEditorService; any
                // other service implementation leaves text left-to-right.
                if (edSvc is WindowsFormsEditorService)
                {
                    isRtl = ((WindowsFormsEditorService)edSvc).IsRtl;
                }
                using (var listBox = new ListBoxEx())
                {
                    var alignment = ContentAlignment.MiddleCenter;
                    // Starts from MiddleCenter; for a cell with a column, the column's cell text
                    // alignment wins and its caption alignment is the fallback. Populate can still
                    // replace the result through the ref parameter.
                    if (EditingCell != null)
                    {
                        alignment = EditingCell.Column == null
                            ? alignment
                            : EditingCell.Column.Appearance.CellTextAlignment
                              ?? EditingCell.Column.Appearance.CaptionTextAlignment;
                    }
                    Populate(listBox, value, ref alignment);

                    // Height fits every item without scrolling, e.g. 6 items of 15 px give 90 px;
                    // an empty list gives 0.
                    int optimalHeight = listBox.ItemHeight * listBox.Items.Count;
                    int optimalWidth = 0;
                    // Width is the widest item text rounded up, e.g. a measured 41.3 px becomes
                    // 42.
                    using (var g = listBox.CreateGraphics())
                    {
                        foreach (var item in listBox.Items)
                        {
                            var measure = g.MeasureString(item.ToString(), listBox.Font);
                            var width = (int)Math.Ceiling(measure.Width);
                            optimalWidth = Math.Max(optimalWidth, width);
                        }
                    }
                    // The list is never narrower than the visible cell, e.g. a widest item of 42
                    // px in a 120 px cell gives 120, and it takes the cell's background color.
                    if (EditingCell != null)
                    {
                        var bounds = EditingCell.VisibleBounds;
                        optimalWidth = Math.Max(bounds.Width, optimalWidth);
                        listBox.BackColor = EditingCell.Appearance.BackColor;
                    }

                    // Hot-tracks the item under the pointer so a click commits what is
                    // highlighted; the range check skips the negative index returned when the
                    // pointer is over no item.
                    listBox.MouseMove += (sender, e) =>
                    {
                        var index = listBox.IndexFromPoint(e.Location);
                        if (index >= 0 && index < listBox.Items.Count)
                        {
                            listBox.SelectedIndex = index;
                        }
                    };
                    listBox.MouseClick += (e, args) =>
                    {
                        newValue = EndEdit(listBox, value);
                        edSvc.CloseDropDown();
                        if (gridService != null)
                        {
                            gridService.StopEditReason = StopEditReason.SelectValue;
                        }
                    };
                    // Tab closes without calling EndEdit, so the value stays as it was, and it is
                    // ignored unless a grid service exists and allows navigation; Shift selects
                    // the backward reason.
                    listBox.PreviewKeyDown += onPreviewKeyDown ?? (onPreviewKeyDown = (sender, e) =>
                    {
                        switch (e.KeyCode)
                        {
                            case Keys.Tab:
                                if (gridService != null && gridService.AllowNavigation)
                                {
                                    edSvc.CloseDropDown();
                                    gridService.StopEditReason = e.Shift ? StopEditReason.ShiftTab : StopEditReason.Tab;
                                }
                                break;
                        }
                    });
                    // Enter commits the selection exactly like a click; Escape closes and leaves
                    // newValue at the incoming value. Both mark the key handled.
                    listBox.KeyDown += (sender, e) =>
                    {
                        switch (e.KeyCode)
                        {
                            case Keys.Return:
                                newValue = EndEdit(listBox, value);
                                edSvc.CloseDropDown();
                                e.Handled = true;
                                if (gridService != null)
                                {
                                    gridService.StopEditReason = StopEditReason.Enter;
                                }
                                break;
                            case Keys.Escape:
                                edSvc.CloseDropDown();
                                e.Handled = true;
                                if (gridService != null)
                                {
                                    gridService.StopEditReason = StopEditReason.Escape;
                                }
                                break;
                        }
                    };
                    // With a data field the chosen alignment is resolved against that field,
                    // otherwise from the value's type (a null type when value is null); the result
                    // is converted with the right-to-left flag for StringFormat.
                    var dataField = EditingCell != null ? EditingCell.DataField : null;
                    var strAlign = PaintHelper.ContentToStringAlignment(
                        dataField != null ? PaintHelper.AutoAlignment(alignment, dataField) : PaintHelper.AutoAlignment(value != null ? value.GetType() : null),
                        isRtl);
                    // Owner drawing applies that alignment to each item; the background is painted
                    // first, and the index check skips text for indices outside the list, such as
                    // -1.
                    listBox.DrawMode = DrawMode.OwnerDrawFixed;
                    listBox.DrawItem += (sender, e) =>
                    {
                        e.DrawBackground();
                        if (e.Index < 0 || e.Index >= listBox.Items.Count)
                        {
                            return;
                        }
                        using (Brush textBrush = new SolidBrush(e.ForeColor))
                        {
                            using (var sf = new StringFormat())
                            {
                                sf.Alignment = strAlign;
                                e.Graphics.DrawString(listBox.Items[e.Index].ToString(), e.Font, textBrush, e.Bounds, sf);
                            }
                        }
                    };

                    // Width has a 50 px floor. OptimalSize copies the final size so
                    // GetPreferredSize reports exactly this instead of the base list-box
                    // calculation.
                    listBox.ClientSize = new Size(Math.Max(50, optimalWidth), optimalHeight);
                    listBox.OptimalSize = listBox.ClientSize;
                    edSvc.DropDownControl(listBox);
                }
            }
            return newValue;
        }

        public override UITypeEditorEditStyle GetEditStyle(global::System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Fills the list from value and may change the alignment used for the item text.
        /// </summary>
        public abstract void Populate(ListBox listBox, object value, ref ContentAlignment alignment);

        /// <summary>
        /// Maps the list state to the value EditValue returns; invoked only on a mouse click or
        /// Enter.
        /// </summary>
        public abstract object EndEdit(ListBox listBox, object value);

        /// <summary>
        /// List box drawn double-buffered without a 3D edge, whose preferred size can be pinned.
        /// </summary>
        private class ListBoxEx : ListBox
        {
            private Size? optimalSize;

            public Size? OptimalSize
            {
                get { return optimalSize; }
                set { optimalSize = value; }
            }

            public ListBoxEx()
            {
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint,
                  true);
            }

            protected override CreateParams CreateParams
            {
                get
                {
                    // Adds the tool-window extended style and clears both edge styles, so the list
                    // shows no sunken border inside the drop-down.
                    const int WS_EX_TOOLWINDOW = 128;
                    const int WS_EX_WINDOWEDGE = 256;
                    const int WS_EX_CLIENTEDGE = 512;

                    var cp = base.CreateParams;
                    cp.ExStyle |= WS_EX_TOOLWINDOW;
                    cp.ExStyle &= (~WS_EX_WINDOWEDGE);
                    cp.ExStyle &= (~WS_EX_CLIENTEDGE);
                    return cp;
                }
            }

            public override Size GetPreferredSize(Size proposedSize)
            {
                // Falls back to the base calculation while OptimalSize is still null.
                return optimalSize != null ? optimalSize.Value : base.GetPreferredSize(proposedSize);
            }
        }
    }
}
