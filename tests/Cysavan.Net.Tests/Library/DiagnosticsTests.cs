/// <summary>A value whose type has no namespace.</summary>
public sealed class NoNamespaceValue
{
}

namespace Cysavan.Net.Tests.Library
{
	using System;
	using Cysavan.Net.Data;
	using Cysavan.Net.Ui;
	using Xunit;

	public class DiagnosticsTests
	{
		public sealed class Holder
		{
			public object Value { get; set; }
		}

		/// <summary>CanNavigate of the inspector row the log viewer and inspector make for a field holding <paramref name="value"/>.</summary>
		private static bool CanNavigate(object value)
		{
			var field = new DataObjectAccessorBase(new Holder { Value = value })["Value"];
			var type = typeof(Grid).Assembly.GetType("Cysavan.Net.Diagnostics.InspectedObject");
			var inspected = Activator.CreateInstance(type, field, null, null, null);
			return (bool)type.GetProperty("CanNavigate").GetValue(inspected);
		}

		[Fact]
		public void InspectorNavigatesValuesWithoutNamespaceButNotGridUiObjects()
		{
			Assert.True(CanNavigate(new NoNamespaceValue()));
			Assert.False(CanNavigate(new Appearance()));
		}
	}
}
