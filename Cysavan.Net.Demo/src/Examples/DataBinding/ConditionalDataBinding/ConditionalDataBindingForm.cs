/*
 * Shows baskets, their orders and deals in two grids that are fed from the same two binding lists,
 * baskets first and then orders that belong to no basket. The upper grid shows each basket with
 * its orders beneath it. The lower grid also puts deals under their orders, and its checkboxes can
 * leave out the basket level, the order level or both. Its row filter reads the checkbox states
 * and the selection in the upper grid, so selection changes and checkbox changes refresh the
 * filter. The add handlers number new items by the counts in `_allOrders` and `_allDeals`, so
 * names stay unique whether an order sits in a basket or stands alone.
 */
namespace Cysavan.Net.Demo.Examples.DataBinding.ConditionalDataBinding {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Formats;
    using Internal;
    using Properties;
    using Ui;

    /// <summary>
    /// Conditional Data Binding
    /// </summary>
    [Example("Conditional data binding", "Data binding")]
    public class ConditionalDataBindingForm : UserControl {
        private IContainer components = null;
        private ExampleDescription pnlTop;
        private Panel panel1;
        private SplitContainer splitContainer1;
        private Grid grid1;
        private Grid grid2;
        private Panel panel2;
        private CheckBox btnSkipOrders;
        private CheckBox cbSkipBaskets;
        private CheckBox cbFilter;
        private readonly BindingList<Deal> _allDeals = new BindingList<Deal>();
        private readonly BindingList<Order> _allOrders = new BindingList<Order>();
        private readonly BindingList<Basket> _baskets = new BindingList<Basket>();
        private readonly Random _r = new Random();
        private readonly BindingList<Order> _singleOrders = new BindingList<Order>();

        /// <summary>
        /// Constructor
        /// </summary>
        public ConditionalDataBindingForm() {
            InitializeComponent();
            // Each grid gets its own `MultipleDataSources` over the same lists, so a basket or
            // single order added to a list can reach both grids.
            grid1.DataSource = new MultipleDataSources(new IList[] {_baskets, _singleOrders});
            grid2.DataSource = new MultipleDataSources(new IList[] {_baskets, _singleOrders});
            // The predicate reads `cbFilter` and `grid1`, which `InitializeComponent` has already
            // created at this point.
            grid2.Filter = new Filter(OnRowFilter);
            Populate();
        }

        private void OnGridPaintCell(object sender, PaintCellEventArgs e) {
            // Column is checked for null before its Id is read. The three type checks are
            // separate, but a data object is only one of these types, so at most one icon is set.
            if (e.Cell.Column != null && e.Cell.Column.Id == "Id") {
                e.ImageSettings.Alignment = ContentAlignment.MiddleLeft;
                if (e.Cell.Row.DataObject is Basket) {
                    e.Image = Resources.folder_cubes;
                }

                if (e.Cell.Row.DataObject is Order) {
                    e.Image = Resources.document_pulse;
                }

                if (e.Cell.Row.DataObject is Deal) {
                    e.Image = Resources.bullet_ball_glass_blue;
                }
            }
        }

        private void OnGridPaintRow(object sender, PaintRowEventArgs e) {
            if (e.Row.DataObject is Basket) {
                e.Appearance.BackColor = Color.FromArgb(253, 241, 219);
                e.Appearance.GradientEndBackColor = Color.FromArgb(241, 231, 200);
                e.Appearance.GradientEnabled = true;
            }

            if (e.Row.DataObject is Order) {
                e.Appearance.BackColor = Color.AliceBlue;
                e.Appearance.GradientEndBackColor = Color.FromArgb(214, 234, 254);
                e.Appearance.GradientEnabled = true;
            }

            if (e.Row.DataObject is Deal) {
                e.Appearance.BackColor = Color.FromArgb(241, 253, 219);
                e.Appearance.GradientEndBackColor = Color.FromArgb(231, 241, 200);
                e.Appearance.GradientEnabled = true;
            }
        }

