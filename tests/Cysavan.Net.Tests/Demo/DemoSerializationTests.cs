namespace Cysavan.Net.Tests.Demo
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.IO;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters.Binary;
	using Cysavan.Net.Demo.Examples.Features.XmlBinarySerialization;
	using Cysavan.Net.Tests.Design;
	using Cysavan.Net.Ui;
	using Xunit;
	using static Cysavan.Net.Tests.Programs.ProgramTestHelper;

	/// <summary>
	/// The serialization example's "Binary load" on a form whose constructor did not run (its grid
	/// meets the licence refusal): the file is read, and the state it gives then meets the absent
	/// grid.
	/// </summary>
	public class DemoSerializationTests
	{
		private static Exception Load(object graph)
		{
			var form = (SerializationForm)Uninitialized(typeof(SerializationForm));
			var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
			try
			{
				using (var fs = new FileStream(file, FileMode.Create))
					new BinaryFormatter().Serialize(fs, graph);
				Exception error = null;
				DesignHost.Answer(() => error = Record.Exception(() => Call(form, "OnBtnBinaryLoadClick", form, EventArgs.Empty)),
					dialog => DesignHost.FileName(dialog, file));
				return error;
			}
			finally
			{
				File.Delete(file);
			}
		}

		/// <summary>
		/// A grid state as "Binary save" writes it (a header with a sorted column) is read; a file
		/// holding any other type is refused before that type is made.
		/// </summary>
		[Fact]
		public void BinaryLoadReadsOnlyGridState()
		{
			var header = new Header();
			header.Add(new Column("A") { SortDirection = SortDirection.Descending });
			var state = new Grid.GridSerializationState();
			((IList)typeof(Grid.GridSerializationState).GetProperty("HeaderStates", Members).GetValue(state)).Add(header.SerializationState);

			Assert.IsType<NullReferenceException>(Load(state));
			Assert.IsType<SerializationException>(Load(new Point(1, 2)));
		}
	}
}
