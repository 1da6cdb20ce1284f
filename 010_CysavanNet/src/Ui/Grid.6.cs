/*
 * Nested helper classes of the Grid control. GridTooltips keeps one ToolTip and one tracked cell:
 * ShowTooltip places the tooltip at an anchor on the cell's visible bounds and switches the
 * tracked cell, while HideTooltip or a rejected ShowTooltip call drops it, and each switch
 * invalidates the affected cell so it repaints. GridSerializationState takes a snapshot of a
 * grid's header states, appearance and row selector settings and round-trips them through
 * SerializationInfo or XML, exposing what it read through internal getters. GridSort and
 * GridThreadsafety expose settings held either on themselves or on the grid, and UpdateSort
 * rewrites one header's sorted columns from the Shift and Control key state inside a
 * BeginSort/EndSort pair. The selection enumerator wraps each current node in a new Row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Cysavan.Net.Internal;
using Cysavan.Net.TypeConverters;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Represents a powerful hierarchical grid control with ultimate performance.
    /// </summary>
    public partial class Grid : Control, ISupportInitialize
    {
        /// <summary>
        /// A tooltip component data-bound to the Grid control cell that displays tooltip messages for the cells in the grid.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.10.2.23453,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridTooltips : IDisposable
        {
            /// <summary>
            /// One tooltip object serves every cell; the entry reached through the indexer keyed by
            /// the grid carries the Enabled, Text and Location that ShowTooltip and HideTooltip
            /// change.
            /// </summary>
            private readonly ToolTip _toolTip;
            private readonly Grid _grid;
            /// <summary>
            /// Cell whose tooltip is shown, or null when none is. It is invalidated on every show,
            /// hide, popup and timer tick, so a maintainer changing it must keep that repaint.
            /// </summary>
            private Cell _cell;
            /// <summary>
            /// Each Tick repaints the current cell and then stops the timer, so one start gives at
            /// most one tick. Dispose disposes it and sets it to null, which is why HideTooltip
            /// checks for null.
            /// </summary>
            private Timer _tooltipTimer;
            /// <summary>
            /// Per-cell message strings. ClearCellMessages empties this container and repaints the
            /// grid.
            /// </summary>
            internal readonly PropertyContainer<String> _cellMessages = new PropertyContainer<string>();

            private Color _cellFrameColor = Color.Orange;
            private Boolean _cellFrameEnabled = true;
            /// <summary>
            /// Static readonly fields are initialized before any instance is constructed, so the
            /// default image declared further down is already set when this initializer runs.
            /// </summary>
            private Image _cellMessageImage = _defaultCellTooltipImage;
            private ContentAlignment _cellMessageImageAlignment = ContentAlignment.MiddleRight;
            private Boolean _cellMessageImageEnabled = true;
            /// <summary>
            /// 10 000 ms, which is the ten seconds named by the DefaultValue on TooltipDuration.
            /// </summary>
            private TimeSpan _tooltipDuration = TimeSpan.FromMilliseconds(10000);
            private Boolean _tooltipEnabled = true;

            internal GridTooltips(Grid grid)
            {
                _grid = grid;
                // IsBalloon starts true to match the DefaultValue(true) on the IsBalloon property
                // that forwards to it.
                _toolTip = new ToolTip { AutoSize = true, IsBalloon = true };
                // Popup and Hide both repaint the current cell, so its look follows the tooltip
                // window opening and closing. Dispose detaches both handlers.
                _toolTip.Popup += OnTooltipPopup;
                _toolTip.Hide += OnTooltipHide;
                _tooltipTimer = new Timer();
                // The handler reads _cell when it fires, not when it is attached, so it repaints
                // whichever cell is current at tick time.
                _tooltipTimer.Tick += (sender, e) =>
                {
                    if (_cell != null) _cell.Invalidate();
                    _tooltipTimer.Stop();
                };
            }

            /// <summary>
            /// Shared by all instances. ShouldSerializeCellMessageImage compares against it, so the
            /// designer persists an image only when a different one has been assigned.
            /// </summary>
            private static readonly Image _defaultCellTooltipImage = Resources.icon_warning;

            /// <summary>
            /// The window closing does not clear _cell, so the tracked cell stays set until
            /// HideTooltip or a rejected ShowTooltip call.
            /// </summary>
            private void OnTooltipHide(object sender, TooltipHideEventArgs e)
            {
                if (_cell != null) _cell.Invalidate();
            }

            private void OnTooltipPopup(object sender, ToolTip.TooltipPopupEventArgs e)
            {
                if (_cell != null) _cell.Invalidate();
            }

            /// <summary>
            /// Specifies whether tooltips are enabled
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether tooltips are enabled")]
            public Boolean TooltipEnabled
            {
                get { return _tooltipEnabled; }
                // Setting false does not hide an open tooltip by itself. The next ShowTooltip call
                // then fails the first check and takes the hide branch.
                set { _tooltipEnabled = value; }
            }

            /// <summary>
            /// Specifies whether the grid can paint a frame around the cell if its tooltip is currently displayed
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether the grid can paint a frame around the cell if its tooltip is currently displayed")]
            public Boolean CellFrameEnabled
            {
                get { return _cellFrameEnabled; }
                set { _cellFrameEnabled = value; }
            }

            /// <summary>
            /// Cell frame color with tooltip displayed
            /// </summary>
            [DefaultValue(typeof(Color), "Orange")]
            [Description("Cell frame color with tooltip displayed")]
            public Color CellFrameColor { get { return _cellFrameColor; } set { _cellFrameColor = value; } }

            /// <summary>
            /// Background color of the tooltip
            /// </summary>
            [Description("Background color of the tooltip")]
            public Color TooltipColor { get { return _toolTip.BackColor; } set { _toolTip.BackColor = value; } }

            /// <summary>
            /// Tooltip display time
            /// </summary>
            [DefaultValue(typeof(TimeSpan), "00:00:10")]
            [Description("Tooltip display time")]
            public TimeSpan TooltipDuration { get { return _tooltipDuration; } set { _tooltipDuration = value; } }

            /// <summary>
            /// Specifies whether tooltips should be shown in a balloon window
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether tooltips should be shown in a balloon window")]
            public Boolean IsBalloon { get { return _toolTip.IsBalloon; } set { _toolTip.IsBalloon = value; } }

            /// <summary>
            /// Specifies tooltip orientation relative to the cell
            /// </summary>
            [DefaultValue(ContentAlignment.TopRight)]
            [Description("Specifies tooltip orientation relative to the cell")]
            public ContentAlignment Orientation { get { return _toolTip.Orientation; } set { _toolTip.Orientation = value; } }

            /// <summary>
            /// Specifies the current cell that has a tooltip message
            /// </summary>
            [Browsable(false)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public Cell CurrentCell { get { return _cell; } }

            /// <summary>
            /// Displays a tooltip for the given cell.
            /// </summary>
            public void ShowTooltip(Cell cell, String message, TimeSpan duration)
            {
                // A null cell gets Rectangle.Empty, whose zero size fails the size checks below,
                // so a null cell is never dereferenced.
                Rectangle cellBounds = cell != null ? cell.VisibleBounds : Rectangle.Empty;
                // The tooltip is shown only for an enabled tooltip, a cell with visible area and a
                // non-empty message. Any other call hides the current tooltip through the else
                // branch, which, unlike HideTooltip, does not stop the timer.
                if (_tooltipEnabled && cell != null && cellBounds.Width > 0 && cellBounds.Height > 0 && !String.IsNullOrEmpty(message))
                {
                    // Calling again for the cell already shown does nothing, so the new message
                    // and duration of that call are ignored until the tooltip moves to another
                    // cell or is hidden.
                    if (!Equals(_cell, cell))
                    {
                        // The previous cell loses the tooltip and must repaint before _cell is
                        // replaced below.
                        if (_cell != null) // re-paint invalidated cell.
                            _cell.Invalidate();

                        Boolean rightToLeft = _grid._impl.IsRightToLeft;
                        // The duration is clamped to at least one second. For example, 300 ms
                        // becomes 1000 ms and 5 s stays 5000 ms.
                        duration = duration < TimeSpan.FromSeconds(1d) ? TimeSpan.FromSeconds(1d) : duration;
                        _toolTip.AutoPopDelay = (Int32)duration.TotalMilliseconds;
                        // The per-grid entry is switched off and back on before its Text and
                        // Location change, so it goes through that switch for every new cell even
                        // if it was already enabled.
                        _toolTip[_grid].Enabled = false;
                        _toolTip[_grid].Enabled = true;
                        _toolTip[_grid].Text = message;
                        // Both switches below handle all nine ContentAlignment values, so this
                        // starting point survives only for a value outside the enum. With bounds
                        // X=100, Y=40, W=80, H=20 it would be (220, 50).
                        var p = new Point(cellBounds.Right + cellBounds.Width / 2, cellBounds.Top + cellBounds.Height / 2);
                        ContentAlignment aligment = Orientation;
                        // In right-to-left layout the alignment is first passed through
                        // PaintHelper.RtlTranslateContent, so the anchor is chosen from the
                        // translated value and not from Orientation itself.
                        if (rightToLeft) aligment = PaintHelper.RtlTranslateContent(aligment);
                        // The row of the alignment picks the vertical anchor: top edge, middle or
                        // bottom edge. With bounds X=100, Y=40, W=80, H=20 this gives Y=40, 50 or
                        // 60.
                        switch (aligment)
                        {
                            case ContentAlignment.TopLeft:
                            case ContentAlignment.TopCenter:
                            case ContentAlignment.TopRight:
                                p.Y = cellBounds.Top;
                                break;
                            case ContentAlignment.MiddleLeft:
                            case ContentAlignment.MiddleCenter:
                            case ContentAlignment.MiddleRight:
                                p.Y = cellBounds.Top + cellBounds.Height / 2;
                                break;
                            case ContentAlignment.BottomLeft:
                            case ContentAlignment.BottomCenter:
                            case ContentAlignment.BottomRight:
                                p.Y = cellBounds.Bottom;
                                break;
                        }

                        // The column of the alignment picks the horizontal anchor. With the same
                        // bounds, TopRight ends at (180, 40), MiddleCenter at (140, 50) and
                        // BottomLeft at (100, 60).
                        switch (aligment)
                        {
                            case ContentAlignment.TopLeft:
                            case ContentAlignment.MiddleLeft:
                            case ContentAlignment.BottomLeft:
                                p.X = cellBounds.X;
                                break;
                            case ContentAlignment.TopCenter:
                            case ContentAlignment.MiddleCenter:
                            case ContentAlignment.BottomCenter:
                                p.X = cellBounds.X + cellBounds.Width / 2;
                                break;
                            case ContentAlignment.TopRight:
                            case ContentAlignment.MiddleRight:
                            case ContentAlignment.BottomRight:
                                p.X = cellBounds.Right;
                                break;
                        }
                        _toolTip[_grid].Location = p;
                        // _cell is set only after the tooltip is configured, and the new cell is
                        // invalidated so it repaints as the tooltip's owner.
                        _cell = cell;
                        _cell.Invalidate();
                    }
                }
                else if (_cell != null)
                {
                    // Hide path for a rejected call: repaint the old cell, forget it, and disable
                    // the per-grid entry.
                    _cell.Invalidate();
                    _cell = null;
                    _toolTip[_grid].Enabled = false;
                }
            }

            /// <summary>
            /// Hides current tooltip displayed in the Grid control.
            /// </summary>
            public void HideTooltip()
            {
                // Does nothing when no cell is tracked. The timer null check covers calls made
                // after Dispose has released it.
                if (_cell != null)
                {
                    _cell.Invalidate();
                    _cell = null;
                    _toolTip[_grid].Enabled = false;
                    if (_tooltipTimer != null)
                        _tooltipTimer.Stop();
                }
            }

            internal Boolean IsTooltipVisible()
            {
                // _cell stays set after the tooltip window closes on its own, so both the tracked
                // cell and the window's visibility are checked.
                return _cell != null && _toolTip.IsVisible;
            }

            /// <summary>
            /// Image that is displayed when a cell contains a tooltip message.
            /// </summary>
            [Description("Image that is displayed when a cell contains a tooltip message")]
            public Image CellMessageImage
            {
                get { return _cellMessageImage; }
                set
                {
                    // Assigning a value equal to the current one skips the repaint of the whole
                    // grid.
                    if (!Equals(_cellMessageImage, value))
                    {
                        _cellMessageImage = value;
                        // The whole grid is invalidated because this setting is not tied to one
                        // cell.
                        _grid.Invalidate();
                    }
                }
            }

            /// <summary>
            /// Cell image alignment
            /// </summary>
            [DefaultValue(ContentAlignment.MiddleRight)]
            [Description("Cell image alignment")]
            public ContentAlignment CellMessageImageAlignment
            {
                get { return _cellMessageImageAlignment; }
                set
                {
                    // Same rule as the image: only a real change triggers a repaint of the grid.
                    if (!Equals(_cellMessageImageAlignment, value))
                    {
                        _cellMessageImageAlignment = value;
                        _grid.Invalidate();
                    }
                }
            }

            /// <summary>
            /// Specifies whether tooltip messages are enabled
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether tooltip messages are enabled")]
            public Boolean CellMessageImageEnabled
            {
                get { return _cellMessageImageEnabled; }
                set
                {
                    if (_cellMessageImageEnabled != value)
                    {
                        _cellMessageImageEnabled = value;
                        _grid.Invalidate();
                    }
                }
            }

            /// <summary>  
            /// Clears all tooltip messages set to cells.  
            /// </summary>
            public void ClearCellMessages()
            {
                // The IsEmpty check avoids repainting the grid when there is nothing to clear.
                if (!_cellMessages.IsEmpty)
                {
                    _cellMessages.Clear();
                    _grid.Invalidate();
                }
            }

            /// <summary>
            /// Clears messages, detaches the popup and hide handlers, and releases the timer, then
            /// hides the tooltip last. HideTooltip still repaints the cell and disables the entry,
            /// and its timer null check handles the timer set to null just above.
            /// </summary>
            public void Dispose()
            {
                ClearCellMessages();
                _toolTip.Popup -= OnTooltipPopup;
                _toolTip.Hide -= OnTooltipHide;
                if (_tooltipTimer != null)
                {
                    _tooltipTimer.Dispose();
                    _tooltipTimer = null;
                }
                HideTooltip();
            }

            /// <summary>
            /// Follows the ShouldSerialize naming pattern that WinForms designer serialization
            /// looks up by reflection. TooltipColor has no DefaultValue attribute, so
            /// SystemColors.Info serves as its default here.
            /// </summary>
            internal Boolean ShouldSerializeTooltipColor()
            {
                return !Equals(TooltipColor, SystemColors.Info);
            }

            internal Boolean ShouldSerializeCellMessageImage()
            {
                return !Equals(_cellMessageImage, _defaultCellTooltipImage);
            }

            /// <summary>
            /// Copies settings only. The tracked cell, the cell messages and the timer stay as they
            /// are, a null source is ignored, and the grid is not invalidated. IsBalloon,
            /// Orientation and TooltipColor go through their properties into the inner tooltip.
            /// </summary>
            internal void CopySettingsFrom(GridTooltips t)
            {
                if (t != null)
                {
                    _cellFrameColor = t.CellFrameColor;
                    _cellFrameEnabled = t._cellFrameEnabled;
                    _cellMessageImage = t._cellMessageImage;
                    _cellMessageImageAlignment = t._cellMessageImageAlignment;
                    _cellMessageImageEnabled = t._cellMessageImageEnabled;
                    IsBalloon = t.IsBalloon;
                    Orientation = t.Orientation;
                    TooltipColor = t.TooltipColor;
                    _tooltipDuration = t._tooltipDuration;
                    _tooltipEnabled = t._tooltipEnabled;
                }
            }

            /// <summary>
            /// Equality covers the seven settings kept in fields. TooltipColor, IsBalloon and
            /// Orientation live on the inner tooltip and are not compared.
            /// </summary>
            public override Boolean Equals(Object obj)
            {
                var other = obj as GridTooltips;
                return other != null && other._cellFrameColor.Equals(_cellFrameColor) &&
                       other._cellFrameEnabled.Equals(_cellFrameEnabled) &&
                       Equals(other._cellMessageImage, _cellMessageImage) &&
                       Equals(other._cellMessageImageAlignment, _cellMessageImageAlignment) &&
                       other._cellMessageImageEnabled.Equals(_cellMessageImageEnabled) &&
                       other._tooltipDuration.Equals(_tooltipDuration) &&
                       other._tooltipEnabled.Equals(_tooltipEnabled);
            }

            public override Int32 GetHashCode()
            {
                unchecked
                {
                    // The hash combines the same seven fields as Equals, so equal instances hash
                    // alike. A null image adds 0, and unchecked lets the multiply by 397 wrap
                    // instead of throwing in a checked build.
                    Int32 hashCode = _cellFrameColor.GetHashCode();
                    hashCode = (hashCode * 397) ^ _cellFrameEnabled.GetHashCode();
                    hashCode = (hashCode * 397) ^ (_cellMessageImage != null ? _cellMessageImage.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ _cellMessageImageAlignment.GetHashCode();
                    hashCode = (hashCode * 397) ^ _cellMessageImageEnabled.GetHashCode();
                    hashCode = (hashCode * 397) ^ _tooltipDuration.GetHashCode();
                    hashCode = (hashCode * 397) ^ _tooltipEnabled.GetHashCode();
                    return hashCode;
                }
            }
        }

        /// <summary>
        /// A facade for populating different Threadsafety related policies.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.10.2.23453,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed class GridThreadsafety
        {
            /// <summary>
            /// GridThreadsafety holds no setting of its own; the value is read from and written to
            /// the grid's _impl.
            /// </summary>
            private readonly Grid _grid;

            internal GridThreadsafety(Grid grid)
            {
                _grid = grid;
            }

            /// <summary>
            /// Specifies whether notifications from INotifyPropertyChanged interface coming from a non-GUI thread are processed asynchronously
            /// </summary>
            [DefaultValue(false)]
            [Description("Specifies whether notifications from INotifyPropertyChanged interface coming from a non-GUI thread are processed asynchronously")]
            public Boolean AsynchronousUpdates
            {
                get { return _grid._impl.asynchronousUpdates; }
                set { _grid._impl.asynchronousUpdates = value; }
            }
            
            internal void CopySettingsFrom(GridThreadsafety o)
            {
                if (o != null)
                {
                    // The value goes through the property setter, so it lands on this grid's _impl
                    // and not on the source grid's.
                    AsynchronousUpdates = o.AsynchronousUpdates;
                }
            }
        }
        
        public partial class GridSelection : IEnumerable<Row>
        {
            private sealed partial class Enumerator : IEnumerator<Row>
            {
                public Row Current { 
                    get 
                    { 
                        // A missing wrapped enumerator, a null current node or a node without a
                        // PrivateContext each give a null Current.
                        Node node = _enumerator == null ? null : _enumerator.Current;
                        PrivateContext context = node == null ? null : node.PrivateContext;
                        // Each read builds a new Row from the node and its context's Layout, so
                        // two reads of Current return different Row instances.
                        return context == null ? null : new Row(node, context.Layout);
                    }
                }
            }
        }

        /// <summary>
        /// Represents serialized state for the Cysavan.Net Grid user interface control.
        /// </summary>
        [Serializable]
        [XmlRoot("CysavanNetGrid")]
        public class GridSerializationState : ISerializable, IXmlSerializable
        {
            /// <summary>
            /// Turns the row selector appearance into an invariant-culture string when it differs
            /// from its default.
            /// </summary>
            private static readonly TypeConverter _appearanceConverter = new AppearanceConverter();
            private static readonly TypeConverter _colorConverter = TypeDescriptor.GetConverter(typeof (Color));
            /// <summary>
            /// Written as "version" by both GetObjectData and WriteXml. The binary constructor
            /// reads it without acting on it, and ReadXml does not read it.
            /// </summary>
            private const Int32 version = 1;
            /// <summary>
            /// Filled in grid.Headers order from a live grid, or sorted by Level after ReadXml.
            /// </summary>
            private readonly List<Header.HeaderSerializationState> _headerStates = new List<Header.HeaderSerializationState>();
            /// <summary>
            /// Static and fetched lazily from XmlSerializerPool on the first XML read or write,
            /// then shared by every instance.
            /// </summary>
            private static XmlSerializer HeaderSerializer; 
            private GridAppearanceSerializationState _gridAppearance;
            private Boolean _rowSelectorVisible;
            private Int32 _rowSelectorWidth;
            private Boolean _rowSelectorResizable;
            /// <summary>
            /// Null when the row selector appearance is at its default, because
            /// ShouldSerializeAppearance then returns false.
            /// </summary>
            private String _rowSelectorAppearance;

            /// <summary>
            /// Creates new instance of Grid.GridSerializationState class.
            /// </summary>
            public GridSerializationState()
            {
                // XmlSerializer needs a public parameterless constructor. The appearance state is
                // created here so ReadXml can fill it, while the row selector fields keep CLR
                // defaults (false, 0, false, null) until read.
                _gridAppearance = new GridAppearanceSerializationState();
            }

            internal GridSerializationState(Grid grid)
            {
                if (grid == null) throw new ArgumentNullException("grid");
                // Each header's SerializationState is taken in index order, so header i ends up at
                // position i.
                for (Int32 i = 0; i < grid.Headers.Count; i++)
                    _headerStates.Add(grid.Headers[i].SerializationState);

                _gridAppearance = new GridAppearanceSerializationState(grid.Appearance);
                _rowSelectorVisible = grid.RowSelector.Visible;
                _rowSelectorWidth = grid.RowSelector.Width;
                _rowSelectorResizable = grid.RowSelector.Resizable;
                // Invariant-culture conversion keeps the stored string independent of the
                // machine's locale.
                _rowSelectorAppearance = grid.RowSelector.ShouldSerializeAppearance() ? _appearanceConverter.ConvertToInvariantString(grid.RowSelector.Appearance) : null;
            }

            /// <summary>
            /// Binary deserialization constructor used by ISerializable. It must read exactly the
            /// keys GetObjectData writes, and SerializationInfo throws when a requested key is
            /// missing.
            /// </summary>
            protected GridSerializationState(SerializationInfo info, StreamingContext context)
            {
                // version.
                info.GetInt32("version");
                // The appearance state reads its own entries from the same SerializationInfo, so
                // its keys must not collide with "version", "hs", "h0" and the others used here.
                _gridAppearance = new GridAppearanceSerializationState(info, context);
                _rowSelectorVisible = info.GetBoolean("RowSelectorVisible");
                _rowSelectorWidth = info.GetInt32("RowSelectorWidth");
                _rowSelectorResizable = info.GetBoolean("RowSelectorResizable");
                _rowSelectorAppearance = info.GetString("RowSelectorAppearance");
                // The count is stored under "hs" and the items under "h0" to "h{n-1}". For
                // example, two headers give hs=2, h0 and h1.
                Int32 count = info.GetInt32("hs");
                _headerStates.Clear();
                for (Int32 i = 0; i < count; i++)
                {
                    var hs = (Header.HeaderSerializationState) info.GetValue("h" + i, typeof (Header.HeaderSerializationState));
                    _headerStates.Add(hs);
                }
            }

            internal List<Header.HeaderSerializationState> HeaderStates
            {
                // Returns the list itself, not a copy, so callers that change it change this
                // state.
                get { return _headerStates; }
            }

            internal GridAppearanceSerializationState GridAppearanceState 
            {
                get { return _gridAppearance; }
            }

            internal Boolean RowSelectorVisible
            {
                get { return _rowSelectorVisible; }
            }

            internal Int32 RowSelectorWidth
            {
                get { return _rowSelectorWidth; }
            }

            internal Boolean RowSelectorResizable
            {
                get { return _rowSelectorResizable; }
            }

            internal String RowSelectorAppearance
            {
                get { return _rowSelectorAppearance; }
            }
            
            #region ISerializable Members

            /// <summary>
            /// This method supports Cysavan.Net infrastructure, and is not intended to be used directly from the application.
            /// </summary>
            /// <param name="info"></param>
            /// <param name="context"></param>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                // Writes the keys the binary constructor reads. SerializationInfo is keyed by
                // name, so the order here does not have to match the read order.
                info.AddValue("version", version);
                _gridAppearance.GetObjectData(info, context);
                info.AddValue("RowSelectorVisible", _rowSelectorVisible);
                info.AddValue("RowSelectorWidth", _rowSelectorWidth);
                info.AddValue("RowSelectorResizable", _rowSelectorResizable);
                info.AddValue("RowSelectorAppearance", _rowSelectorAppearance);
                // The count goes first so the reader knows how many "h" keys follow.
                info.AddValue("hs", _headerStates.Count);
                for (Int32 i = 0; i < _headerStates.Count; i++)
                    info.AddValue("h" + i, _headerStates[i]);
            }

            #endregion

            #region IXmlSerializable Members

            /// <summary>
            /// This method supports Cysavan.Net infrastructure, and is not intended to be used directly from the application.
            /// </summary>
            /// <returns></returns>
            public XmlSchema GetSchema()
            {
                return null;
            }

            /// <summary>
            /// This method supports Cysavan.Net infrastructure, and is not intended to be used directly from the application.
            /// </summary>
            /// <param name="reader"></param>
            public void ReadXml(XmlReader reader)
            {
                // The reader is expected on this object's start element, whose attributes carry
                // the settings. The second argument of each parse matches the value WriteXml
                // leaves out, so an omitted RowSelectorWidth reads back as 20.
                _gridAppearance.ReadXml(reader);
                _rowSelectorVisible = ParseToBool(reader["RowSelectorVisible"], false);
                _rowSelectorWidth = ParseToInt(reader["RowSelectorWidth"], 20);
                _rowSelectorResizable = ParseToBool(reader["RowSelectorResizable"], false);
                // The XmlReader attribute indexer yields null when the attribute is absent, which
                // matches the null written for a default appearance.
                _rowSelectorAppearance = reader["RowSelectorAppearance"];
                // Keeps the outer element's name so its end tag can be matched after the
                // templates.
                String name = reader.Name;
                reader.Read();
                // WriteXml always writes a Templates child, even with no headers.
                if (reader.Name == "Templates")
                {
                    // With zero headers XmlWriter emits an empty <Templates />. ReadStartElement
                    // consumes it, the loop below sees the outer end tag and ends at once, and the
                    // Templates end check is skipped.
                    reader.ReadStartElement();
                    if (HeaderSerializer == null)
                        HeaderSerializer = XmlSerializerPool.GetXmlSerializer(typeof (Header.HeaderSerializationState));
                    // Each Deserialize call consumes one header element. Null results are skipped,
                    // and new states are appended to whatever the list already holds.
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        var serializationState = (Header.HeaderSerializationState) HeaderSerializer.Deserialize(reader);
                        if (serializationState != null)
                            _headerStates.Add(serializationState);
                    }
                    // Orders headers by ascending Level. List.Sort is not stable, so headers with
                    // equal Level keep no guaranteed order.
                    _headerStates.Sort((x, y) => x.Level == y.Level ? 0 : (x.Level < y.Level ? -1 : 1));

                    if (reader.Name == "Templates" && reader.NodeType == XmlNodeType.EndElement)
                        reader.ReadEndElement();
                }
                // Consuming the outer end tag leaves the reader past this object's element, which
                // IXmlSerializable.ReadXml is expected to do.
                if (reader.Name == name && reader.NodeType == XmlNodeType.EndElement)
                    reader.ReadEndElement();
            }

            /// <summary>
            /// This method supports Cysavan.Net infrastructure, and is not intended to be used directly from the application.
            /// </summary>
            /// <param name="writer"></param>
            public void WriteXml(XmlWriter writer)
            {
                // The caller has already opened the root element. Every attribute must be written
                // before the Templates child, because XmlWriter cannot add attributes after child
                // content.
                writer.WriteAttributeString("version", version.ToString());
                _gridAppearance.WriteXml(writer);
                // Default values are omitted: Visible false, Width 20, Resizable false and an
                // empty appearance. ReadXml restores the same defaults when an attribute is
                // missing.
                if (_rowSelectorVisible)
                    writer.WriteAttributeString("RowSelectorVisible", _rowSelectorVisible.ToString(CultureInfo.InvariantCulture));
                if (_rowSelectorWidth != 20)
                    writer.WriteAttributeString("RowSelectorWidth", _rowSelectorWidth.ToString(CultureInfo.InvariantCulture));
                if (_rowSelectorResizable)
                    writer.WriteAttributeString("RowSelectorResizable", _rowSelectorResizable.ToString(CultureInfo.InvariantCulture));
                if (!String.IsNullOrEmpty(_rowSelectorAppearance))
                    writer.WriteAttributeString("RowSelectorAppearance", _rowSelectorAppearance);

                writer.WriteStartElement("Templates");
                if (HeaderSerializer == null)
                    HeaderSerializer = XmlSerializerPool.GetXmlSerializer(typeof (Header.HeaderSerializationState));
                // Headers are written in list order; ReadXml re-sorts them by Level.
                foreach (var headerSerializationState in _headerStates)
                    HeaderSerializer.Serialize(writer, headerSerializationState);
                writer.WriteEndElement();
            }

            #endregion
        }
        
        /// <summary>
        /// Applies settings on how column sorting works.
        /// </summary>
        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.10.2.23453,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public class GridSort
        {
            private readonly Grid owner;
            private Boolean sortEnabled = true;
            private Boolean sortMultipleEnabled = true;

            internal GridSort(Grid owner)
            {
                this.owner = owner;
            }
                
            /// <summary>
            /// Specifies whether sorting is enabled
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether sorting is enabled")]
            public Boolean Enabled
            {
                get { return sortEnabled; }
                set
                {
                    // Turning sorting off clears every header's sorted columns. Turning it back on
                    // does not restore them.
                    sortEnabled = value;
                    if (!value)
                        Clear();
                }
            }

            /// <summary>
            /// Specifies whether sorting by multiple columns is enabled
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether sorting by multiple columns is enabled")]
            public Boolean MultipleEnabled
            {
                get { return sortMultipleEnabled; }
                set
                {
                    sortMultipleEnabled = value;
                    // Turning multi-column sorting off keeps only the first sorted column of each
                    // header that has more than one. For example, A ascending then B descending
                    // becomes A ascending alone.
                    if (!value)
                        foreach (var header in owner.Headers)
                            if (header.SortedColumns.Count > 1)
                            {
                                header._impl.BeginSort();
                                var column = header.SortedColumns[0];
                                // The direction is read before Clear and assigned back after it,
                                // so the first column ends up sorted again with its former
                                // direction, inside one BeginSort/EndSort pair per header.
                                var direction = column.SortDirection;
                                header.SortedColumns.Clear();
                                column.SortDirection = direction;
                                header._impl.EndSort();
                            }
                }
            }

            /// <summary>
            /// Specifies the maximum number of levels available in sorting
            /// </summary>
            [Browsable(false)]
            public Int32 AvailableLevels
            {
                // Comes from the global Preferences and not from this grid.
                get { return Preferences.Grid.SortLevels; }
            }

            /// <summary>
            /// Clears all sorting set to the grid columns
            /// </summary>
            public void Clear()
            {
                foreach (var header in owner.Headers)
                    header.SortedColumns.Clear();
            }
            
            internal static void UpdateSort(Column column)
            {
                // A null column, or a column with no header, leaves all sort state untouched.
                var header = column == null ? null : column.Header;
                if (header != null)
                {
                    header._impl.BeginSort();
                    var oldSortDirection = column.SortDirection;
                    // GetKeyState sets its high-order bit, 1 << 15, while the key is held down;
                    // the returned value is sampled when this method runs.
                    const Int32 shiftMask = 1 << 15;
                    Boolean shiftPressed = (SafeNativeMethods.GetKeyState((Int32) (Keys.ShiftKey)) & shiftMask) != 0;
                    if (shiftPressed)
                    {
                        // Columns are collected first and changed afterwards, so SortedColumns is
                        // not modified while it is being enumerated.
                        var columnsToClear = new List<Column>();
                        // Shift removes this column and every column after it in sort order. With
                        // [A, B, C], Shift on B sets B and C to Undefined and keeps A. If the
                        // column is not sorted, nothing is collected.
                        foreach (Column sortedColumn in header.SortedColumns)

                            if (columnsToClear.Count > 0)
                                columnsToClear.Add(sortedColumn);
                            else if (ReferenceEquals(sortedColumn, column))
                                columnsToClear.Add(sortedColumn);
                        foreach (Column column1 in columnsToClear)
                            column1.SortDirection = SortDirection.Undefined;
                    }
                    else
                    {
                        const Int32 controlMask = 1 << 15;
                        Boolean controlPressed = (SafeNativeMethods.GetKeyState((Int32) Keys.ControlKey) & controlMask) != 0;
                        if (!controlPressed)
                        {
                            // Without a modifier an unsorted column becomes the single sort,
                            // taking the direction of the last sorted column, or Ascending when
                            // none is sorted. With B descending, a click on A gives A descending
                            // alone.
                            if (Equals(SortDirection.Undefined, oldSortDirection))
                            {
                                var oldDirection = header.SortedColumns.Count == 0 ? SortDirection.Ascending : header.SortedColumns[header.SortedColumns.Count - 1].SortDirection;

                                header.SortedColumns.Clear();
                                column.SortDirection = oldDirection;
                            }
                            else
                            {
                                // For a column that is already sorted, a lone sort toggles:
                                // Ascending becomes Descending and any other value becomes
                                // Ascending. Among several sorted columns it keeps its own
                                // direction and the others are dropped, so [A asc, B desc] on B
                                // gives B descending alone.
                                var oldDirection = column.SortDirection;
                                if (header.SortedColumns.Count <= 1)
                                    oldDirection = Equals(SortDirection.Ascending, oldSortDirection) ? SortDirection.Descending : SortDirection.Ascending;
                                header.SortedColumns.Clear();
                                column.SortDirection = oldDirection;
                            }
                        }
                        else
                        {
                            // With Control, all sorted columns are repainted because the set of
                            // sorted columns is about to change.
                            foreach (Column sortedColumn in header.SortedColumns)
                                sortedColumn.Invalidate();
                            if (Equals(SortDirection.Undefined, oldSortDirection))
                            {
                                // An unsorted column is added with the last sorted column's
                                // direction, or Descending when none is sorted, unlike the
                                // Ascending used without a modifier.
                                var defaultDirection = header.SortedColumns.Count == 0 ? SortDirection.Descending : header.SortedColumns[header.SortedColumns.Count - 1].SortDirection;
                                column.SortDirection = defaultDirection;
                            }
                            else
                                column.SortDirection = Equals(SortDirection.Descending, oldSortDirection) ? SortDirection.Undefined : SortDirection.Descending;
                        }
                    }
                    // Every branch reaches this repaint and the EndSort that closes the BeginSort
                    // opened above.
                    column.Invalidate();
                    header._impl.EndSort();
                }
            }
            
            internal void CopySettingsFrom(GridSort o)
            {
                if (o != null)
                {
                    // Both values go through their setters, so copying false also clears or trims
                    // this grid's current sorts.
                    Enabled = o.Enabled;
                    MultipleEnabled = o.MultipleEnabled;
                }
            }
        }

        private sealed partial class HeaderContextMenuStrip : ContextMenuStrip
        {
            private ToolStripItem _clickedItem;
        }
    }
}
