/*
 * Shows a form with one grid filling it, bound to a small in-memory employee table. The
 * constructor builds the table first, so the grid is bound to a filled table when the designer
 * code runs.
 */
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Ui;

namespace Cysavan.Grid.Tutorial {
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form {
		private DataTable table;
		private Cysavan.Net.Ui.Grid grid1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Form1() {
			// Must run before InitializeComponent, which assigns table to grid1.DataSource;
			// otherwise the grid would be bound to null.
			table = GetEmployees();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				// The grid was added to components, so disposing the container also releases the
				// grid.
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		void InitializeComponent() {
			this.components = new System.ComponentModel.Container ();

			this.grid1 = new Cysavan.Net.Ui.Grid ();
			this.components.Add (this.grid1 );
			// 
			// grid1
			// 
			this.grid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grid1.Location = new System.Drawing.Point (0, 0);
			this.grid1.Name = "grid1";
			this.grid1.Size = new System.Drawing.Size (290, 285);
			this.grid1.DataSource = table;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size (5, 13);
			this.ClientSize = new System.Drawing.Size (290, 285);
			this.Controls.Add (this.grid1 );
			this.Name = "Form1";
			this.Text = "Test";

		}

		public DataTable GetEmployees() {
			// Builds seven rows over four typed columns; integer salaries such as 1000 are stored
			// as doubles.
			DataTable t = new DataTable("Employees.Cross");
			t.Columns.Add("Name", typeof(string));
			t.Columns.Add("Surname", typeof(string));
			t.Columns.Add("Salary", typeof(double));
			t.Columns.Add("Age", typeof(int));
			t.Rows.Add(new object[] {"Alan", "Brook", 1000, 34});
			t.Rows.Add(new object[] {"Boris", "Crane", 500, 27});
			t.Rows.Add(new object[] {"Carl", "Dunmore", 700, 22});
			t.Rows.Add(new object[] {"Dean", "Ellwood", 300, 27});
			t.Rows.Add(new object[] {"Erin", "Fairley", 800, 34});
			t.Rows.Add(new object[] {"Fiona", "Grover", 400, 39});
			t.Rows.Add(new object[] {"Gary", "Holt", 1150, 29});
			return t;
		}
	}
}
