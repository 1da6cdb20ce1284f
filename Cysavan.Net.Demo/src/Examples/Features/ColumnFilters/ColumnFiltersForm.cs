/*
 * A demo user control that shows a grid of 1000 random car sales rows, each column with its own
 * kind of header filter. InitializeComponent builds a single header of seven columns and docks the
 * grid under a description panel. The constructor then attaches filters, a rating editor and an
 * empty format by column id, enables grouping, and binds the data last. Each row from GetData is
 * an object array whose slots follow the column order manufacturer, model, quantity, price, date,
 * sales, rating. Two paint handlers draw sales cells as bars and rating group rows as stars.
 */
#region Using statements

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Cysavan.Net.Demo.Properties;
using Cysavan.Net.Filters;
using Cysavan.Net.Formats;
using Cysavan.Net.Theming;
using Cysavan.Net.Ui;
using Cysavan.Net.Demo.Internal;
using RatingEditor = Cysavan.Net.Demo.Examples.Features.Reporting.RatingEditor;

#endregion

namespace Cysavan.Net.Demo.Examples.Features.ColumnFilters
{
	[Example("Custom filters in columns", "Features")]
	public class ColumnFiltersForm : UserControl
	{
		#region Identifiers
		/// <summary>
		/// Column ids. The constructor and both paint handlers look columns up by these strings, so
		/// they must match the Id values set in InitializeComponent.
		/// </summary>
		private const string idDate = "date";
		private const string idManufacturer = "manufacturer";
		private const string idModel = "model";
		private const string idPrice = "price";
		private const string idQuantity = "quantity";
		private const string idRating = "rating";
		private const string idSales = "sales";
		#endregion
		
		#region Controls

		private Cysavan.Net.Ui.Grid grid;
		private Cysavan.Net.Demo.Internal.ExampleDescription pnlTop;
		
		#endregion

		#region Destructor
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The null check matters because components starts out as null.
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			
			base.Dispose( disposing );
		}
		
		#endregion

		#region InitializeComponent
		
