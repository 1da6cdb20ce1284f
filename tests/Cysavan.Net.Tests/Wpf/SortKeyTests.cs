namespace Cysavan.Net.Tests.Wpf
{
	using System;
	using System.Collections;
	using System.Reflection;
	using System.Runtime.Serialization;
	using Cysavan.Wpf.Controls;
	using Cysavan.Wpf.Data;
	using Xunit;

	/// <summary>
	/// How the WPF grid orders rows: each row keeps a snapshot of its sort values (ValueCache) and
	/// RowComparer compares two rows by them, level by level. Both are internal to Cysavan.Wpf and
	/// are reached by reflection; rows, headers and columns need WPF and do not load here.
	/// </summary>
	public class SortKeyTests
	{
		private static readonly Assembly Wpf = typeof(ThreadSafeBindingList<>).Assembly;
		private static readonly Type ValueCacheType = Wpf.GetType("Cysavan.Wpf.Internal.ValueCache", true);
		private static readonly Type NodeType = Wpf.GetType("Cysavan.Wpf.Internal.Node", true);
		private static readonly Type SortInfoType = Wpf.GetType("Cysavan.Wpf.Controls.SortInfo", true);
		private static readonly Type ComparerType = Wpf.GetType("Cysavan.Wpf.Internal.RowComparer", true);

		private static IComparable Key(object value) => (IComparable)Activator.CreateInstance(ValueCacheType, value);

		/// <summary>
		/// A row whose sort snapshot holds the given values, one per sort level.
		/// </summary>
		private static object Row(params object[] values)
		{
			var node = FormatterServices.GetUninitializedObject(NodeType);
			var cache = Array.CreateInstance(ValueCacheType, values.Length);
			for (var i = 0; i < values.Length; i++)
				cache.SetValue(Key(values[i]), i);
			NodeType.GetField("_sortCache", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(node, cache);
			return node;
		}

		private static int Compare(object x, object y, params SortDirection[] directions) => Compare(null, x, y, directions);

		private static int Compare(ICustomSort customSort, object x, object y, SortDirection[] directions)
		{
			var sort = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(SortInfoType));
			for (var i = 0; i < directions.Length; i++)
				sort.Add(Activator.CreateInstance(SortInfoType, "Id" + i, i, directions[i]));
			var comparer = Activator.CreateInstance(ComparerType, new object[] { customSort });
			return (int)ComparerType.GetMethod("Compare").Invoke(comparer, new[] { sort, x, y });
		}

		/// <summary>
		/// Values that are neither value types nor strings sort like empty ones.
		/// </summary>
		[Fact]
		public void EmptyValuesSortFirstAndValuesByTheirOwnOrder()
		{
			Assert.True(Key(null).CompareTo(Key(5)) < 0);
			Assert.True(Key("b").CompareTo(Key(null)) > 0);
			Assert.Equal(0, Key(new Version(1, 0)).CompareTo(Key(null)));
			Assert.True(Key(2.5).CompareTo(Key(10.0)) < 0);
		}

		[Fact]
		public void TheFirstDifferingLevelDecidesInItsDirection()
		{
			var a = Row(1200, "A");
			var b = Row(1200, "B");
			var c = Row(100, "C");

			Assert.True(Compare(a, b, SortDirection.Descending, SortDirection.Ascending) < 0);
			Assert.True(Compare(a, c, SortDirection.Descending, SortDirection.Ascending) < 0);
			Assert.True(Compare(a, c, SortDirection.Ascending, SortDirection.Ascending) > 0);
			Assert.Equal(0, Compare(a, Row(1200, "A"), SortDirection.Descending, SortDirection.Ascending));
		}

		private sealed class DefaultSort : ICustomSort
		{
			public int Compare(Row row1, Row row2, string fieldId, object value1, object value2, int defaultResult) => defaultResult;
		}

		/// <summary>
		/// A row may still hold values of a level that has left the sort list; with a custom sort
		/// set, such a level is not compared.
		/// </summary>
		[Fact]
		public void ACustomSortSeesOnlyTheLevelsOfTheSortList()
		{
			Assert.Equal(0, Compare(new DefaultSort(), Row(1200, "A"), Row(1200, "B"), new[] { SortDirection.Ascending }));
		}
	}
}