        private void OnRowExpansionChanging(object sender, GridRowExpansionEventArgs e) {
            // Uses the cursor position when the event fires. Clicking a Status cell, which can be
            // editable, therefore does not expand or collapse the row.
            Cell cell = e.Grid.HitTests.CellTest(e.Grid.PointToClient(Cursor.Position));
            if (cell != null && cell.Column != null && cell.Column.Id == "Status") {
                e.Cancel = true;
            }
        }

        private void OnGrid1RowAdding(object sender, GridRowAddingEventArgs e) {
            Basket basket = e.DataObject as Basket;
            if (basket != null) {
                // AsChildAndCollection shows the basket row and puts its orders beneath it as children.
                e.DataObject = basket.Orders;
                e.InsertionType = InsertionType.AsChildAndCollection;
            }
        }

        private void OnGrid2RowAdding(object sender, GridRowAddingEventArgs e) {
            Basket basket = e.DataObject as Basket;
            if (basket != null) {
                e.DataObject = basket.Orders;
                // AsCollection drops the basket row and lists its orders directly under the parent level.
                e.InsertionType = cbSkipBaskets.Checked ? InsertionType.AsCollection : InsertionType.AsChildAndCollection;
            }

            // After a basket is replaced by its Orders collection, `e.DataObject` is no longer an
            // Order, so this branch runs only when an order row itself is being added. Only this
            // grid maps orders to their deals, so deals appear only in the lower grid.
            Order order = e.DataObject as Order;
            if (order != null) {
                e.DataObject = order.Deals;
                e.InsertionType = btnSkipOrders.Checked ? InsertionType.AsCollection : InsertionType.AsChildAndCollection;
            }
        }

        /// <summary>
        /// Both grids use this handler, so every added row starts expanded and the whole tree is
        /// visible.
        /// </summary>
        private void OnExpandRowsAfterAdding(object sender, GridRowEventArgs e) {
            e.Row.Expanded = true;
        }

        private void OnAddBasket(object sender, EventArgs e) {
            // Names come from the current count: with 3 baskets the next one is "Basket #4".
            _baskets.Add(new Basket("Basket #" + (_baskets.Count + 1)));
        }

        private void OnAddSingleOrder(object sender, EventArgs e) {
            // Way comes from the parity of a random int. Price is 50–149 plus a fraction in [0,1),
            // so it lies in [50,150). Quantity is 100–49999 and the product number is 1–99. The
            // null basket marks a single order.
            var order = new Order(
                "Order #" + (_allOrders.Count + 1),
                (_r.Next()%2 == 0)
                    ? Way.Buy
                    : Way.Sell,
                _r.Next(50, 150) + _r.NextDouble(),
                _r.Next(100, 50000),
                "Product #" + _r.Next(1, 100),
                null);
            _allOrders.Add(order);
            _singleOrders.Add(order);
        }

        private void OnAddOrderToBasket(object sender, EventArgs e) {
            // With no baskets, nothing is created and the click does nothing.
            Basket basket = (_baskets.Count > 0)
                                ? _baskets[_r.Next(_baskets.Count)]
                                : null;
            if (basket != null) {
                var order = new Order(
                    "Order #" + (_allOrders.Count + 1),
                    (_r.Next()%2 == 0)
                        ? Way.Buy
                        : Way.Sell,
                    _r.Next(50, 150) + _r.NextDouble(),
                    _r.Next(100, 50000),
                    "Product #" + _r.Next(1, 100),
                    basket);
                _allOrders.Add(order);
                // This order goes into `_allOrders` for numbering and deal picking, but not into
                // `_singleOrders`. It reaches the grids through its basket's Orders.
                basket.AddOrder(order);
            }
        }

