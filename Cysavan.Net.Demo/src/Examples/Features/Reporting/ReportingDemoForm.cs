/*
 * Shows a grid of 200 random car-sales rows that the user can print or preview, with checkboxes
 * that shape the printout. The constructor builds the controls first, then configures the grid,
 * assigns the data and binds five checkboxes straight to the grid's print settings. The page
 * header and footer checkboxes are instead read by OnPrintPage each time a page is printed. Fit
 * columns switches the column stretch mode through its handler. Two paint handlers custom-draw the
 * Sales cells and the Rating group rows on screen and in print.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Cysavan.Net.Demo.Examples.Features.Reporting;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Demo.Properties;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.Reporting
{
	[Example("Reporting", "Features")]
	public class ReportingDemoForm : UserControl
	{
		/// <summary>
		/// These ids are assigned to Column.Id in InitializeComponent and compared in the paint
		/// handlers. GetData builds each row in the same order as the columns are added.
		/// </summary>
		private const string idDate = "date";
		private const string idManufacturer = "manufacturer";
		private const string idModel = "model";
		private const string idPrice = "price";
		private const string idQuantity = "quantity";
		private const string idRating = "rating";
		private const string idSales = "sales";

		private Cysavan.Net.Ui.Grid grid;
		private System.Windows.Forms.GroupBox gbSettings;
		private System.Windows.Forms.CheckBox cbLandscape;
		private System.Windows.Forms.CheckBox cbFitColumns;
		private System.Windows.Forms.CheckBox cbPageFooter;
		private System.Windows.Forms.CheckBox cbPageHeader;
		private System.Windows.Forms.CheckBox cbGridHeader;
		private System.Windows.Forms.CheckBox cbRepeatHeaders;
		private System.Windows.Forms.CheckBox cbRepeatSelector;
		private System.Windows.Forms.CheckBox cbRowSelector;
		private Cysavan.Net.Demo.Internal.ExampleDescription pnlTop;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Block of the code enclosed in the #region ... #endregion directives is used as the code sample. 
		/// The code sample is intended to demonstrate the key functionality of the control and should not contain initialization of other controls or other code fragments 
		/// that are not important for understanding the usage of the particular control. 
		/// </summary>
		/// <example>
		/// In order to check that the code sample compliles build the Samples solution. 
		/// In order to see generated sample source open list of examples in the demo application and select sample source viewer.
		/// </example>
		#region Code example
		
		public ReportingDemoForm()
		{
			// This must run first, because it creates grid and adds the header that Headers[0]
			// reads below.
			InitializeComponent();
			
			// Disable highlighting fading
			grid.Highlighting.Fading = false;
			
			// Install editor and disable format for the Rating column
			grid.Headers[0][idRating].Editor = new RatingEditor();
			grid.Headers[0][idRating].Format = new Cysavan.Net.Formats.EmptyFormat();
			
			// Enable grouping
			grid.Headers[0].GroupingEnabled = true;
			
			// Disable hierarchical lines
			grid.Hierarchy.EnableHierarchicalLines = false;
			
			// Set grid data source
			grid.DataSource = GetData();
			
			// Bind controls
			cbLandscape.DataBindings.Add("Checked", grid.PrintSettings.PageSettings, "Landscape");
			// Each binding sets the checkbox from the current print setting and writes it back
			// when toggled, so the checkboxes start from the settings object, not from designer
			// values.
			cbGridHeader.DataBindings.Add("Checked", grid.PrintSettings, "PrintHeader");
			cbRepeatHeaders.DataBindings.Add("Checked", grid.PrintSettings, "RepeatHeader");
			cbRowSelector.DataBindings.Add("Checked", grid.PrintSettings, "PrintRowSelector");
			cbRepeatSelector.DataBindings.Add("Checked", grid.PrintSettings, "RepeatRowSelector");			
		}

		/// <summary>
		/// Replaces the background of Sales cells with a bordered bar whose filled width is
		/// proportional to the cell value; other columns paint normally.
		/// </summary>
		private void OnPaintCell(object sender, PaintCellEventArgs e)
		{
			// Draw vertical progress bar for the sales column 
			if (e.Cell.Column != null && e.Cell.Column.Id == idSales)
			{
				// Draw background
				e.PaintBackground();

				// Clear background flag because we have painted already
				e.Parts &= e.Parts ^ PaintPart.Background;

				// Cell value
				int pc = (int)e.Cell.Value;

				// Calculate progress bar bounds
				Rectangle rc = e.Cell.VirtualBounds;
				// Shrinks the cell by one pixel on each side so the border sits inside the cell.
				rc.Inflate(-1, -1);

				// Draw border
				ControlPaint.DrawBorder(e.Graphics, rc, Color.CornflowerBlue, ButtonBorderStyle.Solid);

				// Prepare rectangle for filled portion 
				rc.Inflate(-1, -1);
				// After two insets a 120-pixel cell leaves 116 pixels, so a value of 50 fills 58
				// pixels. Values from GetData are 0–99, so the bar never quite fills. The value is
				// unboxed as int, which matches what GetData stores.
				rc.Width = (int)(pc * rc.Width / 100.0);

				// Draw filled portion
				using (LinearGradientBrush brush = new LinearGradientBrush(e.Cell.VirtualBounds, Color.LightSteelBlue, Color.CornflowerBlue, LinearGradientMode.Vertical))
				{
					// The brush spans the whole cell, so the gradient looks the same whatever the
					// filled width.
					e.Graphics.FillRectangle(brush, rc);
				}
			}
		}

		/// <summary>
		/// For groups on the Rating column, paints the default row, then draws five stars to the
		/// right of the group text.
		/// </summary>
		private void OnPaintGroupRow(object sender, PaintGroupRowEventArgs e)
		{
			// Display rating image along with the textual representation if required
			if (e.Column.Id == idRating)
			{
				// Paint the entire row
				e.PaintAll();
				
				// Mark the event handled
				e.Handled = true;

				// Measure text width
				int width = (int)Math.Ceiling(e.Graphics.MeasureString(e.Text, e.Font).Width);

				// Prepare image rectangle
				Rectangle rc = e.Bounds;
				// Centres the star images vertically within the row bounds.
				rc.Y += (rc.Height - Resources.star_grey.Height) / 2;
				rc.Height = Resources.star_grey.Height;
				// Stars start the measured text width to the right of the row's left edge.
				rc.X += width;
				rc.Width = Resources.star_grey.Width;
				
				// Draw stars
				for (int i = 1; i < 6; ++i)
				{
					// Load star image
					int rating = (int)e.Value;
					// Rating 3 gives yellow stars for i = 1..3 and grey for 4 and 5.
					Image image = (i > rating) ? Resources.star_grey : Resources.star_yellow;

					// Draw it
					e.Graphics.DrawImage(image, rc);

					// Move forward
					rc.X += rc.Width;
				}
			}
		}

		/// <summary>
		/// Builds a manufacturer-to-models table, then draws 200 random rows from it into a
		/// BindingList, which raises change notifications for the grid.
		/// </summary>
		private IBindingList GetData()
		{
			Dictionary<string, IList<string>> data = new Dictionary<string, IList<string>>();
			// Unseeded, so the data differs on every run.
			Random random = new Random();

			// Foundation data
			List<string> list = new List<string>();
			list.Add("Golf");
			list.Add("Polo");
			list.Add("Passat");
			list.Add("Touran");
			data.Add("Volkswagen", list);

			list = new List<string>();
			list.Add("X1");
			list.Add("X3");
			list.Add("X5");
			list.Add("M3 Sedan");
			list.Add("Z4 Roadster");
			data.Add("BMW", list);

			list = new List<string>();
			list.Add("A-Class");
			list.Add("B-Class");
			list.Add("SLK");
			list.Add("CLS");
			data.Add("Mercedes", list);

			list = new List<string>();
			list.Add("Scenic");
			list.Add("Duster");
			list.Add("Kangoo");
			list.Add("Clio");
			list.Add("Megane");
			data.Add("Renault", list);

			list = new List<string>();
			list.Add("308");
			list.Add("407");
			list.Add("5008");
			list.Add("iOn");
			data.Add("Peugeot", list);

			list = new List<string>();
			list.Add("Panda");
			list.Add("Punto");
			list.Add("500");
			list.Add("Idea");
			data.Add("Fiat", list);

			list = new List<string>();
			list.Add("Ka");
			list.Add("Fiesta");
			list.Add("Focus");
			list.Add("Fusion");
			data.Add("Ford", list);

			// The keys are copied into a list so a random index can choose a manufacturer.
			List<string> manufacturers = new List<string>(data.Keys);

			// Generate data
			BindingList<object[]> result = new BindingList<object[]>();

			// Each row holds quantity 1–49, a price of 10000–24999 as double, a date between 729
			// days before and 730 days after now, sales 0–99 and a rating of 1–5.
			for (int i = 0; i < 200; ++i)
			{
				string manufacturer = manufacturers[random.Next(manufacturers.Count)];
				string model = data[manufacturer][random.Next(data[manufacturer].Count)];
				object[] row = new object[]
				{
					manufacturer,
					model,
					random.Next(1, 50),
					(double)random.Next(10000, 25000),
					DateTime.Now - TimeSpan.FromDays(730) + TimeSpan.FromDays(random.Next(365 * 4) + 1),
					random.Next(100),
					random.Next(1, 6)
				};

				result.Add(row);
			};

			return result;
		}

		/// <summary>
		/// Uses the grid's own PrintDocument, so print settings and OnPrintPage apply to the
		/// preview as well.
		/// </summary>
		private void btnPrintPreview_Click(object sender, EventArgs e)
		{
			// Create document
			PrintPreviewDialog ppd = new PrintPreviewDialog();
			ppd.Document = grid.PrintDocument;

			// Show
			ppd.ShowDialog(this);
		}

		private void btnPrint_Click(object sender, EventArgs e)
		{
			// Create document
			PrintDialog pd = new PrintDialog();
			// The document prints only if the user confirms the dialog with OK.
			pd.Document = grid.PrintDocument;

			// Show
			if (pd.ShowDialog(this) == DialogResult.OK)
				pd.Document.Print();
		}

		private void cbFitColumns_CheckedChanged(object sender, EventArgs e)
		{
			// All stretches the columns to the grid width, which affects both the screen
			// and the printout. None restores the fixed widths set in InitializeComponent.
			grid.Headers[0].StretchMode = cbFitColumns.Checked ? ColumnStretchMode.All : ColumnStretchMode.None;
		}

		/// <summary>
		/// Draws text in the page margins; the grid content itself is laid out within MarginBounds.
		/// </summary>
		private void OnPrintPage(object sender, PrintGridPageEventArgs e)
		{
			// Draw page header
			if (cbPageHeader.Checked)
			{
				// The header spans the margin width, running from the page top to the top margin.
				// With a 100-unit top margin, the 100-unit-tall area becomes 80 after the 10-unit
				// inset.
				Rectangle rc = new Rectangle(e.MarginBounds.X, e.PageBounds.Y, e.MarginBounds.Width, e.MarginBounds.Y - e.PageBounds.Y);
				using (StringFormat format = new StringFormat())
				{
					rc.Inflate(0, -10);
					// Far alignment puts the text next to the top margin, just above the grid
					// content.
					format.LineAlignment = StringAlignment.Far;
					format.Alignment = StringAlignment.Center;

					e.Graphics.DrawString("This is a page header. Print your text here!", SystemFonts.MenuFont, SystemBrushes.GrayText, rc, format);
				}
			}

			// Draw page footer
			if (cbPageFooter.Checked)
			{
				// The footer mirrors the header, covering the area between the bottom margin and
				// the page bottom.
				Rectangle rc = new Rectangle(e.MarginBounds.X, e.MarginBounds.Bottom, e.MarginBounds.Width, e.PageBounds.Bottom - e.MarginBounds.Bottom);
				using (StringFormat format = new StringFormat())
				{
					rc.Inflate(0, -10);
					// Near alignment keeps the footer lines just below the content.
					format.LineAlignment = StringAlignment.Near;
					format.Alignment = StringAlignment.Center;

					// Page number and total page count come from the event, giving text such as
					// Page 2 of 5.
					e.Graphics.DrawString(string.Format("Page {0} of {1}\r\nThis is a page footer. Print your text here!", e.PageNumber, e.PagesCount), SystemFonts.MenuFont, SystemBrushes.GrayText, rc, format);
				}
			}
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Container components are disposed only on an explicit Dispose, not during
			// finalization.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Windows.Forms.Panel pnlCommands;
            System.Windows.Forms.Button btnPrintPreview;
            System.Windows.Forms.Button btnPrint;
            Cysavan.Net.Ui.Header header = new Cysavan.Net.Ui.Header();
            Cysavan.Net.Ui.Column columnManufacturer = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column columnModel = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column columnQuantity = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column columnPrice = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column columnDate = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column columnSales = new Cysavan.Net.Ui.Column();
            Cysavan.Net.Ui.Column columnRating = new Cysavan.Net.Ui.Column();
            this.gbSettings = new System.Windows.Forms.GroupBox();
            this.cbRepeatSelector = new System.Windows.Forms.CheckBox();
            this.cbRowSelector = new System.Windows.Forms.CheckBox();
            this.cbRepeatHeaders = new System.Windows.Forms.CheckBox();
            this.cbGridHeader = new System.Windows.Forms.CheckBox();
            this.cbPageFooter = new System.Windows.Forms.CheckBox();
            this.cbPageHeader = new System.Windows.Forms.CheckBox();
            this.cbFitColumns = new System.Windows.Forms.CheckBox();
            this.cbLandscape = new System.Windows.Forms.CheckBox();
            this.grid = new Cysavan.Net.Ui.Grid();
            this.pnlTop = new Cysavan.Net.Demo.Internal.ExampleDescription();
            pnlCommands = new System.Windows.Forms.Panel();
            btnPrintPreview = new System.Windows.Forms.Button();
            btnPrint = new System.Windows.Forms.Button();
            pnlCommands.SuspendLayout();
            this.gbSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlCommands
            // 
            pnlCommands.Controls.Add(this.gbSettings);
            pnlCommands.Controls.Add(btnPrintPreview);
            pnlCommands.Controls.Add(btnPrint);
            pnlCommands.Dock = System.Windows.Forms.DockStyle.Top;
            pnlCommands.Location = new System.Drawing.Point(0, 53);
            pnlCommands.Name = "pnlCommands";
            pnlCommands.Size = new System.Drawing.Size(621, 66);
            pnlCommands.TabIndex = 0;
            // 
            // gbSettings
            // 
            this.gbSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSettings.Controls.Add(this.cbRepeatSelector);
            this.gbSettings.Controls.Add(this.cbRowSelector);
            this.gbSettings.Controls.Add(this.cbRepeatHeaders);
            this.gbSettings.Controls.Add(this.cbGridHeader);
            this.gbSettings.Controls.Add(this.cbPageFooter);
            this.gbSettings.Controls.Add(this.cbPageHeader);
            this.gbSettings.Controls.Add(this.cbFitColumns);
            this.gbSettings.Controls.Add(this.cbLandscape);
            this.gbSettings.Location = new System.Drawing.Point(107, 2);
            this.gbSettings.Name = "gbSettings";
            this.gbSettings.Size = new System.Drawing.Size(507, 59);
            this.gbSettings.TabIndex = 2;
            this.gbSettings.TabStop = false;
            this.gbSettings.Text = "Settings";
            // 
            // cbRepeatSelector
            // 
            this.cbRepeatSelector.AutoSize = true;
            this.cbRepeatSelector.Location = new System.Drawing.Point(323, 38);
            this.cbRepeatSelector.Name = "cbRepeatSelector";
            this.cbRepeatSelector.Size = new System.Drawing.Size(121, 17);
            this.cbRepeatSelector.TabIndex = 7;
            this.cbRepeatSelector.Text = "Repeat row selector";
            this.cbRepeatSelector.UseVisualStyleBackColor = true;
            // 
            // cbRowSelector
            // 
            this.cbRowSelector.AutoSize = true;
            this.cbRowSelector.Location = new System.Drawing.Point(323, 19);
            this.cbRowSelector.Name = "cbRowSelector";
            this.cbRowSelector.Size = new System.Drawing.Size(88, 17);
            this.cbRowSelector.TabIndex = 6;
            this.cbRowSelector.Text = "Row selector";
            this.cbRowSelector.UseVisualStyleBackColor = true;
            // 
            // cbRepeatHeaders
            // 
            this.cbRepeatHeaders.AutoSize = true;
            this.cbRepeatHeaders.Location = new System.Drawing.Point(215, 38);
            this.cbRepeatHeaders.Name = "cbRepeatHeaders";
            this.cbRepeatHeaders.Size = new System.Drawing.Size(102, 17);
            this.cbRepeatHeaders.TabIndex = 5;
            this.cbRepeatHeaders.Text = "Repeat headers";
            this.cbRepeatHeaders.UseVisualStyleBackColor = true;
            // 
            // cbGridHeader
            // 
            this.cbGridHeader.AutoSize = true;
            this.cbGridHeader.Location = new System.Drawing.Point(215, 19);
            this.cbGridHeader.Name = "cbGridHeader";
            this.cbGridHeader.Size = new System.Drawing.Size(81, 17);
            this.cbGridHeader.TabIndex = 4;
            this.cbGridHeader.Text = "Grid header";
            this.cbGridHeader.UseVisualStyleBackColor = true;
            // 
            // cbPageFooter
            // 
            this.cbPageFooter.AutoSize = true;
            this.cbPageFooter.Checked = true;
            this.cbPageFooter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPageFooter.Location = new System.Drawing.Point(104, 38);
            this.cbPageFooter.Name = "cbPageFooter";
            this.cbPageFooter.Size = new System.Drawing.Size(81, 17);
            this.cbPageFooter.TabIndex = 3;
            this.cbPageFooter.Text = "Page footer";
            this.cbPageFooter.UseVisualStyleBackColor = true;
            // 
            // cbPageHeader
            // 
            this.cbPageHeader.AutoSize = true;
            this.cbPageHeader.Checked = true;
            this.cbPageHeader.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPageHeader.Location = new System.Drawing.Point(104, 19);
            this.cbPageHeader.Name = "cbPageHeader";
            this.cbPageHeader.Size = new System.Drawing.Size(87, 17);
            this.cbPageHeader.TabIndex = 2;
            this.cbPageHeader.Text = "Page header";
            this.cbPageHeader.UseVisualStyleBackColor = true;
            // 
            // cbFitColumns
            // 
            this.cbFitColumns.AutoSize = true;
            this.cbFitColumns.Location = new System.Drawing.Point(6, 38);
            this.cbFitColumns.Name = "cbFitColumns";
            this.cbFitColumns.Size = new System.Drawing.Size(79, 17);
            this.cbFitColumns.TabIndex = 1;
            this.cbFitColumns.Text = "Fit columns";
            this.cbFitColumns.UseVisualStyleBackColor = true;
            this.cbFitColumns.CheckedChanged += new System.EventHandler(this.cbFitColumns_CheckedChanged);
            // 
            // cbLandscape
            // 
            this.cbLandscape.AutoSize = true;
            this.cbLandscape.Location = new System.Drawing.Point(6, 19);
            this.cbLandscape.Name = "cbLandscape";
            this.cbLandscape.Size = new System.Drawing.Size(79, 17);
            this.cbLandscape.TabIndex = 0;
            this.cbLandscape.Text = "Landscape";
            this.cbLandscape.UseVisualStyleBackColor = true;
            // 
            // btnPrintPreview
            // 
            btnPrintPreview.Location = new System.Drawing.Point(5, 31);
            btnPrintPreview.Name = "btnPrintPreview";
            btnPrintPreview.Size = new System.Drawing.Size(86, 23);
            btnPrintPreview.TabIndex = 1;
            btnPrintPreview.Text = "Print preview";
            btnPrintPreview.UseVisualStyleBackColor = true;
            btnPrintPreview.Click += new System.EventHandler(this.btnPrintPreview_Click);
            // 
            // btnPrint
            // 
            btnPrint.Location = new System.Drawing.Point(5, 5);
            btnPrint.Name = "btnPrint";
            btnPrint.Size = new System.Drawing.Size(86, 23);
            btnPrint.TabIndex = 0;
            btnPrint.Text = "Print";
            btnPrint.UseVisualStyleBackColor = true;
            btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // grid
            // 
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            columnManufacturer.Id = idManufacturer;
            columnManufacturer.Name = "Manufacturer";
            columnManufacturer.Width = 90;
            columnModel.Id = idModel;
            columnModel.Name = "Model";
            columnModel.Width = 70;
            columnQuantity.Id = idQuantity;
            columnQuantity.Name = "Quantity";
            columnQuantity.Width = 60;
            columnPrice.Id = idPrice;
            columnPrice.Name = "Price";
            columnPrice.Width = 70;
            columnDate.Id = idDate;
            columnDate.Name = "Date";
            columnDate.Width = 70;
            columnSales.Appearance.CellTextAlignment = new System.Drawing.ContentAlignment?(System.Drawing.ContentAlignment.MiddleCenter);
            columnSales.Id = idSales;
            columnSales.Name = "Sales";
            columnSales.Width = 120;
            columnRating.Editable = true;
            columnRating.Id = idRating;
            columnRating.Name = "Rating";
            columnRating.Resizable = false;
            columnRating.Width = 80;
            header.Columns.Add(columnManufacturer);
            header.Columns.Add(columnModel);
            header.Columns.Add(columnQuantity);
            header.Columns.Add(columnPrice);
            header.Columns.Add(columnDate);
            header.Columns.Add(columnSales);
            header.Columns.Add(columnRating);
            this.grid.Headers.Add(header);
            this.grid.Hierarchy.ButtonBehaviour = Cysavan.Net.Ui.ExpansionButtonBehaviour.HideWhenNoChildren;
            this.grid.Location = new System.Drawing.Point(0, 119);
            this.grid.Name = "grid";
            this.grid.RowSelector.Visible = true;
            this.grid.Size = new System.Drawing.Size(621, 289);
            this.grid.TabIndex = 1;
            this.grid.PrintPage += new System.EventHandler<Cysavan.Net.Ui.PrintGridPageEventArgs>(this.OnPrintPage);
            this.grid.PaintCell += new System.EventHandler<Cysavan.Net.Ui.PaintCellEventArgs>(this.OnPaintCell);
            this.grid.PaintGroupRow += new System.EventHandler<Cysavan.Net.Ui.PaintGroupRowEventArgs>(this.OnPaintGroupRow);
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.HelpFile = "Features/Reporting/index.html";
            this.pnlTop.HelpTitle = "Printing and print preview";
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(621, 53);
            this.pnlTop.TabIndex = 9;
            this.pnlTop.Text = "This example demonstrates reporting features. The grid enables professional conten" +
                "t spanning over multiple pages with repeating headers or row selectors, displayin" +
                "g page headers and footers and controlling visibility of individual elements.";
            // 
            // ReportingDemoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(pnlCommands);
            this.Controls.Add(this.pnlTop);
            this.Name = "ReportingDemoForm";
            this.Size = new System.Drawing.Size(621, 408);
            pnlCommands.ResumeLayout(false);
            this.gbSettings.ResumeLayout(false);
            this.gbSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
