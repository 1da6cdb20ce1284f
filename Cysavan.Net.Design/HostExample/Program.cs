using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Design.HostExample
{
    /// <summary>
    /// Hosts the grid's designer as the Windows Forms designer does: a design surface creates the
    /// grid (and so its GridDesigner), then the host calls the smart-tag actions and the property
    /// editors. Every dialog stays up for the pause given as first argument (ms), then is answered.
    /// </summary>
    internal static class Program
    {
        private static int _pause = 500;

        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length > 0)
                _pause = int.Parse(args[0]);

            // The grid names its designer, editors and converters in a signed assembly; the host
            // resolves that name to the design assembly it has loaded.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
                new AssemblyName(e.Name).Name == "Cysavan.Net.Design" ? typeof(GridDesigner).Assembly : null;
            // A designer host works in the design-time licence context.
            LicenseManager.CurrentContext = new DesigntimeLicenseContext();

            var surface = new DesignSurface(typeof(Form));
            var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));

            // A header's columns in the column editor, as the property browser opens it.
            var header = new Header();
            Edit(TypeDescriptor.GetProperties(header)["Columns"], header, header.Columns, form => Click(form, "Add"), form => Click(form, "OK"));
            Console.WriteLine("header columns: {0}", string.Join(", ", header.Columns.Cast<Column>().Select(c => c.Id)));

            // A round button: its designer repaints the hover state when the host hit-tests it.
            var hitTest = typeof(ControlDesigner).GetMethod("GetHitTest", BindingFlags.Instance | BindingFlags.NonPublic);
            var button = (RoundButton)host.CreateComponent(typeof(RoundButton));
            var buttonDesigner = (ControlDesigner)host.GetDesigner(button);
            Console.WriteLine("round button designer: {0}, hit test: {1}", buttonDesigner.GetType().Name,
                hitTest.Invoke(buttonDesigner, new object[] { new Point(5, 5) }));
            Console.WriteLine("settings converter: {0}", TypeDescriptor.GetConverter(typeof(Grid.GridSelection)).GetType().Name);

            var grid = (Grid)host.CreateComponent(typeof(Grid));
            ((Form)host.RootComponent).Controls.Add(grid);
            grid.Headers.Add(header);
            var designer = (GridDesigner)host.GetDesigner(grid);
            Console.WriteLine("designer: {0}, sample rows: {1}", designer.GetType().Name, grid.Rows.Count);

            var window = new Form { Text = "Design surface", ClientSize = new Size(640, 480) };
            var view = (Control)surface.View;
            view.Dock = DockStyle.Fill;
            window.Controls.Add(view);
            window.Shown += (s, e) =>
            {
                Jobs(grid, designer, hitTest);
                window.Close();
            };
            Application.Run(window);
            return 0;
        }

        private static void Jobs(Grid grid, GridDesigner designer, MethodInfo hitTest)
        {
            Wait("design surface");
            var pages = (GridDesigner.EditHeaderActionList)designer.ActionLists[0];
            var layout = (GridDesigner.EditGridSettingsActionList)designer.ActionLists[1];
            var features = (GridDesigner.EditGridFeaturesActionList)designer.ActionLists[2];
            var dataSource = (GridDesigner.GridChooseDataSourceActionList)designer.ActionLists[3];

            // Property editors, as the property browser gets them: colour swatches and the headers.
            foreach (var name in new[] { "FocusSettings", "Highlighting", "Selection" })
            {
                var property = TypeDescriptor.GetProperties(grid)[name];
                var editor = (UITypeEditor)property.GetEditor(typeof(UITypeEditor));
                using (var swatch = new Bitmap(8, 8))
                using (var g = Graphics.FromImage(swatch))
                {
                    editor.PaintValue(new PaintValueEventArgs(null, property.GetValue(grid), g, new Rectangle(0, 0, 8, 8)));
                    Console.WriteLine("{0}: {1}, swatch {2}", name, editor.GetType().Name, swatch.GetPixel(4, 4));
                }
            }
            Edit(TypeDescriptor.GetProperties(grid)["Headers"], grid, grid.Headers, form => Click(form, "OK"));

            // Smart-tag actions: each opens the designer form on one page; OK writes it back.
            foreach (Action open in new Action[] { pages.ConfigureHeader, pages.ConfigureAppearance, pages.ConfigureBehavior, pages.ConfigureHighlighting, pages.ConfigureThemes })
                Answer(open, form => Click(form, "Ok"));

            // Layout: saved to a file, the headers cleared, the file loaded back.
            var file = Path.Combine(Path.GetTempPath(), "grid-layout.xml");
            File.Delete(file);
            Answer(layout.SaveLayout, form => FileName(form, file));
            grid.Headers.Clear();
            Answer(layout.LoadLayout, form => FileName(form, file));
            Console.WriteLine("layout: {0} bytes, headers after load: {1}, columns: {2}", new FileInfo(file).Length, grid.Headers.Count,
                grid.Headers.Count > 0 ? string.Join(", ", grid.Headers[0].Columns.Cast<Column>().Select(c => c.Id)) : "");

            // ".Net Grid features" opens the help window beside the host.
            features.ShowFeatures();
            var help = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "HtmlInfoForm");
            if (help != null)
            {
                Wait(help.Text);
                help.Close();
            }
            else
                Console.WriteLine("features: no window");

            // The host hit-tests the grid over a column title, then over a cell.
            foreach (var point in new[] { new Point(20, 10), new Point(40, 30) })
                Console.WriteLine("hit test {0}: {1}", point, hitTest.Invoke(designer, new object[] { grid.PointToScreen(point) }));

            // Choose DataSource.
            var table = new DataTable("Sample");
            table.Columns.Add("Name");
            table.Rows.Add("One");
            table.Rows.Add("Two");
            dataSource.DataSource = table;
            Console.WriteLine("data source: {0}, rows: {1}", grid.DataSource, grid.Rows.Count);
            Wait("design surface");
        }

        /// <summary>
        /// Opens the property's editor as the property browser does; the answers are given to the
        /// dialog it shows, one per pause.
        /// </summary>
        private static void Edit(PropertyDescriptor property, object instance, object value, params Action<Form>[] answers)
        {
            var editor = (UITypeEditor)property.GetEditor(typeof(UITypeEditor));
            var service = new EditorService(instance, property, answers);
            editor.EditValue(service, service, value);
        }

        /// <summary>
        /// Runs open, which shows a modal dialog, and answers the dialog once it has been up for
        /// the pause. Each answer is given one pause after the one before.
        /// </summary>
        private static void Answer(Action open, params Action<Form>[] answers)
        {
            var before = Application.OpenForms.Cast<Form>().ToList();
            var next = 0;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => !before.Contains(f) && f.Visible);
                if (form == null)
                    return;
                if (timer.Interval != _pause)
                {
                    Console.WriteLine("open: {0}", Describe(form));
                    timer.Interval = _pause;
                    return;
                }
                answers[next++](form);
                if (next == answers.Length)
                    timer.Stop();
            };
            timer.Start();
            open();
            timer.Dispose();
        }

        private static string Describe(Form form)
        {
            // The designer form shows one page at a time.
            var page = All(form).FirstOrDefault(c => c.GetType().Name.Contains("DesignerControl"));
            return page != null ? form.Text + " / " + page.GetType().Name : form.Text;
        }

        private static void Click(Form form, string text)
        {
            All(form).OfType<Button>().First(b => b.Text == text || b.Name == text).PerformClick();
        }

        /// <summary>
        /// Answers a file dialog: Mono draws it as a form with a file name box.
        /// </summary>
        private static void FileName(Form form, string file)
        {
            All(form).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            All(form).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var inner in All(child))
                    yield return inner;
            }
        }

        private static void Wait(string what)
        {
            Console.WriteLine("open: {0}", what);
            var until = DateTime.Now.AddMilliseconds(_pause);
            while (DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// The property browser's side of an editor call: the context and the dialog service.
        /// </summary>
        private sealed class EditorService : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            private readonly object _instance;
            private readonly PropertyDescriptor _property;
            private readonly Action<Form>[] _answers;

            public EditorService(object instance, PropertyDescriptor property, Action<Form>[] answers)
            {
                _instance = instance;
                _property = property;
                _answers = answers;
            }

            public IContainer Container { get { return null; } }
            public object Instance { get { return _instance; } }
            public PropertyDescriptor PropertyDescriptor { get { return _property; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
            public void CloseDropDown() { }
            public void DropDownControl(Control control) { }

            public DialogResult ShowDialog(Form dialog)
            {
                var result = DialogResult.None;
                Answer(() => result = dialog.ShowDialog(), _answers);
                return result;
            }
        }
    }
}
