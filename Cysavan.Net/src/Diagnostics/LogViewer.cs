/*
 * Shows the messages raised through the static Logger in a grid, one top-level row per message,
 * with a severity icon, an optional details column, severity toggles and a regex text filter on a
 * toolbar. New messages and clears arrive through Logger events and are re-posted to the grid's
 * dispatcher when raised on another thread. When MaxRowCount is positive, a date-sorted list of
 * the top-level rows is kept so the oldest rows can be trimmed. Extended data attached to a
 * message is shown either as child rows built on first expansion (Hierarchical) or in a balloon
 * tooltip that hosts an Inspector (Tooltip). Any change to a toggle, the filter text or the
 * inspecting style calls grid.FilterRefresh, which runs OnFilterRow again on each row.
 */
using System;
using Cysavan.Net.Ui;
using Cysavan.Net.Data;
using Cysavan.Net.Threading;
using Cysavan.Net.Formats;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Internal;
using System.Collections.Generic;
using System.ComponentModel;
using Cysavan.Net.Internal.Licensing;
using System.Text.RegularExpressions;

namespace Cysavan.Net.Diagnostics
{
    /// <summary>
    /// Represents the UI component that displays logging messages
    /// </summary>
    [ToolboxBitmap(typeof(LogViewer), "logger_component.ico"), 
    LicenseProvider(typeof(DiagnosticsLicenseProvider)),
    Description(@"A thread-safe control to display log messages. Besides text messages, programmer may associate any object that can carry extended information with data.")]
    public class LogViewer : UserControl
    {
        #region Constants

        internal const string Severity = "severity";

        #endregion Constants

        #region Fields