        private void OnAddDeal(object sender, EventArgs e) {
            // Any order can be picked, whether it is in a basket or single. Deal quantity is
            // 50–999. The last argument is the counterpart text, which `Deal` returns as
            // Counterpart.
            Order order = (_allOrders.Count > 0)
                              ? _allOrders[_r.Next(_allOrders.Count)]
                              : null;
            if (order != null) {
                var deal = new Deal(order,
                                    "Deal #" + (_allDeals.Count + 1),
                                    _r.Next(50, 150) + _r.NextDouble(),
                                    _r.Next(50, 1000),
                                    "Counterpart " + _r.Next(1, 100));
                _allDeals.Add(deal);
                order.AddDeal(deal);
            }
        }

        private void OnRebindGrid2DataSources(object sender, EventArgs e) {
            // The skip checkboxes are read only in `OnGrid2RowAdding`. Assigning a new data source
            // makes the grid add its rows again under the new settings.
            grid2.DataSource = new MultipleDataSources(new IList[] {
                _baskets,
                _singleOrders});
        }

        private void OnCustomEditor(object sender, GridCellEditableEventArgs e) {
            // Allows editing only for the Status cell of basket rows. Other cells keep whatever
            // the column and data connection allow.
            if ((e.Cell.Row.DataObject is Basket) && e.Cell.Column.Id == "Status") {
                e.Editable = true;
            }
        }

        private void OnGridSelectionChanged(object sender, GridRowEventArgs e) {
            // Only `grid1` raises this, because the lower grid's filter depends on which rows are
            // selected in the upper grid.
            grid2.FilterRefresh();
        }

        private void OnFilterCheckedChanged(object sender, EventArgs e) {
            grid2.FilterRefresh();
        }

        /// <summary>
        /// Returns false for every row when `cbFilter` is unchecked or nothing in `grid1` is
        /// selected. Otherwise a basket row returns true only when its `grid1` row exists, is
        /// unselected and has no selected visible child. An order or deal row returns true only
        /// when the order's `grid1` row exists and is unselected, and, for an order in a basket,
        /// that row's parent is also unselected.
        /// </summary>
        private bool OnRowFilter(Row row) {
            if (cbFilter.Checked) {
                if (grid1.Selection.Count == 0) {
                    return false;
                }

                var basket = row.DataObject as Basket;
                if (basket != null) {
                    Row r = grid1.DataObjects.FindFirstRow(basket);
                    // Example: if an order under this basket is selected in `grid1`, the loop sets
                    // result to false and stops early.
                    var result = r != null && (!r.Selected);
                    if (result) {
                        foreach (Row child in r.VisibleChildren) {
                            result &= !child.Selected;
                            if (!result) {
                                break;
                            }
                        }
                    }

                    return result;
                }

                var order = row.DataObject as Order;
                Deal deal = row.DataObject as Deal;
                // A deal is judged by its owning order, so deals follow their order's result.
                order = (order ?? deal?.Order);
                if (order != null) {
                    Row r = grid1.DataObjects.FindFirstRow(order);
                    var result = r != null && (!r.Selected);
                    if (result && order.Basket != null) {
                        // In `grid1` a basket's orders are added as its children, so the parent
                        // row is the basket's row.
                        r = r.Parent;
                        result = r != null && (!r.Selected);
                    }

                    return result;
                }
            }

            return false;
        }