		private void InitializeComponent()
		{
			Cysavan.Net.Ui.Header header = new Cysavan.Net.Ui.Header();
			Cysavan.Net.Ui.Column manufacturer = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column model = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column quantity = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column price = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column date = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column sales = new Cysavan.Net.Ui.Column();
			Cysavan.Net.Ui.Column rating = new Cysavan.Net.Ui.Column();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnFiltersForm));
            this.grid = new Cysavan.Net.Ui.Grid();
            this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.Color.White;
            this.grid.DataConnection.AllowNew = false;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.FocusSettings.Color = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            manufacturer.Id = ColumnFiltersForm.idManufacturer;
            manufacturer.Name = "Manufacturer";
            manufacturer.Width = 90;
            model.Id = ColumnFiltersForm.idModel;
            model.Name = "Model";
            model.Width = 70;
            quantity.Id = ColumnFiltersForm.idQuantity;
            quantity.Name = "Quantity";
            quantity.Width = 60;
            price.Format = new Cysavan.Net.Formats.StringFormat("### ### ### ###", "", " $", null);
            price.Id = ColumnFiltersForm.idPrice;
            price.Name = "Price";
            price.Width = 70;
            date.Format = new Cysavan.Net.Formats.StringFormat("yyyy-dd-MM", "", "", null);
            date.Id = ColumnFiltersForm.idDate;
            date.Name = "Date";
            date.Width = 70;
            sales.Appearance.CellTextAlignment = new System.Nullable<System.Drawing.ContentAlignment>(System.Drawing.ContentAlignment.MiddleCenter);
            sales.Format = new Cysavan.Net.Formats.StringFormat("", "", " %", null);
            sales.Id = ColumnFiltersForm.idSales;
            sales.Name = "Sales";
            sales.Width = 120;
            rating.Editable = true;
            rating.Id = ColumnFiltersForm.idRating;
            rating.Name = "Rating";
            rating.Resizable = false;
            rating.Width = 80;
            header.Columns.Add(manufacturer);
            header.Columns.Add(model);
            header.Columns.Add(quantity);
            header.Columns.Add(price);
            header.Columns.Add(date);
            header.Columns.Add(sales);
            header.Columns.Add(rating);
            this.grid.Headers.Add(header);
            this.grid.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideWhenNoChildren;
            this.grid.Location = new System.Drawing.Point(0, 53);
            this.grid.Name = "grid";
            this.grid.RowSelector.Visible = true;
            this.grid.Selection.Color = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.grid.Size = new System.Drawing.Size(737, 334);
            this.grid.TabIndex = 0;
            this.grid.Text = "grid";
            this.grid.Theme = Cysavan.Net.Theming.Theme.Chrome;
            this.grid.PaintCell += new System.EventHandler<Cysavan.Net.Ui.PaintCellEventArgs>(this.OnPaintCell);
            this.grid.PaintGroupRow += new System.EventHandler<Cysavan.Net.Ui.PaintGroupRowEventArgs>(this.OnPaintGroupRow);
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "Features/ColumnFilters/index.html";
            this.pnlTop.HelpTitle = "Filters in columns";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(737, 53);
            this.pnlTop.TabIndex = 1;
            this.pnlTop.Text = resources.GetString("pnlTop.Text");
            // 
            // ColumnFiltersForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.pnlTop);
            this.Name = "ColumnFiltersForm";
            this.Size = new System.Drawing.Size(737, 387);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }
		#endregion

		#region Construction and destruction
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Standard constructor.
		/// </summary>
		public ColumnFiltersForm()
		{
			InitializeComponent();

            // Headers[0] is the one header added in InitializeComponent, and the indexer finds
            // each column by its id.
            grid.Headers[0][idManufacturer].Filter = new ValueEqualityCheckBoxFilter();
            grid.Headers[0][idModel].Filter = new ValueEqualityDropdownFilter();
            grid.Headers[0][idQuantity].Filter = new NumericComparingFilter();
            grid.Headers[0][idPrice].Filter = new NumericComparingFilter();
            // This pattern matches the date column's StringFormat, which puts the day before the
            // month.
            grid.Headers[0][idDate].Filter = new DateFilter("yyyy-dd-MM");
            // The 0 to 100 range covers the generated sales values (0 to 99) and the percent scale
            // that OnPaintCell uses for the bar.
            grid.Headers[0][idSales].Filter = new SliderFilterEditor(0, 100);
            grid.Headers[0][idRating].Editor = new RatingEditor();
            grid.Headers[0][idRating].Filter = new RatingFilter();
            grid.Headers[0][idRating].Format = new EmptyFormat();
            grid.Headers[0].GroupingEnabled = true;
            grid.Hierarchy.EnableHierarchicalLines = false;
            // The data is bound only after the filters, editor and grouping are in place.
            grid.DataSource = GetData();
		}
		#endregion

        #region Implementation

        #region Events

        private void OnPaintGroupRow(object sender, PaintGroupRowEventArgs e)
        {
            // Only rating group rows get custom drawing. Group rows of other columns keep the
            // default look.
            if (e.Column.Id == idRating)
            {
                // The default content is painted first, then marked handled, and the stars are
                // drawn on top of it.
                e.PaintAll();
                e.Handled = true;
                // The stars are shifted right by the caption's measured width so they start just
                // after the group text.
                int width = (int)Math.Ceiling(e.Graphics.MeasureString(e.Text, e.Font).Width);
                Rectangle rect = e.Bounds;
                // This centres the star vertically. For example, bounds 20 high with a 16-pixel
                // star move Y down by 2.
                rect.Y += (rect.Height - Resources.star_grey.Height) / 2;
                rect.Height = Resources.star_grey.Height;
                rect.X += width;
                rect.Width = Resources.star_grey.Width;
                // Five stars are drawn for i = 1 to 5. A value of 3 gives stars 1 to 3 yellow and
                // 4 and 5 grey. The cast needs a boxed int, which the rating data supplies.
                for (int i = 1; i < 6; i++)
                {
                    int count = (int)e.Value;
                    Image image = i > count ? Resources.star_grey : Resources.star_yellow;
                    e.Graphics.DrawImage(image, rect);
                    rect.X += rect.Width;
                }
            }
        }

        private void OnPaintCell(object sender, PaintCellEventArgs e)
        {
            // Some cells have no column, so the null check comes before the id comparison.
            if (e.Cell.Column != null && e.Cell.Column.Id == idSales)
            {
                e.PaintBackground();
                // The background is painted here and its flag is cleared, so the grid does not
                // paint it again over the bar.
                e.Parts &= ~PaintPart.Background;
                int value = (int)e.Cell.Value;
                Rectangle rect = e.Cell.VirtualBounds;
                // The first inset places the border one pixel inside the cell. The second inset
                // keeps the fill inside that border.
                rect.Inflate(-1, -1);
                ControlPaint.DrawBorder(e.Graphics, rect, Color.CornflowerBlue, ButtonBorderStyle.Solid);
                rect.Inflate(-1, -1);
                // The bar width scales with the percent value. For example, an inner width of 116
                // and a value of 50 give 58 pixels.
                rect.Width = (int)(value * rect.Width / 100.0);
                // The gradient spans the whole cell, so its shading lines up with the cell rather
                // than with the shorter bar.
                using (LinearGradientBrush brush = new LinearGradientBrush(e.Cell.VirtualBounds, Color.LightSteelBlue, Color.CornflowerBlue, LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(brush, rect);
                }
            }
        }
        #endregion

        #region Methods

        private IBindingList GetData()
        {
            // Maps each manufacturer to its list of models.
            Dictionary<string, IList<string>> cars = new Dictionary<string, IList<string>>();
            Random rnd = new Random();
            List<string> srcModels = new List<string>();
            srcModels.Add("Golf");
            srcModels.Add("Polo");
            srcModels.Add("Passat");
            srcModels.Add("Touran");
            cars.Add("Volkswagen", srcModels);
            srcModels = new List<string>();
            srcModels.Add("X1");
            srcModels.Add("X3");
            srcModels.Add("X5");
            srcModels.Add("M3 Sedan");
            srcModels.Add("Z4 Roadster");
            cars.Add("BMW", srcModels);
            srcModels = new List<string>();
            srcModels.Add("A-Class");
            srcModels.Add("B-Class");
            srcModels.Add("SLK");
            srcModels.Add("CLS");
            cars.Add("Mercedes", srcModels);
            srcModels = new List<string>();
            srcModels.Add("Scenic");
            srcModels.Add("Duster");
            srcModels.Add("Kangoo");
            srcModels.Add("Clio");
            srcModels.Add("Megane");
            cars.Add("Renault", srcModels);
            srcModels = new List<string>();
            srcModels.Add("308");
            srcModels.Add("407");
            srcModels.Add("5008");
            srcModels.Add("iOn");
            cars.Add("Peugeot", srcModels);
            srcModels = new List<string>();
            srcModels.Add("Panda");
            srcModels.Add("Punto");
            srcModels.Add("500");
            srcModels.Add("Idea");
            cars.Add("Fiat", srcModels);
            srcModels = new List<string>();
            srcModels.Add("Ka");
            srcModels.Add("Fiesta");
            srcModels.Add("Focus");
            srcModels.Add("Fusion");
            cars.Add("Ford", srcModels);

            List<string> keys = new List<string>( cars.Keys );
            BindingList<object[]> data = new BindingList<object[]>();
            for ( int i = 0; i < 1000; i++)
            {
                // A manufacturer is picked first, then a model from that manufacturer only, so the
                // pair always fits together.
                string key = keys[rnd.Next( keys.Count )];
                string model = cars[key][rnd.Next( cars[key].Count )];
                // Quantity runs from 1 to 49, price from 10000 to 24999 as a double, and sales
                // from 0 to 99. Rating runs from 1 to 5. The date is now minus 730 days plus 1 to
                // 1460 days, which spans about two years back to two years ahead.
                object[] item = new object[] { key, model, rnd.Next( 1, 50 ), (double)rnd.Next( 10000, 25000 ), DateTime.Now - TimeSpan.FromDays( 730 ) + TimeSpan.FromDays( rnd.Next( 365 * 4 ) + 1 ), rnd.Next( 100 ), rnd.Next( 1, 6 ) };
                data.Add( item );
            }
            return data;
        }

        #endregion
        #endregion
    }
}
