/*
 * Provides a column filter that lists a grid column's distinct values as a checklist in a
 * drop-down and hides rows whose value is unchecked. EditValue takes the column and walks the
 * grid's rows through PopulateRecursively. That walk builds two maps: raw value to trimmed display
 * text, and text to a ValueInfo holding a checked flag. EditValue then opens an EditorControl that
 * edits those same maps in place and raises FilterUpdated. IsFiltered reads the maps for each row.
 * ReadXml only stores the checked values as strings, and the next EditValue call applies them to
 * the rebuilt maps and returns without showing the drop-down.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using Cysavan.Net.Ui;
using Cysavan.Net.Editors;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel;

namespace Cysavan.Net.Filters
{
    /// <summary>
    /// Both maps are replaced on each EditValue call and handed by reference to the drop-down
    /// control, so its edits change this filter's state directly; _size is kept across Reset so a
    /// resized drop-down keeps its size.
    /// </summary>
    [XmlRoot("ValueEqualityCheckBoxFilter")]
    [Serializable]
    public class ValueEqualityCheckBoxFilter : UITypeEditor, IXmlSerializable, IFilter, IResetable
    {
        /// <summary>
        /// Internal column this filter is associated to.
        /// </summary>
        Column _column;

        /// <summary>
        /// Size of the checkbox editor control.
        /// </summary>
        Size? _size;

        /// <summary>
        /// Contains distinct object values. Basically, the actual filter;
        /// </summary>
        Dictionary<object, string> _values;


        /// <summary>
        /// Maps the displayed text of each value to its raw value and checked state.
        /// </summary>
        Dictionary<string, ValueInfo> _stringValues;

        /// <summary>
        /// Created for deserialization purpose only.
        /// </summary>
        List<string> _deserializedStrings;

        /// <summary>
        /// Represents a value and its checked state.
        /// </summary>
        class ValueInfo
        {
            bool _isChecked;
            /// <summary>
            /// When several raw values share one text, the entry holds the last one met during
            /// population, and WriteXml formats only that one.
            /// </summary>
            object _rawValue;

            public ValueInfo(bool isChecked, object rawValue)
            {
                _isChecked = isChecked;
                _rawValue = rawValue;
            }

            public bool IsChecked
            {
                get { return _isChecked; }
                set { _isChecked = value; }
            }

            public object RawValue
            {
                get { return _rawValue; }
                set { _rawValue = value; }
            }

            public override string ToString()
            {
                return string.Format("RawValue={0}, IsChecked={1}", _rawValue != null ? _rawValue.ToString() : string.Empty, this.IsChecked);
            }

        }

        /// <summary>
        /// Initializes a new instance of <see cref="ValueEqualityCheckBoxFilter"/>;
        /// </summary>
        public ValueEqualityCheckBoxFilter()
        {
        }

        /// <summary>
        /// Gets whether this editor is resizable. Always true.
        /// </summary>
        public override bool IsDropDownResizable
        {
            get { return true; }
        }

        /// <summary>
        /// Defines whether the specified row must be filtered.
        /// </summary>
        /// <param name="row">Row to test.</param>
        /// <returns>false, if the row is visible, true if not.</returns>
        public bool IsFiltered(Row row)
        {
            // With no column or no collected values nothing is hidden, so a filter that was reset
            // or never opened lets every row through.
            if (_column != null && this._values != null && this._values.Count > 0)
            {
                // A row without a cell for the column is hidden.
                var v = row[_column.Id];
                if (v != null)
                {
                    var o = v.Value;
                    string s;
                    ValueInfo vi;
                    // Hidden only when the value was collected and its text entry is unchecked;
                    // null values and values that did not exist when the editor last ran stay
                    // visible. Example: collected 3 shown as "3" and unchecked hides a row holding
                    // 3, while a row holding 4 added later stays shown.
                    return o != null && this._values.TryGetValue(o, out s) && this._stringValues.TryGetValue(s, out vi) && !vi.IsChecked;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Occurs when the filter is updated.
        /// </summary>
        public event EventHandler<EventArgs> FilterUpdated;

        /// <summary>
        /// Resets the filter.
        /// </summary>
        public void Reset()
        {
            // After this, IsFiltered returns false for every row and WriteXml writes nothing,
            // until EditValue binds a column again.
            this._values = null;
            this._stringValues = null;
            this._deserializedStrings = null;
            this._column = null;
        }

        /// <summary>
        /// Gets the style of the editor, for the dialog to be opened properly.
        /// </summary>
        /// <param name="context">Type descriptor context.</param>
        /// <returns>Returns DropDown</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Called whenever the column's editor is opened.
        /// </summary>
        /// <param name="context">Type descriptor context.</param>
        /// <param name="provider">Service provider used to open with dropdown items.</param>
        /// <param name="value">Current value of the ITypeDescriptorContext.PropertyDescriptor instance.</param>
        /// <returns>The filter to apply, or null.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IFilter filter = null;
            // Keeps the previous column when the value is not a Column, so a later call can reuse
            // it.
            if (value is Column)
            {
                _column = (Column)value;
            }
            // Without the Windows Forms editor service nothing is collected or shown and null is
            // returned.
            if (provider.GetService(typeof(IWindowsFormsEditorService)) is IWindowsFormsEditorService service)
            {
                Header h = _column != null ? _column.Header : null; 
                Grid g = h != null ? h.Grid : null;
                if (g != null)
                {
                    // New maps are built while _values and _stringValues still hold the old ones,
                    // which PopulateRecursively reads to carry checked states over.
                    var values = new Dictionary<object, string>();
                    var stringValues = new Dictionary<string, ValueInfo>();

                    foreach (Row r in g.Nodes)
                    {
                        PopulateRecursively(h.Level, r, values, stringValues);
                    }

                    _values = values;
                    _stringValues = stringValues;


                    // Pending state from ReadXml: each entry is checked only when its raw value,
                    // formatted with the invariant culture, equals one of the stored strings; all
                    // others become unchecked.
                    if(_deserializedStrings != null)
                    {
                        foreach(var sv in this._stringValues)
                        {
                            bool isChecked = false;
                            string rawAsString = string.Format(CultureInfo.InvariantCulture, "{0}", sv.Value.RawValue);
                            foreach(var v in _deserializedStrings)
                            {
                                if(object.Equals(rawAsString, v))
                                {
                                    isChecked = true;
                                    break;
                                }
                            }

                            sv.Value.IsChecked = isChecked;
                        }

                        // Cleared so the restored state is applied once; returning this makes it
                        // the active filter without opening the drop-down.
                        this._deserializedStrings = null;
                        
                        return this;
                    }
                    
                    // The panel receives the filter's own maps, not copies, plus the column's
                    // current filter for the close button to restore.
                    using (EditorControl panel = new EditorControl(this, service, _values, this._stringValues, _column.impl.Filter))
                    {
                        if (_size.HasValue)
                        {
                            panel.Size = _size.Value;
                        }
                        else
                        {
                            // First opening is at least 165 pixels wide, e.g. a column 120 wide
                            // gives 165 and one 200 wide gives 200; later openings reuse the size
                            // the user left.
                            panel.Width = Math.Max(165, _column.Width);
                        }
                        if (g.Theme != null)
                        {
                            panel.Grid.Theme = g.Theme;
                        }
                        // Blocks until the drop-down closes; the size is saved afterwards so the
                        // next opening restores it.
                        service.DropDownControl(panel);
                        _size = panel.Size;
                        filter = panel.Filter;
                    }
                }
            }
            return filter;
        }

        /// <summary>
        /// Populates the provided dictionaries with the distinct values of the column.
        /// </summary>
        /// <param name="level">Hierarchical level of the column's header.</param>
        /// <param name="row">Row to inspect.</param>
        /// <param name="objectValues">Map of raw values to their displayed text.</param>
        /// <param name="stringValues">Map of displayed text to value info.</param>
        private void PopulateRecursively(Int32 level, Row row, IDictionary<object, string> objectValues, IDictionary<string, ValueInfo> stringValues)
        {
            // Rows the grid's current filter hides contribute no values, so the list offers only
            // values from rows that pass it.
            if(row.Grid != null && row.Grid.Filter != null && row.Grid.Filter.IsFiltered(row))
            {
                return;
            }

            // Group rows never supply a value themselves; only their children are searched.
            if(row.IsGroup)
            {
                foreach(var child in row.Children)
                {
                    PopulateRecursively(level, child, objectValues, stringValues);
                }
            }
            else if (row.Level == level && objectValues != null)
            {
                // Reached for non-group rows at the header's level; rows at other levels only pass
                // the search down to their children.
                var c = row[_column.Id];
                if (c != null)
                {
                    var objValue = c.Value;
                    // The first occurrence of a raw value decides its text; later duplicates are
                    // skipped.
                    if (objValue != null && !objectValues.ContainsKey(objValue))
                    {
                        var sValue = c.Text;
                        sValue = sValue != null ? sValue.Trim() : null;
                        // Values whose text is null, empty or only whitespace are left out of the
                        // list, and so IsFiltered never hides them.
                        if (!string.IsNullOrEmpty(sValue))
                        {
                            // New values start checked so newly appearing data stays visible; a
                            // value known from the previous maps keeps its old state.
                            var isChecked = true;

                            string s;
                            ValueInfo vi;
                            if(this._values != null && this._values.TryGetValue(objValue, out s) && this._stringValues != null && this._stringValues.TryGetValue(s, out vi))
                            {
                                isChecked = vi.IsChecked;
                            }

                            vi = new ValueInfo(isChecked, objValue);

                            // Each raw value maps to its text; when another raw value already used
                            // this text, the text entry is replaced, so its checked state and raw
                            // value come from the latest one.
                            objectValues.Add(objValue, sValue);
                            // values shown with the same text share one entry
                            stringValues[sValue] = vi;
                        }
                    }
                }
            }
            else 
            {
                if(row.Children != null)
                {
                    foreach(var child in row.Children)
                    {
                        PopulateRecursively(level, child, objectValues, stringValues);
                    }
                }
            }
        }

        #region IXmlSerializable/Members

        /// <summary>
        /// No schema is supplied; serialization relies on ReadXml and WriteXml alone.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Clears earlier pending state so an empty element leaves nothing pending.
            this._deserializedStrings = null;

            reader.MoveToContent();
            // ReadStartElement consumes the wrapper element, and an empty element has no end tag
            // to read, hence the flag is captured first.
            bool isEmptyElement = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (!isEmptyElement)
            {
                this._deserializedStrings = new List<string>();
                // Every child is expected to be an OperatorFilter element holding one formatted
                // value.
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    this._deserializedStrings.Add(reader.ReadElementString("OperatorFilter"));
                }

                reader.ReadEndElement();
            }
        }


        public void WriteXml(XmlWriter writer)
        {
            // After an edit, only checked entries are written, each raw value formatted with the
            // invariant culture so EditValue later compares the same text.
            if (this._stringValues != null)
            {
                foreach (var kvp in this._stringValues)
                {
                    if(kvp.Value.IsChecked && kvp.Value != null)
                    {
                        writer.WriteStartElement("OperatorFilter");
                        writer.WriteValue(string.Format(CultureInfo.InvariantCulture, "{0}", kvp.Value.RawValue));
                        writer.WriteEndElement();
                    }
                }
            }
            else if (this._deserializedStrings != null)
            {
                // Loaded but not yet applied: the stored strings are written back unchanged so a
                // save before the editor runs keeps them.
                foreach (var v in this._deserializedStrings)
                {
                    writer.WriteElementString("OperatorFilter", v);
                }
            }
        }
        #endregion

        #region class EditorControl

        /// <summary>
        /// The drop-down checklist shows one row per distinct text, sorted, with an editable
        /// checkbox; buttons and keys change the checks and close the drop-down, and Filter tells
        /// EditValue what to return.
        /// </summary>
        class EditorControl : UserControl
        {
            private Button btnAdd;
            private Button btnApply;
            private Button btnClose;
            private Button btnRemove;
            private Button btnToggle;
            private Grid grid;
            private Panel panel1;

            const string columnCheckBox = "cb";
            const string columnName = "name";
            IDictionary<object, string> dico;
            IDictionary<string, ValueInfo> _dicoStrings;
            IWindowsFormsEditorService service;
            IDictionary<object, string> dicoCopy = new Dictionary<object, string>();
            /// <summary>
            /// Independent ValueInfo copies taken at opening, so Escape or the close button can
            /// restore the shared map.
            /// </summary>
            IDictionary<string, ValueInfo> _dicoStringsCopy = new Dictionary<string, ValueInfo>();
            ValueEqualityCheckBoxFilter owner;

            /// <summary>
            /// While true, the RowUpdated handler skips its own sync and event.
            /// </summary>
            bool updating;
            IFilter filter;
            /// <summary>
            /// Set by Escape and the close button so closing does not apply the current checks.
            /// </summary>
            bool cancelled;
            IFilter _currentFilter;

            public EditorControl(ValueEqualityCheckBoxFilter owner, IWindowsFormsEditorService service, IDictionary<object, string> dico, IDictionary<string, ValueInfo> dicoStrings, IFilter currentFilter)
            {
                // The column's filter at opening, returned again by the close button.
                this._currentFilter = currentFilter;
                this.owner = owner;
                this.dico = dico;
                foreach (KeyValuePair<object, string> kvp in dico)
                {
                    dicoCopy.Add(kvp.Key, kvp.Value);
                }
                this._dicoStrings = dicoStrings;
                foreach (var kvp in dicoStrings)
                {
                    this._dicoStringsCopy.Add(kvp.Key, new ValueInfo(kvp.Value.IsChecked, kvp.Value.RawValue));
                }
                this.service = service;
                InitializeComponent();
                // Entries compare by raw value when both are IComparable of the same type, else by
                // text, so integers 2 and 10 sort as 2 then 10, while text order would put "10"
                // first.
                string[] keys = new string[dicoStrings.Keys.Count];
                this._dicoStrings.Keys.CopyTo(keys, 0);
                List<string> keyList = new List<string>(keys);
                keyList.Sort(
                    delegate (string x, string y)
                    {
                        ValueInfo vix = null;
                        ValueInfo viy = null;
                        this._dicoStrings.TryGetValue(x, out vix);
                        this._dicoStrings.TryGetValue(y, out viy);
                        
                        if(vix != null && vix.RawValue is IComparable && viy != null && viy.RawValue is IComparable && vix.RawValue.GetType() == viy.RawValue.GetType())
                        {
                            return ((IComparable)vix.RawValue).CompareTo(viy.RawValue);
                        }

                        return x.CompareTo(y);
                    });
                
                this.grid.Headers.Add(new Header());
                this.grid.Headers[0].Add(new Column("cb", "", 16));
                this.grid.Headers[0].Add(new Column("name"));
                // Header hidden; the first column holds the checkbox and is the only editable one.
                this.grid.Headers[0].Visible = false;
                this.grid.Headers[0][0].Editable = true;
                this.grid.Headers[0][0].Editor = new CheckBoxEditor();
                this.grid.Headers[0][1].Resizable = false;
                this.grid.Headers[0].StretchMode = ColumnStretchMode.All;
                this.grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.HideAlways;
                // Each row stores the checked state and the text, so row[1] holds the text key,
                // not the raw value.
                foreach (string s in keyList)
                {
                    this.grid.Rows.Add(new object[] { this._dicoStrings[s].IsChecked, s });
                    
                }
                // A checkbox click updates a row; the map is synced and FilterUpdated raised at
                // once, so the grid reacts before the drop-down closes.
                this.grid.RowUpdated += delegate
                {
                    if(!this.updating)
                    {
                        this.UpdateDicoValues();
                        this.UpdateFilter();
                    }
                };
            }

            /// <summary>
            /// Gets the filter resulting from the user's choices, or null.
            /// </summary>
            public IFilter Filter
            {
                // Null until a sync or a cancel sets it.
                get { return filter; }
            }

            /// <summary>
            /// Applies the current choices when the drop-down closes without cancellation.
            /// </summary>
            /// <param name="e">Event argument</param>
            protected override void OnHandleDestroyed(EventArgs e)
            {
                // The handle is destroyed when the drop-down closes, so any close not marked
                // cancelled applies the current checks here, including Apply and Return.
                if (!cancelled)
                {
                    this.updating = true;
                    UpdateDicoValues();
                    this.updating = false;
                    this.UpdateFilter();
                }
                base.OnHandleDestroyed(e);
            }

            #region Designer

            /// <summary>
            /// Required method for designer support.
            /// </summary>
            private void InitializeComponent()
            {
                this.panel1 = new System.Windows.Forms.Panel();
                this.btnApply = new System.Windows.Forms.Button();
                this.btnClose = new System.Windows.Forms.Button();
                this.btnRemove = new System.Windows.Forms.Button();
                this.btnToggle = new System.Windows.Forms.Button();
                this.btnAdd = new System.Windows.Forms.Button();
                this.grid = new Cysavan.Net.Ui.Grid();
                this.panel1.SuspendLayout();
                ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
                this.SuspendLayout();
                // 
                // panel1
                // 
                this.panel1.Controls.Add(this.btnClose);
                this.panel1.Controls.Add(this.btnApply);
                this.panel1.Controls.Add(this.btnRemove);
                this.panel1.Controls.Add(this.btnToggle);
                this.panel1.Controls.Add(this.btnAdd);
                this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
                this.panel1.Location = new System.Drawing.Point(0, 0);
                this.panel1.Name = "panel1";
                this.panel1.Size = new System.Drawing.Size(217, 31);
                this.panel1.TabIndex = 0;
                // 
                // btnApply
                // 
                this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
                this.btnApply.BackgroundImage = global::Cysavan.Net.Resources.document_ok;
                this.btnApply.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
                this.btnApply.Location = new System.Drawing.Point(165, 3);
                this.btnApply.Name = "btnApply";
                this.btnApply.Size = new System.Drawing.Size(23, 23);
                this.btnApply.TabIndex = 3;
                this.btnApply.UseVisualStyleBackColor = true;
                this.btnApply.Click += new System.EventHandler(btnApply_Click);
                this.btnApply.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
                // 
                // btnClose
                // 
                this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
                this.btnClose.BackgroundImage = global::Cysavan.Net.Resources.icon_delete;
                this.btnClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
                this.btnClose.Location = new System.Drawing.Point(191, 3);
                this.btnClose.Name = "btnClose";
                this.btnClose.Size = new System.Drawing.Size(23, 23);
                this.btnClose.TabIndex = 4;
                this.btnClose.UseVisualStyleBackColor = true;
                this.btnClose.Click += new System.EventHandler(btnClose_Click);
                this.btnClose.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
                // 
                // btnRemove
                // 
                this.btnRemove.BackgroundImage = global::Cysavan.Net.Resources.icon_filter_delete;
                this.btnRemove.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
                this.btnRemove.Location = new System.Drawing.Point(57, 3);
                this.btnRemove.Name = "btnRemove";
                this.btnRemove.Size = new System.Drawing.Size(23, 23);
                this.btnRemove.TabIndex = 2;
                this.btnRemove.UseVisualStyleBackColor = true;
                this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
                this.btnRemove.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
                // 
                // btnToggle
                // 
                this.btnToggle.BackgroundImage = global::Cysavan.Net.Resources.recycle_preferences;
                this.btnToggle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
                this.btnToggle.Location = new System.Drawing.Point(30, 3);
                this.btnToggle.Name = "btnToggle";
                this.btnToggle.Size = new System.Drawing.Size(23, 23);
                this.btnToggle.TabIndex = 1;
                this.btnToggle.UseVisualStyleBackColor = true;
                this.btnToggle.Click += new System.EventHandler(this.btnToggle_Click);
                this.btnToggle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
                // 
                // btnAdd
                // 
                this.btnAdd.BackgroundImage = global::Cysavan.Net.Resources.icon_filter_add;
                this.btnAdd.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
                this.btnAdd.Location = new System.Drawing.Point(3, 3);
                this.btnAdd.Name = "btnAdd";
                this.btnAdd.Size = new System.Drawing.Size(23, 23);
                this.btnAdd.TabIndex = 0;
                this.btnAdd.UseVisualStyleBackColor = true;
                this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
                this.btnAdd.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
                // 
                // grid
                // 
                this.grid.BackColor = System.Drawing.SystemColors.Window;
                this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
                this.grid.Location = new System.Drawing.Point(0, 0);
                this.grid.Name = "grid";
                this.grid.TabIndex = 0;
                this.grid.Selection.Enabled = false;
                this.grid.FocusSettings.Color = Color.Transparent;
                this.grid.Highlighting.Enabled = false;
                this.grid.EditInPlace.HotFrameEnabled = false;
                this.grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
                // 
                // EditorControl
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.Controls.Add(this.grid);
                this.Controls.Add(this.panel1);
                this.Name = "ValueEqualityCheckBoxFilterEditor";
                this.Size = new System.Drawing.Size(217, 180);
                this.panel1.ResumeLayout(false);
                ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
                this.ResumeLayout(false);

            }
            #endregion


            /// <summary>
            /// Escape cancels and Return applies; this handler is wired on the grid and on every
            /// button.
            /// </summary>
            private void On_KeyDown(object sender, KeyEventArgs e)
            {
                switch (e.KeyCode)
                {
                    case Keys.Escape:
                        this.cancelled = true;

                        // New ValueInfo objects are added so later edits to the restored entries
                        // cannot reach the copies.
                        this._dicoStrings.Clear();
                        foreach (var kvp in this._dicoStringsCopy)
                        {
                            this._dicoStrings.Add(kvp.Key, new ValueInfo(kvp.Value.IsChecked, kvp.Value.RawValue));
                        }


                        // Escape returns this filter only when the column already had one,
                        // otherwise null.
                        this.filter = this.owner._column != null && this.owner._column.impl.Filter != null ? this.owner : null;
                        this.service.CloseDropDown();
                        break;

                    case Keys.Return:
                        this.service.CloseDropDown();
                        break;
                }
            }
            /// <summary>
            /// Event handler
            /// </summary>
            /// <param name="sender">Event source</param>
            /// <param name="e">Event argument</param>
            private void btnClose_Click(object sender, EventArgs e)
            {
                cancelled = true;

                this._dicoStrings.Clear();
                foreach (var kvp in this._dicoStringsCopy)
                {
                    this._dicoStrings.Add(kvp.Key, new ValueInfo(kvp.Value.IsChecked, kvp.Value.RawValue));
                }

                // The close button returns whatever filter the column had when the drop-down
                // opened.
                this.filter = this._currentFilter;
                service.CloseDropDown();
            }

            /// <summary>
            /// Event handler
            /// </summary>
            /// <param name="sender">Event source</param>
            /// <param name="e">Event argument</param>
            private void btnApply_Click(object sender, EventArgs e)
            {
                // Only closes; OnHandleDestroyed applies the checks.
                service.CloseDropDown();
            }

            /// <summary>
            /// Event handler
            /// </summary>
            /// <param name="sender">Event source</param>
            /// <param name="e">Event argument</param>
            private void btnToggle_Click(object sender, EventArgs e)
            {
                // Acts on the selected rows, or on all rows when none are selected.
                foreach (Row row in (grid.Selection.Count > 0 ? grid.Selection : grid.Rows))
                {
                    // Becomes true only when the box was false; true or null becomes false.
                    bool isChecked = object.Equals(false, row[0].Value);
                    row[0].Value = isChecked;

                    object objValue = row[1].Value;
                    string sValue;
                    ValueInfo vi;

                    // This lookup matches when a raw value equals its text; UpdateDicoValues below
                    // copies each row's box into the text map in any case.
                    if(objValue != null && this.dico.TryGetValue(objValue, out sValue) && this._dicoStrings.TryGetValue(sValue, out vi))
                    {
                        vi.IsChecked = isChecked;
                    }
                }

                // One sync and one FilterUpdated event for the whole batch.
                this.updating = true;
                this.UpdateDicoValues();
                this.updating = false;
                this.UpdateFilter();
            }

            /// <summary>
            /// Event handler
            /// </summary>
            /// <param name="sender">Event source</param>
            /// <param name="e">Event argument</param>
            private void btnRemove_Click(object sender, EventArgs e)
            {
                // Unchecks every targeted row, so its value is hidden once synced.
                foreach (Row row in (grid.Selection.Count > 0 ? grid.Selection : grid.Rows))
                {
                    row[0].Value = false;
                    object objValue = row[1].Value;
                    string sValue;
                    ValueInfo vi;

                    if (objValue != null && this.dico.TryGetValue(objValue, out sValue) && this._dicoStrings.TryGetValue(sValue, out vi))
                    {
                        vi.IsChecked = false;
                    }
                }
                this.updating = true;
                this.UpdateDicoValues();
                this.updating = false;
                this.UpdateFilter();
            }

            /// <summary>
            /// Event handler
            /// </summary>
            /// <param name="sender">Event source</param>
            /// <param name="e">Event argument</param>
            private void btnAdd_Click(object sender, EventArgs e)
            {
                // Checks every targeted row, so its value is shown once synced.
                foreach (Row row in (grid.Selection.Count > 0 ? grid.Selection : grid.Rows))
                {
                    row[0].Value = true;
                    object objValue = row[1].Value;
                    string sValue;
                    ValueInfo vi;

                    if (objValue != null && this.dico.TryGetValue(objValue, out sValue) && this._dicoStrings.TryGetValue(sValue, out vi))
                    {
                        vi.IsChecked = true;
                    }
                }
                this.updating = true;
                this.UpdateDicoValues();
                this.updating = false;
                this.UpdateFilter();
            }

            /// <summary>
            /// Copies each row's checkbox into the shared text map so IsFiltered sees the new
            /// state; rows whose text is missing from the map are skipped.
            /// </summary>
            private void UpdateDicoValues()
            {
                foreach (Row row in this.grid.Rows)
                {
                    var s = (string)row[1].Value;
                    var b = (bool)row[0].Value;

                    if(s != null && _dicoStrings.ContainsKey(s))
                    {
                        _dicoStrings[s].IsChecked = b;
                    }
                }
                // The owner becomes the result whenever any value was collected, even when all are
                // checked.
                this.filter = this.dico != null && this.dico.Count > 0 ? this.owner : null;
            }
            public Grid Grid
            {
                get { return grid; }
            }
            private void UpdateFilter()
            {
                // Raised with the owner as sender; with no handler attached nothing is notified.
                if (this.owner.FilterUpdated != null)
                {
                    this.owner.FilterUpdated(this.owner, EventArgs.Empty);
                }
            }
        }

        #endregion
    }
}