        /// <summary>
        /// Populate bindings
        /// </summary>
        private void Populate() {
            // Baskets are made first so that basket orders have a target, and orders before deals
            // so that deals have an order. The result is 3 baskets, 8 basket orders spread at
            // random (a basket may get none), 2 single orders and 15 deals.
            for (int i = 0; i < 3; i++) {
                OnAddBasket(this, EventArgs.Empty);
            }

            for (int i = 0; i < 8; i++) {
                OnAddOrderToBasket(this, EventArgs.Empty);
            }

            for (int i = 0; i < 2; i++) {
                OnAddSingleOrder(this, EventArgs.Empty);
            }

            for (int i = 0; i < 15; i++) {
                OnAddDeal(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            // `components` is disposed only on an explicit dispose, never from a finalizer.
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            var resources = new ComponentResourceManager(typeof (ConditionalDataBindingForm));
            pnlTop = new ExampleDescription();
            panel1 = new Panel();
            var btnAddDeal = new Button();
            var btnAddOrderToBasket = new Button();
            var btnAddOrder = new Button();
            var btnAddBasket = new Button();
            splitContainer1 = new SplitContainer();
            grid1 = new Grid();
            grid2 = new Grid();
            var column5 = new Column();
            var column6 = new Column();
            var column7 = new Column();
            var column8 = new Column();
            var column11 = new Column();
            var column12 = new Column();
            var column13 = new Column();
            var header2 = new Header();
            var column14 = new Column();
            panel2 = new Panel();
            cbFilter = new CheckBox();
            btnSkipOrders = new CheckBox();
            cbSkipBaskets = new CheckBox();
            panel1.SuspendLayout();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((ISupportInitialize) (grid1)).BeginInit();
            ((ISupportInitialize) (grid2)).BeginInit();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // btnAddDeal
            // 
            btnAddDeal.Location = new Point(317, 4);
            btnAddDeal.Name = "btnAddDeal";
            btnAddDeal.Size = new Size(75, 23);
            btnAddDeal.TabIndex = 5;
            btnAddDeal.Text = "Add deal";
            btnAddDeal.UseVisualStyleBackColor = true;
            btnAddDeal.Click += OnAddDeal;
            // 
            // btnAddOrderToBasket
            // 
            btnAddOrderToBasket.Location = new Point(85, 4);
            btnAddOrderToBasket.Name = "btnAddOrderToBasket";
            btnAddOrderToBasket.Size = new Size(113, 23);
            btnAddOrderToBasket.TabIndex = 4;
            btnAddOrderToBasket.Text = "Add order to basket";
            btnAddOrderToBasket.UseVisualStyleBackColor = true;
            btnAddOrderToBasket.Click += OnAddOrderToBasket;
            // 
            // btnAddOrder
            // 
            btnAddOrder.Location = new Point(201, 4);
            btnAddOrder.Name = "btnAddOrder";
            btnAddOrder.Size = new Size(113, 23);
            btnAddOrder.TabIndex = 3;
            btnAddOrder.Text = "Add simple order";
            btnAddOrder.UseVisualStyleBackColor = true;
            btnAddOrder.Click += OnAddSingleOrder;
            // 
            // btnAddBasket
            // 
            btnAddBasket.Location = new Point(7, 4);
            btnAddBasket.Name = "btnAddBasket";
            btnAddBasket.Size = new Size(75, 23);
            btnAddBasket.TabIndex = 2;
            btnAddBasket.Text = "Add basket";
            btnAddBasket.UseVisualStyleBackColor = true;
            btnAddBasket.Click += OnAddBasket;
            // 
            // pnlTop
            // 
            pnlTop.HelpFile = "DataBinding/ConditionalDataBinding/index.html";
            pnlTop.HelpTitle = "Conditional data binding";
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Location = new Point(0, 0);
            pnlTop.Name = "pnlTop";
            pnlTop.Size = new Size(887, 53);
            pnlTop.TabIndex = 8;
            pnlTop.Text = resources.GetString("pnlTop.Text");
            // 
            // panel1
            // 
            panel1.Controls.Add(btnAddDeal);
            panel1.Controls.Add(btnAddOrderToBasket);
            panel1.Controls.Add(btnAddOrder);
            panel1.Controls.Add(btnAddBasket);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 53);
            panel1.Name = "panel1";
            panel1.Size = new Size(887, 32);
            panel1.TabIndex = 9;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(0, 85);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(grid1);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(grid2);
            splitContainer1.Panel2.Controls.Add(panel2);
            splitContainer1.Size = new Size(887, 317);
            splitContainer1.SplitterDistance = 137;
            splitContainer1.TabIndex = 10;
            // 
            // grid1
            // 
            grid1.DataConnection.AllowEdit = false;
            grid1.DataConnection.AllowNew = false;
            grid1.Dock = DockStyle.Fill;
            grid1.FocusSettings.Color = Color.FromArgb(10, 51, 153, 255);
            var column1 = new Column();
            column1.Id = "Id";
            column1.Name = "Name";
            column1.Width = 112;
            var column2 = new Column();
            column2.Appearance.CellTextAlignment = ContentAlignment.MiddleRight;
            column2.Id = "Product";
            column2.Name = "Product";
            column2.Width = 100;
            var column3 = new Column();
            column3.Appearance.CellTextAlignment = ContentAlignment.MiddleRight;
            column3.Id = "Price";
            column3.Name = "Price";
            column3.Width = 86;
            var column4 = new Column();
            column4.Appearance.CellTextAlignment = ContentAlignment.MiddleRight;
            column4.Id = "Quantity";
            column4.Name = "Quantity";
            column4.Width = 76;
            var column9 = new Column();
            column9.Editable = true;
            column9.Id = "Status";
            column9.Name = "Status";
            column9.Width = 77;
            var column10 = new Column();
            column10.Editable = true;
            column10.Id = "Way";
            column10.Name = "Way";
            column10.Width = 104;
            var header1 = new Header();
            header1.Columns.Add(column1);
            header1.Columns.Add(column2);
            header1.Columns.Add(column3);
            header1.Columns.Add(column4);
            header1.Columns.Add(column9);
            header1.Columns.Add(column10);
            grid1.Headers.Add(header1);
            grid1.Hierarchy.EnableHierarchicalFields = false;
            grid1.Hierarchy.EnableHierarchicalLines = false;
            grid1.Location = new Point(0, 0);
            grid1.Name = "grid1";
            grid1.RowSelector.Visible = true;
            grid1.Selection.Color = Color.FromArgb(80, 51, 153, 255);
            grid1.Size = new Size(887, 137);
            grid1.TabIndex = 0;
            grid1.Text = "grid1";
            grid1.Theme = Theming.Theme.Default;
            grid1.PaintRow += OnGridPaintRow;
            grid1.RowExpansionChanging += OnRowExpansionChanging;
            grid1.SelectionChanged += OnGridSelectionChanged;
            grid1.RowAdded += OnExpandRowsAfterAdding;
            grid1.RowAdding += OnGrid1RowAdding;
            grid1.PaintCell += OnGridPaintCell;
            grid1.CellEditor += OnCustomEditor;
            // 
            // grid2
            // 
            grid2.DataConnection.AllowEdit = false;
            grid2.DataConnection.AllowNew = false;
            grid2.Dock = DockStyle.Fill;
            grid2.FocusSettings.Color = Color.FromArgb(10, 51, 153, 255);
            column5.Id = "Id";
            column5.Name = "Name";
            column5.Width = 112;
            column6.Appearance.CellTextAlignment = ContentAlignment.MiddleRight;
            column6.Id = "Product";
            column6.Name = "Product";
            column6.Width = 100;
            column7.Appearance.CellTextAlignment = ContentAlignment.MiddleRight;
            column7.Id = "Price";
            column7.Name = "Price";
            column7.Width = 86;
            column8.Appearance.CellTextAlignment = ContentAlignment.MiddleRight;
            column8.Id = "Quantity";
            column8.Name = "Quantity";
            column8.Width = 76;
            column11.Editable = true;
            column11.Id = "Status";
            column11.Name = "Status";
            column11.Width = 77;
            column12.Editable = true;
            column12.Id = "Way";
            column12.Name = "Way";
            column12.Width = 104;
            column13.Appearance.CellTextAlignment = ContentAlignment.MiddleRight;
            column13.Id = "Counterpart";
            column13.Name = "Counterpart";
            column13.Width = 90;
            column14.Appearance.CellTextAlignment = ContentAlignment.MiddleRight;
            column14.Format = new Formats.StringFormat("HH:mm:ss.fff", "", "", null);
            column14.Id = "TimeStamp";
            column14.Name = "Time";
            column14.Width = 88;
            header2.Columns.Add(column5);
            header2.Columns.Add(column6);
            header2.Columns.Add(column7);
            header2.Columns.Add(column8);
            header2.Columns.Add(column11);
            header2.Columns.Add(column12);
            header2.Columns.Add(column13);
            header2.Columns.Add(column14);
            grid2.Headers.Add(header2);
            grid2.Hierarchy.EnableHierarchicalFields = false;
            grid2.Hierarchy.EnableHierarchicalLines = false;
            grid2.Location = new Point(0, 48);
            grid2.Name = "grid2";
            grid2.RowSelector.Visible = true;
            grid2.Selection.Color = Color.FromArgb(80, 51, 153, 255);
            grid2.Size = new Size(887, 128);
            grid2.TabIndex = 1;
            grid2.Text = "grid2";
            grid2.Theme = Theming.Theme.Default;
            grid2.PaintRow += OnGridPaintRow;
            grid2.RowExpansionChanging += OnRowExpansionChanging;
            grid2.RowAdded += OnExpandRowsAfterAdding;
            grid2.RowAdding += OnGrid2RowAdding;
            grid2.PaintCell += OnGridPaintCell;
            grid2.CellEditor += OnCustomEditor;
            // 
            // panel2
            // 
            panel2.Controls.Add(cbFilter);
            panel2.Controls.Add(btnSkipOrders);
            panel2.Controls.Add(cbSkipBaskets);
            panel2.Dock = DockStyle.Top;
            panel2.Location = new Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new Size(887, 48);
            panel2.TabIndex = 2;
            // 
            // cbFilter
            // 
            cbFilter.AutoSize = true;
            cbFilter.Checked = true;
            cbFilter.CheckState = CheckState.Checked;
            cbFilter.Location = new Point(137, 3);
            cbFilter.Name = "cbFilter";
            cbFilter.Size = new Size(112, 17);
            cbFilter.TabIndex = 3;
            cbFilter.Text = "Filter by upper grid";
            cbFilter.UseVisualStyleBackColor = true;
            cbFilter.CheckedChanged += OnFilterCheckedChanged;
            // 
            // btnSkipOrders
            // 
            btnSkipOrders.AutoSize = true;
            btnSkipOrders.Location = new Point(7, 25);
            btnSkipOrders.Name = "btnSkipOrders";
            btnSkipOrders.Size = new Size(99, 17);
            btnSkipOrders.TabIndex = 2;
            btnSkipOrders.Text = "Skip order level";
            btnSkipOrders.UseVisualStyleBackColor = true;
            btnSkipOrders.CheckedChanged += OnRebindGrid2DataSources;
            // 
            // cbSkipBaskets
            // 
            cbSkipBaskets.AutoSize = true;
            cbSkipBaskets.Location = new Point(7, 3);
            cbSkipBaskets.Name = "cbSkipBaskets";
            cbSkipBaskets.Size = new Size(107, 17);
            cbSkipBaskets.TabIndex = 1;
            cbSkipBaskets.Text = "Skip basket level";
            cbSkipBaskets.UseVisualStyleBackColor = true;
            cbSkipBaskets.CheckedChanged += OnRebindGrid2DataSources;
            // 
            // ConditionalDataBindingForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(splitContainer1);
            Controls.Add(panel1);
            Controls.Add(pnlTop);
            Name = "ConditionalDataBindingForm";
            Size = new Size(887, 402);
            panel1.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.ResumeLayout(false);
            ((ISupportInitialize) (grid1)).EndInit();
            ((ISupportInitialize) (grid2)).EndInit();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
