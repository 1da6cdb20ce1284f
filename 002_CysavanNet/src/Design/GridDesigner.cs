/*
 * Provides design-time support for the grid: smart-tag action lists, a tree of placeholder rows,
 * and a custom-painted splash screen that lists features. Initialize fills the grid with two trees
 * of placeholder rows and hooks paint, mouse, header and column events, and Dispose detaches the
 * paint and mouse handlers. Action-list setters wrap each property change in a
 * GridDesignerTransaction, so the host sees a changing/changed pair inside one undoable
 * transaction. Painting and hit testing share one layout. DrawVersion and DrawFeature either draw
 * or only measure, so GetFeatureUnderCursor finds the same rectangles that OnPaintBackground drew.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Cysavan.Net.Ui;
using Appearance = Cysavan.Net.Ui.Appearance;
using Filter = Cysavan.Net.Ui.Filter;
using Row = Cysavan.Net.Ui.Row;
using Timer = System.Windows.Forms.Timer;

namespace Cysavan.Net.Design
{
    public class GridDesigner : ControlDesigner
    {
        /// <summary>
        /// Smart-tag list with a single command that opens the designer form on its headers page
        /// for the grid being designed.
        /// </summary>
        public class EditHeaderActionList : DesignerActionList
        {
            private readonly GridDesigner _owner;

            public EditHeaderActionList(GridDesigner owner)
                : base(owner.Component)
            {
                _owner = owner;
            }
            /// <summary>
            /// The form edits the grid through its Component property and opens modally, owned by
            /// the grid, after being centered on the screen under the cursor.
            /// </summary>
            public void ConfigureHeader()
            {
                var form = new GridDesignerForm(GridDesignerForm.Type.Headers)
                {
                    Component = _owner._grid
                };
                AdjustPosition(form);
                form.ShowDialog(_owner._grid);
            }
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                // The method item refers to ConfigureHeader by its name as a string, so renaming
                // the method breaks this entry; the last argument also offers the command as a
                // designer verb.
                return new DesignerActionItemCollection { new DesignerActionMethodItem(this, "ConfigureHeader", "Headers and columns", true) };
            }
        }
        public class EditGridSettingsActionList : DesignerActionList
        {
            private readonly GridDesigner _owner;

            public EditGridSettingsActionList(GridDesigner owner)
                : base(owner.Component)
            {
                _owner = owner;
            }
            /// <summary>
            /// Same flow as ConfigureHeader, but the form opens on its settings page.
            /// </summary>
            public void ConfigureGrid()
            {
                var form = new GridDesignerForm(GridDesignerForm.Type.Settings)
                {
                    Component = _owner._grid
                };
                AdjustPosition(form);
                form.ShowDialog(_owner._grid);
            }
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                return new DesignerActionItemCollection { new DesignerActionMethodItem(this, "ConfigureGrid", ".Net Grid settings", true) };
            }
        }
        /// <summary>
        /// Shows the feature overview page; it keeps no owner because it only reads the static help
        /// folder.
        /// </summary>
        public class EditGridFeaturesActionList : DesignerActionList
        {
            public EditGridFeaturesActionList(GridDesigner owner)
                : base(owner.Component)
            {
            }
            public void ShowFeatures()
            {
                // _helpPath is a folder under the temp directory, so the page opens only if
                // index.html already exists there; otherwise the command does nothing.
                string path = Path.Combine(_helpPath, "index.html");
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    var info = new FeatureInfo(".Net Grid features", path);
                    HtmlInfoForm.ShowForm(info);
                }
            }
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                return new DesignerActionItemCollection { new DesignerActionMethodItem(this, "ShowFeatures", ".Net Grid features", true) };
            }
        }
        [ComplexBindingProperties("DataSource", "DataMember")]
        public class GridChooseDataSourceActionList : DesignerActionList
        {
            private readonly GridDesigner _owner;

            public GridChooseDataSourceActionList(GridDesigner owner)
                : base(owner.Component)
            {
                _owner = owner;
            }
            public bool AllowEdit
            {
                get
                {
                    return _owner._grid.DataConnection.AllowEdit;
                }
                set
                {
                    // The descriptor comes from this action list, and the transaction is named
                    // after it and passes it to the changing and changed notifications.
                    PropertyDescriptor propertyDescriptor= TypeDescriptor.GetProperties(this)["AllowEdit"];
                    using (new GridDesignerTransaction(_owner, propertyDescriptor))
                    {
                        _owner._grid.DataConnection.AllowEdit = value;
                    }
                }
            }
            public bool AllowNew
            {
                get
                {
                    return _owner._grid.DataConnection.AllowNew;
                }
                set
                {
                    PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(this)["AllowNew"];
                    using (new GridDesignerTransaction(_owner, propertyDescriptor))
                    {
                        _owner._grid.DataConnection.AllowNew = value;
                    }
                }
            }
            public bool AllowRemove
            {
                get
                {
                    return _owner._grid.DataConnection.AllowRemove;
                }
                set
                {
                    PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(this)["AllowRemove"];
                    using (new GridDesignerTransaction(_owner, propertyDescriptor))
                    {
                        _owner._grid.DataConnection.AllowRemove = value;
                    }
                }
            }
            [AttributeProvider(typeof(IListSource))]
            public object DataSource
            {
                get { return _owner._grid.DataSource; }
                set
                {
                    // The other setters still assign when the host or change service is missing.
                    // This one assigns only inside a transaction, so without both services the
                    // data source stays as it was.
                    var host = _owner.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                    var member = TypeDescriptor.GetProperties(_owner._grid)["DataSource"];
                    var service = _owner.Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                    if (host != null && service != null)
                    {
                        DesignerTransaction designerTransaction = host.CreateTransaction("Choose DataSource transaction string");
                        try
                        {
                            service.OnComponentChanging(_owner.Component, member);
                            _owner._grid.DataSource = value;
                            service.OnComponentChanged(_owner.Component, member, null, null);
                            designerTransaction.Commit();
                            // Clearing the local after Commit means the finally block cancels only
                            // when OnComponentChanging, the assignment or OnComponentChanged
                            // threw.
                            designerTransaction = null;
                        }
                        finally
                        {
                            if (designerTransaction != null)
                            {
                                designerTransaction.Cancel();
                            }
                        }
                    }
                }
            }
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                // Only DataSource and AllowNew get panel entries; AllowEdit and AllowRemove are
                // properties of this list but are not listed here.
                var res = new DesignerActionItemCollection();
                var item = new DesignerActionPropertyItem("DataSource", "Choose DataSource");
                item.RelatedComponent = _owner.Component;
                res.Add(item);
                item = new DesignerActionPropertyItem("AllowNew","Enable Adding");
                item.RelatedComponent = _owner.Component;
                res.Add(item);
                return res;
            }
        }
        /// <summary>
        /// Edits the grid's even-row and odd-row appearances from the smart-tag panel. The
        /// properties are typed object and take their attributes from Appearance through
        /// AttributeProvider.
        /// </summary>
        public class GridRowAppearanceActionList : DesignerActionList
        {
            private readonly GridDesigner _owner;

            public GridRowAppearanceActionList(GridDesigner owner)
                : base(owner.Component)
            {
                _owner = owner;
            }
            [AttributeProvider(typeof(Appearance))]
            public object EvenRowsAppearance
            {
                get { return _owner._grid.Appearance.EvenRows;}
                set
                {
                    // The descriptor comes from the grid's Appearance object, so the change is
                    // reported against its EvenRows property. The cast below throws for a value
                    // that is not an Appearance.
                    PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(_owner._grid.Appearance)["EvenRows"];
                    using (new GridDesignerTransaction(_owner, propertyDescriptor))
                    {
                        _owner._grid.Appearance.EvenRows = (Appearance)value;
                    }
                }
            }
            [AttributeProvider(typeof(Appearance))]
            public object OddRowsAppearance
            {
                get { return _owner._grid.Appearance.OddRows; }
                set
                {
                    // Same pattern as EvenRowsAppearance, reported against Appearance.OddRows.
                    PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(_owner._grid.Appearance)["OddRows"];
                    using (new GridDesignerTransaction(_owner, propertyDescriptor))
                    {
                        _owner._grid.Appearance.OddRows = (Appearance) value;
                    }
                }
            }
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                var res = new DesignerActionItemCollection();
                var item = new DesignerActionPropertyItem("EvenRowsAppearance", "Even rows appearance");
                item.RelatedComponent = _owner.Component;
                res.Add(item);
                item = new DesignerActionPropertyItem("OddRowsAppearance","Odd rows appearance");
                item.RelatedComponent = _owner.Component;
                res.Add(item);
                return res;
            }
        }
        public class GridSettingsActionList : DesignerActionList
        {
            private readonly GridDesigner _owner;

            public GridSettingsActionList(GridDesigner owner)
                : base(owner.Component)
            {
                _owner = owner;
            }
            /// <summary>
            /// Maps a three-or-more-valued behaviour onto a checkbox. It reads true for any
            /// behaviour except HideAlways, and writing true always sets ActiveIfChildren, so
            /// switching it off and on resets any other visible behaviour to ActiveIfChildren.
            /// </summary>
            public bool HierarcicalView
            {
                get
                {
                    return _owner._grid.Hierarchy.ButtonBehaviour != ExpansionButtonBehaviour.HideAlways;
                }
                set
                {
                    PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(this)["HierarcicalView"];
                    using (new GridDesignerTransaction(_owner,propertyDescriptor))
                    {
                        _owner._grid.Hierarchy.ButtonBehaviour = value ? ExpansionButtonBehaviour.ActiveIfChildren : ExpansionButtonBehaviour.HideAlways;
                    }
                }
            }
            public bool ShowRowSelector
            {
                get
                {
                    return _owner._grid.RowSelector.Visible;
                }
                set
                {
                    PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(this)["ShowRowSelector"];
                    using (new GridDesignerTransaction(_owner, propertyDescriptor))
                    {
                        _owner._grid.RowSelector.Visible = value;
                    }
                }
            }
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                var res = new DesignerActionItemCollection();
                var item = new DesignerActionPropertyItem("HierarcicalView", "Hierarchical view");
                item.RelatedComponent = _owner.Component;
                res.Add(item);
                item = new DesignerActionPropertyItem("ShowRowSelector", "Row selector");
                item.RelatedComponent = _owner.Component;
                res.Add(item);
                return res;
            }
        }
        /// <summary>
        /// Scoped property change, meant for a using block around one assignment. The constructor
        /// opens a host transaction named after the member and raises OnComponentChanging; Dispose
        /// raises OnComponentChanged and commits. When the site has no designer host or change
        /// service, no transaction or notification happens, but the wrapped assignment still runs.
        /// </summary>
        private sealed class GridDesignerTransaction : System.IDisposable
        {
            private readonly GridDesigner _owner;
            private readonly PropertyDescriptor _member;
            private readonly IDesignerHost _host;
            private readonly IComponentChangeService _service;
            private DesignerTransaction _transaction;

            public GridDesignerTransaction(GridDesigner owner, PropertyDescriptor member)
            {
                _owner = owner;
                _member = member;
                _host = owner.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                _service = owner.Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (_host != null && _service != null)
                {
                    _transaction = _host.CreateTransaction(member.Name);
                    try
                    {
                        _service.OnComponentChanging(owner.Component, member);
                    }
                    catch
                    {
                        // If OnComponentChanging throws, the transaction that was just opened is
                        // cancelled before rethrowing, so the using body never runs and no
                        // transaction stays open.
                        if (_transaction != null)
                            _transaction.Cancel();
                        _transaction = null;
                        throw;
                    }
                }
            }

            public void Dispose()
            {
                try
                {
                    // After a successful commit _transaction is null, so the finally block cancels
                    // only when OnComponentChanged or Commit threw, and a second Dispose call does
                    // nothing.
                    if (_host != null && _service != null && _transaction != null)
                    {
                        _service.OnComponentChanged(_owner.Component, _member, null, null);
                        _transaction.Commit();
                        _transaction = null;
                    }
                }
                finally
                {
                    if (_transaction != null)
                        _transaction.Cancel();
                }
            }
        }

        /// <summary>
        /// Shared by painting and measuring so that text sizes in GetFeatureUnderCursor match what
        /// OnPaintBackground drew.
        /// </summary>
        private const TextRenderingHint Hint = TextRenderingHint.AntiAlias;

        /// <summary>
        /// Folder under the temp directory that holds help pages, set once in the static
        /// constructor.
        /// </summary>
        private static readonly string _helpPath;
        /// <summary>
        /// LeftTitle is the x of the splash title and tagline; ListItemYPos is the y where the
        /// first feature line starts.
        /// </summary>
        private const int LeftTitle = 150, ListItemYPos = 130;
        /// <summary>
        /// Built on the first read of ActionLists and reused after that.
        /// </summary>
        private DesignerActionListCollection _actionLists;
        private Grid _grid;

        private const string TitleTest = "Threadsafe event-driven grid";

        // info on features
        private static readonly List<FeatureInfo> _features = new List<FeatureInfo>();
        /// <summary>
        /// Fills the static feature list once. The order of the Add calls is the order of lines on
        /// the splash screen and the order of hit testing. A content path is joined to _helpPath
        /// only when extracted is true; otherwise content is the empty string, and OnMouseClick
        /// opens nothing for such an entry.
        /// </summary>
        static GridDesigner()
        {
            _helpPath = Path.Combine(Path.GetTempPath(), "Cysavan.Net.Design");
            bool extracted = false;
            _features.Add(new FeatureInfo("Binding to IList, IBindingList, IListSource (New!)", extracted ? Path.Combine(_helpPath, "data_sources.html") : string.Empty));
            _features.Add(new FeatureInfo("Binding to hierarchical fields (New!)", extracted ? Path.Combine(_helpPath, "hierarchical_field.html") : string.Empty));
            _features.Add(new FeatureInfo("Conditional data binding (New!)", extracted ? Path.Combine(_helpPath, "conditional_binding.html") : string.Empty));
            _features.Add(new FeatureInfo("Binding to data in grid rows (New!)", extracted ? Path.Combine(_helpPath, "row_binding.html") : string.Empty));
            _features.Add(new FeatureInfo("Binding to composite objects", extracted ? Path.Combine(_helpPath, "CompositeObjects.html") : string.Empty));
            _features.Add(new FeatureInfo("Event-driven model", extracted ? Path.Combine(_helpPath, "EventDrivenModel.html") : string.Empty));
            _features.Add(new FeatureInfo("Single or multiple headers in one component", extracted ? Path.Combine(_helpPath, "headers_and_columns.html") : string.Empty));
            _features.Add(new FeatureInfo("Semi-transparent selection", extracted ? Path.Combine(_helpPath, "transparent_selection.html") : string.Empty));
            _features.Add(new FeatureInfo("Cell editing with UITypeEditor", extracted ? Path.Combine(_helpPath, "editors.html") : string.Empty));
            _features.Add(new FeatureInfo("Drag and drop (New!)", extracted ? Path.Combine(_helpPath, "drag_drop.html") : string.Empty));
            _features.Add(new FeatureInfo("Row docking", extracted ? Path.Combine(_helpPath, "row_docking.html") : string.Empty));
            _features.Add(new FeatureInfo("Fixed columns", extracted ? Path.Combine(_helpPath, "fixed_columns.html") : string.Empty));
            _features.Add(new FeatureInfo("XML and binary serialization", extracted ? Path.Combine(_helpPath, "serialization.html") : string.Empty));
            _features.Add(new FeatureInfo(".Net Grid performance", extracted ? Path.Combine(_helpPath, "performance.html") : string.Empty));
            _features.Add(new FeatureInfo("Real-time data highlighting", extracted ? Path.Combine(_helpPath, "highlighting.html") : string.Empty));
            _features.Add(new FeatureInfo("Real-time data grouping", extracted ? Path.Combine(_helpPath, "data_grouping.html") : string.Empty));
            _features.Add(new FeatureInfo("Real-time data sorting", extracted ? Path.Combine(_helpPath, "sorting.html") : string.Empty));
            _features.Add(new FeatureInfo("Real-time data filtration", extracted ? Path.Combine(_helpPath, "filtering.html") : string.Empty));
            _features.Add(new FeatureInfo("Debugging tools", extracted ? Path.Combine(_helpPath, "debugging.html") : string.Empty));
            _features.Add(new FeatureInfo("Why Us?", extracted ? Path.Combine(_helpPath, "whyus.html") : string.Empty));
        }


        /// <summary>
        /// The order of the Add calls is the order of the panels. AutoShow on the first list, the
        /// headers command, lets the smart-tag panel open by itself.
        /// </summary>
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                if (_actionLists == null)
                {
                    _actionLists = new DesignerActionListCollection();
                    _actionLists.Add(new EditHeaderActionList(this));
                    _actionLists.Add(new EditGridSettingsActionList(this));
                    _actionLists.Add(new EditGridFeaturesActionList(this));
                    _actionLists.Add(new GridChooseDataSourceActionList(this));
                    _actionLists.Add(new GridRowAppearanceActionList(this));
                    _actionLists.Add(new GridSettingsActionList(this));
                    _actionLists[0].AutoShow = true;
                }
                return _actionLists;
            }
        }
        /// <summary>
        /// Adds two root rows, each carrying a binary tree of placeholder rows ten levels deep, and
        /// expands them all so the design surface shows a populated hierarchy.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            _grid = (Grid)component;
            base.Initialize(component);
            DesignDataAccessor accessor = new DesignDataAccessor(_grid);
            DesignDataAccessor accessor2 = new DesignDataAccessor(_grid);
            Row row = _grid.Rows.Add(accessor);
            Row row2 = _grid.Rows.Add(accessor2);
            // Each accessor is created before its row exists and gets its Row only after Rows.Add
            // returns that row.
            accessor.Row = row;
            accessor2.Row = row2;
            AddRecurcively(row, 0);
            AddRecurcively(row2, 0);
            _grid.Rows.ExpandAll();
            // The predicate reads Headers.Count each time it runs and compares every row's Level
            // with it; for example, with 3 headers, rows at level 3 and deeper satisfy it.
            // NotifyUpdate after a header is added or removed makes the filter run again with the
            // new count.
            Filter filter = new Filter(r => r.Level >= _grid.Headers.Count);
            _grid.HeaderAdded += (e, g) => filter.NotifyUpdate();
            _grid.HeaderRemoved += (e, g) => filter.NotifyUpdate();
            _grid.PaintBackground += OnPaintBackground;
            // A column resize done with the mouse on the design surface is reported to the change
            // service so the designer records the new width.
            _grid.ColumnWidthChanged += (e, g) => NotifyComponentChanged();
            _grid.MouseMove += OnMouseMove;
            _grid.MouseClick += OnMouseClick;
            _grid.Filter = filter;
        }

        /// <summary>
        /// Detaches the handlers that Initialize attached by method name.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _grid.PaintBackground -= OnPaintBackground;
                _grid.MouseMove -= OnMouseMove;
                _grid.MouseClick -= OnMouseClick;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The lookup uses the current cursor position rather than e.Location. A form opens only
        /// for the left button and only for an entry whose content is not empty.
        /// </summary>
        private void OnMouseClick(object sender, MouseEventArgs e)
        {
            FeatureInfo info = GetFeatureUnderCursor();
            if (info != null && !string.IsNullOrEmpty(info.Content))
            {
                if ((e.Button & MouseButtons.Left)!=0)
                {
                    HtmlInfoForm.ShowForm(info);
                }
            }
        }

        /// <summary>
        /// Sets the hand cursor only while over a feature line; elsewhere the cursor is left as it
        /// is.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            FeatureInfo info = GetFeatureUnderCursor();
            if (info != null)
                Cursor.Current = Cursors.Hand;
        }

        /// <summary>
        /// Has two modes. With rows, the grid paints itself and a black frame plus a version
        /// watermark in the bottom-right corner are added on top. With no rows, a splash screen
        /// replaces the grid: a solid background, logo, title, tagline, version line and feature
        /// list.
        /// </summary>
        private void OnPaintBackground(object sender, PaintBackgroundEventArgs e)
        {
            string mark = string.Format("Cysavan .Net Grid (v. {0})", typeof(Grid).Assembly.GetName().Version);
            if (e.Grid.Rows.Count>0)
            {
                // PaintAll draws the grid content first so the frame and the watermark land on top
                // of it.
                e.PaintAll();
                e.Handled = true;
                GDIPlusRender.Instance.DrawFrame(Color.Black, e.Grid.ClientRectangle, ButtonBorderStyle.Solid, e.Graphics);
                using (var format = new StringFormat())
                {
                    format.LineAlignment = StringAlignment.Far;
                    format.Alignment = StringAlignment.Far;
                    e.Graphics.DrawString(mark, SystemFonts.StatusFont, SystemBrushes.GrayText, _grid.ClientRectangle, format);
                }
                return;
            }
            e.Handled = true;
            using (var clrBg = new SolidBrush(Color.FromArgb(21, 21, 21)))
            {
                e.Graphics.FillRectangle(clrBg, e.ClipBounds);
            }
            e.Graphics.DrawImage(Resource.logo, 0, 0);
            // Switches to anti-aliased text and restores the old hint at the end, so later
            // painting on the same Graphics keeps its setting.
            TextRenderingHint oldHint = e.Graphics.TextRenderingHint;
            e.Graphics.TextRenderingHint = Hint;
            using (var clrOrange = new SolidBrush(Color.FromArgb(255, 211, 0)))
            {
                using (var clrWhite = new SolidBrush(Color.FromArgb(255, 255, 255)))
                {
                    using (var fntTitle = new Font("Tahoma", 20, FontStyle.Regular, GraphicsUnit.Pixel))
                    {
                        using (var fntSubTitle = new Font("Tahoma", 16, FontStyle.Regular, GraphicsUnit.Pixel))
                        {
                            using (var format = new StringFormat())
                            {
                                e.Graphics.DrawString(".Net Grid", fntTitle, clrOrange, LeftTitle, 50);
                                format.FormatFlags &= ~StringFormatFlags.NoWrap;
                                // The tagline wraps inside a box that starts at LeftTitle and is
                                // capped at 400 px wide; for example, a 500 px client gives 350 px
                                // and a 900 px client gives 400.
                                Rectangle rectForTest = new Rectangle(LeftTitle, 80, e.Grid.ClientRectangle.Width - LeftTitle, 40);
                                rectForTest.Width = Math.Min(rectForTest.Width, 400);
                                e.Graphics.DrawString(TitleTest, fntSubTitle, clrWhite, rectForTest, format);
                                #region draw version info
                                // Drawn before the features because its height sets how far down
                                // feature lines may go.
                                int versionHeight = DrawVersion(e.Grid, e.Graphics, false);
                                #endregion
                                #region draw features
                                int yPos = ListItemYPos;
                                Rectangle featureRect;
                                foreach (FeatureInfo feature in _features)
                                {
                                    // Each line starts at yPos, which begins at 130 and grows by
                                    // the step DrawFeature returns, at most 34 px. The bullet sits
                                    // at x 160 and the text at x 180. A line that would reach the
                                    // version area is skipped but still advances yPos.
                                    yPos += DrawFeature(e.Grid, e.Graphics, new Point(160, yPos), feature.Title, versionHeight, out featureRect, false);
                                }
                                #endregion
                            }
                        }
                    }
                }
            }
            e.Graphics.TextRenderingHint = oldHint;
        }

        /// <summary>
        /// Draws "Cysavan .Net Grid (v. X)" in three pieces in the bottom-right corner, 10 px from
        /// the edge. Returns the line height plus 1 so feature lines stop above it.
        /// </summary>
        private static int DrawVersion(Grid grid, Graphics g, bool measureOnly)
        {
            int versionHeight;
            string version = string.Format("v. {0}", typeof(Grid).Assembly.GetName().Version);
            using (var fntText = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel))
            {
                using (var fntVersion = new Font("Tahoma", 12, FontStyle.Bold, GraphicsUnit.Pixel))
                {
                    using (var clrOrange = new SolidBrush(Color.FromArgb(255, 211, 0)))
                    {
                        using (var clrWhite = new SolidBrush(Color.FromArgb(255, 255, 255)))
                        {
                            // The three pieces are measured separately so the bold version number
                            // can sit between plain-text parts.
                            SizeF sizeTopText = g.MeasureString("Cysavan .Net Grid (", fntText);
                            SizeF sizeVesion = g.MeasureString(version, fntVersion);
                            SizeF sizeBottomText = g.MeasureString(")", fntText);
                            // Right-aligns the whole string 10 px from the edge; for example, a
                            // client width of 600 and piece widths of 110, 40 and 6 give xPos =
                            // 600 - 156 - 10 = 434.
                            int xPos = grid.ClientRectangle.Width - (int)(sizeTopText.Width + sizeVesion.Width + sizeBottomText.Width) - 10;
                            // The height uses only the first two pieces; for example, heights of
                            // 14.4 and 14.9 give (int)14.9 + 1 = 15, so the text top is at client
                            // height minus 15.
                            versionHeight = (int)Math.Max(sizeTopText.Height, sizeVesion.Height) + 1;
                            if (!measureOnly)
                            {
                                g.DrawString("Cysavan .Net Grid (", fntText, clrWhite, xPos, grid.ClientRectangle.Height - versionHeight);
                                g.DrawString(version, fntVersion, clrOrange, xPos + sizeTopText.Width, grid.ClientRectangle.Height - versionHeight);
                                g.DrawString(")", fntText, clrWhite, xPos + sizeTopText.Width + sizeVesion.Width, grid.ClientRectangle.Height - versionHeight);
                            }
                        }
                    }
                }
            }
            return versionHeight;
        }

        /// <summary>
        /// Lays out one feature line: a bullet image at pt, with wrapped text 20 px to its right.
        /// It returns the step to the next line, capped at 34 px. Only when the line fits above the
        /// version area does it set clickable to the text bounds and, unless measuring, draw the
        /// line; otherwise clickable stays Empty.
        /// </summary>
        private static int DrawFeature(Grid grid, Graphics g, Point pt, string text, int versionHeight, out Rectangle clickable, bool measureOnly)
        {
            clickable = Rectangle.Empty;
            int xPos;
            Rectangle featureRect;
            SizeF size;
            int newHeight;
            using (var fntFeature = new Font("Tahoma", 13, FontStyle.Regular, GraphicsUnit.Pixel))
            {
                using (var clrFeature = new SolidBrush(Color.FromArgb(255, 255, 255)))
                {
                    using (var format = new StringFormat())
                    {
                        format.FormatFlags &= ~StringFormatFlags.NoWrap;
                        xPos = pt.X;
                        // Width is client width minus x plus 20, capped at 400 below; for example,
                        // x 160 in a 500 px client gives 360. The box is 30 px high and starts 4
                        // px above pt.Y.
                        featureRect = new Rectangle(xPos + 20, pt.Y - 4, grid.ClientRectangle.Width - xPos + 20, 30);
                        featureRect.Width = Math.Min(featureRect.Width, 400);
                        // Measured with the capped width so that wrapping is counted in the
                        // height, which is then rounded up.
                        size = g.MeasureString(text, fntFeature, featureRect.Width, format);
                        newHeight = (int)Math.Ceiling(size.Height);
                        // Fit test: with client height 400 and versionHeight 15, pt.Y 350 with a
                        // line height of 16 gives 366 < 385 and fits, but pt.Y 372 gives 388 and
                        // does not.
                        if (pt.Y + newHeight < grid.ClientRectangle.Height - versionHeight)
                        {
                            // The hit area starts at pt.Y, not at the text box's pt.Y - 4, and is
                            // trimmed to 3 px shorter than the measured text.
                            clickable = new Rectangle(xPos + 20, pt.Y, (int)size.Width, (int)size.Height);
                            clickable.Height -= 3;
                            if (!measureOnly)
                            {
                                g.DrawImage(Resource.bulet, xPos, pt.Y);
                                g.DrawString(text, fntFeature, clrFeature, featureRect, format);
                            }
                        }
                        // Returned even for a line that did not fit, so later lines keep moving
                        // down.
                        return Math.Min(newHeight, 34);
                    }
                }
            }
        }

        /// <summary>
        /// Replays the splash layout without drawing, on a Graphics from the grid with the same
        /// text hint, so its rectangles match the painted ones. Returns the first feature under the
        /// cursor, or null when the grid is missing or disposed or no line is hit. The mouse
        /// handlers call it whether or not the grid has rows.
        /// </summary>
        internal FeatureInfo GetFeatureUnderCursor()
        {
            FeatureInfo res = null;
            if (_grid != null && !_grid.IsDisposed)
            {
                // Cursor.Position is in screen coordinates, while the layout rectangles are in
                // client coordinates.
                Point ptInControl = _grid.PointToClient(Cursor.Position);
                using (Graphics g = _grid.CreateGraphics())
                {
                    TextRenderingHint oldHint = g.TextRenderingHint;
                    g.TextRenderingHint = Hint;
                    int versionHeight = DrawVersion(_grid, g, true);
                    int yPos = ListItemYPos;
                    Rectangle clickableRect;
                    foreach (FeatureInfo feature in _features)
                    {
                        yPos += DrawFeature(_grid, g, new Point(160, yPos), feature.Title, versionHeight, out clickableRect, true);
                        // Rectangle.Empty contains no point, so lines that did not fit never
                        // match.
                        if (clickableRect.Contains(ptInControl))
                        {
                            res = feature;
                            break;
                        }
                    }
                    g.TextRenderingHint = oldHint;
                }
            }
            return res;
        }

        /// <summary>
        /// Adds two children under row and recurses into each until i reaches 10. One call with i =
        /// 0 adds 2 + 4 + ... + 1024 = 2046 descendants, so the two roots in Initialize give 4094
        /// rows in all.
        /// </summary>
        private void AddRecurcively(Row row, int i)
        {
            if (i < 10)
            {
                DesignDataAccessor accessor = new DesignDataAccessor(_grid);
                DesignDataAccessor accessor2 = new DesignDataAccessor(_grid);
                Row row2 = row.Add(accessor);
                accessor.Row = row2;
                Row row3 = row.Add(accessor2);
                accessor2.Row = row3;
                i++;
                AddRecurcively(row2, i);
                AddRecurcively(row3, i);
            }
        }

        /// <summary>
        /// Returning true passes the mouse event at this screen point to the grid instead of the
        /// designer. With rows, that happens for expansion buttons and column separators inside the
        /// inset client area, and for any child control. With no rows, it happens for feature lines
        /// on the splash screen. Everything else goes to the base designer.
        /// </summary>
        protected override bool GetHitTest(Point point)
        {
            if (_grid.Rows.Count>0)
            {
                Point pt = _grid.PointToClient(point);
                Rectangle rect = _grid.ClientRectangle;
                // Shrinks the area by 4 px on each side; for example, a 300x200 client area
                // becomes (4,4,292,192), so clicks in the border band stay with the designer.
                rect.Inflate(-4, -4);
                if (rect.Contains(pt))
                {
                    HitTestInfo info = _grid.HitTest(pt);
                    if (info == HitTestInfo.ExpansionButton || info == HitTestInfo.ColumnSeparator)
                    {
                        return true;
                    }
                }
                // Child bounds are relative to the grid's client area, the same space as pt, and
                // this check also covers points outside the inset.
                foreach (Control control in _grid.Controls)
                {
                    if (control.Bounds.Contains(pt))
                        return true;
                }

            }
            else if (GetFeatureUnderCursor() != null)
            {
                return true;
            }
            return base.GetHitTest(point);
        }

        /// <summary>
        /// Passing no member and no old or new values tells the change service that the grid
        /// changed as a whole; nothing happens when no change service is available.
        /// </summary>
        public void NotifyComponentChanged()
        {
            var componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (componentChangeService != null)
            {
                componentChangeService.OnComponentChanged(_grid, null, null, null);
            }
        }

        /// <summary>
        /// Centers the form on the screen that contains the cursor, falling back to the primary
        /// screen. For example, a screen at (1920,0) of size 1920x1080 and an 800x600 form give the
        /// location (2480,240).
        /// </summary>
        private static void AdjustPosition(GridDesignerForm designer)
        {
            designer.StartPosition = FormStartPosition.Manual;
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.Bounds.Contains(Cursor.Position))
                {
                    bounds = screen.Bounds;
                    break;
                }
            }
            Point location = new Point(bounds.X + ((bounds.Width - designer.Width) / 2), bounds.Y + ((bounds.Height - designer.Height) / 2));
            designer.Location = location;
        }
    }
}
