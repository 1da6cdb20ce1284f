namespace Cysavan.Net.Tests.Library
{
	using System;
	using System.Reflection;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using Cysavan.Net.Ui;

	/// <summary>
	/// The grid's row store without the Grid control, whose constructor meets the licence check:
	/// the HeaderCollection and PrivateContext that Grid.Impl builds, made through their internal
	/// constructors, on the library's DirectDispatcher. Rows, cells, formats, sorting and filters
	/// then run as in a grid.
	/// </summary>
	internal sealed class GridContext
	{
		private static readonly Assembly Library = typeof(Grid).Assembly;
		private readonly object _context;

		public GridContext(params Header[] headers)
		{
			Headers = (HeaderCollection)Activator.CreateInstance(typeof(HeaderCollection),
				BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { null, new NoScroll() }, null);
			foreach (var header in headers)
				Headers.Add(header);
			var type = Library.GetType("Cysavan.Net.Internal.PrivateContext");
			_context = Activator.CreateInstance(type, null, Headers, Activator.CreateInstance(Library.GetType("Cysavan.Net.Threading.DirectDispatcher"), true));
			Rows = (RowCollection)type.GetProperty("RowCollection").GetValue(_context);
			var root = type.GetProperty("Root").GetValue(_context);
			Root = (Row)root.GetType().GetProperty("Row").GetValue(root);
		}

		public HeaderCollection Headers { get; }
		public RowCollection Rows { get; }
		/// <summary>The invisible root row; its DataSource is what Grid.DataSource binds.</summary>
		public Row Root { get; }

		/// <summary>What the grid does when a header's sort changes (Grid.Impl.FireSortChanged).</summary>
		public void SortChanged() => _context.GetType().GetMethod("SortChanged").Invoke(_context, null);

		/// <summary>What the context's owner calls when it lets the rows go (PrivateContext.Dispose).</summary>
		public void Dispose() => _context.GetType().GetMethod("Dispose").Invoke(_context, null);

		/// <summary>What Grid.CustomSort sets.</summary>
		public ICustomSort CustomSort { set => _context.GetType().GetProperty("CustomSort").SetValue(_context, value); }

		public static Header NewHeader(params string[] ids)
		{
			var header = new Header();
			foreach (var id in ids)
				header.Add(new Column(id));
			return header;
		}

		private sealed class NoScroll : IScrollManager
		{
			public int HorizontalPosition { get; set; }
			public int VerticalPosition { get; set; }
			public int VerticalMaxRange => 0;
			public event EventHandler<ScrollChangeEventArgs> HorizontalScrollChanged { add { } remove { } }
			public event EventHandler<ScrollChangeEventArgs> VerticalScrollChanged { add { } remove { } }
		}
	}

	/// <summary>
	/// The designer's drop-down service as a filter editor sees it; <c>user</c> acts on the
	/// dropped-down control as a user would.
	/// </summary>
	internal sealed class DropDownService : IServiceProvider, IWindowsFormsEditorService
	{
		private readonly Action<Control> _user;

		public DropDownService(Action<Control> user) { _user = user; }

		public bool Closed { get; private set; }
		public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;
		public void DropDownControl(Control control) => _user(control);
		public void CloseDropDown() => Closed = true;
		public DialogResult ShowDialog(Form dialog) => DialogResult.Cancel;
	}
}