        /// <summary>
        /// Result of license validation; null or an InvalidLicense strips the child controls in the
        /// constructor and makes OnPaintBackground draw a notice.
        /// </summary>
        private readonly License _license;
        /// <summary>
        /// Set only when the constructor attached the static Logger handlers, so Dispose detaches
        /// exactly what was attached.
        /// </summary>
        private readonly bool _subscribed;
        /// <summary>
        /// Balloon tooltip that hosts an Inspector for the Details cell; active only when
        /// InspectingStyle is Tooltip.
        /// </summary>
        private readonly Ui.ToolTip _tooltip;
        /// <summary>
        /// True while OnNewMessage adds a row, so expansion events raised during the add do not
        /// populate child rows.
        /// </summary>
        private bool _addingNewMessage;
        private string _dateFormat;
        /// <summary>
        /// The tbFilter text with "&lt;" and "&gt;" rewritten into regex classes; OnFilterRow
        /// prefixes it with "^". Null until the filter first changes.
        /// </summary>
        private string _filterPattern;
        private InspectingStyle _inspectingStyle;
        /// <summary>
        /// Zero or negative means no limit. A positive value keeps _sortedRows alive and trims the
        /// grid to this many top-level rows.
        /// </summary>
        private long _maxRowCount;
        /// <summary>
        /// Top-level rows ordered oldest first, used to find the rows to trim; null whenever
        /// MaxRowCount is not positive.
        /// </summary>
        private List<Row> _sortedRows;
        /// <summary>
        /// Plain WinForms tooltip that only carries the toolbar hints.
        /// </summary>
        private readonly global::System.Windows.Forms.ToolTip _toolTip1;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlToolbar;
        private Cysavan.Net.Ui.Grid grid;
        private System.Windows.Forms.CheckBox cbInfo;
        private System.Windows.Forms.CheckBox cbWarning;
        private System.Windows.Forms.CheckBox cbError;
        private System.Windows.Forms.CheckBox cbFatal;
        private System.Windows.Forms.CheckBox cbDebug;
        private System.Windows.Forms.TextBox tbFilter;
        private System.Windows.Forms.Button btnInspector;
        private System.Windows.Forms.CheckBox cbToLast;
        private System.Windows.Forms.Button btnSave;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new LogViewer.
        /// </summary>
        public LogViewer()
        {
            // Must run first, because every later step reads grid, tbFilter or the toolbar
            // controls that it creates.
            this.InitializeComponent();
            // The license is validated against the Inspector type, not LogViewer.
            this._license = LicenseManager.Validate(typeof(Inspector), this);
            // This container owns both tooltips and is disposed in Dispose, which frees them with
            // the control.
            this.components = new System.ComponentModel.Container();
            this._tooltip = new Ui.ToolTip(this.components)
            {
                IsBalloon = true
            };

            this.grid.Hierarchy.EnableHierarchicalLines = false;
            this.grid.Navigation.JumpToFirstChildOnKeyLeft = true;
            this.grid.Navigation.JumpToLastChildOnKeyRight = true;
            this.grid.Appearance.VerticalLines = true;
            // Turning editing off here makes Readonly read true by default.
            this.grid.EditInPlace.Enabled = false;

            // Header level 0 describes the message rows. The column ids "DateTime", "Severity",
            // "Details" and "Message" are looked up by name in the paint, click, filter and
            // property code below.
            Ui.Header temp = new Ui.Header();
            temp.Add(new Column("DateTime", "Date", 70, ContentAlignment.MiddleCenter));
            temp.Add(new Column("Severity", "Severity", 35, ContentAlignment.MiddleCenter));
            temp.Add(new Column("Details", string.Empty, 20, ContentAlignment.MiddleCenter));
            temp.Add(new Column("Message", "Message", 600, ContentAlignment.MiddleLeft));
            this.grid.Headers.Add(temp);

            temp["Details"].CaptionImage = Resources.view;
            temp["Details"].Appearance.CaptionImageSettings.Alignment = ContentAlignment.MiddleCenter;

            // Must come after the header is added, since the DateFormat setter indexes
            // Headers[0]["DateTime"].
            this.DateFormat = "HH:mm:ss.fff";

            // Starting value only; the InspectingStyle assignment near the end of the constructor
            // overrides it.
            this.grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;
            this.grid.RowSelector.Visible = true;

            this.grid.RowExpansionChanged += OnRowExpansionChanged;

            // Decides per row whether an expansion button is drawn. A top-level row gets one in
            // Hierarchical style when its LogMessage carries a DataObject. A child row gets one
            // when its accessor is a navigable InspectedObject or its data is an
            // InspectedCollection.
            this.grid.PaintHierarchy += (sender, e) =>
            {
                bool hit = false;
                if (e.Row is Row && e.Row.Level == 0)
                {
                    if (e.Row is Row && this._inspectingStyle == Diagnostics.InspectingStyle.Hierarchical)
                    {
                        LogMessage lm = e.Row is Row ? e.Row.DataObject as LogMessage : null;
                        if (lm != null && lm.DataObject != null)
                        {
                            hit = true;
                        }
                    }
                }

                else if (e.Row is Row)
                {
                    InspectedObject io = e.Row is Row ? e.Row.DataAccessor as InspectedObject : null;
                    if (io is InspectedObject && io.CanNavigate)
                    {
                        hit = true;
                    }

                    else
                    {
                        InspectedCollection ic = e.Row is Row ? e.Row.DataObject as InspectedCollection : null;
                        hit = ic is InspectedCollection;
                    }
                }

                if (hit)
                {
                    e.Parts |= PaintPart.ExpansionButton;
                }

                else
                {
                    // Clears the ExpansionButton bit: if the bit is set, the XOR drops it and the
                    // AND keeps the rest (Text|Button gives Text); if it is clear, the XOR adds it
                    // but the AND with the original removes it again.
                    e.Parts &= e.Parts ^ PaintPart.ExpansionButton;
                }
            };
            // On entering a Details cell that holds a value, the hosted tooltip is anchored to the
            // cell's top-right corner with the cell as its hover region, and then disabled and
            // re-enabled.
            this.grid.CellEnter += (sender, e) =>
            {
                if (e.Cell is Cell && e.Cell.Row is Row && e.Cell.Column is Column && e.Cell.Column.Id == "Details" && e.Cell.Value is object)
                {
                    Rectangle bounds = e.Cell.VisibleBounds;
                    if (bounds.Height > 0 && bounds.Width > 0)
                    {
                        this._tooltip[this.grid].Location = new Point(bounds.Right, bounds.Top);
                        this._tooltip[this.grid].Region = bounds;
                        this._tooltip[this.grid].Enabled = false;
                        this._tooltip[this.grid].Enabled = true;
                    }
                }
            };
            // Clicking a Details cell opens a separate non-modal InspectorForm on that cell's
            // value; each click creates a new form.
            this.grid.CellClicked += (sender, e) =>
            {
                if (e.Cell is Cell && e.Cell.Row is Row && e.Cell.Column is Column && e.Cell.Column.Id == "Details" && e.Cell.Value is object)
                {
                    InspectorForm form = new InspectorForm();
                    form.Inspect(e.Cell.Value);
                    form.Visible = true;
                }
            };
            // Shows the hand cursor only over Details cells that have a value, which are the cells
            // that CellClicked acts on.
            this.grid.MouseMove += (sender, e) =>
            {
                if (grid.HitTest(e.Location) == HitTestInfo.Cell)
                {
                    Cell cell = grid.HitTests.CellTest(e.Location);
                    if (cell is Cell && cell.Row is Row && cell.Column is Column && cell.Column.Id == "Details" && cell.Value is object)
                    {
                        Cursor.Current = Cursors.Hand;
                    }
                }
            };
            // Only top-level message rows are restyled; child rows use the second header and paint
            // normally.
            this.grid.PaintCell += (sender, e) =>
            {
                if (e.Cell.Row is Row && e.Cell.Column is Column)
                {
                    if (e.Cell.Row.Level == 0)
                    {
                        if (e.Cell.Column.Id == "Severity")
                        {
                            Image image = null;
                            // The cell value is unboxed as Severity, so it must hold a Severity. A
                            // value matching none of the cases leaves the image null.
                            switch ((Severity)e.Cell.Value)
                            {
                                case Diagnostics.Severity.Debug: image = Resources.icon_debug; break;
                                case Diagnostics.Severity.Info: image = Resources.about; break;
                                case Diagnostics.Severity.Warning: image = Resources.icon_warning2; break;
                                case Diagnostics.Severity.Error: image = Resources.icon_error; break;
                                case Diagnostics.Severity.Fatal: image = Resources.icon_delete; break;
                            }

                            e.Image = image;
                            e.ImageSettings.Alignment = ContentAlignment.MiddleCenter;
                            // Same bit-clearing trick as in PaintHierarchy, here removing Text so
                            // that only the icon is drawn.
                            e.Parts &= e.Parts ^ PaintPart.Text;
                        }

                        if (e.Cell.Column.Id == "Details")
                        {
                            e.Image = e.Cell.Value is object ? Resources.view : null;
                            e.ImageSettings.Alignment = ContentAlignment.MiddleCenter;
                            e.Parts &= e.Parts ^ PaintPart.Text;
                        }
                    }
                }
            };
            // OnFilterRow returns true for rows to hide; for example, a Debug row returns true
            // when cbDebug is unchecked.
            this.grid.Filter = new Ui.Filter(OnFilterRow);

            // Logger events are static, so they hold a reference to this control until Dispose
            // removes the handlers.
            if (!this.DesignMode)
            {
                Logger.ClearMessages += OnClearMessages;
                Logger.NewMessage += OnNewMessage;
                this._subscribed = true;
            }

            // The Inspector lives inside the tooltip with its own toolbar off. The tooltip stays
            // disabled until CellEnter enables it for a Details cell.
            Inspector inspector = new Inspector();
            inspector.IsToolbarEnabled = false;

            this._tooltip[this.grid].CustomControl = inspector;
            this._tooltip[this.grid].Enabled = false;
            this._tooltip.Resizable = true;
            this._tooltip.KeepVisibleOverTooltip = true;
            this._tooltip.Orientation = ContentAlignment.TopRight;
            // AutoSize is off, so the popup keeps the inspector's initial size unless the user
            // resizes it.
            this._tooltip.TooltipSize = inspector.Size;
            this._tooltip.AutoSize = false;
            this._tooltip.CloseButton = true;
            this._tooltip.TitleIcon = Resources.icon_gears;
            this._tooltip.MoveVisibleTooltip = true;
            this._tooltip.Popup += this.OnTooltipPopup;
            // Runs after _tooltip exists because the setter writes _tooltip.Active. In
            // Hierarchical style it also adds the second header level.
            this.InspectingStyle = InspectingStyle.Hierarchical;
            // Hides both the inspector button and the Details column until a caller enables them.
            this.DisplayInspector = false;

            _toolTip1 = new global::System.Windows.Forms.ToolTip(this.components);
            _toolTip1.IsBalloon = true;
            _toolTip1.AutoPopDelay = 10000;
            _toolTip1.SetToolTip(this.btnSave, "Save all log messages in XML file.");
            _toolTip1.SetToolTip(this.cbToLast, "Scroll all log messages to the last one when displaying.");
            _toolTip1.SetToolTip(this.cbInfo, "Display information log messages.");
            _toolTip1.SetToolTip(this.cbDebug, "Display debugging log messages.");
            _toolTip1.SetToolTip(this.cbWarning, "Display warning log messages.");
            _toolTip1.SetToolTip(this.cbError, "Display error log messages.");
            _toolTip1.SetToolTip(this.cbFatal, "Display fatal error log messages.");
            _toolTip1.SetToolTip(this.btnInspector, "Launch the @Inspector application.");

            // Without a valid license, every child control is removed, leaving the background
            // notice drawn by OnPaintBackground.
            if (this._license is null || this._license.GetType() == typeof(InvalidLicense))
            {
                this.Controls.Clear();
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Returns grid control
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Grid Grid
        {
            get { return this.grid; }
        }

        /// <summary>
        /// Enables or disables displaying of @Inspector
        /// </summary>
        [Category("Logger behavior"), Description("Specifies whether the .Net Logger can invoke the .Net Inspector")]
        public bool DisplayInspector
        {
            // The getter reads WinForms Visible, which also reports false while a parent is
            // hidden, so it can differ from the last value set.
            get { return this.btnInspector.Visible; }
            set
            {
                this.btnInspector.Visible = value;
                // The Details column on header level 0 is shown or hidden together with the
                // button.
                this.grid.Headers[0]["Details"].Visible = value;
            }
        }


        /// <summary>
        /// Gets or sets whether toolbar should be displayed
        /// </summary>
        [Category("Logger behavior"), Description("Specifies whether the toolbar should be displayed")]
        public bool DisplayToolbar
        {
            get
            {
                // Like DisplayInspector, this also reports false while the control itself is not
                // shown.
                return this.pnlToolbar.Visible;
            }
            set
            {
                this.pnlToolbar.Visible = value;
            }
        }

        /// <summary>
        /// Specifies the way how extended information will be inspected
        /// </summary>
        /// <remarks>If <see cref="InspectingStyle"/> is set to Hierarchical, then tooltips are disabled</remarks>
        [Category("Logger behavior"), Description("Specifies how the Logger should display extended information")]
        public InspectingStyle InspectingStyle
        {
            get { return this._inspectingStyle; }
            set
            {
                this._inspectingStyle = value;
                // The tooltip reacts only in Tooltip style; other styles leave it inactive.
                this._tooltip.Active = this._inspectingStyle == Diagnostics.InspectingStyle.Tooltip;
                // In Hierarchical style, buttons appear only on rows that have children; every
                // other style hides them entirely.
                this.grid.Hierarchy.ButtonBehaviour = this._inspectingStyle == Diagnostics.InspectingStyle.Hierarchical
                                                      ? ExpansionButtonBehaviour.HideWhenNoChildren
                                                      : ExpansionButtonBehaviour.HideAlways;
                if (this._inspectingStyle == Diagnostics.InspectingStyle.Hierarchical)
                {
                    // Header level 1 (from BuildHeader) lays out child rows. It is added once, and
                    // removed when leaving Hierarchical style.
                    if (this.grid.Headers.Count == 1)
                    {
                        this.grid.Headers.Add(BuildHeader());
                    }
                }

                else
                {
                    if (this.grid.Headers.Count > 1)
                    {
                        this.grid.Headers.RemoveAt(1);
                    }
                }
                // Needed because OnFilterRow hides every child row unless the style is
                // Hierarchical.
                this.grid.FilterRefresh();
            }
        }

        /// <summary>
        /// Specifies how many <see cref="LogMessage"/>s can be displayed
        /// </summary>
        /// <remarks>If <see cref="MaxRowCount"/> is set to a positive value, then the oldest <see cref="LogMessage"/>s will be removed.</remarks>
        [Category("Logger behavior"), Description("Specifies how many rows can be displayed in the Logger")]
        public long MaxRowCount
        {
            get { return this._maxRowCount; }
            set
            {
                // Assigning the current value again does nothing, so no rebuild or trim happens.
                if (this._maxRowCount != value)
                {
                    this._maxRowCount = value;
                    if (this._maxRowCount > 0)
                    {
                        // Builds the list only when it is null; when one positive limit replaces
                        // another, the existing list is reused.
                        this.BuildSortedRows();

                        if (this._maxRowCount > 0 && this._maxRowCount < this._sortedRows.Count)
                        {
                            // Example: 10 rows with the limit set to 4 gives count 6, so the six
                            // oldest rows leave the grid and the list, and the four newest remain.
                            long count = this._sortedRows.Count - value;
                            if (count > 0)
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    this._sortedRows[i].Remove();
                                }
                                this._sortedRows.RemoveRange(0, (int)count);
                            }
                        }
                    }
                    else
                    {
                        // Zero or negative turns trimming off by dropping the list; rows already
                        // removed are not restored.
                        this._sortedRows = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets date format used by converter
        /// </summary>
        /// <remarks>
        /// <para>See C#/VB.Net Specification of Custom Date and Time Format Strings</para>
        /// <para>This property maintains the exactly same functionality as <see cref="Column.Format"/></para>
        /// <para>Default value is "HH:mm:ss.fff"</para>
        /// </remarks>
        [Category("Logger behavior"), Description(@"Date format. Default value is ""HH:mm:ss.fff"""), DefaultValue("HH:mm:ss.fff")]
        public string DateFormat
        {
            get { return this._dateFormat; }
            set
            {
                this._dateFormat = value;
                // A null or empty format clears the column's Format instead of building a
                // StringFormat from it.
                this.grid.Headers[0]["DateTime"].Format = !string.IsNullOrEmpty(value) ? new Formats.StringFormat(value) : null;
            }
        }

        /// <summary>
        /// Gets or sets filter
        /// </summary>
        /// <remarks>
        /// <para>Filter supports wildcard end &lt;, &gt;</para>
        /// <para>If you need to display messages that begin with "Message", then type "^Message.*"</para>
        /// <para>For other samples and syntax, see Regular Expression Elements topic on MSDN</para>
        /// <para>Default value is "*"</para> 
        /// </remarks>
        [Category("Logger behavior"), Description(@"The filter. Default value is ""*"""), DefaultValue(@"*")]
        public string Filter
        {
            get { return this.tbFilter.Text; }
            set
            {
                // Setting the text raises TextChanged on the box, which reaches OnFilterChanged
                // and refilters.
                this.tbFilter.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets whether messages with <see cref="Severity.Info"/> severity should be shown
        /// </summary>
        [Category("Logger behavior"), Description(@"Specifies whether messages with 'Info' severity should be displayed."), DefaultValue(true)]
        public bool ShowInfo
        {
            // Each Show* property is backed by a toolbar checkbox, whose CheckedChanged event
            // refilters through OnFilterChanged.
            get { return this.cbInfo.Checked; }
            set { this.cbInfo.Checked = value; }
        }

        /// <summary>
        /// Gets or sets whether messages with <see cref="Severity.Debug"/> severity should be shown
        /// </summary>
        [Category("Logger behavior"), Description(@"Specifies whether messages with 'Debug' severity should be displayed."), DefaultValue(true)]
        public bool ShowDebug
        {
            get { return this.cbDebug.Checked; }
            set { this.cbDebug.Checked = value; }
        }

        /// <summary>
        /// Gets or sets whether messages with <see cref="Severity.Warning"/> severity should be shown
        /// </summary>
        [Category("Logger behavior"), Description(@"Specifies whether messages with 'Warning' severity should be displayed."), DefaultValue(true)]
        public bool ShowWarning
        {
            get { return this.cbWarning.Checked; }
            set { this.cbWarning.Checked = value; }
        }

        /// <summary>
        /// Gets or sets whether messages with <see cref="Severity.Error"/> severity should be shown
        /// </summary>
        [Category("Logger behavior"), Description(@"Specifies whether messages with 'Error' severity should be displayed."), DefaultValue(true)]
        public bool ShowError
        {
            get { return this.cbError.Checked; }
            set { this.cbError.Checked = value; }
        }

        /// <summary>
        /// Gets or sets whether messages with <see cref="Severity.Fatal"/> severity should be shown
        /// </summary>
        [Category("Logger behavior"), Description(@"Specifies whether messages with 'Fatal' severity should be displayed."), DefaultValue(true)]
        public bool ShowFatal
        {
            get { return this.cbFatal.Checked; }
            set { this.cbFatal.Checked = value; }
        }

        /// <summary>
        /// Specifies header appearance
        /// </summary>
        [Category("Logger behavior"), Description(@"Specifies header appearance.")]
        public Ui.Appearance HeaderAppearance
        {
            // These appearance properties affect only header level 0, the message rows; child rows
            // keep the styling from BuildHeader.
            get { return this.grid.Headers[0].Appearance.ColumnPanel; }
        }

        /// <summary>
        /// Specifies appearance of even rows
        /// </summary>
        [Category("Logger behavior"), Description(@"Specifies appearance of even rows.")]
        public Ui.Appearance EvenRowsAppearance
        {
            get { return this.grid.Headers[0].Appearance.EvenRows; }
        }

        /// <summary>
        /// Specifies appearance of odd rows
        /// </summary>
        [Category("Logger behavior"), Description(@"Specifies appearance of odd rows.")]
        public Ui.Appearance OddRowsAppearance
        {
            get { return this.grid.Headers[0].Appearance.OddRows; }
        }

        /// <summary>
        /// Gets or sets whether the logger can modify extended data.
        /// </summary>
        /// <remarks>
        /// <para>If <see cref="Readonly"/> is set to <b>True</b>, then the underlying objects will not be modified</para>
        /// <para>If <see cref="Readonly"/> is set to <b>False</b>, then the underlying objects <i>can</i> be modified</para>
        /// <para>Default value is <b>True</b></para>
        /// </remarks>
        [Category("Logger behavior"), Description(@"Specifies whether the logger can modify extended data."), DefaultValue(true)]
        public bool Readonly
        {
            // Inverse of grid in-place editing, so Readonly false lets cells be edited.
            get { return !this.grid.EditInPlace.Enabled; }
            set { this.grid.EditInPlace.Enabled = !value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Fills child rows the first time a row expands in Hierarchical style; the ChildrenCount
        /// check skips rows that are already filled. The three cases are a message row, an
        /// inspected field and a collection item.
        /// </summary>
        private void OnRowExpansionChanged(object sender, GridRowEventArgs e)
        {
            if (!this._addingNewMessage)
            {
                if (this._inspectingStyle == Diagnostics.InspectingStyle.Hierarchical)
                {
                    if (e.Row is Row && e.Row.node.ChildrenCount == 0)
                    {
                        // For a top-level row, the message's DataObject is split into one
                        // InspectedObject child per field of the accessor that DataHelper chooses.
                        LogMessage logMessage = e.Row is Row ? e.Row.DataObject as LogMessage : null;
                        if (logMessage is LogMessage && logMessage.DataObject is object)
                        {
                            IDataAccessor da = DataHelper.SelectAccessor(logMessage.DataObject);
                            if (da is IDataAccessor)
                            {
                                foreach (IDataField field in da)
                                {
                                    InspectedObject io = new InspectedObject(field, null, null, null);
                                    e.Row.Add(io);
                                }
                            }
                        }

                        {
                            InspectedObject io = e.Row is Row ? e.Row.DataAccessor as InspectedObject : null;
                            if (io is InspectedObject && !io.PopulatedWithChildren)
                            {
                                // The flag is set before filling, so a second expansion of this
                                // InspectedObject adds nothing.
                                io.PopulatedWithChildren = true;
                                System.Collections.IEnumerable enumerable = io.UnderlyingField.Value as System.Collections.IEnumerable;
                                // An enumerable value becomes one InspectedCollection child per
                                // item. A string value also counts as IEnumerable, so it yields
                                // one child per character.
                                if (enumerable is System.Collections.IEnumerable)
                                {
                                    int index = 0;
                                    IDataField indexerField = e.Row.DataAccessor["ItemName"];
                                    // The parent's ItemName becomes the prefix of each item. For
                                    // prefix "Items" with values a and b, the children are (Items,
                                    // 0, a) and (Items, 1, b).
                                    string prefix = indexerField is IDataField && indexerField.Value is object ? indexerField.Value.ToString() : string.Empty;

                                    foreach (object value in enumerable)
                                    {
                                        InspectedCollection v = new InspectedCollection(prefix, index++, value);
                                        e.Row.Add((object)v);
                                    }
                                    // Only this branch repaints the grid explicitly after adding
                                    // children.
                                    e.Grid.Invalidate(false);
                                }
                                else
                                {
                                    // A value that is not enumerable is expanded into its fields
                                    // only if GetNavigableObject returns an object for this row.
                                    object value = GetNavigableObject(e.Row);
                                    IDataAccessor da = value is object ? DataHelper.SelectAccessor(value) : null;
                                    if (da is IDataAccessor)
                                    {
                                        foreach (IDataField field in da)
                                        {
                                            InspectedObject inspObj = new InspectedObject(field, null, null, null);
                                            e.Row.Add(inspObj);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                InspectedCollection ic = e.Row is Row ? e.Row.DataObject as InspectedCollection : null;
                                if (ic is InspectedCollection && !ic.Expanded)
                                {
                                    // Marking the collection item Expanded keeps its fields from
                                    // being added twice.
                                    ic.Expanded = true;
                                    if (ic.Accessor is IDataAccessor)
                                    {
                                        foreach (IDataField field in ic.Accessor)
                                        {
                                            InspectedObject inspObj = new InspectedObject(field, null, null, null);
                                            e.Row.Add(inspObj);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inspects the cell under the current mouse position, converted from screen to grid
        /// coordinates. The title is the value's runtime type name.
        /// </summary>
        private void OnTooltipPopup(object sender, Ui.ToolTip.TooltipPopupEventArgs e)
        {
            Inspector inspector = e.CustomControl as Inspector;
            Cell cell = this.grid.HitTests.CellTest(this.grid.PointToClient(Cursor.Position));
            if (inspector is Inspector && cell is Cell && cell.Row is Row && cell.Column is Column && cell.Value is object)
            {
                object value = cell.Value;
                inspector.Inspect(value);
                e.TitleText = value is object ? value.GetType().ToString() : string.Empty;
            }
            else
            {
                // Cancelling suppresses the popup when there is no Inspector or the cell under the
                // cursor holds no value.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Logger may raise this on any thread. When the dispatcher reports that synchronization is
        /// needed, the same call is queued to it, and that queued call takes the else branch.
        /// </summary>
        private void OnNewMessage(object sender, LogMessageEventArgs e)
        {
            if (this.grid._impl._dispatcher.SynchronizationRequired)
            {
                this.grid._impl._dispatcher.Dispatch(new DelegateTask(() => this.OnNewMessage(sender, e)));
            }
            else
            {
                this._addingNewMessage = true;
                // The flag is raised around this add so that OnRowExpansionChanged ignores
                // expansion events fired while the row is inserted.
                Row row = this.grid.Rows.Add(e.Message);

                if (this._sortedRows is List<Row>)
                {
                    // The new row is appended at the end, as the newest. Example: with a limit of
                    // 3 and a fourth row appended, count is 1, so the single oldest row is
                    // removed.
                    this._sortedRows.Add(row);
                    if (this._sortedRows.Count > this._maxRowCount)
                    {
                        long count = this._sortedRows.Count - this._maxRowCount;
                        for (int i = 0; i < count; i++)
                        {
                            this._sortedRows[i].Remove();
                        }
                        this._sortedRows.RemoveRange(0, (int)count);
                    }
                }

                if (this.cbToLast.Checked)
                {
                    // Scrolls to the new row only while the "to last" toggle is checked; it starts
                    // checked.
                    row.EnsureVisible();
                }
                this._addingNewMessage = false;
            }
        }

        /// <summary>
        /// Marshalled the same way as OnNewMessage. The list is emptied rather than set to null, so
        /// trimming keeps working after a clear.
        /// </summary>
        private void OnClearMessages(object sender, EventArgs e)
        {
            if (this.grid._impl._dispatcher.SynchronizationRequired)
            {
                this.grid._impl._dispatcher.Dispatch(new DelegateTask(() => this.OnClearMessages(sender, e)));
            }
            else
            {
                this.grid.Rows.Clear();
                if (this._sortedRows is List<Row>)
                {
                    this._sortedRows.Clear();
                }
            }
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Opens an empty InspectorForm with this control as its owner window.
        /// </summary>
        private void btnInspector_Click(object sender, EventArgs e)
        {
            Form form = new InspectorForm();
            form.Show(this);
        }

        /// <summary>
        /// Shared by the filter box and all five severity checkboxes.
        /// </summary>
        private void OnFilterChanged(object sender, EventArgs e)
        {
            this._filterPattern = this.tbFilter.Text;
            // "<" becomes \S* and ">" becomes \s*; all other regex syntax passes through. Example:
            // "<err" becomes "^\S*err", which matches "Error: disk" but not "Disk error", because
            // \S* cannot cross the space.
            this._filterPattern = this._filterPattern.Replace("<", @"\S*");
            this._filterPattern = this._filterPattern.Replace(">", @"\s*");
            this.grid.FilterRefresh();
        }

        /// <summary>
        /// Top-level rows are hidden by their severity toggle first, then by the text pattern.
        /// Child rows are hidden unless the style is Hierarchical.
        /// </summary>
        private bool OnFilterRow(Row row)
        {
            bool filtered = false;
            if (row.Level == 0)
            {
                Severity severity = (Severity)row["Severity"].Value;
                switch (severity)
                {
                    case Diagnostics.Severity.Debug: filtered = !this.cbDebug.Checked; break;
                    case Diagnostics.Severity.Info: filtered = !this.cbInfo.Checked; break;
                    case Diagnostics.Severity.Warning: filtered = !this.cbWarning.Checked; break;
                    case Diagnostics.Severity.Error: filtered = !this.cbError.Checked; break;
                    case Diagnostics.Severity.Fatal: filtered = !this.cbFatal.Checked; break;
                }

                // The default text "<" matches every message, because \S* may match nothing.
                // Before the first change _filterPattern is null, and "^" + null is "^", which
                // also matches everything.
                if (!filtered && !string.IsNullOrEmpty(this.tbFilter.Text))
                {
                    try
                    {
                        string text = (string)row["Message"].Value;
                        // The match is anchored at the start of the message and ignores case.
                        // Singleline lets "." match newlines, so a pattern can span multi-line
                        // messages.
                        filtered = !Regex.IsMatch(text, @"^" + _filterPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    }
                    catch
                    {
                        // An invalid pattern, a null message or a non-string value throws here,
                        // and the row is then shown rather than hidden.
                        filtered = false;
                    }
                }
            }
            else
            {
                filtered = this._inspectingStyle != Diagnostics.InspectingStyle.Hierarchical;
            }
            return filtered;
        }
        
        /// <summary>
        /// Builds the list only if it is missing, from every entry in grid.Nodes, sorted by
        /// LogMessage.DateTime ascending so that index 0 is the oldest row.
        /// </summary>
        private void BuildSortedRows()
        {
            if (this._sortedRows is null)
            {
                this._sortedRows = new List<Row>();
                foreach (Row row in this.grid.Nodes)
                {
                    this._sortedRows.Add(row);
                }
                this._sortedRows.Sort(delegate(Row x, Row y)
                {
                    int result = 0;
                    LogMessage lx = x.DataObject as LogMessage;
                    LogMessage ly = y.DataObject as LogMessage;
                    if (lx is LogMessage && ly is LogMessage)
                    {
                        // Rows without a LogMessage, and messages with equal timestamps, compare
                        // as equal; List.Sort is unstable, so their relative order is not kept.
                        result = lx.DateTime == ly.DateTime ? 0 : lx.DateTime < ly.DateTime ? -1 : 1;
                    }
                    return result;
                });
            }
        }

        /// <summary>
        /// Builds the hidden header level 1 used by child rows. Its "ItemName" id is read in
        /// OnRowExpansionChanged for collection prefixes.
        /// </summary>
        private static Header BuildHeader()
        {
            Header header = new Header();
            header.Visible = false;
            header.Add(new Column("ItemName", "ItemName", 100, ContentAlignment.MiddleCenter));
            header.Add(new Column("ItemComment", "Comment", 150, ContentAlignment.MiddleCenter));
            header.Add(new Column("ItemValue", "Value", 150, ContentAlignment.MiddleCenter));

            header["ItemName"].SortDirection = SortDirection.Ascending;
            header["ItemName"].Appearance.CellTextAlignment = ContentAlignment.MiddleLeft;
            header["ItemComment"].Appearance.CellTextAlignment = ContentAlignment.MiddleLeft;
            header["ItemValue"].Appearance.CellTextAlignment = ContentAlignment.MiddleLeft;
            header["ItemComment"].Sortable = false;
            // Only the comment column is marked editable; editing is possible at all only while
            // Readonly is false.
            header["ItemComment"].Editable = true;

            header.Appearance.EvenRows = new Ui.Appearance(Color.Black, Color.AliceBlue, true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);
            header.Appearance.OddRows = new Ui.Appearance(Color.Black, Color.AliceBlue, true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);
            return header;
        }

        /// <summary>
        /// Returns the value of an InspectedObject that is navigable but not expandable, or else
        /// the DataObject of an InspectedCollection row, or else null.
        /// </summary>
        private static object GetNavigableObject(Row row)
        {
            object result = null;
            InspectedObject inspObj = row is Row ? row.DataAccessor as InspectedObject : null;
            if (inspObj is InspectedObject && inspObj.CanNavigate && !inspObj.CanExpand)
            {
                object value = inspObj.Value;
                if (value is object)
                {
                    result = inspObj.Value;
                }
            }

            else
            {
                InspectedCollection insCol = row is Row ? row.DataObject as InspectedCollection : null;
                if (insCol is InspectedCollection)
                {
                    result = insCol.DataObject;
                }
            }
            return result;
        }

        /// <summary>
        /// Without a valid license, the whole control is repainted on resize so the centered notice
        /// follows the new size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (this._license is null || this._license.GetType() == typeof(InvalidLicense))
            {
                this.Invalidate(false);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            if (this._license is null || this._license.GetType() == typeof(InvalidLicense))
            {
                using (global::System.Drawing.StringFormat stringFormat = new global::System.Drawing.StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Center;
                    // Removes NoWrap if it is set and changes nothing otherwise (x ^= x & flag),
                    // so the notice wraps inside the client rectangle.
                    stringFormat.FormatFlags ^= stringFormat.FormatFlags & StringFormatFlags.NoWrap;
                    e.Graphics.DrawString("This component requires a valid license.", SystemFonts.MenuFont, Brushes.Black, this.ClientRectangle, stringFormat);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Detaching from the static Logger stops it calling into a disposed control and lets
            // the control be collected.
            if (disposing && this._subscribed)
            {
                Logger.NewMessage -= OnNewMessage;
                Logger.ClearMessages -= OnClearMessages;
            }
            if (disposing && (this.components != null))
            {
                // Disposes the container, which also frees both tooltips created in the
                // constructor.
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the toolbar docks at the top and the grid fills the rest. All severity
        /// toggles start checked, and the filter text "&lt;" is assigned before TextChanged is
        /// hooked, so no filter event fires during construction.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlToolbar = new System.Windows.Forms.Panel();
            this.btnSave = new System.Windows.Forms.Button();
            this.cbToLast = new System.Windows.Forms.CheckBox();
            this.btnInspector = new System.Windows.Forms.Button();
            this.tbFilter = new System.Windows.Forms.TextBox();
            this.cbWarning = new System.Windows.Forms.CheckBox();
            this.cbError = new System.Windows.Forms.CheckBox();
            this.cbFatal = new System.Windows.Forms.CheckBox();
            this.cbDebug = new System.Windows.Forms.CheckBox();
            this.cbInfo = new System.Windows.Forms.CheckBox();
            this.grid = new Cysavan.Net.Ui.Grid();
            this.pnlToolbar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlToolbar
            // 
            this.pnlToolbar.Controls.Add(this.btnSave);
            this.pnlToolbar.Controls.Add(this.cbToLast);
            this.pnlToolbar.Controls.Add(this.btnInspector);
            this.pnlToolbar.Controls.Add(this.tbFilter);
            this.pnlToolbar.Controls.Add(this.cbWarning);
            this.pnlToolbar.Controls.Add(this.cbError);
            this.pnlToolbar.Controls.Add(this.cbFatal);
            this.pnlToolbar.Controls.Add(this.cbDebug);
            this.pnlToolbar.Controls.Add(this.cbInfo);
            this.pnlToolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlToolbar.Location = new System.Drawing.Point(0, 0);
            this.pnlToolbar.Name = "pnlToolbar";
            this.pnlToolbar.Size = new System.Drawing.Size(455, 27);
            this.pnlToolbar.TabIndex = 0;
            this.pnlToolbar.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // btnSave
            // 
            this.btnSave.BackgroundImage = Resources.save;
            this.btnSave.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnSave.Location = new System.Drawing.Point(399, 4);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(23, 23);
            this.btnSave.TabIndex = 9;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Visible = false;
            // 
            // cbToLast
            // 
            this.cbToLast.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbToLast.Checked = true;
            this.cbToLast.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbToLast.Image = Resources.document_down;
            this.cbToLast.Location = new System.Drawing.Point(3, 2);
            this.cbToLast.Name = "cbToLast";
            this.cbToLast.Size = new System.Drawing.Size(23, 23);
            this.cbToLast.TabIndex = 8;
            this.cbToLast.UseVisualStyleBackColor = true;
            // 
            // btnInspector
            // 
            this.btnInspector.BackgroundImage = Resources.icon_inspector;
            this.btnInspector.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnInspector.Location = new System.Drawing.Point(316, 2);
            this.btnInspector.Name = "btnInspector";
            this.btnInspector.Size = new System.Drawing.Size(23, 23);
            this.btnInspector.TabIndex = 6;
            this.btnInspector.UseVisualStyleBackColor = true;
            this.btnInspector.Click += new System.EventHandler(this.btnInspector_Click);
            // 
            // tbFilter
            // 
            this.tbFilter.Location = new System.Drawing.Point(166, 4);
            this.tbFilter.Name = "tbFilter";
            this.tbFilter.Size = new System.Drawing.Size(144, 20);
            this.tbFilter.TabIndex = 5;
            this.tbFilter.Text = "<";
            this.tbFilter.TextChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // cbWarning
            // 
            this.cbWarning.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbWarning.Checked = true;
            this.cbWarning.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbWarning.Image = Resources.icon_warning2;
            this.cbWarning.Location = new System.Drawing.Point(87, 2);
            this.cbWarning.Name = "cbWarning";
            this.cbWarning.Size = new System.Drawing.Size(23, 23);
            this.cbWarning.TabIndex = 4;
            this.cbWarning.UseVisualStyleBackColor = true;
            this.cbWarning.CheckedChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // cbError
            // 
            this.cbError.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbError.Checked = true;
            this.cbError.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbError.Image = Resources.icon_error;
            this.cbError.Location = new System.Drawing.Point(112, 2);
            this.cbError.Name = "cbError";
            this.cbError.Size = new System.Drawing.Size(23, 23);
            this.cbError.TabIndex = 3;
            this.cbError.UseVisualStyleBackColor = true;
            this.cbError.CheckedChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // cbFatal
            // 
            this.cbFatal.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbFatal.Checked = true;
            this.cbFatal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbFatal.Image = Resources.icon_delete;
            this.cbFatal.Location = new System.Drawing.Point(137, 2);
            this.cbFatal.Name = "cbFatal";
            this.cbFatal.Size = new System.Drawing.Size(23, 23);
            this.cbFatal.TabIndex = 2;
            this.cbFatal.UseVisualStyleBackColor = true;
            this.cbFatal.CheckedChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // cbDebug
            // 
            this.cbDebug.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbDebug.Checked = true;
            this.cbDebug.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbDebug.Image = Resources.icon_debug;
            this.cbDebug.Location = new System.Drawing.Point(62, 2);
            this.cbDebug.Name = "cbDebug";
            this.cbDebug.Size = new System.Drawing.Size(23, 23);
            this.cbDebug.TabIndex = 1;
            this.cbDebug.UseVisualStyleBackColor = true;
            this.cbDebug.CheckedChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // cbInfo
            // 
            this.cbInfo.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbInfo.Checked = true;
            this.cbInfo.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbInfo.Image = Resources.about;
            this.cbInfo.Location = new System.Drawing.Point(37, 2);
            this.cbInfo.Name = "cbInfo";
            this.cbInfo.Size = new System.Drawing.Size(23, 23);
            this.cbInfo.TabIndex = 0;
            this.cbInfo.UseVisualStyleBackColor = true;
            this.cbInfo.CheckedChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.SystemColors.Window;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Location = new System.Drawing.Point(0, 27);
            this.grid.Name = "Display fatal error log messages.";
            this.grid.Size = new System.Drawing.Size(455, 323);
            this.grid.TabIndex = 0;
            // 
            // LogViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.pnlToolbar);
            this.Name = "LogViewer";
            this.Size = new System.Drawing.Size(455, 350);
            this.pnlToolbar.ResumeLayout(false);
            this.pnlToolbar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Methods
    }
}
