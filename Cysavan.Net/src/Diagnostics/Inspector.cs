/*
 * Shows the fields of an object in a grid with Name, Value and Type columns, and lets a row be
 * expanded to show what it refers to. Inspect clears the rows and adds one top-level
 * InspectedObject row for each field of the accessor that DataHelper selects for the object. Child
 * rows are filled the first time a row is expanded. A collection value gives one
 * InspectedCollection row per item, and any other value gives one row per field. The row is then
 * marked so that later expansions add nothing. The paint handler shows the expansion button only
 * on rows that can be navigated, and Refresh runs Inspect again on the last object.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Data;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.Licensing;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Diagnostics
{
    /// <summary>
    /// Represents the UI component that displays the fields of an object
    /// </summary>
    [LicenseProvider(typeof(DiagnosticsLicenseProvider)),
    Description(@"A control to inspect an object. Displays its fields and lets the user navigate through the objects and collections they refer to.")]
    public class Inspector : UserControl
    {
        #region Fields

        /// <summary>
        /// Last object passed to Inspect; the refresh button inspects it again.
        /// </summary>
        private object _dataObject;
        private bool _isToolbarEnabled = true;

        private System.Windows.Forms.Panel pnlToolbar;
        private System.Windows.Forms.Label lblDataObject;
        private System.Windows.Forms.Button btnRefresh;
        private Cysavan.Net.Ui.Grid grid;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new Inspector.
        /// </summary>
        public Inspector()
        {
            this.InitializeComponent();

            Ui.Header header = new Ui.Header();
            header.Add(new Column("Id", "Name", 120, ContentAlignment.MiddleLeft));
            header.Add(new Column("CellValue", "Value", 150, ContentAlignment.MiddleLeft));
            header.Add(new Column("FieldType", "Type", 150, ContentAlignment.MiddleLeft));
            this.grid.Headers.Add(header);

            // Buttons are shown on every row because children are only known after expansion.
            // OnPaintHierarchy then hides the button on rows that cannot navigate.
            this.grid.Hierarchy.ButtonBehaviour = ExpansionButtonBehaviour.ShowAlways;
            this.grid.RowExpansionChanged += this.OnRowExpansionChanged;
            this.grid.PaintHierarchy += this.OnPaintHierarchy;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets whether the toolbar should be displayed
        /// </summary>
        [Category("Inspector behavior"), Description("Specifies whether the toolbar should be displayed"), DefaultValue(true)]
        public bool IsToolbarEnabled
        {
            get { return this._isToolbarEnabled; }
            set
            {
                this._isToolbarEnabled = value;
                this.pnlToolbar.Visible = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Displays the fields of the specified object
        /// </summary>
        /// <param name="dataObject">The object to inspect</param>
        public void Inspect(object dataObject)
        {
            this._dataObject = dataObject;
            // A null object leaves the label empty and the grid with no rows.
            this.lblDataObject.Text = dataObject is object ? dataObject.GetType().ToString() : string.Empty;
            this.grid.Rows.Clear();
            if (dataObject is object)
            {
                foreach (IDataField field in DataHelper.SelectAccessor(dataObject))
                {
                    this.grid.Rows.Add(new InspectedObject(field, null, null, null));
                }
            }
        }

        private static void AddFields(Row row, IDataAccessor accessor)
        {
            // Used as a null check, so a null accessor adds no rows.
            if (accessor is IDataAccessor)
            {
                foreach (IDataField field in accessor)
                {
                    row.Add(new InspectedObject(field, null, null, null));
                }
            }
        }

        private void OnRowExpansionChanged(object sender, GridRowEventArgs e)
        {
            if (e.Row is Row && e.Row.Expanded)
            {
                // Field rows carry an InspectedObject as their accessor. Collection item rows
                // carry an InspectedCollection as their data object and are handled in the else
                // branch.
                InspectedObject io = e.Row.DataAccessor as InspectedObject;
                if (io is InspectedObject)
                {
                    // The flag is set before children are added, so each row is filled at most
                    // once. Rows that cannot navigate get no children.
                    if (!io.PopulatedWithChildren && io.CanNavigate)
                    {
                        io.PopulatedWithChildren = true;
                        object value = io.Value;
                        if (value is ICollection)
                        {
                            int index = 0;
                            foreach (object item in (ICollection)value)
                            {
                                // Items are numbered from 0 under the field's id. For example, a
                                // collection of three items gives rows with indices 0, 1 and 2.
                                e.Row.Add((object)new InspectedCollection(io.UnderlyingField.Id, index++, item));
                            }
                        }
                        else
                        {
                            AddFields(e.Row, DataHelper.SelectAccessor(value));
                        }
                    }
                }
                else
                {
                    InspectedCollection ic = e.Row.DataObject as InspectedCollection;
                    // For item rows, ic.Expanded does the job that PopulatedWithChildren does for
                    // field rows.
                    if (ic is InspectedCollection && !ic.Expanded)
                    {
                        ic.Expanded = true;
                        AddFields(e.Row, ic.Accessor);
                    }
                }
            }
        }

        private void OnPaintHierarchy(object sender, PaintHierarchyEventArgs e)
        {
            bool navigable = false;
            if (e.Row is Row)
            {
                InspectedObject io = e.Row.DataAccessor as InspectedObject;
                // A row is navigable when its InspectedObject can navigate. Without an
                // InspectedObject, it is navigable when it holds a collection item.
                navigable = io is InspectedObject ? io.CanNavigate : e.Row.DataObject is InspectedCollection;
            }

            if (navigable)
            {
                // Setting or clearing this flag overrides, row by row, what ShowAlways would
                // paint.
                e.Parts |= PaintPart.ExpansionButton;
            }
            else
            {
                e.Parts &= ~PaintPart.ExpansionButton;
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            this.Inspect(this._dataObject);
        }

        private void InitializeComponent()
        {
            this.pnlToolbar = new System.Windows.Forms.Panel();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.lblDataObject = new System.Windows.Forms.Label();
            this.grid = new Cysavan.Net.Ui.Grid();
            this.pnlToolbar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlToolbar
            // 
            this.pnlToolbar.Controls.Add(this.lblDataObject);
            this.pnlToolbar.Controls.Add(this.btnRefresh);
            this.pnlToolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlToolbar.Location = new System.Drawing.Point(0, 0);
            this.pnlToolbar.Name = "pnlToolbar";
            this.pnlToolbar.Size = new System.Drawing.Size(300, 27);
            this.pnlToolbar.TabIndex = 1;
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackgroundImage = Resources.recycle_preferences;
            this.btnRefresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnRefresh.Location = new System.Drawing.Point(3, 2);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(23, 23);
            this.btnRefresh.TabIndex = 0;
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // lblDataObject
            // 
            this.lblDataObject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDataObject.AutoEllipsis = true;
            this.lblDataObject.Location = new System.Drawing.Point(32, 2);
            this.lblDataObject.Name = "lblDataObject";
            this.lblDataObject.Size = new System.Drawing.Size(265, 23);
            this.lblDataObject.TabIndex = 1;
            this.lblDataObject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.SystemColors.Window;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Location = new System.Drawing.Point(0, 27);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(300, 223);
            this.grid.TabIndex = 0;
            // 
            // Inspector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.pnlToolbar);
            this.Name = "Inspector";
            this.Size = new System.Drawing.Size(300, 250);
            this.pnlToolbar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Methods
    }
}
