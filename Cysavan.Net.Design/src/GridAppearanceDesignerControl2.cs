/*
 * A designer panel for editing a Grid's appearance, expansion-button, selection and row-selector
 * settings, with a live preview. The Component setter copies the target grid's values into the
 * editor controls, and every editor's change event calls UpdateDemoGridAppearance, which writes
 * the current control values onto a private preview grid and repaints it. Nothing reaches the
 * target grid until the caller invokes the public ApplyChangies(), which writes the same values
 * through the shared private overload. The reset buttons reload single values from a separate,
 * never-shown Grid that holds the defaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using Cysavan.Net.Ui;
using Cysavan.Net.Design.Ui;

namespace Cysavan.Net.Design
{
	/// <summary>
	/// Класс для дизайнера свойства типа <see cref="GridAppearance"/> типа Grid.
	/// </summary>
	[ToolboxItem(false)]
	internal class GridAppearanceDesignerControl2: UserControl
	{
		/// <summary>
		/// Target grid; null until Component is set, and while null ApplyChangies() does nothing.
		/// </summary>
		private Grid _grid = null;
		/// <summary>
		/// Created in the constructor and read only by the reset handlers; Dispose releases it and
		/// sets it to null, after which every reset handler skips its work.
		/// </summary>
		private Grid _etalon;
		private System.ComponentModel.IContainer components = null;
		private Cysavan.Net.Design.Ui.AppearanceControlButton cpEvenRow;
		private Cysavan.Net.Design.Ui.AppearanceControlButton cpGroupRow;
		private Cysavan.Net.Design.Ui.AppearanceControlButton cpOddRow;
		private Cysavan.Net.Design.Ui.ButtonColorPicker cpLinesVertical;
		private Cysavan.Net.Design.Ui.AppearanceControlButton cpColumnPanel;
		private Cysavan.Net.Design.Ui.CustomCheckBox cbLinesVerticalFullSize;
		private Cysavan.Net.Design.Ui.CustomCheckBox cbLinesVertical;
		private Cysavan.Net.Design.Ui.CustomCheckBox cbLinesHorizontalFullSize;
		private Cysavan.Net.Design.Ui.CustomCheckBox cbLinesHorizontal;
		private Cysavan.Net.Design.Ui.ButtonColorPicker cpLinesHorizontal;
		private Cysavan.Net.Design.Ui.AppearanceControlButton cpGroupPanel;
		private Cysavan.Net.Design.Ui.ButtonColorPicker cpLassoSelection;
		private Cysavan.Net.Design.Ui.ButtonColorPicker cpSelection;
		private Cysavan.Net.Design.Ui.ButtonColorPicker cpFocus;
		private Cysavan.Net.Design.Ui.CustomCheckBox cbRowSelectorResizable;
		private Cysavan.Net.Design.Ui.CustomCheckBox cbRowSelectorVisible;
		private Cysavan.Net.Design.Ui.NumericTextBox tbRowSelectorWidth;
		private Cysavan.Net.Design.Ui.AppearanceControlButton cpRowSelector;
		private Cysavan.Net.Design.Ui.CustomCheckBox cbExpButtonVisible;
		private Cysavan.Net.Design.Ui.NumericTextBox tbExpButtonWidth;
		private Cysavan.Net.Design.Ui.CustomCheckBox cbExpButtonLines;
		/// <summary>
		/// Preview grid; it is the only grid that editor changes reach before ApplyChangies() is
		/// called.
		/// </summary>
		private Cysavan.Net.Ui.Grid _demoGrid;

		/// <summary>
		/// Конструктор класса
		/// </summary>
		/// <remarks>Обеспечивает перерисовку элемента управления при перерисовке окна.</remarks>
		public GridAppearanceDesignerControl2()
		{
			// Must run first: it creates _demoGrid and every editor control that the rest of the
			// constructor and the Component setter use.
			InitializeComponent();
			// Double buffering, with all painting done in WM_PAINT, keeps the gradient background
			// drawn by OnPaint from flickering on redraw.
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer | 
						  ControlStyles.AllPaintingInWmPaint, 
						  true);
			// Эталонный грид, из которого берутся значения по умолчанию при сбросе настроек.
			_etalon = new Grid();

			// Добавить тестовые данные в _demoGrid
			// Добавить заголовки
			_demoGrid.Headers.Add(new Header());
			// Headers[0] is the header added just above, so the preview has three columns with ids
			// Id0 to Id2.
			_demoGrid.Headers[0].Add(new Column("Id0", "Column 1"));
			_demoGrid.Headers[0].Add(new Column("Id1", "Column 2"));
			_demoGrid.Headers[0].Add(new Column("Id2", "Column 3"));
			// Установить каждую колонку в демо-гриде как readonly
			foreach(Column c in _demoGrid.Headers[0])
			{
				// Each preview column is locked so the sample grid cannot be edited, moved,
				// grouped, resized or sorted; it only shows the appearance.
				c.Editable = false;
				c.Configurable = false;
				c.Movable = false;
				c.Groupable = false;
				c.Adjustable = false;
				c.Resizable = false;
				c.Sortable = false;			
				c.Width = 80;
				c.Appearance.CellTextAlignment = ContentAlignment.MiddleCenter;
			}
			// Добавить данные
			for(int a = 0; a < 5; a ++)
			{
				// Five top-level rows, each with three rows added under it (5 + 15 rows in all),
				// so the preview can show expansion buttons and hierarchical lines.
				Row rows = _demoGrid.Rows.Add(new string[] {
						string.Format("Item {0},0", a),
						string.Format("Item {0},1", a),
						string.Format("Item {0},2", a),
						string.Format("Item {0},3", a)});
				rows.Add(new string[] {"Subitem 0,0"});
				rows.Add(new string[] {"Subitem 1,0"});
				rows.Add(new string[] {"Subitem 2,0"});
			}
		}
	
		/// <summary>
		/// Грид для редактирования типа <see cref="GridAppearance"/> свойства <see cref="Grid.Appearance"/>
		/// </summary>
		/// <remarks>Значение по умолчанию - <b>null</b>.</remarks>
		public Grid Component
		{
			get
			{
				return _grid;
			}
			set
			{
				_grid = value;

				// Выставить настройки контролов в состояние в соответствии с состоянием
				// свойства Appearence выбранного грида.
				if(_grid != null)
				{
					// The grid stores the width as int and the numeric box as uint; the box itself
					// is set up with a range of 11 to 100.
					tbExpButtonWidth.Value = (uint)_grid.Hierarchy.ButtonWidth;
					// Only ShowAlways maps to checked; any other ButtonBehaviour value reads as
					// unchecked and is written back as HideAlways by ApplyChangies.
					cbExpButtonVisible.Checked = (_grid.Hierarchy.ButtonBehaviour == ExpansionButtonBehaviour.ShowAlways);
					cbExpButtonLines.Checked = _grid.Hierarchy.EnableHierarchicalLines;

					cbLinesVertical.Checked = _grid.Appearance.VerticalLines;
					cbLinesVerticalFullSize.Checked = _grid.Appearance.VerticalFullSizeLines;
					cbLinesHorizontal.Checked = _grid.Appearance.HorizontalLines;
					cbLinesHorizontalFullSize.Checked = _grid.Appearance.HorizontalFullSizeLines;
					cpLinesVertical.Color = _grid.Appearance.VerticalLinesColor;
					cpLinesHorizontal.Color = _grid.Appearance.HorizontalLinesColor;

					cpFocus.Color = _grid.FocusSettings.Color;
					cpSelection.Color = _grid.Selection.Color;
					cpLassoSelection.Color = _grid.Selection.LassoSelectionColor;

					// Appearance objects are handed to the buttons, and ApplyChangies later writes
					// the buttons' Appearance back to the grid.
					cpRowSelector.Appearance = _grid.RowSelector.Appearance;
					cbRowSelectorVisible.Checked = _grid.RowSelector.Visible;
					cbRowSelectorResizable.Checked = _grid.RowSelector.Resizable;
					tbRowSelectorWidth.Value = (uint)_grid.RowSelector.Width;

					cpColumnPanel.Appearance = _grid.Appearance.ColumnPanel;
					cpGroupPanel.Appearance = _grid.Appearance.GroupPanel;

					cpEvenRow.Appearance = _grid.Appearance.EvenRows;
					cpOddRow.Appearance = _grid.Appearance.OddRows;
					cpGroupRow.Appearance = _grid.Appearance.GroupRows;

					// Setting the controls above also raises their change events, which refresh
					// the preview part-way through loading; this final call refreshes it once all
					// controls hold the target's values.
					UpdateDemoGridAppearance();
				}
			}
		}

		/// <summary>
		/// Перерисовать демо-грид с настройками, установленными в контролах дизайнера.
		/// </summary>
		public void UpdateDemoGridAppearance()
		{
			// The preview takes the target's theme so it renders as the target would; with no
			// target it falls back to a null theme.
			_demoGrid.Theme = _grid != null ? _grid.Theme : null;
			ApplyChangies(_demoGrid);
			_demoGrid.Invalidate();
		}
	
		/// <summary>
		/// Writes every editor value onto the given grid, covering the same settings that the
		/// Component setter reads, so a load followed by an apply leaves the grid unchanged except
		/// for the ButtonBehaviour mapping. A null grid is ignored.
		/// </summary>
		private void ApplyChangies(Grid grid)
		{
			if(grid!=null)
			{
				grid.Hierarchy.ButtonWidth = (int)tbExpButtonWidth.Value;
				// A checked box maps to ShowAlways; an unchecked box maps to HideAlways, whatever
				// behaviour the grid had before.
				grid.Hierarchy.ButtonBehaviour = (cbExpButtonVisible.Checked == true) ? ExpansionButtonBehaviour.ShowAlways : ExpansionButtonBehaviour.HideAlways;
				grid.Hierarchy.EnableHierarchicalLines = cbExpButtonLines.Checked;

				grid.Appearance.VerticalLines = cbLinesVertical.Checked;
				grid.Appearance.VerticalFullSizeLines = cbLinesVerticalFullSize.Checked;
				grid.Appearance.HorizontalLines = cbLinesHorizontal.Checked;
				grid.Appearance.HorizontalFullSizeLines = cbLinesHorizontalFullSize.Checked;
				grid.Appearance.VerticalLinesColor =  cpLinesVertical.Color;
				grid.Appearance.HorizontalLinesColor =  cpLinesHorizontal.Color;

				grid.FocusSettings.Color = cpFocus.Color;
				grid.Selection.Color = cpSelection.Color;
				grid.Selection.LassoSelectionColor = cpLassoSelection.Color;

				grid.RowSelector.Appearance = cpRowSelector.Appearance;
				grid.RowSelector.Visible = cbRowSelectorVisible.Checked;
				grid.RowSelector.Resizable = cbRowSelectorResizable.Checked;
				// The uint value from the box is cast back to int; its range is 0 to 100 as set in
				// InitializeComponent.
				grid.RowSelector.Width = (int)tbRowSelectorWidth.Value;

				grid.Appearance.ColumnPanel = cpColumnPanel.Appearance;
				grid.Appearance.GroupPanel = cpGroupPanel.Appearance;

				grid.Appearance.EvenRows = cpEvenRow.Appearance;
				grid.Appearance.OddRows = cpOddRow.Appearance;
				grid.Appearance.GroupRows = cpGroupRow.Appearance;
			}
		}

		/// <summary>
		/// Применить изменения к Grid.
		/// </summary>
		public void ApplyChangies()
		{
			// The only path that changes the target grid; until it runs, edits and resets affect
			// only the preview.
			ApplyChangies(_grid);
		}

		/// <summary>
		/// Shared handler wired to every checkbox, colour picker, appearance button and numeric
		/// box, so any edit refreshes the preview.
		/// </summary>
		private void OnUpdateDemoGridAppearance(object sender, EventArgs e)
		{
			UpdateDemoGridAppearance();
		}

		/// <summary>
		/// Each reset handler copies one default from _etalon into its editor and refreshes the
		/// preview; the target grid is not touched until ApplyChangies().
		/// </summary>
		private void OnLinesVerticalColorClean(object sender, EventArgs e)
		{
			if(_etalon != null)
			{
				cpLinesVertical.Color = _etalon.Appearance.VerticalLinesColor;
				UpdateDemoGridAppearance();
			}
		}

		private void OnLinesHorizontalColorClean(object sender, EventArgs e)
		{
			if(_etalon != null)
			{
				cpLinesHorizontal.Color = _etalon.Appearance.HorizontalLinesColor;
				UpdateDemoGridAppearance();
			}
		}

		private void OnFocusColorClean(object sender, EventArgs e)
		{
			if(_etalon != null)
			{
				cpFocus.Color = _etalon.FocusSettings.Color;
				UpdateDemoGridAppearance();
			}
		}

		private void OnSelectionColorClean(object sender, EventArgs e)
		{
			if(_etalon != null)
			{
				cpSelection.Color = _etalon.Selection.Color;
				UpdateDemoGridAppearance();
			}
		}

		private void OnLassoSelectionColorClean(object sender, EventArgs e)
		{
			if(_etalon != null)
			{
				cpLassoSelection.Color = _etalon.Selection.LassoSelectionColor;
				UpdateDemoGridAppearance();
			}
		}

		/// <summary>
		/// Resets only the row selector's appearance; its visibility, resizability and width keep
		/// their current editor values.
		/// </summary>
		private void OnRowSelectorColorClean(object sender, EventArgs e)
		{
			if(_etalon != null)
			{
				cpRowSelector.Appearance = _etalon.RowSelector.Appearance;
				UpdateDemoGridAppearance();
			}
		}

		private void OnColumnPanelColorClean(object sender, EventArgs e)
		{
			if(_etalon != null)
			{
				cpColumnPanel.Appearance = _etalon.Appearance.ColumnPanel;
				UpdateDemoGridAppearance();
			}
		}

		private void OnGroupPanelColorClean(object sender, EventArgs e)
		{
			if(_etalon != null)
			{
				cpGroupPanel.Appearance = _etalon.Appearance.GroupPanel;
				UpdateDemoGridAppearance();
			}
		}

		private void OnEvenRowColorClean(object sender, EventArgs e)
		{
			if(_etalon != null)
			{
				cpEvenRow.Appearance = _etalon.Appearance.EvenRows;
				UpdateDemoGridAppearance();
			}
		}

		private void OnOddRowColorClean(object sender, EventArgs e)
		{
			if(_etalon != null)
			{
				cpOddRow.Appearance = _etalon.Appearance.OddRows;
				UpdateDemoGridAppearance();
			}
		}

		private void OnGroupRowColorClean(object sender, EventArgs e)
		{
			if(_etalon != null)
			{
				cpGroupRow.Appearance = _etalon.Appearance.GroupRows;
				UpdateDemoGridAppearance();
			}
		}

		/// <summary>
		/// Очистить ресурсы.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// Setting _etalon to null after disposal makes the reset handlers skip their work
				// instead of reading a disposed grid.
				if(_etalon != null) 
				{
					_etalon.Dispose();
					_etalon = null;
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Инициализировать дизайнер.
		/// </summary>
		private void InitializeComponent()
		{
			this.cpGroupRow = new Cysavan.Net.Design.Ui.AppearanceControlButton();
			this.cpOddRow = new Cysavan.Net.Design.Ui.AppearanceControlButton();
			this.cpEvenRow = new Cysavan.Net.Design.Ui.AppearanceControlButton();
			this.cpGroupPanel = new Cysavan.Net.Design.Ui.AppearanceControlButton();
			this.cpColumnPanel = new Cysavan.Net.Design.Ui.AppearanceControlButton();
			this.cpLinesHorizontal = new Cysavan.Net.Design.Ui.ButtonColorPicker();
			this.cbLinesHorizontalFullSize = new Cysavan.Net.Design.Ui.CustomCheckBox();
			this.cpLinesVertical = new Cysavan.Net.Design.Ui.ButtonColorPicker();
			this.cbLinesHorizontal = new Cysavan.Net.Design.Ui.CustomCheckBox();
			this.cbLinesVerticalFullSize = new Cysavan.Net.Design.Ui.CustomCheckBox();
			this.cbLinesVertical = new Cysavan.Net.Design.Ui.CustomCheckBox();
			this.cpLassoSelection = new Cysavan.Net.Design.Ui.ButtonColorPicker();
			this.cpSelection = new Cysavan.Net.Design.Ui.ButtonColorPicker();
			this.cpFocus = new Cysavan.Net.Design.Ui.ButtonColorPicker();
			this.cbRowSelectorResizable = new Cysavan.Net.Design.Ui.CustomCheckBox();
			this.cbRowSelectorVisible = new Cysavan.Net.Design.Ui.CustomCheckBox();
			this.tbRowSelectorWidth = new Cysavan.Net.Design.Ui.NumericTextBox();
			this.cpRowSelector = new Cysavan.Net.Design.Ui.AppearanceControlButton();
			this.cbExpButtonLines = new Cysavan.Net.Design.Ui.CustomCheckBox();
			this.cbExpButtonVisible = new Cysavan.Net.Design.Ui.CustomCheckBox();
			this.tbExpButtonWidth = new Cysavan.Net.Design.Ui.NumericTextBox();
			this._demoGrid = new Cysavan.Net.Ui.Grid();
			System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
			System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
			Cysavan.Net.Design.Ui.ButtonRemove buttonRemove2 = new Cysavan.Net.Design.Ui.ButtonRemove();
			System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
			Cysavan.Net.Design.Ui.ButtonRemove buttonRemove1 = new Cysavan.Net.Design.Ui.ButtonRemove();
			System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
			Cysavan.Net.Design.Ui.ButtonRemove btnRemoveHeader = new Cysavan.Net.Design.Ui.ButtonRemove();
			System.Windows.Forms.GroupBox groupBox2 = new System.Windows.Forms.GroupBox();
			Cysavan.Net.Design.Ui.ButtonRemove buttonRemove6 = new Cysavan.Net.Design.Ui.ButtonRemove();
			System.Windows.Forms.Label label7 = new System.Windows.Forms.Label();
			Cysavan.Net.Design.Ui.ButtonRemove buttonRemove5 = new Cysavan.Net.Design.Ui.ButtonRemove();
			System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
			System.Windows.Forms.GroupBox groupBox3 = new System.Windows.Forms.GroupBox();
			Cysavan.Net.Design.Ui.ButtonRemove buttonRemove3 = new Cysavan.Net.Design.Ui.ButtonRemove();
			System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
			Cysavan.Net.Design.Ui.ButtonRemove buttonRemove4 = new Cysavan.Net.Design.Ui.ButtonRemove();
			System.Windows.Forms.GroupBox groupBox4 = new System.Windows.Forms.GroupBox();
			Cysavan.Net.Design.Ui.ButtonRemove buttonRemove7 = new Cysavan.Net.Design.Ui.ButtonRemove();
			System.Windows.Forms.Label label8 = new System.Windows.Forms.Label();
			Cysavan.Net.Design.Ui.ButtonRemove buttonRemove8 = new Cysavan.Net.Design.Ui.ButtonRemove();
			System.Windows.Forms.Label label9 = new System.Windows.Forms.Label();
			Cysavan.Net.Design.Ui.ButtonRemove buttonRemove9 = new Cysavan.Net.Design.Ui.ButtonRemove();
			System.Windows.Forms.Label label10 = new System.Windows.Forms.Label();
			System.Windows.Forms.GroupBox groupBox5 = new System.Windows.Forms.GroupBox();
			System.Windows.Forms.Label label11 = new System.Windows.Forms.Label();
			Cysavan.Net.Design.Ui.ButtonRemove buttonRemove12 = new Cysavan.Net.Design.Ui.ButtonRemove();
			System.Windows.Forms.Label label13 = new System.Windows.Forms.Label();
			System.Windows.Forms.GroupBox groupBox6 = new System.Windows.Forms.GroupBox();
			System.Windows.Forms.Label label12 = new System.Windows.Forms.Label();
			groupBox1.SuspendLayout();
			groupBox2.SuspendLayout();
			groupBox3.SuspendLayout();
			groupBox4.SuspendLayout();
			groupBox5.SuspendLayout();
			groupBox6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this._demoGrid).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.BackColor = System.Drawing.Color.Transparent;
			label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(157)))), ((int)(((byte)(155)))));
			label1.Location = new System.Drawing.Point(14, 23);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(52, 13);
			label1.TabIndex = 1;
			label1.Text = "Even row";
			// 
			// groupBox1
			// 
			groupBox1.BackColor = System.Drawing.Color.Transparent;
			groupBox1.Controls.Add(buttonRemove2);
			groupBox1.Controls.Add(this.cpGroupRow);
			groupBox1.Controls.Add(label3);
			groupBox1.Controls.Add(buttonRemove1);
			groupBox1.Controls.Add(this.cpOddRow);
			groupBox1.Controls.Add(label2);
			groupBox1.Controls.Add(btnRemoveHeader);
			groupBox1.Controls.Add(this.cpEvenRow);
			groupBox1.Controls.Add(label1);
			groupBox1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			groupBox1.Location = new System.Drawing.Point(3, 3);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(302, 100);
			groupBox1.TabIndex = 5;
			groupBox1.TabStop = false;
			groupBox1.Text = "Rows";
			// 
			// buttonRemove2
			// 
			buttonRemove2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			buttonRemove2.Location = new System.Drawing.Point(210, 69);
			buttonRemove2.Name = "buttonRemove2";
			buttonRemove2.Size = new System.Drawing.Size(23, 23);
			buttonRemove2.TabIndex = 10;
			buttonRemove2.UseVisualStyleBackColor = false;
			buttonRemove2.Click += new System.EventHandler(this.OnGroupRowColorClean);
			// 
			// cpGroupRow
			// 
			this.cpGroupRow.Appearance = null;
			this.cpGroupRow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cpGroupRow.Location = new System.Drawing.Point(98, 69);
			this.cpGroupRow.Name = "cpGroupRow";
			this.cpGroupRow.Size = new System.Drawing.Size(106, 23);
			this.cpGroupRow.TabIndex = 9;
			this.cpGroupRow.Text = "Text";
			this.cpGroupRow.AppearanceChanged += new System.EventHandler<System.EventArgs>(this.OnUpdateDemoGridAppearance);
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.BackColor = System.Drawing.Color.Transparent;
			label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(157)))), ((int)(((byte)(155)))));
			label3.Location = new System.Drawing.Point(14, 74);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(56, 13);
			label3.TabIndex = 8;
			label3.Text = "Group row";
			// 
			// buttonRemove1
			// 
			buttonRemove1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			buttonRemove1.Location = new System.Drawing.Point(210, 44);
			buttonRemove1.Name = "buttonRemove1";
			buttonRemove1.Size = new System.Drawing.Size(23, 23);
			buttonRemove1.TabIndex = 7;
			buttonRemove1.UseVisualStyleBackColor = false;
			buttonRemove1.Click += new System.EventHandler(this.OnOddRowColorClean);
			// 
			// cpOddRow
			// 
			this.cpOddRow.Appearance = null;
			this.cpOddRow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cpOddRow.Location = new System.Drawing.Point(98, 44);
			this.cpOddRow.Name = "cpOddRow";
			this.cpOddRow.Size = new System.Drawing.Size(106, 23);
			this.cpOddRow.TabIndex = 6;
			this.cpOddRow.Text = "Text";
			this.cpOddRow.AppearanceChanged += new System.EventHandler<System.EventArgs>(this.OnUpdateDemoGridAppearance);
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.BackColor = System.Drawing.Color.Transparent;
			label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(157)))), ((int)(((byte)(155)))));
			label2.Location = new System.Drawing.Point(14, 49);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(47, 13);
			label2.TabIndex = 5;
			label2.Text = "Odd row";
			// 
			// btnRemoveHeader
			// 
			btnRemoveHeader.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnRemoveHeader.Location = new System.Drawing.Point(210, 18);
			btnRemoveHeader.Name = "btnRemoveHeader";
			btnRemoveHeader.Size = new System.Drawing.Size(23, 23);
			btnRemoveHeader.TabIndex = 4;
			btnRemoveHeader.UseVisualStyleBackColor = false;
			btnRemoveHeader.Click += new System.EventHandler(this.OnEvenRowColorClean);
			// 
			// cpEvenRow
			// 
			this.cpEvenRow.Appearance = null;
			this.cpEvenRow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cpEvenRow.Location = new System.Drawing.Point(98, 18);
			this.cpEvenRow.Name = "cpEvenRow";
			this.cpEvenRow.Size = new System.Drawing.Size(106, 23);
			this.cpEvenRow.TabIndex = 0;
			this.cpEvenRow.Text = "Text";
			this.cpEvenRow.AppearanceChanged += new System.EventHandler<System.EventArgs>(this.OnUpdateDemoGridAppearance);
			// 
			// groupBox2
			// 
			groupBox2.BackColor = System.Drawing.Color.Transparent;
			groupBox2.Controls.Add(buttonRemove6);
			groupBox2.Controls.Add(this.cpGroupPanel);
			groupBox2.Controls.Add(label7);
			groupBox2.Controls.Add(buttonRemove5);
			groupBox2.Controls.Add(this.cpColumnPanel);
			groupBox2.Controls.Add(label6);
			groupBox2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			groupBox2.Location = new System.Drawing.Point(3, 109);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new System.Drawing.Size(302, 78);
			groupBox2.TabIndex = 6;
			groupBox2.TabStop = false;
			groupBox2.Text = "Headers and columns";
			// 
			// buttonRemove6
			// 
			buttonRemove6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			buttonRemove6.Location = new System.Drawing.Point(210, 45);
			buttonRemove6.Name = "buttonRemove6";
			buttonRemove6.Size = new System.Drawing.Size(23, 23);
			buttonRemove6.TabIndex = 7;
			buttonRemove6.UseVisualStyleBackColor = false;
			buttonRemove6.Click += new System.EventHandler(this.OnGroupPanelColorClean);
			// 
			// cpGroupPanel
			// 
			this.cpGroupPanel.Appearance = null;
			this.cpGroupPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cpGroupPanel.Location = new System.Drawing.Point(98, 45);
			this.cpGroupPanel.Name = "cpGroupPanel";
			this.cpGroupPanel.Size = new System.Drawing.Size(106, 23);
			this.cpGroupPanel.TabIndex = 5;
			this.cpGroupPanel.Text = "Text";
			this.cpGroupPanel.AppearanceChanged += new System.EventHandler<System.EventArgs>(this.OnUpdateDemoGridAppearance);
			// 
			// label7
			// 
			label7.AutoSize = true;
			label7.BackColor = System.Drawing.Color.Transparent;
			label7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(157)))), ((int)(((byte)(155)))));
			label7.Location = new System.Drawing.Point(14, 50);
			label7.Name = "label7";
			label7.Size = new System.Drawing.Size(65, 13);
			label7.TabIndex = 6;
			label7.Text = "Group panel";
			// 
			// buttonRemove5
			// 
			buttonRemove5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			buttonRemove5.Location = new System.Drawing.Point(210, 18);
			buttonRemove5.Name = "buttonRemove5";
			buttonRemove5.Size = new System.Drawing.Size(23, 23);
			buttonRemove5.TabIndex = 4;
			buttonRemove5.UseVisualStyleBackColor = false;
			buttonRemove5.Click += new System.EventHandler(this.OnColumnPanelColorClean);
			// 
			// cpColumnPanel
			// 
			this.cpColumnPanel.Appearance = null;
			this.cpColumnPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cpColumnPanel.Location = new System.Drawing.Point(98, 18);
			this.cpColumnPanel.Name = "cpColumnPanel";
			this.cpColumnPanel.Size = new System.Drawing.Size(106, 23);
			this.cpColumnPanel.TabIndex = 0;
			this.cpColumnPanel.Text = "Text";
			this.cpColumnPanel.AppearanceChanged += new System.EventHandler<System.EventArgs>(this.OnUpdateDemoGridAppearance);
			// 
			// label6
			// 
			label6.AutoSize = true;
			label6.BackColor = System.Drawing.Color.Transparent;
			label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(157)))), ((int)(((byte)(155)))));
			label6.Location = new System.Drawing.Point(14, 23);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(71, 13);
			label6.TabIndex = 1;
			label6.Text = "Column panel";
			// 
			// label5
			// 
			label5.AutoSize = true;
			label5.BackColor = System.Drawing.Color.Transparent;
			label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(157)))), ((int)(((byte)(155)))));
			label5.Location = new System.Drawing.Point(31, 64);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(31, 13);
			label5.TabIndex = 5;
			label5.Text = "Color";
			// 
			// groupBox3
			// 
			groupBox3.BackColor = System.Drawing.Color.Transparent;
			groupBox3.Controls.Add(buttonRemove3);
			groupBox3.Controls.Add(this.cpLinesHorizontal);
			groupBox3.Controls.Add(label4);
			groupBox3.Controls.Add(buttonRemove4);
			groupBox3.Controls.Add(this.cbLinesHorizontalFullSize);
			groupBox3.Controls.Add(this.cpLinesVertical);
			groupBox3.Controls.Add(label5);
			groupBox3.Controls.Add(this.cbLinesHorizontal);
			groupBox3.Controls.Add(this.cbLinesVerticalFullSize);
			groupBox3.Controls.Add(this.cbLinesVertical);
			groupBox3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			groupBox3.Location = new System.Drawing.Point(311, 74);
			groupBox3.Name = "groupBox3";
			groupBox3.Size = new System.Drawing.Size(302, 160);
			groupBox3.TabIndex = 7;
			groupBox3.TabStop = false;
			groupBox3.Text = "Grid lines";
			// 
			// buttonRemove3
			// 
			buttonRemove3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			buttonRemove3.Location = new System.Drawing.Point(202, 128);
			buttonRemove3.Name = "buttonRemove3";
			buttonRemove3.Size = new System.Drawing.Size(23, 23);
			buttonRemove3.TabIndex = 10;
			buttonRemove3.UseVisualStyleBackColor = false;
			buttonRemove3.Click += new System.EventHandler(this.OnLinesHorizontalColorClean);
			// 
			// cpLinesHorizontal
			// 
			this.cpLinesHorizontal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cpLinesHorizontal.Color = System.Drawing.Color.Empty;
			this.cpLinesHorizontal.Location = new System.Drawing.Point(90, 128);
			this.cpLinesHorizontal.Name = "cpLinesHorizontal";
			this.cpLinesHorizontal.Size = new System.Drawing.Size(106, 23);
			this.cpLinesHorizontal.TabIndex = 9;
			this.cpLinesHorizontal.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnUpdateDemoGridAppearance);
			// 
			// label4
			// 
			label4.AutoSize = true;
			label4.BackColor = System.Drawing.Color.Transparent;
			label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(157)))), ((int)(((byte)(155)))));
			label4.Location = new System.Drawing.Point(31, 133);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(31, 13);
			label4.TabIndex = 8;
			label4.Text = "Color";
			// 
			// buttonRemove4
			// 
			buttonRemove4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			buttonRemove4.Location = new System.Drawing.Point(202, 60);
			buttonRemove4.Name = "buttonRemove4";
			buttonRemove4.Size = new System.Drawing.Size(23, 23);
			buttonRemove4.TabIndex = 7;
			buttonRemove4.UseVisualStyleBackColor = false;
			buttonRemove4.Click += new System.EventHandler(this.OnLinesVerticalColorClean);
			// 
			// cbLinesHorizontalFullSize
			// 
			this.cbLinesHorizontalFullSize.AutoSize = true;
			this.cbLinesHorizontalFullSize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbLinesHorizontalFullSize.Location = new System.Drawing.Point(14, 109);
			this.cbLinesHorizontalFullSize.Name = "cbLinesHorizontalFullSize";
			this.cbLinesHorizontalFullSize.Size = new System.Drawing.Size(131, 17);
			this.cbLinesHorizontalFullSize.TabIndex = 3;
			this.cbLinesHorizontalFullSize.Text = "Horizontal full-size lines";
			this.cbLinesHorizontalFullSize.UseVisualStyleBackColor = true;
			this.cbLinesHorizontalFullSize.CheckedChanged += new System.EventHandler(this.OnUpdateDemoGridAppearance);
			// 
			// cpLinesVertical
			// 
			this.cpLinesVertical.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cpLinesVertical.Color = System.Drawing.Color.Empty;
			this.cpLinesVertical.Location = new System.Drawing.Point(90, 60);
			this.cpLinesVertical.Name = "cpLinesVertical";
			this.cpLinesVertical.Size = new System.Drawing.Size(106, 23);
			this.cpLinesVertical.TabIndex = 6;
			this.cpLinesVertical.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnUpdateDemoGridAppearance);
			// 
			// cbLinesHorizontal
			// 
			this.cbLinesHorizontal.AutoSize = true;
			this.cbLinesHorizontal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbLinesHorizontal.Location = new System.Drawing.Point(14, 89);
			this.cbLinesHorizontal.Name = "cbLinesHorizontal";
			this.cbLinesHorizontal.Size = new System.Drawing.Size(94, 17);
			this.cbLinesHorizontal.TabIndex = 2;
			this.cbLinesHorizontal.Text = "Horizontal lines";
			this.cbLinesHorizontal.UseVisualStyleBackColor = true;
			this.cbLinesHorizontal.CheckedChanged += new System.EventHandler(this.OnUpdateDemoGridAppearance);
			// 
			// cbLinesVerticalFullSize
			// 
			this.cbLinesVerticalFullSize.AutoSize = true;
			this.cbLinesVerticalFullSize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbLinesVerticalFullSize.Location = new System.Drawing.Point(14, 42);
			this.cbLinesVerticalFullSize.Name = "cbLinesVerticalFullSize";
			this.cbLinesVerticalFullSize.Size = new System.Drawing.Size(119, 17);
			this.cbLinesVerticalFullSize.TabIndex = 1;
			this.cbLinesVerticalFullSize.Text = "Vertical full-size lines";
			this.cbLinesVerticalFullSize.UseVisualStyleBackColor = true;
			this.cbLinesVerticalFullSize.CheckedChanged += new System.EventHandler(this.OnUpdateDemoGridAppearance);
			// 
			// cbLinesVertical
			// 
			this.cbLinesVertical.AutoSize = true;
			this.cbLinesVertical.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbLinesVertical.Location = new System.Drawing.Point(14, 22);
			this.cbLinesVertical.Name = "cbLinesVertical";
			this.cbLinesVertical.Size = new System.Drawing.Size(82, 17);
			this.cbLinesVertical.TabIndex = 0;
			this.cbLinesVertical.Text = "Vertical lines";
			this.cbLinesVertical.UseVisualStyleBackColor = true;
			this.cbLinesVertical.CheckedChanged += new System.EventHandler(this.OnUpdateDemoGridAppearance);
			// 
			// groupBox4
			// 
			groupBox4.BackColor = System.Drawing.Color.Transparent;
			groupBox4.Controls.Add(buttonRemove7);
			groupBox4.Controls.Add(this.cpLassoSelection);
			groupBox4.Controls.Add(label8);
			groupBox4.Controls.Add(buttonRemove8);
			groupBox4.Controls.Add(this.cpSelection);
			groupBox4.Controls.Add(label9);
			groupBox4.Controls.Add(buttonRemove9);
			groupBox4.Controls.Add(this.cpFocus);
			groupBox4.Controls.Add(label10);
			groupBox4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			groupBox4.Location = new System.Drawing.Point(3, 294);
			groupBox4.Name = "groupBox4";
			groupBox4.Size = new System.Drawing.Size(302, 100);
			groupBox4.TabIndex = 8;
			groupBox4.TabStop = false;
			groupBox4.Text = "Focusing and selection";
			// 
			// buttonRemove7
			// 
			buttonRemove7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			buttonRemove7.Location = new System.Drawing.Point(210, 69);
			buttonRemove7.Name = "buttonRemove7";
			buttonRemove7.Size = new System.Drawing.Size(23, 23);
			buttonRemove7.TabIndex = 10;
			buttonRemove7.UseVisualStyleBackColor = false;
			buttonRemove7.Click += new System.EventHandler(this.OnLassoSelectionColorClean);
			// 
			// cpLassoSelection
			// 
			this.cpLassoSelection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cpLassoSelection.Color = System.Drawing.Color.Empty;
			this.cpLassoSelection.Location = new System.Drawing.Point(98, 69);
			this.cpLassoSelection.Name = "cpLassoSelection";
			this.cpLassoSelection.Size = new System.Drawing.Size(106, 23);
			this.cpLassoSelection.TabIndex = 9;
			this.cpLassoSelection.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnUpdateDemoGridAppearance);
			// 
			// label8
			// 
			label8.AutoSize = true;
			label8.BackColor = System.Drawing.Color.Transparent;
			label8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(157)))), ((int)(((byte)(155)))));
			label8.Location = new System.Drawing.Point(14, 74);
			label8.Name = "label8";
			label8.Size = new System.Drawing.Size(80, 13);
			label8.TabIndex = 8;
			label8.Text = "Lasso selection";
			// 
			// buttonRemove8
			// 
			buttonRemove8.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			buttonRemove8.Location = new System.Drawing.Point(210, 44);
			buttonRemove8.Name = "buttonRemove8";
			buttonRemove8.Size = new System.Drawing.Size(23, 23);
			buttonRemove8.TabIndex = 7;
			buttonRemove8.UseVisualStyleBackColor = false;
			buttonRemove8.Click += new System.EventHandler(this.OnSelectionColorClean);
			// 
			// cpSelection
			// 
			this.cpSelection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cpSelection.Color = System.Drawing.Color.Empty;
			this.cpSelection.Location = new System.Drawing.Point(98, 44);
			this.cpSelection.Name = "cpSelection";
			this.cpSelection.Size = new System.Drawing.Size(106, 23);
			this.cpSelection.TabIndex = 6;
			this.cpSelection.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnUpdateDemoGridAppearance);
			// 
			// label9
			// 
			label9.AutoSize = true;
			label9.BackColor = System.Drawing.Color.Transparent;
			label9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(157)))), ((int)(((byte)(155)))));
			label9.Location = new System.Drawing.Point(14, 49);
			label9.Name = "label9";
			label9.Size = new System.Drawing.Size(51, 13);
			label9.TabIndex = 5;
			label9.Text = "Selection";
			// 
			// buttonRemove9
			// 
			buttonRemove9.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			buttonRemove9.Location = new System.Drawing.Point(210, 18);
			buttonRemove9.Name = "buttonRemove9";
			buttonRemove9.Size = new System.Drawing.Size(23, 23);
			buttonRemove9.TabIndex = 4;
			buttonRemove9.UseVisualStyleBackColor = false;
			buttonRemove9.Click += new System.EventHandler(this.OnFocusColorClean);
			// 
			// cpFocus
			// 
			this.cpFocus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cpFocus.Color = System.Drawing.Color.Empty;
			this.cpFocus.Location = new System.Drawing.Point(98, 18);
			this.cpFocus.Name = "cpFocus";
			this.cpFocus.Size = new System.Drawing.Size(106, 23);
			this.cpFocus.TabIndex = 0;
			this.cpFocus.ColorChanged += new System.EventHandler<System.EventArgs>(this.OnUpdateDemoGridAppearance);
			// 
			// label10
			// 
			label10.AutoSize = true;
			label10.BackColor = System.Drawing.Color.Transparent;
			label10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(157)))), ((int)(((byte)(155)))));
			label10.Location = new System.Drawing.Point(14, 23);
			label10.Name = "label10";
			label10.Size = new System.Drawing.Size(36, 13);
			label10.TabIndex = 1;
			label10.Text = "Focus";
			// 
			// groupBox5
			// 
			groupBox5.BackColor = System.Drawing.Color.Transparent;
			groupBox5.Controls.Add(this.cbRowSelectorResizable);
			groupBox5.Controls.Add(this.cbRowSelectorVisible);
			groupBox5.Controls.Add(this.tbRowSelectorWidth);
			groupBox5.Controls.Add(label11);
			groupBox5.Controls.Add(buttonRemove12);
			groupBox5.Controls.Add(this.cpRowSelector);
			groupBox5.Controls.Add(label13);
			groupBox5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			groupBox5.Location = new System.Drawing.Point(3, 193);
			groupBox5.Name = "groupBox5";
			groupBox5.Size = new System.Drawing.Size(302, 95);
			groupBox5.TabIndex = 9;
			groupBox5.TabStop = false;
			groupBox5.Text = "Row selector";
			// 
			// cbRowSelectorResizable
			// 
			this.cbRowSelectorResizable.AutoSize = true;
			this.cbRowSelectorResizable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbRowSelectorResizable.Location = new System.Drawing.Point(98, 71);
			this.cbRowSelectorResizable.Name = "cbRowSelectorResizable";
			this.cbRowSelectorResizable.Size = new System.Drawing.Size(69, 17);
			this.cbRowSelectorResizable.TabIndex = 10;
			this.cbRowSelectorResizable.Text = "Resizable";
			this.cbRowSelectorResizable.UseVisualStyleBackColor = true;
			this.cbRowSelectorResizable.CheckedChanged += new System.EventHandler(this.OnUpdateDemoGridAppearance);
			// 
			// cbRowSelectorVisible
			// 
			this.cbRowSelectorVisible.AutoSize = true;
			this.cbRowSelectorVisible.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbRowSelectorVisible.Location = new System.Drawing.Point(17, 71);
			this.cbRowSelectorVisible.Name = "cbRowSelectorVisible";
			this.cbRowSelectorVisible.Size = new System.Drawing.Size(53, 17);
			this.cbRowSelectorVisible.TabIndex = 9;
			this.cbRowSelectorVisible.Text = "Visible";
			this.cbRowSelectorVisible.UseVisualStyleBackColor = true;
			this.cbRowSelectorVisible.CheckedChanged += new System.EventHandler(this.OnUpdateDemoGridAppearance);
			// 
			// tbRowSelectorWidth
			// 
			this.tbRowSelectorWidth.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(57)))), ((int)(((byte)(57)))));
			this.tbRowSelectorWidth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbRowSelectorWidth.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			this.tbRowSelectorWidth.Location = new System.Drawing.Point(98, 47);
			this.tbRowSelectorWidth.MaxValue = ((uint)(100u));
			this.tbRowSelectorWidth.MinValue = ((uint)(0u));
			this.tbRowSelectorWidth.Name = "tbRowSelectorWidth";
			this.tbRowSelectorWidth.Size = new System.Drawing.Size(100, 20);
			this.tbRowSelectorWidth.TabIndex = 8;
			this.tbRowSelectorWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbRowSelectorWidth.Value = ((uint)(0u));
			this.tbRowSelectorWidth.ValueChanged += new System.EventHandler<System.EventArgs>(this.OnUpdateDemoGridAppearance);
			// 
			// label11
			// 
			label11.AutoSize = true;
			label11.BackColor = System.Drawing.Color.Transparent;
			label11.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(157)))), ((int)(((byte)(155)))));
			label11.Location = new System.Drawing.Point(14, 50);
			label11.Name = "label11";
			label11.Size = new System.Drawing.Size(35, 13);
			label11.TabIndex = 7;
			label11.Text = "Width";
			// 
			// buttonRemove12
			// 
			buttonRemove12.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			buttonRemove12.Location = new System.Drawing.Point(210, 18);
			buttonRemove12.Name = "buttonRemove12";
			buttonRemove12.Size = new System.Drawing.Size(23, 23);
			buttonRemove12.TabIndex = 4;
			buttonRemove12.UseVisualStyleBackColor = false;
			buttonRemove12.Click += new System.EventHandler(this.OnRowSelectorColorClean);
			// 
			// cpRowSelector
			// 
			this.cpRowSelector.Appearance = null;
			this.cpRowSelector.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cpRowSelector.Location = new System.Drawing.Point(98, 18);
			this.cpRowSelector.Name = "cpRowSelector";
			this.cpRowSelector.Size = new System.Drawing.Size(106, 23);
			this.cpRowSelector.TabIndex = 0;
			this.cpRowSelector.AppearanceChanged += new System.EventHandler<System.EventArgs>(this.OnUpdateDemoGridAppearance);
			// 
			// label13
			// 
			label13.AutoSize = true;
			label13.BackColor = System.Drawing.Color.Transparent;
			label13.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(157)))), ((int)(((byte)(155)))));
			label13.Location = new System.Drawing.Point(14, 23);
			label13.Name = "label13";
			label13.Size = new System.Drawing.Size(31, 13);
			label13.TabIndex = 1;
			label13.Text = "Color";
			// 
			// groupBox6
			// 
			groupBox6.BackColor = System.Drawing.Color.Transparent;
			groupBox6.Controls.Add(this.cbExpButtonLines);
			groupBox6.Controls.Add(this.cbExpButtonVisible);
			groupBox6.Controls.Add(this.tbExpButtonWidth);
			groupBox6.Controls.Add(label12);
			groupBox6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			groupBox6.Location = new System.Drawing.Point(311, 3);
			groupBox6.Name = "groupBox6";
			groupBox6.Size = new System.Drawing.Size(302, 66);
			groupBox6.TabIndex = 10;
			groupBox6.TabStop = false;
			groupBox6.Text = "Expansion button";
			// 
			// cbExpButtonLines
			// 
			this.cbExpButtonLines.AutoSize = true;
			this.cbExpButtonLines.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbExpButtonLines.Location = new System.Drawing.Point(98, 43);
			this.cbExpButtonLines.Name = "cbExpButtonLines";
			this.cbExpButtonLines.Size = new System.Drawing.Size(103, 17);
			this.cbExpButtonLines.TabIndex = 11;
			this.cbExpButtonLines.Text = "Hierarchical lines";
			this.cbExpButtonLines.UseVisualStyleBackColor = true;
			this.cbExpButtonLines.CheckedChanged += new System.EventHandler(this.OnUpdateDemoGridAppearance);
			// 
			// cbExpButtonVisible
			// 
			this.cbExpButtonVisible.AutoSize = true;
			this.cbExpButtonVisible.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbExpButtonVisible.Location = new System.Drawing.Point(17, 43);
			this.cbExpButtonVisible.Name = "cbExpButtonVisible";
			this.cbExpButtonVisible.Size = new System.Drawing.Size(53, 17);
			this.cbExpButtonVisible.TabIndex = 9;
			this.cbExpButtonVisible.Text = "Visible";
			this.cbExpButtonVisible.UseVisualStyleBackColor = true;
			this.cbExpButtonVisible.CheckedChanged += new System.EventHandler(this.OnUpdateDemoGridAppearance);
			// 
			// tbExpButtonWidth
			// 
			this.tbExpButtonWidth.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(57)))), ((int)(((byte)(57)))));
			this.tbExpButtonWidth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbExpButtonWidth.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(171)))), ((int)(((byte)(17)))));
			this.tbExpButtonWidth.Location = new System.Drawing.Point(98, 19);
			this.tbExpButtonWidth.MaxValue = ((uint)(100u));
			this.tbExpButtonWidth.MinValue = ((uint)(11u));
			this.tbExpButtonWidth.Name = "tbExpButtonWidth";
			this.tbExpButtonWidth.Size = new System.Drawing.Size(100, 20);
			this.tbExpButtonWidth.TabIndex = 8;
			this.tbExpButtonWidth.Text = "11";
			this.tbExpButtonWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.tbExpButtonWidth.Value = ((uint)(11u));
			this.tbExpButtonWidth.ValueChanged += new System.EventHandler<System.EventArgs>(this.OnUpdateDemoGridAppearance);
			// 
			// label12
			// 
			label12.AutoSize = true;
			label12.BackColor = System.Drawing.Color.Transparent;
			label12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(157)))), ((int)(((byte)(155)))));
			label12.Location = new System.Drawing.Point(14, 22);
			label12.Name = "label12";
			label12.Size = new System.Drawing.Size(35, 13);
			label12.TabIndex = 7;
			label12.Text = "Width";
			// 
			// _demoGrid
			// 
			this._demoGrid.Location = new System.Drawing.Point(311, 243);
			this._demoGrid.Name = "_demoGrid";
			this._demoGrid.Size = new System.Drawing.Size(302, 151);
			this._demoGrid.TabIndex = 11;
			this._demoGrid.Text = "grid1";
			// 
			// GridAppearanceDesignerControl2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._demoGrid);
			this.Controls.Add(groupBox6);
			this.Controls.Add(groupBox5);
			this.Controls.Add(groupBox4);
			this.Controls.Add(groupBox3);
			this.Controls.Add(groupBox2);
			this.Controls.Add(groupBox1);
			this.Name = "GridAppearanceDesignerControl2";
			this.Size = new System.Drawing.Size(616, 408);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			groupBox3.ResumeLayout(false);
			groupBox3.PerformLayout();
			groupBox4.ResumeLayout(false);
			groupBox4.PerformLayout();
			groupBox5.ResumeLayout(false);
			groupBox5.PerformLayout();
			groupBox6.ResumeLayout(false);
			groupBox6.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this._demoGrid).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Нарисовать пользовательский контрол.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Fills the whole client area with a vertical gradient, darker at the top and lighter
			// at the bottom; the using block disposes the brush after the fill.
			using(LinearGradientBrush brush = new LinearGradientBrush(this.ClientRectangle, 
					Color.FromArgb(34,34,34), 
					Color.FromArgb(74,74,74), 
					LinearGradientMode.Vertical))
			{
				e.Graphics.FillRectangle(brush, this.ClientRectangle);
			}
		}
	}
}
