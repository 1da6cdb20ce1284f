/*
 * Filters table rows by a date column using one or two day-level comparisons, and supplies the
 * drop-down editor where those comparisons are chosen. EditValue records the column it is given
 * and hosts an EditorControl through the editor service. The control reads the filter's private
 * condition, date and flag fields, writes them back on OK or clears them on cancel, and then
 * raises FilterUpdated through the shared handler field. IsFiltered evaluates each row against
 * whatever those fields hold at the time it is called.
 */
namespace Cysavan.Net.Filters
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using Cysavan.Net.Ui;

	public class DateFilter : UITypeEditor, IFilter
	{
		#region Attributes

		private Column column;
		private Condition condition1;
		private Condition condition2;
		/// <summary>
		/// Both dates start at the construction time; only their date part is ever compared.
		/// </summary>
		private DateTime date1 = DateTime.Now;
		private DateTime date2 = DateTime.Now;
		private bool date2Enabled;
		/// <summary>
		/// Stays null with the parameterless constructor, and then the pickers keep their designer
		/// format.
		/// </summary>
		private readonly string datePattern;
		/// <summary>
		/// Backing delegate for FilterUpdated; the editor control invokes it directly after OK or
		/// cancel.
		/// </summary>
		private EventHandler<EventArgs> fx;

		#endregion Attributes

		#region Constructors

		public DateFilter()
		{
		}

		public DateFilter(string datePattern)
		{
			this.datePattern = datePattern;
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Returns true when the row's date fails a chosen comparison. A missing column, a missing
		/// cell or a non-DateTime value gives false. Each case stores the negation of its test, so
		/// true means "failed". Time of day is dropped: with Greater and a row later on the same
		/// day as date1, date.Date &gt; date1.Date is false, so the row returns true.
		/// </summary>
		public bool IsFiltered(Row row)
		{
			if (column != null)
			{
				Cell cell = row[column.Id];
				object value = (cell != null) ? cell.Value : null;
				if (value != null && value is DateTime)
				{
					bool result = false;
					DateTime date = (DateTime)value;
					// Condition.None matches no case and leaves result false, so an unset first
					// condition lets every row pass it.
					switch (condition1)
					{
						case Condition.Greater:
							result = !(date.Date > date1.Date);
							break;

						case Condition.Less:
							result = !(date.Date < date1.Date);
							break;

						case Condition.Equal:
							result = ! Equals(date.Date, date1.Date);
							break;

						case Condition.NotEqual:
							result = Equals(date.Date, date1.Date);
							break;
					}
					// The second test runs only for rows that passed the first, so the two
					// conditions combine as AND.
					if (!result && date2Enabled)
					{
						switch (condition2)
						{
							case Condition.Greater:
								result = !(date.Date > date2.Date);
								break;

							case Condition.Less:
								result = !(date.Date < date2.Date);
								break;

							case Condition.Equal:
								result = !Equals(date.Date, date2.Date);
								break;

							case Condition.NotEqual:
								result = Equals(date.Date, date2.Date);
								break;
						}
					}
					return result;
				}
			}
			return false;
		}

		/// <summary>
		/// If another thread changes fx between the read and the swap, CompareExchange returns that
		/// newer delegate and the loop retries on it. This keeps concurrent add and remove calls
		/// from losing each other's handlers.
		/// </summary>
		public event EventHandler<EventArgs> FilterUpdated
		{
			add
			{
				EventHandler<EventArgs> handler = fx;
				EventHandler<EventArgs> result;
				do
				{
					result = handler;
					EventHandler<EventArgs> handler3 = (EventHandler<EventArgs>)Delegate.Combine(result, value);
					handler = System.Threading.Interlocked.CompareExchange(ref fx, handler3, result);
				}
				while (handler != result);
			}
			remove
			{
				EventHandler<EventArgs> handler = fx;
				EventHandler<EventArgs> result;
				do
				{
					result = handler;
					EventHandler<EventArgs> handler3 = (EventHandler<EventArgs>)Delegate.Remove(result, value);
					handler = System.Threading.Interlocked.CompareExchange(ref fx, handler3, result);
				}
				while (handler != result);
			}
		}

		/// <summary>
		/// Only the conditions are cleared, while the dates and date2Enabled remain. With both
		/// conditions at None, IsFiltered returns false for every row.
		/// </summary>
		public void ResetFilter()
		{
			condition1 = Condition.None;
			condition2 = Condition.None;
		}

		/// <summary>
		/// A Column value is kept for IsFiltered. Without an editor service the value comes back
		/// unchanged. Otherwise DropDownControl blocks until the control closes, and EditResult is
		/// returned: the filter after OK, null after cancel, or the original value after Escape.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (value is Column)
			{
				column = (Column)value;
			}
			object result = value;
			IWindowsFormsEditorService service = provider.GetService(
				typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (service != null)
			{
				using (EditorControl control = new EditorControl(this, service, value))
				{
					service.DropDownControl(control);
					result = control.EditResult;
				}
			}
			return result;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		#endregion Methods

		#region EditorControl

		/// <summary>
		/// Drop-down UI that edits its owner's private fields directly rather than a copy of them.
		/// </summary>
		private class EditorControl : UserControl
		{
			private readonly DateFilter owner;
			private readonly IWindowsFormsEditorService service;
			private CheckBox cbAnd;
			private DateTimePicker dpDate1;
			private DateTimePicker dpDate2;
			/// <summary>
			/// Starts as the value passed to EditValue, so closing with Escape returns it
			/// unchanged.
			/// </summary>
			private object editResult;
			private RadioButton rbEqual1;
			private RadioButton rbEqual2;
			private RadioButton rbGreater1;
			private RadioButton rbGreater2;
			private RadioButton rbLess1;
			private RadioButton rbLess2;
			private RadioButton rbNotEqual1;
			private RadioButton rbNotEqual2;

			public EditorControl(DateFilter owner, IWindowsFormsEditorService service, object initialValue)
			{
				this.owner = owner;
				this.service = service;
				editResult = initialValue;

				InitializeComponent();

				if (!string.IsNullOrEmpty(owner.datePattern))
				{
					dpDate1.CustomFormat = owner.datePattern;
					dpDate2.CustomFormat = owner.datePattern;
				}


				// None unchecks the whole group, so OK rejects the form until a choice is made.
				switch (owner.condition1)
				{
					case Condition.None:
						rbEqual1.Checked = false;
						rbGreater1.Checked = false;
						rbLess1.Checked = false;
						rbNotEqual1.Checked = false;
						break;
					case Condition.Equal:
						rbEqual1.Checked = true;
						break;
					case Condition.Greater:
						rbGreater1.Checked = true;
						break;
					case Condition.Less:
						rbLess1.Checked = true;
						break;
					case Condition.NotEqual:
						rbNotEqual1.Checked = true;
						break;
				}

				switch (owner.condition2)
				{
					case Condition.None:
						rbEqual2.Checked = false;
						rbGreater2.Checked = false;
						rbLess2.Checked = false;
						rbNotEqual2.Checked = false;
						break;
					case Condition.Equal:
						rbEqual2.Checked = true;
						break;
					case Condition.Greater:
						rbGreater2.Checked = true;
						break;
					case Condition.Less:
						rbLess2.Checked = true;
						break;
					case Condition.NotEqual:
						rbNotEqual2.Checked = true;
						break;
				}

				dpDate1.Value = owner.date1;
				dpDate2.Value = owner.date2;
				cbAnd.Checked = owner.date2Enabled;
				// Called explicitly because assigning Checked its current value raises no
				// CheckedChanged. Without this call, the second group would stay at its
				// designer-enabled state when date2Enabled is false.
				UpdateDate2();
			}

			
			public object EditResult
			{
				get { return editResult; }
			}

			/// <summary>
			/// The first radio group sits on the control itself and the second sits in panel1.
			/// Radio buttons exclude each other only within one container, so this split allows one
			/// choice per group.
			/// </summary>
			private void InitializeComponent()
			{
				rbGreater1 = new RadioButton();
				rbLess1 = new RadioButton();
				rbEqual1 = new RadioButton();
				rbNotEqual1 = new RadioButton();
				cbAnd = new CheckBox();
				dpDate1 = new DateTimePicker();
				dpDate2 = new DateTimePicker();
				rbNotEqual2 = new RadioButton();
				rbEqual2 = new RadioButton();
				rbLess2 = new RadioButton();
				rbGreater2 = new RadioButton();
				var btnCancel = new Button();
				var btnOk = new Button();
				var panel1 = new Panel();
				panel1.SuspendLayout();
				SuspendLayout();
				var toolTip = new ToolTip();
				// 
				// btnCancel
				// 
				btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				btnCancel.Location = new System.Drawing.Point(131, 1);
				btnCancel.BackgroundImage = Resources.icon_delete;
				btnCancel.BackgroundImageLayout = ImageLayout.Center;
				btnCancel.Name = "btnCancel";
				btnCancel.Size = new System.Drawing.Size(24, 23);
				btnCancel.TabIndex = 7;
				btnCancel.UseVisualStyleBackColor = true;
				btnCancel.Click += new EventHandler(btnCancel_Click);
				toolTip.SetToolTip(btnCancel, Localization.Cancel);
				// 
				// btnOk
				// 
				btnOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				btnOk.BackgroundImage = Resources.document_ok;
				btnOk.BackgroundImageLayout = ImageLayout.Center;
				btnOk.Location = new System.Drawing.Point(105, 1);
				btnOk.Name = "btnOk";
				btnOk.Size = new System.Drawing.Size(24, 23);
				btnOk.TabIndex = 8;
				btnOk.UseVisualStyleBackColor = true;
				btnOk.Click += new EventHandler(btnOk_Click);
				btnOk.KeyDown += OnKeyDown;
				toolTip.SetToolTip(btnOk, Localization.Apply);
				// 
				// rbGreater1
				// 
				rbGreater1.AutoSize = true;
				rbGreater1.Location = new System.Drawing.Point(3, 1);
				rbGreater1.Name = "rbGreater1";
				rbGreater1.Size = new System.Drawing.Size(31, 17);
				rbGreater1.TabIndex = 0;
				rbGreater1.TabStop = true;
				rbGreater1.Text = ">";
				rbGreater1.UseVisualStyleBackColor = true;
				rbGreater1.KeyDown += OnKeyDown;
				// 
				// rbLess1
				// 
				rbLess1.AutoSize = true;
				rbLess1.Location = new System.Drawing.Point(3, 16);
				rbLess1.Name = "rbLess1";
				rbLess1.Size = new System.Drawing.Size(31, 17);
				rbLess1.TabIndex = 2;
				rbLess1.TabStop = true;
				rbLess1.Text = "<";
				rbLess1.UseVisualStyleBackColor = true;
				rbLess1.KeyDown += OnKeyDown;
				// 
				// rbEqual1
				// 
				rbEqual1.AutoSize = true;
				rbEqual1.Location = new System.Drawing.Point(3, 31);
				rbEqual1.Name = "rbEqual1";
				rbEqual1.Size = new System.Drawing.Size(37, 17);
				rbEqual1.TabIndex = 4;
				rbEqual1.TabStop = true;
				rbEqual1.Text = "=";
				rbEqual1.UseVisualStyleBackColor = true;
				rbEqual1.KeyDown += OnKeyDown;
				// 
				// rbNotEqual1
				// 
				rbNotEqual1.AutoSize = true;
				rbNotEqual1.Location = new System.Drawing.Point(3, 46);
				rbNotEqual1.Name = "rbNotEqual1";
				rbNotEqual1.Size = new System.Drawing.Size(34, 17);
				rbNotEqual1.TabIndex = 9;
				rbNotEqual1.TabStop = true;
				rbNotEqual1.Text = "!=";
				rbNotEqual1.UseVisualStyleBackColor = true;
				rbNotEqual1.KeyDown += OnKeyDown;
				// 
				// cbAnd
				// 
				cbAnd.AutoSize = true;
				cbAnd.Location = new System.Drawing.Point(17, 66);
				cbAnd.Name = "cbAnd";
				cbAnd.Size = new System.Drawing.Size(45, 17);
				cbAnd.TabIndex = 10;
				cbAnd.Text = "And";
				cbAnd.UseVisualStyleBackColor = true;
				cbAnd.CheckedChanged += new EventHandler(cbAnd_CheckedChanged);
				cbAnd.KeyDown += OnKeyDown;
				// 
				// dpDate1
				// 
				dpDate1.CustomFormat = "dd/MM/yyyy";
				dpDate1.Format = DateTimePickerFormat.Custom;
				dpDate1.Location = new System.Drawing.Point(47, 30);
				dpDate1.Name = "dpDate1";
				dpDate1.Size = new System.Drawing.Size(103, 20);
				dpDate1.TabIndex = 11;
				dpDate1.KeyDown += OnKeyDown;
				// 
				// dpDate2
				// 
				dpDate2.CustomFormat = "dd/MM/yyyy";
				dpDate2.Format = DateTimePickerFormat.Custom;
				dpDate2.Location = new System.Drawing.Point(47, 22);
				dpDate2.Name = "dpDate2";
				dpDate2.Size = new System.Drawing.Size(103, 20);
				dpDate2.TabIndex = 16;
				dpDate2.KeyDown += OnKeyDown;
				// 
				// rbNotEqual2
				// 
				rbNotEqual2.AutoSize = true;
				rbNotEqual2.Location = new System.Drawing.Point(3, 46);
				rbNotEqual2.Name = "rbNotEqual2";
				rbNotEqual2.Size = new System.Drawing.Size(34, 17);
				rbNotEqual2.TabIndex = 15;
				rbNotEqual2.TabStop = true;
				rbNotEqual2.Text = "!=";
				rbNotEqual2.UseVisualStyleBackColor = true;
				rbNotEqual2.KeyDown += OnKeyDown;
				// 
				// rbEqual2
				// 
				rbEqual2.AutoSize = true;
				rbEqual2.Location = new System.Drawing.Point(3, 31);
				rbEqual2.Name = "rbEqual2";
				rbEqual2.Size = new System.Drawing.Size(37, 17);
				rbEqual2.TabIndex = 14;
				rbEqual2.TabStop = true;
				rbEqual2.Text = "=";
				rbEqual2.UseVisualStyleBackColor = true;
				rbEqual2.KeyDown += OnKeyDown;
				// 
				// rbLess2
				// 
				rbLess2.AutoSize = true;
				rbLess2.Location = new System.Drawing.Point(3, 16);
				rbLess2.Name = "rbLess2";
				rbLess2.Size = new System.Drawing.Size(31, 17);
				rbLess2.TabIndex = 13;
				rbLess2.TabStop = true;
				rbLess2.Text = "<";
				rbLess2.UseVisualStyleBackColor = true;
				rbLess2.KeyDown += OnKeyDown;
				// 
				// rbGreater2
				// 
				rbGreater2.AutoSize = true;
				rbGreater2.Location = new System.Drawing.Point(3, 1);
				rbGreater2.Name = "rbGreater2";
				rbGreater2.Size = new System.Drawing.Size(31, 17);
				rbGreater2.TabIndex = 12;
				rbGreater2.TabStop = true;
				rbGreater2.Text = ">";
				rbGreater2.UseVisualStyleBackColor = true;
				rbGreater2.KeyDown += OnKeyDown;
				// 
				// panel1
				// 
				panel1.Controls.Add(dpDate2);
				panel1.Controls.Add(rbGreater2);
				panel1.Controls.Add(rbNotEqual2);
				panel1.Controls.Add(rbLess2);
				panel1.Controls.Add(rbEqual2);
				panel1.Dock = DockStyle.Bottom;
				panel1.Location = new System.Drawing.Point(0, 83);
				panel1.Name = "panel1";
				panel1.Size = new System.Drawing.Size(156, 65);
				panel1.TabIndex = 17;
				// 
				// NumericComparingEditor
				// 
				AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
				AutoScaleMode = AutoScaleMode.Font;
				Controls.Add(panel1);
				Controls.Add(dpDate1);
				Controls.Add(cbAnd);
				Controls.Add(rbNotEqual1);
				Controls.Add(btnOk);
				Controls.Add(btnCancel);
				Controls.Add(rbEqual1);
				Controls.Add(rbLess1);
				Controls.Add(rbGreater1);
				Name = "NumericComparingEditor";
				Size = new System.Drawing.Size(156, 150);
				panel1.ResumeLayout(false);
				panel1.PerformLayout();
				ResumeLayout(false);
				PerformLayout();
			}

			/// <summary>
			/// Escape closes without touching the owner, and Enter takes the same path as OK.
			/// </summary>
			private void OnKeyDown(object sender, KeyEventArgs e)
			{
				switch (e.KeyCode)
				{
					case Keys.Escape:
						service.CloseDropDown();
						break;
					case Keys.Enter:
						btnOk_Click(this, EventArgs.Empty);
						break;
				}
			}

			/// <summary>
			/// Clears every setting on the owner and raises FilterUpdated so listeners see the
			/// emptied filter; EditValue then returns null.
			/// </summary>
			private void btnCancel_Click(object sender, EventArgs e)
			{
				owner.condition1 = Condition.None;
				owner.condition2 = Condition.None;
				owner.date1 = DateTime.Now;
				owner.date2 = DateTime.Now;
				owner.date2Enabled = false;
				editResult = owner;
				editResult = null;
				UpdateFilter();

				service.CloseDropDown();
			}

			private void btnOk_Click(object sender, EventArgs e)
			{
				Condition condition1 = Condition.None;
				if (rbEqual1.Checked)
				{
					condition1 = Condition.Equal;
				}
				else if (rbNotEqual1.Checked)
				{
					condition1 = Condition.NotEqual;
				}
				else if (rbGreater1.Checked)
				{
					condition1 = Condition.Greater;
				}
				else if (rbLess1.Checked)
				{
					condition1 = Condition.Less;
				}
				Condition condition2 = Condition.None;
				if (rbEqual2.Checked)
				{
					condition2 = Condition.Equal;
				}
				else if (rbNotEqual2.Checked)
				{
					condition2 = Condition.NotEqual;
				}
				else if (rbGreater2.Checked)
				{
					condition2 = Condition.Greater;
				}
				else if (rbLess2.Checked)
				{
					condition2 = Condition.Less;
				}
				// The second condition may stay unset only when And is unchecked. On failure the
				// unset group's labels turn red, the drop-down stays open, and the owner is left
				// unchanged.
				if (condition1 == Condition.None || (cbAnd.Checked && condition2 == Condition.None))
				{
					rbEqual1.ForeColor = Equals(Condition.None, condition1) ? System.Drawing.Color.Red : System.Drawing.SystemColors.WindowText;
					rbNotEqual1.ForeColor = Equals(Condition.None, condition1) ? System.Drawing.Color.Red : System.Drawing.SystemColors.WindowText;
					rbGreater1.ForeColor = Equals(Condition.None, condition1) ? System.Drawing.Color.Red : System.Drawing.SystemColors.WindowText;
					rbLess1.ForeColor = Equals(Condition.None, condition1) ? System.Drawing.Color.Red : System.Drawing.SystemColors.WindowText;
					rbEqual2.ForeColor = cbAnd.Checked && Equals(Condition.None, condition2) ? System.Drawing.Color.Red : System.Drawing.SystemColors.WindowText;
					rbNotEqual2.ForeColor = cbAnd.Checked && Equals(Condition.None, condition2) ? System.Drawing.Color.Red : System.Drawing.SystemColors.WindowText;
					rbGreater2.ForeColor = cbAnd.Checked && Equals(Condition.None, condition2) ? System.Drawing.Color.Red : System.Drawing.SystemColors.WindowText;
					rbLess2.ForeColor = cbAnd.Checked && Equals(Condition.None, condition2) ? System.Drawing.Color.Red : System.Drawing.SystemColors.WindowText;
				}
				else
				{
					owner.condition1 = condition1;
					owner.condition2 = condition2;
					owner.date1 = dpDate1.Value;
					owner.date2 = dpDate2.Value;
					// Date2 is stored even when And is off; IsFiltered ignores it in that case.
					owner.date2Enabled = cbAnd.Checked;
					editResult = owner;
					UpdateFilter();
					service.CloseDropDown();
				}
			}

			private void UpdateDate2()
			{
				rbEqual2.Enabled = cbAnd.Checked;
				rbGreater2.Enabled = cbAnd.Checked;
				rbLess2.Enabled = cbAnd.Checked;
				rbNotEqual2.Enabled = cbAnd.Checked;
				dpDate2.Enabled = cbAnd.Checked;
			}

			private void cbAnd_CheckedChanged(object sender, EventArgs e)
			{
				UpdateDate2();
			}

			private void UpdateFilter()
			{
				if (owner.fx != null)
				{
					owner.fx(owner, EventArgs.Empty);
				}
			}
		}

		#endregion EditorControl

		/// <summary>
		/// None is the default value, so a new filter has no active comparison in either slot.
		/// </summary>
		private enum Condition
		{
			None,
			Greater,
			Less,
			Equal,
			NotEqual
		}
	}
}
