namespace Cysavan.Net.Tests.Wpf
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using Cysavan.Wpf.Data;
	using Xunit;

	/// <summary>
	/// The WPF grid's ThreadSafeBindingList, as the WPF programs use it: the benchmark's log and the
	/// demo's share and value collections are filled and changed from worker threads while a grid
	/// is bound to them.
	/// </summary>
	public class ThreadSafeBindingListTests
	{
		private sealed class Quote : INotifyPropertyChanged
		{
			private double _price;

			public event PropertyChangedEventHandler PropertyChanged;

			public double Price
			{
				get { return _price; }
				set
				{
					_price = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Price"));
				}
			}
		}

		[Fact]
		public void ItemsAddedFromSeveralThreadsAllArriveEachWithOneItemAddedEvent()
		{
			var list = new ThreadSafeBindingList<int>();
			var added = 0;
			list.ListChanged += (sender, e) =>
			{
				if (e.ListChangedType == ListChangedType.ItemAdded)
					Interlocked.Increment(ref added);
			};

			Parallel.For(0, 8, thread =>
			{
				for (var i = 0; i < 500; i++)
					list.Add(thread * 1000 + i);
			});

			Assert.Equal(4000, list.Count);
			Assert.Equal(4000, added);
			Assert.Equal(4000, list.Distinct().Count());
		}

		[Fact]
		public async Task ListChangedIsRaisedOutsideTheListsLock()
		{
			// A grid bound to the list hands each change to its GUI thread and waits there; that
			// thread reads the list meanwhile. Raised under the lock, this would never finish.
			var list = new ThreadSafeBindingList<string>();
			var readFromOtherThread = -1;
			list.ListChanged += (sender, e) =>
			{
				var reader = Task.Run(() => readFromOtherThread = list.Count);
				Assert.True(reader.Wait(TimeSpan.FromSeconds(5)), "the list stayed locked while its event ran");
			};

			var add = Task.Run(() => list.Add("message"));

			Assert.Same(add, await Task.WhenAny(add, Task.Delay(TimeSpan.FromSeconds(10))));
			await add;
			Assert.Equal(1, readFromOtherThread);
		}

		[Fact]
		public void TheListCanBeEnumeratedWhileItemsAreAdded()
		{
			var list = new ThreadSafeBindingList<int> { 1, 2 };
			var seen = new List<int>();

			foreach (var item in list)
			{
				seen.Add(item);
				list.Add(item + 10);
			}

			Assert.Equal(new[] { 1, 2 }, seen);
			Assert.Equal(4, list.Count);
		}

		[Fact]
		public void AnItemsOwnPropertyChangesAreNotRepeatedAsListEvents()
		{
			// The grid's rows follow their items' PropertyChanged themselves; an ItemChanged from
			// the list on top would update each row twice.
			var quote = new Quote();
			var list = new ThreadSafeBindingList<Quote> { quote };
			var events = new List<ListChangedEventArgs>();
			list.ListChanged += (sender, e) => events.Add(e);

			quote.Price = 22.96;

			Assert.Empty(events);
		}
	}
}
