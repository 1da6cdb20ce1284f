namespace Cysavan.Net.Tests.Library
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Linq;
	using System.Reflection;
	using System.Threading.Tasks;
	using Cysavan.Net.Data;
	using Cysavan.Net.Editors;
	using Cysavan.Net.Formats;
	using Cysavan.Net.Ui;
	using Xunit;

	public class Stock : INotifyPropertyChanged
	{
		private int _volume;

		[Field("Ticker")]
		public string Name { get; set; }

		[Format("D3", "#", "")]
		public int Volume { get => _volume; set { _volume = value; Raise(nameof(Volume)); } }

		[ReadOnly(true)]
		public decimal Price { get; set; }

		[HierarchicalField]
		public IList<Stock> Trades { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public void Raise(string property) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
	}

	public class DescribedStock : CustomTypeDescriptor, INotifyPropertyChanged
	{
		private PropertyChangedEventHandler _propertyChanged;

		public string Name { get; set; }

		public event PropertyChangedEventHandler PropertyChanged { add => _propertyChanged += value; remove => _propertyChanged -= value; }

		public int Listeners() => _propertyChanged?.GetInvocationList().Length ?? 0;

		public override PropertyDescriptorCollection GetProperties() => TypeDescriptor.GetProperties(GetType());
	}

	public class Owner
	{
		private Holding _holding;
		private int _holdingReads;

		[CompositeField]
		public Holding Holding
		{
			get
			{
				if (++_holdingReads > 50) throw new InvalidOperationException("Holding read more than 50 times");
				return _holding;
			}
			set => _holding = value;
		}
	}

	public class Holding
	{
		public string Account { get; set; }

		[CompositeField]
		public Owner Owner { get; set; }
	}

	public class DataBindingTests
	{
		[Fact]
		public void RowsShowBoundObjectsByFieldIdFormatAndHierarchy()
		{
			var grid = new GridContext(GridContext.NewHeader("Ticker", "Volume"), GridContext.NewHeader("Ticker"));
			var stock = new Stock { Name = "ABC", Volume = 42, Trades = new List<Stock> { new Stock { Name = "t1" }, new Stock { Name = "t2" } } };

			var row = grid.Rows.Add(stock);

			Assert.Equal("ABC", row["Ticker"].Text);
			Assert.Equal("#042", row["Volume"].Text);
			Assert.Equal(new[] { "t1", "t2" }, row.Children.Select(child => child["Ticker"].Text));
		}

		[Theory]
		[InlineData("Volume", "Volume")]
		[InlineData("Elsewhere", "Elsewhere")]
		[InlineData("", null)]
		public void PropertyChangedBecomesFieldChanged(string property, string fieldId)
		{
			var stock = new Stock();
			var accessor = new DataObjectAccessor(stock);
			var changes = new List<FieldChangedEventArgs>();
			accessor.FieldChanged += (sender, e) => changes.Add(e);

			stock.Raise(property);

			Assert.Equal(fieldId, Assert.Single(changes).Field?.Id);
		}

		[Fact]
		public void DataRowFieldsReadByNameOrIndexAndUnknownNamesGiveNull()
		{
			var table = new DataTable();
			table.Columns.Add("Ticker", typeof(string));
			table.Columns.Add("Volume", typeof(int));
			var dataRow = table.Rows.Add("ABC", 7);
			var row = new GridContext(GridContext.NewHeader("Ticker", "Missing")).Rows.Add(dataRow);
			var accessor = new DataRowAccessor(dataRow);

			Assert.Equal("ABC", row["Ticker"].Text);
			Assert.Null(row["Missing"].Value);
			Assert.Equal(7, accessor[1].Value);
			accessor["Volume"].Value = 9;
			Assert.Equal(9, dataRow["Volume"]);
		}

		[Fact]
		public void HeaderFromDataRowTakesTheTableColumnNames()
		{
			var table = new DataTable();
			table.Columns.Add("Ticker", typeof(string));
			table.Columns.Add("Volume", typeof(int));
			var dataRow = table.Rows.Add("ABC", 7);

			var header = Header.FromDataAccessor(new DataRowAccessor(dataRow));
			var row = new GridContext(header).Rows.Add(dataRow);

			Assert.Equal(new[] { "Ticker", "Volume" }, header.Select(column => column.Id));
			Assert.Equal(new[] { "Ticker", "Volume" }, header.Select(column => column.Name));
			Assert.Equal("ABC", row["Ticker"].Text);
		}

		[Fact]
		public void ListFieldsAreReachedByIndexOnly()
		{
			var grid = new GridContext(GridContext.NewHeader("First", "Second"));
			var row = grid.Rows.Add(new ArrayList { "a", 2 });

			Assert.Equal("2", row["Second"].Text);
			Assert.Null(new ListDataAccessor(new[] { 1 })[1]);
			Assert.Throws<NotSupportedException>(() => new ListDataAccessor(new[] { 1 })["First"]);
		}

		[Fact]
		public void ReadOnlyFieldsRefuseWrites()
		{
			var price = new DataObjectAccessor(new Stock { Price = 5m })["Price"];
			var list = new ListDataAccessor(new ReadOnlyCollection<int>(new[] { 1 }));

			price.Value = 7m;
			Assert.Equal(5m, price.Value);
			Assert.Throws<NotSupportedException>(() => list[0].Value = 2);
		}

		[Fact]
		public void DictionaryFieldsAreItsStringKeys()
		{
			var values = new Hashtable { { "Ticker", "ABC" } };
			var accessor = new DictionaryDataAccessor(values);

			Assert.Equal("ABC", accessor["Ticker"].Value);
			Assert.Null(accessor["Missing"]);
			values.Remove("Ticker");
			Assert.Null(accessor[0]);
			Assert.Throws<ArgumentException>(() => new DictionaryDataAccessor(new Hashtable { { 1, "one" } }));
		}

		[Fact]
		public void UnboundValuesAddFieldsOnWriteAndNotifyOnlyRealChanges()
		{
			var accessor = new UnboundValueAccessor();
			var changes = 0;
			accessor.FieldChanged += (sender, e) => changes++;

			accessor["Ticker"].Value = "ABC";
			accessor["Ticker"].Value = "ABC";
			accessor["Volume"].Value = 3;

			Assert.Equal(2, accessor.Count);
			Assert.Equal(2, changes);
			Assert.Equal("ABC", accessor[0].Value);
			Assert.Null(accessor["Missing"].Value);
		}

		[Fact]
		public void TrackBarPaintsCellsBoundToOtherNumberTypes()
		{
			var grid = new GridContext(GridContext.NewHeader("Volume"));
			var accessor = new UnboundValueAccessor();
			accessor["Volume"].Value = 42L;
			var cell = grid.Rows.Add(accessor)["Volume"];
			using (var bitmap = new Bitmap(100, 20))
			using (var graphics = Graphics.FromImage(bitmap))
			{
				var paint = (PaintCellEventArgs)Activator.CreateInstance(typeof(PaintCellEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null,
					new object[] { null, cell, "42", SystemFonts.DefaultFont, null, ContentAlignment.MiddleLeft, null, null, null, (PaintPart)0, Rectangle.Empty, null, graphics, false, Color.Empty, Color.Empty }, null);

				new TrackBarEditor(0, 100).PaintCell(paint);

				Assert.True(paint.Handled);
			}
		}

		[Fact]
		public void BoundThreadSafeListAddsAndRemovesRows()
		{
			var grid = new GridContext(GridContext.NewHeader("Ticker"));
			var list = new ThreadSafeBindingList<Stock> { new Stock { Name = "A" } };
			grid.Root.DataSource = list;

			list.Add(new Stock { Name = "B" });
			list.RemoveAt(0);

			Assert.Equal(new[] { "B" }, grid.Rows.Select(row => row["Ticker"].Text));
		}

		[Fact]
		public void ThreadSafeListRaisesEventsAsItselfAndNotForItemChanges()
		{
			var quiet = new ThreadSafeBindingList<Stock> { new Stock() };
			var events = new List<(object Sender, ListChangedType Type)>();
			quiet.ListChanged += (sender, e) => events.Add((sender, e.ListChangedType));

			quiet[0].Volume = 5;
			quiet.Add(new Stock());

			Assert.Equal(new[] { ((object)quiet, ListChangedType.ItemAdded) }, events);
		}

		[Fact]
		public void ThreadSafeListCanBeEnumeratedWhileItemsAreAdded()
		{
			var list = new ThreadSafeBindingList<Stock> { new Stock { Name = "A" }, new Stock { Name = "B" } };
			var seen = new List<string>();

			foreach (var stock in list)
			{
				seen.Add(stock.Name);
				list.Add(new Stock { Name = stock.Name + "2" });
			}

			Assert.Equal(new[] { "A", "B" }, seen);
			Assert.Equal(4, list.Count);
		}

		[Fact]
		public void ThreadSafeListRaisesAllowEditResetOutsideItsLock()
		{
			var list = new ThreadSafeBindingList<Stock>();
			var readerFinished = false;
			list.ListChanged += (sender, e) =>
			{
				var reader = Task.Run(() => list.Count);
				readerFinished = reader.Wait(TimeSpan.FromSeconds(2));
			};

			list.AllowEdit = false;

			Assert.True(readerFinished, "the list stayed locked while its Reset event ran");
		}

		[Fact]
		public void UnknownFieldOfObjectsWhoseCompositesReferToEachOtherIsNull()
		{
			var owner = new Owner();
			owner.Holding = new Holding { Account = "123", Owner = owner };
			var accessor = (IDataAccessor)typeof(Grid).Assembly.GetType("Cysavan.Net.Internal.DataHelper").GetMethod("SelectAccessor", new[] { typeof(object) }).Invoke(null, new object[] { owner });

			Assert.Equal("123", accessor["Account"].Value);
			Assert.Null(accessor["Missing"]);
			Assert.Null(accessor[99]);
		}

		[Fact]
		public void RowBoundToObjectsWhoseCompositesReferToEachOtherShowsTheNestedField()
		{
			var owner = new Owner();
			owner.Holding = new Holding { Account = "123", Owner = owner };

			var row = new GridContext(GridContext.NewHeader("Account")).Rows.Add(owner);

			Assert.Equal("123", row["Account"].Text);
		}

		[Fact]
		public void LockingSyncRootHoldsOffWritesFromOtherThreads()
		{
			var list = new ThreadSafeBindingList<Stock>();
			Task add;

			lock (list.SyncRoot)
			{
				add = Task.Run(() => list.Add(new Stock { Name = "A" }));
				Assert.False(add.Wait(200));
			}

			Assert.True(add.Wait(5000));
			Assert.Equal("A", Assert.Single(list).Name);
		}

		[Fact]
		public void RemovedRowStopsListeningToItsCustomTypedObject()
		{
			var grid = new GridContext(GridContext.NewHeader("Name"));
			var stock = new DescribedStock { Name = "ABC" };
			var row = grid.Rows.Add(stock);
			Assert.Equal(1, stock.Listeners());

			row.Remove();

			Assert.Equal(0, stock.Listeners());
		}
	}
}
