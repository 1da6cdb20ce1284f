/*
 * A demo control fills a ten-column grid with random integers and highlights the cells whose text
 * matches a wildcard pattern typed by the user. Typing turns `*` and `?` into regex tokens, clears
 * the focus and searches forward from the top. The shared regExpression field drives both the
 * orange tint in the paint handler and the match test behind the four navigation buttons. Each
 * search focuses the match it finds, so the next forward or backward search starts next to it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Cysavan.Net.Ui;
using Cysavan.Net.Theming;
using Cysavan.Net.Demo.Internal;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.ContentSearch
{
	[Example("Content search", "Miscellaneous")]
	public class ContentSearchDemoForm : UserControl
	{
		private Panel pnlControls;
		private Cysavan.Net.Ui.Grid grid;
		private TextBox tbFilter;
		private Label label1;
		private ExampleDescription pnlTop;
		/// <summary>
		/// Regex built from the filter text; null or empty means no cell matches.
		/// </summary>
		private string regExpression;

		private IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			GroupBox gbSettings;
			Button btnToLast;
			Button btnNext;
			Button btnPrev;
			Button btnToFirst;
			Header header1 = new Header();
			Column column0 = new Column();
			Column column1 = new Column();
			Column column2 = new Column();
			Column column3 = new Column();
			Column column4 = new Column();
			Column column5 = new Column();
			Column column6 = new Column();
			Column column7 = new Column();
			Column column8 = new Column();
			Column column9 = new Column();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ContentSearchDemoForm));
			label1 = new Label();
			tbFilter = new TextBox();
			pnlControls = new Panel();
			grid = new Cysavan.Net.Ui.Grid();
			pnlTop = new ExampleDescription();
			gbSettings = new GroupBox();
			btnToLast = new Button();
			btnNext = new Button();
			btnPrev = new Button();
			btnToFirst = new Button();
			gbSettings.SuspendLayout();
			pnlControls.SuspendLayout();
			((ISupportInitialize)grid).BeginInit();
			SuspendLayout();
			// 
			// gbSettings
			// 
			gbSettings.Controls.Add(label1);
			gbSettings.Controls.Add(btnToLast);
			gbSettings.Controls.Add(btnNext);
			gbSettings.Controls.Add(btnPrev);
			gbSettings.Controls.Add(btnToFirst);
			gbSettings.Controls.Add(tbFilter);
			gbSettings.Location = new Point(3, 2);
			gbSettings.Name = "gbSettings";
			gbSettings.Size = new Size(374, 44);
			gbSettings.TabIndex = 29;
			gbSettings.TabStop = false;
			gbSettings.Text = "Settings";
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new Point(17, 17);
			label1.Name = "label1";
			label1.Size = new Size(100, 13);
			label1.TabIndex = 28;
			label1.Text = "Regular expression:";
			// 
			// btnToLast
			// 
			btnToLast.Image = Properties.Resources.media_end;
			btnToLast.Location = new Point(332, 13);
			btnToLast.Name = "button3";
			btnToLast.Size = new Size(29, 23);
			btnToLast.TabIndex = 27;
			btnToLast.UseVisualStyleBackColor = true;
			btnToLast.Click += new EventHandler(OnFindLast);
			// 
			// btnNext
			// 
			btnNext.Image = Properties.Resources.media_play;
			btnNext.Location = new Point(297, 13);
			btnNext.Name = "button2";
			btnNext.Size = new Size(29, 23);
			btnNext.TabIndex = 26;
			btnNext.UseVisualStyleBackColor = true;
			btnNext.Click += new EventHandler(OnFindNext);
			// 
			// btnPrev
			// 
			btnPrev.Image = Properties.Resources.media_backplay;
			btnPrev.Location = new Point(262, 13);
			btnPrev.Name = "button1";
			btnPrev.Size = new Size(29, 23);
			btnPrev.TabIndex = 25;
			btnPrev.UseVisualStyleBackColor = true;
			btnPrev.Click += new EventHandler(OnFindPrev);
			// 
			// btnToFirst
			// 
			btnToFirst.Image = Properties.Resources.media_beginning;
			btnToFirst.Location = new Point(227, 13);
			btnToFirst.Name = "btnToFirst";
			btnToFirst.Size = new Size(29, 23);
			btnToFirst.TabIndex = 24;
			btnToFirst.UseVisualStyleBackColor = true;
			btnToFirst.Click += new EventHandler(OnFindFirst);
			// 
			// tbFilter
			// 
			tbFilter.Location = new Point(122, 14);
			tbFilter.Name = "tbFilter";
			tbFilter.Size = new Size(99, 20);
			tbFilter.TabIndex = 23;
			tbFilter.TextChanged += new EventHandler(OnFilterUpdated);
			// 
			// pnlControls
			// 
			pnlControls.Controls.Add(gbSettings);
			pnlControls.Dock = DockStyle.Top;
			pnlControls.Location = new Point(0, 53);
			pnlControls.Name = "pnlControls";
			pnlControls.Size = new Size(715, 53);
			pnlControls.TabIndex = 1;
			// 
			// grid
			// 
			grid.BackColor = Color.White;
			grid.Dock = DockStyle.Fill;
			grid.FocusSettings.Color = Color.FromArgb(10, 51, 153, 255);
			grid.FocusSettings.Mode = FocusMode.Cell;
			column0.Id = "Id0";
			column0.Name = "Column 0";
			column0.Width = 80;
			column1.Id = "Id1";
			column1.Name = "Column 1";
			column1.Width = 80;
			column2.Id = "Id2";
			column2.Name = "Column 2";
			column2.Width = 80;
			column3.Id = "Id3";
			column3.Name = "Column 3";
			column3.Width = 80;
			column4.Id = "Id4";
			column4.Name = "Column 4";
			column4.Width = 80;
			column5.Id = "Id5";
			column5.Name = "Column 5";
			column5.Width = 80;
			column6.Id = "Id6";
			column6.Name = "Column 6";
			column6.Width = 80;
			column7.Id = "Id7";
			column7.Name = "Column 7";
			column7.Width = 80;
			column8.Id = "Id8";
			column8.Name = "Column 8";
			column8.Width = 80;
			column9.Id = "Id9";
			column9.Name = "Column 9";
			column9.Width = 80;
			header1.Columns.Add(column0);
			header1.Columns.Add(column1);
			header1.Columns.Add(column2);
			header1.Columns.Add(column3);
			header1.Columns.Add(column4);
			header1.Columns.Add(column5);
			header1.Columns.Add(column6);
			header1.Columns.Add(column7);
			header1.Columns.Add(column8);
			header1.Columns.Add(column9);
			grid.Headers.Add(header1);
			grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;
			grid.Highlighting.Fading = false;
			grid.Highlighting.Interval = TimeSpan.Parse("00:00:01");
			grid.Location = new Point(0, 106);
			grid.Name = "grid";
			grid.Selection.Color = Color.FromArgb(80, 51, 153, 255);
			grid.Selection.Enabled = false;
			grid.Size = new Size(715, 362);
			grid.TabIndex = 2;
			grid.Theme = Theme.Chrome;
			grid.PaintCell += new EventHandler<PaintCellEventArgs>(OnGridPaintCell);
			// 
			// pnlTop
			// 
			pnlTop.Dock = DockStyle.Top;
			pnlTop.HelpFile = "Miscellaneous/ContentSearch/index.html";
			pnlTop.HelpTitle = "Content search";
			pnlTop.Location = new Point(0, 0);
			pnlTop.Name = "pnlTop";
			pnlTop.Size = new Size(715, 53);
			pnlTop.TabIndex = 5;
			pnlTop.Text = resources.GetString("pnlTop.Text");
			// 
			// ContentSearchDemoForm
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(grid);
			Controls.Add(pnlControls);
			Controls.Add(pnlTop);
			Name = "ContentSearchDemoForm";
			Size = new Size(715, 468);
			gbSettings.ResumeLayout(false);
			gbSettings.PerformLayout();
			pnlControls.ResumeLayout(false);
			((ISupportInitialize)grid).EndInit();
			ResumeLayout(false);
		}

		readonly Random random = new Random();

		public ContentSearchDemoForm()
		{
			InitializeComponent();
			for(int i = 0; i < 10000; i++)
			{
				int[] items = new int[grid.Headers[0].Columns.Count];
				for(int j = 0; j < grid.Headers[0].Columns.Count; j++)
				{
					// With ten columns the modulus is 10000 * 10 / 10 = 10000, so each value falls
					// in 0..9999.
					items[j] = random.Next() % (10000 * items.Length / 10);
				}
				grid.Rows.Add(items);
			}
		}

		void OnGridPaintCell(object sender, PaintCellEventArgs e)
		{
			if(IsMatch(e.Cell))
			{
				// Both gradient ends are blended so the tint shows whatever gradient the theme
				// paints.
				e.Appearance.BackColor = PaintHelper.AlphaBlend(e.Appearance.BackColor, Color.FromArgb(100, Color.Orange));
				e.Appearance.GradientEndBackColor = PaintHelper.AlphaBlend(e.Appearance.GradientEndBackColor, Color.FromArgb(100, Color.Orange));
			}
		}

		void OnFilterUpdated(object sender, EventArgs e)
		{
			regExpression = tbFilter.Text;
			// Other regex characters pass through unescaped; for example "1*5" becomes "1.*5".
			regExpression = regExpression.Replace("*", ".*");
			regExpression = regExpression.Replace("?", ".");
			// With no focus, FindNext starts at the first row and first visible column.
			grid.FocusedRow = null;
			grid.Headers[0].FocusedColumn = null;
			Cell cell = FindNext();
			if(cell != null) cell.EnsureVisible();
			grid.Invalidate(false);
		}

		Cell FindNext()
		{
			Header header = grid.Headers[0];
			Row row = grid.FocusedRow;
			Column column = header.FocusedColumn;
			if(row != null && column != null)
			{
				// Past the last visible column the search wraps to the first column of the next
				// visible row; at the last row NextVisible can be null, which skips the scan.
				if(column.VisibleIndex == header.VisibleColumns.Count - 1)
				{
					column = header.VisibleColumns[0];
					row = row.NextVisible;
				}
				else
				{
					column = header.VisibleColumns[column.VisibleIndex + 1];
				}
			}
			else
			{
				row = grid.Rows[0];
				column = header.VisibleColumns[0];
			}
			Cell cell = null;
			if(row != null && column != null)
			{
				for(int r = row.VisibleIndex; r < grid.Rows.Count && cell == null; r++)
				{
					row = grid.Rows[r];
					for(int c = column.VisibleIndex; c < header.VisibleColumns.Count; c++)
					{
						column = header.VisibleColumns[c];
						Cell tmpCell = row[column.Index];
						if(IsMatch(tmpCell))
						{
							tmpCell.Focused = true;
							tmpCell.EnsureVisible();
							cell = tmpCell;
							break;
						}
					}
					column = header.VisibleColumns[0];
				}
			}
			return cell;
		}

		Cell FindPrev()
		{
			Header header = grid.Headers[0];
			Row row = grid.FocusedRow;
			Column column = header.FocusedColumn;
			if(row != null && column != null)
			{
				if(column.VisibleIndex == 0)
				{
					column = header.VisibleColumns[header.VisibleColumns.Count - 1];
					// Mirror of FindNext: before the first column it wraps to the last column of
					// the previous row.
					row = row.PrevVisible;
				}
				else
				{
					column = header.VisibleColumns[column.VisibleIndex - 1];
				}
			}
			else
			{
				row = grid.Rows[grid.Rows.Count - 1];
				column = header.VisibleColumns[header.VisibleColumns.Count - 1];
			}
			Cell cell = null;
			if(row != null && column != null)
			{
				for(int r = row.VisibleIndex; r >= 0 && cell == null; r--)
				{
					row = grid.Rows[r];
					for(int c = column.VisibleIndex; c >= 0; c--)
					{
						column = header.VisibleColumns[c];
						Cell tmpCell = row[column.Index];
						if(IsMatch(tmpCell))
						{
							tmpCell.Focused = true;
							tmpCell.EnsureVisible();
							cell = tmpCell;
							break;
						}
					}
					column = header.VisibleColumns[header.VisibleColumns.Count - 1];
				}
			}
			return cell;
		}

		bool IsMatch(Cell cell)
		{
			if(!string.IsNullOrEmpty(regExpression) && cell != null && cell.Row != null && cell.Column != null)
			{
				try
				{
					// The pattern is anchored only at the start and ignores case. With "1.*5", the
					// text "1305" matches, but "2105" does not. An invalid pattern such as "("
					// throws, and that is treated as no match.
					return Regex.IsMatch(cell.Text, "^" + regExpression, RegexOptions.Singleline | RegexOptions.IgnoreCase);
				}
				catch {
					return false;
				}
			}
			return false;
		}

		void OnFindNext(object sender, EventArgs e)
		{
			Cell cell = FindNext();
			if(cell != null) cell.EnsureVisible();
		}

		void OnFindPrev(object sender, EventArgs e)
		{
			Cell cell = FindPrev();
			if(cell != null) cell.EnsureVisible();
		}

		void OnFindLast(object sender, EventArgs e)
		{
			Header header = grid.Headers[0];
			// The last cell is focused and tested first, because FindPrev begins one cell before
			// the focus and would skip it.
			Cell cell = grid.Rows[grid.Rows.Count - 1][header.VisibleColumns[header.VisibleColumns.Count - 1].Index];
			cell.Focused = true;
			cell.EnsureVisible();
			if(!IsMatch(cell))
			{
				cell = FindPrev();
				if(cell != null)
				{
					cell.Focused = true;
					cell.EnsureVisible();
				}
			}
		}

		void OnFindFirst(object sender, EventArgs e)
		{
			// Same idea as OnFindLast: the top-left cell is tested directly before FindNext moves
			// past it.
			Cell cell = grid.Rows[0][0];
			cell.Focused = true;
			cell.EnsureVisible();
			if(!IsMatch(cell))
			{
				cell = FindNext();
				if(cell != null)
				{
					cell.Focused = true;
					cell.EnsureVisible();
				}
			}
		}
	}
}
