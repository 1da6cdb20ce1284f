namespace Cysavan.Net.Tests.Design
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Linq;
	using System.Reflection;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using Cysavan.Net.Design;

	/// <summary>
	/// A designer host as in Cysavan.Net.Design/HostExample: a design surface in the design-time
	/// licence context, with the design assembly resolving the signed name the grid's attributes
	/// give. Disposing restores the licence context and the resolver.
	/// </summary>
	internal sealed class DesignHost : IDisposable
	{
		private readonly LicenseContext _context = LicenseManager.CurrentContext;
		private readonly DesignSurface _surface = new DesignSurface(typeof(Form));

		public DesignHost()
		{
			AppDomain.CurrentDomain.AssemblyResolve += Resolve;
			LicenseManager.CurrentContext = new DesigntimeLicenseContext();
			Host = (IDesignerHost)_surface.GetService(typeof(IDesignerHost));
		}

		public IDesignerHost Host { get; }

		public void Dispose()
		{
			_surface.Dispose();
			LicenseManager.CurrentContext = _context;
			AppDomain.CurrentDomain.AssemblyResolve -= Resolve;
		}

		private static Assembly Resolve(object sender, ResolveEventArgs e) =>
			new AssemblyName(e.Name).Name == "Cysavan.Net.Design" ? typeof(GridDesigner).Assembly : null;

		/// <summary>
		/// Runs <paramref name="open"/>, which shows a modal dialog, and gives the dialog the answers
		/// one after another from a timer inside its modal loop.
		/// </summary>
		public static void Answer(Action open, params Action<Form>[] answers)
		{
			var before = Application.OpenForms.Cast<Form>().ToList();
			var next = 0;
			using (var timer = new Timer { Interval = 100 })
			{
				timer.Tick += (s, e) =>
				{
					var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => !before.Contains(f) && f.Visible);
					if (form != null && next < answers.Length)
						answers[next++](form);
				};
				timer.Start();
				open();
			}
		}

		public static IEnumerable<Control> All(Control control)
		{
			foreach (Control child in control.Controls)
			{
				yield return child;
				foreach (var inner in All(child))
					yield return inner;
			}
		}

		public static void Click(Form form, string text) =>
			All(form).OfType<Button>().First(b => b.Text == text).PerformClick();

		/// <summary>Answers a file dialog, which Mono draws as a form with a file name box.</summary>
		public static void FileName(Form form, string file)
		{
			All(form).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
			All(form).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
		}

		/// <summary>The property browser's side of an editor call: the context and the dialog service.</summary>
		public sealed class EditorService : ITypeDescriptorContext, IWindowsFormsEditorService
		{
			private readonly Action<Form>[] _answers;

			public EditorService(object instance, PropertyDescriptor property, params Action<Form>[] answers)
			{
				Instance = instance;
				PropertyDescriptor = property;
				_answers = answers;
			}

			public IContainer Container => null;
			public object Instance { get; }
			public PropertyDescriptor PropertyDescriptor { get; }
			public bool OnComponentChanging() => true;
			public void OnComponentChanged() { }
			public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;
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
