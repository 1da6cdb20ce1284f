using System;
using System.Windows.Forms;

namespace Cysavan.Net.Diagnostics
{
    /// <summary>
    /// Represents the window that hosts an <see cref="Inspector"/>
    /// </summary>
    public class InspectorForm : Form
    {
        #region Fields

        private bool _inspecting;
        private Inspector inspector;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new InspectorForm.
        /// </summary>
        public InspectorForm()
        {
            this.InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Displays the fields of the specified object
        /// </summary>
        /// <param name="dataObject">The object to inspect</param>
        public void Inspect(object dataObject)
        {
            this._inspecting = true;
            this.inspector.Inspect(dataObject);
        }

        /// <summary>
        /// Opened with nothing to inspect, the window inspects the window that owns it.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!this._inspecting)
            {
                this.Inspect(this.Owner);
            }
        }

        private void InitializeComponent()
        {
            this.inspector = new Inspector();
            this.SuspendLayout();
            // 
            // inspector
            // 
            this.inspector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.inspector.Location = new System.Drawing.Point(0, 0);
            this.inspector.Name = "inspector";
            this.inspector.Size = new System.Drawing.Size(434, 461);
            this.inspector.TabIndex = 0;
            // 
            // InspectorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(434, 461);
            this.Controls.Add(this.inspector);
            this.Name = "InspectorForm";
            this.ShowIcon = false;
            this.Text = "Inspector";
            this.ResumeLayout(false);
        }

        #endregion Methods
    }
}
