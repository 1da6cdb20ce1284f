namespace Cysavan.Net.Grid.BasketViewer {
	partial class Form1 {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private global::System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent() {
			global::Cysavan.Net.Ui.Header header1 = new global::Cysavan.Net.Ui.Header();
			global::Cysavan.Net.Ui.Column column1 = new global::Cysavan.Net.Ui.Column();
			global::Cysavan.Net.Ui.Column column2 = new global::Cysavan.Net.Ui.Column();
			global::Cysavan.Net.Ui.Column column3 = new global::Cysavan.Net.Ui.Column();
			global::Cysavan.Net.Ui.Column column4 = new global::Cysavan.Net.Ui.Column();
			global::Cysavan.Net.Ui.Column column5 = new global::Cysavan.Net.Ui.Column();
			global::Cysavan.Net.Ui.Column column6 = new global::Cysavan.Net.Ui.Column();
			global::Cysavan.Net.Ui.Column column7 = new global::Cysavan.Net.Ui.Column();
			global::Cysavan.Net.Ui.Column column8 = new global::Cysavan.Net.Ui.Column();
			global::Cysavan.Net.Ui.Column column9 = new global::Cysavan.Net.Ui.Column();
			global::Cysavan.Net.Ui.Column column10 = new global::Cysavan.Net.Ui.Column();
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.panel1 = new global::System.Windows.Forms.Panel();
			this.cbRandomUpdates = new global::System.Windows.Forms.CheckBox();
			this.addItems = new global::System.Windows.Forms.Button();
			this.tbISIN = new global::System.Windows.Forms.TextBox();
			this.lbISIN = new global::System.Windows.Forms.Label();
			this.btnUpdatePrice = new global::System.Windows.Forms.Button();
			this.grid = new global::Cysavan.Net.Ui.Grid();
			this.btnInspector = new global::System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnInspector);
			this.panel1.Controls.Add(this.cbRandomUpdates);
			this.panel1.Controls.Add(this.addItems);
			this.panel1.Controls.Add(this.tbISIN);
			this.panel1.Controls.Add(this.lbISIN);
			this.panel1.Controls.Add(this.btnUpdatePrice);
			this.panel1.Dock = global::System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new global::System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new global::System.Drawing.Size(928, 43);
			this.panel1.TabIndex = 0;
			// 
			// cbRandomUpdates
			// 
			this.cbRandomUpdates.AutoSize = true;
			this.cbRandomUpdates.Location = new global::System.Drawing.Point(443, 8);
			this.cbRandomUpdates.Name = "cbRandomUpdates";
			this.cbRandomUpdates.Size = new global::System.Drawing.Size(109, 17);
			this.cbRandomUpdates.TabIndex = 4;
			this.cbRandomUpdates.Text = "Random Updates";
			this.cbRandomUpdates.UseVisualStyleBackColor = true;
			this.cbRandomUpdates.CheckedChanged += new global::System.EventHandler(this.cbRandomUpdates_CheckedChanged);
			// 
			// addItems
			// 
			this.addItems.Location = new global::System.Drawing.Point(104, 6);
			this.addItems.Name = "addItems";
			this.addItems.Size = new global::System.Drawing.Size(123, 23);
			this.addItems.TabIndex = 3;
			this.addItems.Text = "Add Random Items";
			this.addItems.UseVisualStyleBackColor = true;
			this.addItems.Click += new global::System.EventHandler(this.addItems_Click);
			// 
			// tbISIN
			// 
			this.tbISIN.Location = new global::System.Drawing.Point(286, 6);
			this.tbISIN.Name = "tbISIN";
			this.tbISIN.Size = new global::System.Drawing.Size(100, 20);
			this.tbISIN.TabIndex = 2;
			this.tbISIN.Text = "*";
			this.tbISIN.TextChanged += new global::System.EventHandler(this.tbISIN_TextChanged);
			// 
			// lbISIN
			// 
			this.lbISIN.AutoSize = true;
			this.lbISIN.Location = new global::System.Drawing.Point(256, 10);
			this.lbISIN.Name = "lbISIN";
			this.lbISIN.Size = new global::System.Drawing.Size(31, 13);
			this.lbISIN.TabIndex = 1;
			this.lbISIN.Text = "ISIN:";
			// 
			// btnUpdatePrice
			// 
			this.btnUpdatePrice.Location = new global::System.Drawing.Point(12, 6);
			this.btnUpdatePrice.Name = "btnUpdatePrice";
			this.btnUpdatePrice.Size = new global::System.Drawing.Size(86, 23);
			this.btnUpdatePrice.TabIndex = 0;
			this.btnUpdatePrice.Text = "Update Price";
			this.btnUpdatePrice.UseVisualStyleBackColor = true;
			this.btnUpdatePrice.Click += new global::System.EventHandler(this.btnUpdatePrice_Click);
			// 
			// grid
			// 
			this.grid.Dock = global::System.Windows.Forms.DockStyle.Fill;
			column1.Id = "ClassName";
			column1.Name = "Class";
			column1.Width = 97;
			column2.Id = "Isin";
			column2.Name = "Code ISIN";
			column2.Width = 103;
			column3.Id = "Name";
			column3.Name = "Name";
			column3.Width = 116;
			column4.Appearance.CellTextAlignment = global::System.Drawing.ContentAlignment.MiddleRight;
			column4.Id = "Quantity";
			column4.Name = "Quantity";
			column4.Width = 60;
			column5.Appearance.CellTextAlignment = global::System.Drawing.ContentAlignment.MiddleRight;
			column5.Id = "LastPrice";
			column5.Name = "Last Price";
			column5.Width = 85;
			column6.Appearance.CellTextAlignment = global::System.Drawing.ContentAlignment.MiddleRight;
			column6.Id = "Price";
			column6.Name = "Price";
			column6.Width = 60;
			column7.Id = "History";
			column7.Name = "History";
			column7.Width = 115;
			column8.Appearance.CellTextAlignment = global::System.Drawing.ContentAlignment.MiddleRight;
			column8.Id = "MarketPartPercent";
			column8.Name = "% VB";
			column8.Width = 60;
			column9.Appearance.CellTextAlignment = global::System.Drawing.ContentAlignment.MiddleRight;
			column9.Id = "MarketValueEur";
			column9.Name = "Market value €";
			column9.Width = 113;
			column10.Appearance.CellTextAlignment = global::System.Drawing.ContentAlignment.MiddleRight;
			column10.Id = "MarketValue";
			column10.Name = "Market Value";
			column10.Width = 97;
			header1.Columns.Add(column1);
			header1.Columns.Add(column2);
			header1.Columns.Add(column3);
			header1.Columns.Add(column4);
			header1.Columns.Add(column5);
			header1.Columns.Add(column6);
			header1.Columns.Add(column7);
			header1.Columns.Add(column8);
			header1.Columns.Add(column9);
			header1.Columns.Add(column10);
			this.grid.Headers.Add(header1);
			this.grid.Location = new global::System.Drawing.Point(0, 43);
			this.grid.Name = "grid";
			this.grid.Size = new global::System.Drawing.Size(928, 420);
			this.grid.TabIndex = 1;
			this.grid.Text = "grid";
			// 
			// btnInspector
			// 
			this.btnInspector.Location = new global::System.Drawing.Point(632, 3);
			this.btnInspector.Name = "btnInspector";
			this.btnInspector.Size = new global::System.Drawing.Size(86, 23);
			this.btnInspector.TabIndex = 5;
			this.btnInspector.Text = "Inspector";
			this.btnInspector.UseVisualStyleBackColor = true;
			this.btnInspector.Click += new global::System.EventHandler(this.btnInspector_Click);
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new global::System.Drawing.Size(928, 463);
			this.Controls.Add(this.grid);
			this.Controls.Add(this.panel1);
			this.Icon = ((global::System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Form1";
			this.Text = "Cysavan .Net Grid: Basket example";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((global::System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private global::System.Windows.Forms.Panel panel1;
		private global::Cysavan.Net.Ui.Grid grid;
		private global::System.Windows.Forms.Button btnUpdatePrice;
		private global::System.Windows.Forms.TextBox tbISIN;
		private global::System.Windows.Forms.Label lbISIN;
		private global::System.Windows.Forms.Button addItems;
		private global::System.Windows.Forms.CheckBox cbRandomUpdates;
		private global::System.Windows.Forms.Button btnInspector;


	}
}
