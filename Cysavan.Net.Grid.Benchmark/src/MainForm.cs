/*
 * Builds a window with three tabs, one per benchmark control, above a log viewer docked along the
 * bottom. When the user moves off a tab, the Deselected handler stops the test of the control on
 * that tab.
 */
using System.Windows.Forms;
using Cysavan.Net.Diagnostics;
using Cysavan.Net.Grid.Benchmark.DataUpdating;
using Cysavan.Net.Grid.Benchmark.Filtering;

namespace Cysavan.Net.Grid.Benchmark
{
    /// <summary>
    /// Hosts the benchmark screens, one tab each, over the log that their Logger.Info calls feed.
    /// </summary>
    public class MainForm : Form
    {
        private TabControl tabControl;
        private DataUpdatingNonEventModelControl nonEventModelControl;
        private DataUpdatingEventDrivenModelControl eventDrivenModelControl;
        private DataFilteringControl filteringControl;
        private LogViewer logViewer;

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Leaving a tab stops the test running on it.
        /// </summary>
        private void tabControl_Deselected(object sender, TabControlEventArgs e)
        {
            // Contains also searches nested controls, so each test is found through the page that
            // holds its control.
            if (e.TabPage.Contains(nonEventModelControl))
                nonEventModelControl.StopTest();
            if (e.TabPage.Contains(eventDrivenModelControl))
                eventDrivenModelControl.StopTest();
            if (e.TabPage.Contains(filteringControl))
                filteringControl.StopTest();
        }

        /// <summary>
        /// The log viewer is added after the fill-docked tab control, so WinForms docks it to the
        /// bottom first and the tab control fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl = new TabControl();
            this.nonEventModelControl = new DataUpdatingNonEventModelControl();
            this.eventDrivenModelControl = new DataUpdatingEventDrivenModelControl();
            this.filteringControl = new DataFilteringControl();
            this.logViewer = new LogViewer();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.TabPages.Add("Data updating (non-event model)");
            this.tabControl.TabPages.Add("Data updating (event-driven model)");
            this.tabControl.TabPages.Add("Real-time filtering");
            this.tabControl.TabPages[0].Controls.Add(this.nonEventModelControl);
            this.tabControl.TabPages[1].Controls.Add(this.eventDrivenModelControl);
            this.tabControl.TabPages[2].Controls.Add(this.filteringControl);
            this.tabControl.Deselected += new TabControlEventHandler(this.tabControl_Deselected);
            this.nonEventModelControl.Dock = DockStyle.Fill;
            this.eventDrivenModelControl.Dock = DockStyle.Fill;
            this.filteringControl.Dock = DockStyle.Fill;
            // 
            // logViewer
            // 
            this.logViewer.Dock = DockStyle.Bottom;
            this.logViewer.Height = 150;
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(900, 700);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.logViewer);
            this.Text = "Grid Benchmark";
            this.ResumeLayout(false);
        }
    }
}
