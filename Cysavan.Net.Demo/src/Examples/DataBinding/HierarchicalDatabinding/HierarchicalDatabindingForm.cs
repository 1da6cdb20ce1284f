/*
 * Builds a demo control that shows a list of customers, each with its own list of orders, in two
 * grids side by side. The constructor first creates the controls, then builds the sample list and
 * binds that single list object to both grids, so both read the same customers and orders. grid1
 * is given a customer header and an order header, while grid2 gets only the customer header, with
 * hierarchical fields turned off and expansion buttons hidden for rows without children. Four
 * button handlers add or remove customers and orders at random, sharing one Random instance.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Theming;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.DataBinding.HierarchicalDatabinding
{
    /// <summary>
    /// Hierarchical data binding.
    /// </summary>
    [Example("Hierarchical data binding", "Data binding")]
    public class HierarchicalDatabindingForm : UserControl
    {
        #region Initialization

        /// <summary>
        /// Data objects.
        /// </summary>
        private readonly BindingList<Customer> _customers;

        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchicalDatabindingForm"/> class.
        /// </summary>
        public HierarchicalDatabindingForm()
        {
            // Must run first: grid1 and grid2 are created inside it, so setting DataSource before
            // this call would use null fields.
            InitializeComponent();

            _customers = CreateData();
            // Both grids get the same BindingList instance, not copies, so an Add or RemoveAt in
            // the handlers changes the data behind both.
            grid1.DataSource = _customers;
            grid2.DataSource = _customers;
        }

        /// <summary>
        /// Creates the data.
        /// </summary>
        /// <returns>BindingLIst of customers.</returns>
        private static BindingList<Customer> CreateData()
        {
            // A BindingList raises ListChanged on each Add and RemoveAt, which is what a bound
            // grid can listen to.
            var retval = new BindingList<Customer>();

            // Each customer's orders are filled in before the customer joins the list, giving five
            // customers with three orders each.
            var customer = new Customer("Ann Adams", "Microsoft", "111-11-1111");
            customer.Orders.Add(new Order("111111", ".Net Grid", 2, 354.54));
            customer.Orders.Add(new Order("111112", ".Net Suite", 5, 395.21));
            customer.Orders.Add(new Order("111113", ".Net Chart", 1, 145.77));
            retval.Add(customer);

            customer = new Customer("Beth Baker", "Oracle", "222-22-2222");
            customer.Orders.Add(new Order("111120", ".Net Report", 2, 354.11));
            customer.Orders.Add(new Order("111121", ".Net Tab", 1, 185.73));
            customer.Orders.Add(new Order("111122", ".Net Office", 8, 132.15));
            retval.Add(customer);

            customer = new Customer("Cecil Carleton", "Google", "333-33-3333");
            customer.Orders.Add(new Order("111130", ".Net Security", 2, 654.41));
            customer.Orders.Add(new Order("111131", ".Net Lab", 4, 647.34));
            customer.Orders.Add(new Order("111132", ".Net Suite", 1, 451.65));
            retval.Add(customer);

            customer = new Customer("David Davis", "IBM", "444-44-4444");
            customer.Orders.Add(new Order("111141", ".Net Grid", 20, 354.54));
            customer.Orders.Add(new Order("111142", ".Net Suite", 5, 395.21));
            customer.Orders.Add(new Order("111143", ".Net Chart", 7, 145.77));
            retval.Add(customer);

            customer = new Customer("Ellen Edwards", "JPMorgan Chase & Co", "555-55-5555");
            customer.Orders.Add(new Order("111150", ".Net Report", 24, 354.11));
            customer.Orders.Add(new Order("111151", ".Net Tab", 10, 185.73));
            customer.Orders.Add(new Order("111152", ".Net Office", 18, 132.15));
            retval.Add(customer);

            return retval;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The null check guards the container; base.Dispose then disposes the child controls,
            // grids included.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #endregion Initialization

        #region Component designer generated code

        private ExampleDescription pnlTop;
        private Panel panel1;
        private SplitContainer splitContainer1;
        private Grid grid1;
        private Grid grid2;
        private GroupBox gbOrders;

        /// <summary>
        /// Layout is suspended and both grids are put in BeginInit before any property is set, and
        /// resumed or ended only at the bottom, so layout and grid setup run once with every
        /// setting in place.
        /// </summary>
        private void InitializeComponent()
        {
            Button btnAddOrders;
            Button btnAddCustomer;
            Button btnRemoveCustomer;
            Button btnRemoveOrder;
            GroupBox gbCustomers;
            var customerHeader1 = new Header();
            var columnName1 = new Column();
            var columnCompany1 = new Column();
            var columnPhone1 = new Column();
            var orderHeader = new Header();
            var columnOrderId = new Column();
            var columnProduct = new Column();
            var columnQuantity = new Column();
            var columnUnitPrice = new Column();
            var columnTotalPrice = new Column();
            var customerHeader2 = new Header();
            var columnName2 = new Column();
            var columnCompany2 = new Column();
            var columnPhone2 = new Column();
            var resources = new ComponentResourceManager(typeof(HierarchicalDatabindingForm));
            panel1 = new Panel();
            gbOrders = new GroupBox();
            splitContainer1 = new SplitContainer();
            grid1 = new Grid();
            grid2 = new Grid();
            pnlTop = new ExampleDescription();
            btnAddOrders = new Button();
            btnAddCustomer = new Button();
            btnRemoveCustomer = new Button();
            btnRemoveOrder = new Button();
            gbCustomers = new GroupBox();
            gbCustomers.SuspendLayout();
            panel1.SuspendLayout();
            gbOrders.SuspendLayout();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((ISupportInitialize) grid1).BeginInit();
            ((ISupportInitialize) grid2).BeginInit();
            SuspendLayout();
            // 
            // btnAddOrders
            // 
            btnAddOrders.Location = new Point(24, 19);
            btnAddOrders.Name = "btnAddOrders";
            btnAddOrders.Size = new Size(86, 23);
            btnAddOrders.TabIndex = 1;
            btnAddOrders.TabStop = false;
            btnAddOrders.Text = "Add order";
            btnAddOrders.UseVisualStyleBackColor = true;
            btnAddOrders.Click += OnAddOrderClick;
            // 
            // btnAddCustomer
            // 
            btnAddCustomer.Location = new Point(27, 19);
            btnAddCustomer.Name = "btnAddCustomer";
            btnAddCustomer.Size = new Size(105, 23);
            btnAddCustomer.TabIndex = 0;
            btnAddCustomer.TabStop = false;
            btnAddCustomer.Text = "Add customer";
            btnAddCustomer.UseVisualStyleBackColor = true;
            btnAddCustomer.Click += OnAddCustomerClick;
            // 
            // btnRemoveCustomer
            // 
            btnRemoveCustomer.Location = new Point(138, 19);
            btnRemoveCustomer.Name = "btnRemoveCustomer";
            btnRemoveCustomer.Size = new Size(105, 23);
            btnRemoveCustomer.TabIndex = 2;
            btnRemoveCustomer.TabStop = false;
            btnRemoveCustomer.Text = "Remove customer";
            btnRemoveCustomer.UseVisualStyleBackColor = true;
            btnRemoveCustomer.Click += OnRemoveCustomerClick;
            // 
            // btnRemoveOrder
            // 
            btnRemoveOrder.Location = new Point(116, 19);
            btnRemoveOrder.Name = "btnRemoveOrder";
            btnRemoveOrder.Size = new Size(86, 23);
            btnRemoveOrder.TabIndex = 3;
            btnRemoveOrder.TabStop = false;
            btnRemoveOrder.Text = "Remove order";
            btnRemoveOrder.UseVisualStyleBackColor = true;
            btnRemoveOrder.Click += OnRemoveOrderClick;
            // 
            // gbCustomers
            // 
            gbCustomers.Controls.Add(btnAddCustomer);
            gbCustomers.Controls.Add(btnRemoveCustomer);
            gbCustomers.Location = new Point(3, 3);
            gbCustomers.Name = "gbCustomers";
            gbCustomers.Size = new Size(257, 50);
            gbCustomers.TabIndex = 4;
            gbCustomers.TabStop = false;
            gbCustomers.Text = "Customers";
            // 
            // panel1
            // 
            panel1.Controls.Add(gbOrders);
            panel1.Controls.Add(gbCustomers);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 53);
            panel1.Name = "panel1";
            panel1.Size = new Size(650, 59);
            panel1.TabIndex = 8;
            // 
            // gbOrders
            // 
            gbOrders.Controls.Add(btnAddOrders);
            gbOrders.Controls.Add(btnRemoveOrder);
            gbOrders.Location = new Point(278, 3);
            gbOrders.Name = "gbOrders";
            gbOrders.Size = new Size(214, 50);
            gbOrders.TabIndex = 5;
            gbOrders.TabStop = false;
            gbOrders.Text = "Orders";
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(0, 112);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(grid1);
            splitContainer1.Panel2.Controls.Add(grid2);
            splitContainer1.Size = new Size(650, 238);
            splitContainer1.SplitterDistance = 300;
            splitContainer1.TabIndex = 9;
            // 
            // grid1
            // 
            grid1.Dock = DockStyle.Fill;
            grid1.FocusSettings.Color = Color.FromArgb(10, 51, 153, 255);
            customerHeader1.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(Color.Black, Color.FromArgb(211, 233, 254), true, Color.FromArgb(170, 211, 253), GradientDirection.Vertical);
            customerHeader1.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(Color.Black, Color.AliceBlue, true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);
            customerHeader1.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(Color.Black, Color.AliceBlue, true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);
            columnName1.Id = "Name";
            columnName1.Name = "Name";
            columnName1.Width = 127;
            columnCompany1.Id = "Company";
            columnCompany1.Name = "Company";
            columnCompany1.Width = 153;
            columnPhone1.Id = "Phone";
            columnPhone1.Name = "Phone";
            columnPhone1.Width = 86;
            customerHeader1.Columns.Add(columnName1);
            customerHeader1.Columns.Add(columnCompany1);
            customerHeader1.Columns.Add(columnPhone1);
            orderHeader.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(SystemColors.ControlText, Color.FromArgb(248, 203, 120), true, Color.FromArgb(245, 186, 75), GradientDirection.Vertical);
            orderHeader.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(Color.Black, Color.FromArgb(253, 241, 219), true, Color.FromArgb(241, 231, 200), GradientDirection.Vertical);
            orderHeader.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(Color.Black, Color.FromArgb(253, 241, 219), true, Color.FromArgb(241, 231, 200), GradientDirection.Vertical);
            columnOrderId.Id = "OrderId";
            columnOrderId.Name = "# Order";
            columnOrderId.Width = 87;
            columnProduct.Id = "Product";
            columnProduct.Name = "Product";
            columnProduct.Width = 95;
            columnQuantity.Id = "Quantity";
            columnQuantity.Name = "Quantity";
            columnQuantity.Width = 50;
            columnUnitPrice.Id = "UnitPrice";
            columnUnitPrice.Name = "Unit price";
            columnUnitPrice.Width = 60;
            columnTotalPrice.Id = "TotalPrice";
            columnTotalPrice.Name = "Total price";
            columnTotalPrice.Width = 60;
            orderHeader.Columns.Add(columnOrderId);
            orderHeader.Columns.Add(columnProduct);
            orderHeader.Columns.Add(columnQuantity);
            orderHeader.Columns.Add(columnUnitPrice);
            orderHeader.Columns.Add(columnTotalPrice);
            grid1.Headers.Add(customerHeader1);
            grid1.Headers.Add(orderHeader);
            grid1.Location = new Point(0, 0);
            grid1.Name = "grid1";
            grid1.Selection.Color = Color.FromArgb(80, 51, 153, 255);
            grid1.Size = new Size(300, 238);
            grid1.TabIndex = 0;
            grid1.Text = "grid1";
            grid1.Theme = Theme.BluesAndYellows;
            // 
            // grid2
            // 
            grid2.Dock = DockStyle.Fill;
            grid2.FocusSettings.Color = Color.FromArgb(10, 51, 153, 255);
            customerHeader2.Appearance.ColumnPanel = new Cysavan.Net.Ui.Appearance(Color.Black, Color.FromArgb(211, 233, 254), true, Color.FromArgb(170, 211, 253), GradientDirection.Vertical);
            customerHeader2.Appearance.EvenRows = new Cysavan.Net.Ui.Appearance(Color.Black, Color.AliceBlue, true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);
            customerHeader2.Appearance.OddRows = new Cysavan.Net.Ui.Appearance(Color.Black, Color.AliceBlue, true, Color.FromArgb(214, 234, 254), GradientDirection.Vertical);
            columnName2.Id = "Name";
            columnName2.Name = "Name";
            columnName2.Width = 127;
            columnCompany2.Id = "Company";
            columnCompany2.Name = "Company";
            columnCompany2.Width = 153;
            columnPhone2.Id = "Phone";
            columnPhone2.Name = "Phone";
            columnPhone2.Width = 86;
            customerHeader2.Columns.Add(columnName2);
            customerHeader2.Columns.Add(columnCompany2);
            customerHeader2.Columns.Add(columnPhone2);
            grid2.Headers.Add(customerHeader2);
            grid2.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideWhenNoChildren;
            grid2.Hierarchy.EnableHierarchicalFields = false;
            grid2.Location = new Point(0, 0);
            grid2.Name = "grid2";
            grid2.RowSelector.Appearance = new Cysavan.Net.Ui.Appearance(Color.Black, Color.FromArgb(211, 233, 254), true, Color.FromArgb(170, 211, 253), GradientDirection.Vertical);
            grid2.RowSelector.Visible = true;
            grid2.Selection.Color = Color.FromArgb(80, 51, 153, 255);
            grid2.Size = new Size(346, 238);
            grid2.TabIndex = 0;
            grid2.Text = "grid2";
            grid2.Theme = Theme.BluesAndYellows;
            // 
            // pnlTop
            // 
            pnlTop.Dock = DockStyle.Top;
            pnlTop.HelpFile = "DataBinding/HierarchicalDatabinding/index.html";
            pnlTop.HelpTitle = "Hierarchical data binding";
            pnlTop.Location = new Point(0, 0);
            pnlTop.Name = "pnlTop";
            pnlTop.Size = new Size(650, 53);
            pnlTop.TabIndex = 7;
            pnlTop.Text = resources.GetString("pnlTop.Text");
            // 
            // HierarchicalDatabindingForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(splitContainer1);
            Controls.Add(panel1);
            Controls.Add(pnlTop);
            Name = "HierarchicalDatabindingForm";
            Size = new Size(650, 350);
            gbCustomers.ResumeLayout(false);
            panel1.ResumeLayout(false);
            gbOrders.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.ResumeLayout(false);
            ((ISupportInitialize) grid1).EndInit();
            ((ISupportInitialize) grid2).EndInit();
            ResumeLayout(false);
        }

        #endregion Component designer generated code

        #region User interface

        private IContainer components = null;

        /// <summary>
        /// Random number generator.
        /// </summary>
        private readonly System.Random _r = new System.Random();

        /// <summary>
        /// Clicking on the button add a customer into the list.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void OnAddCustomerClick(object sender, System.EventArgs e)
        {
            // The number is Count + 1 at the moment of adding, so names can repeat after removals:
            // with five customers, removing one and adding one gives a second "customer #5".
            // Next(1, 20) yields 1 to 19.
            _customers.Add(new Customer("customer #" + (_customers.Count + 1), "Company #" + _r.Next(1, 20),
                                        "000-00-0000"));
        }

        /// <summary>
        /// Clicking on the button add an order into the list.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void OnAddOrderClick(object sender, System.EventArgs e)
        {
            // Adds one order to every customer; quantity is 1 to 19 and price is an integer from
            // 100 to 599 plus a fraction below 1.
            foreach (var customer in _customers)
                customer.Orders.Add(new Order("Order #" + (customer.Orders.Count + 1), "Product #" + _r.Next(1, 20),
                    _r.Next(1, 20), _r.Next(100, 600) + _r.NextDouble()));
        }

        /// <summary>
        /// Clicking on the button remove a customer from the list.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void OnRemoveCustomerClick(object sender, System.EventArgs e)
        {
            // The guard matters because Next(0, 0) returns 0 and RemoveAt(0) on an empty list
            // throws; otherwise the index is 0 to Count - 1.
            if (_customers.Count > 0) _customers.RemoveAt(_r.Next(0, _customers.Count));
        }

        /// <summary>
        /// Clicking on the button remove an order from the list.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void OnRemoveOrderClick(object sender, System.EventArgs e)
        {
            // Removes one random order from each customer that still has any, skipping customers
            // whose order list is empty.
            foreach(var customer in _customers)
                if (customer.Orders.Count > 0)
                    customer.Orders.RemoveAt(_r.Next(0, customer.Orders.Count));
        }

        #endregion User interface
    }
}
