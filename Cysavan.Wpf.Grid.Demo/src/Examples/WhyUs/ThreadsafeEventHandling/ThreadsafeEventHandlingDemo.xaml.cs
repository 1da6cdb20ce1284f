/*
 * Shows a grid whose data is changed from background threads. The constructor fills a collection
 * with 20 objects, binds it to the grid and sorts it on two columns. Each button handler queues
 * work on the thread pool that adds an item, removes a random item, or changes one random property
 * of a random item. Every change is made under a lock on the collection, so the CollectionChanged
 * and property-change notifications are raised on pool threads, not on the UI thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Grid.Demo.Internal;

namespace Cysavan.Wpf.Grid.Demo.Examples.WhyUs.ThreadsafeEventHandling
{
	using Random = System.Random;

	[Example("Why us?", "Threadsafe event handling", "Description_WhyUsThreadsafeEventHandling")]
	public partial class ThreadsafeEventHandlingDemo
	{
		private readonly ObservableCollection<CustomDataObject> _collection = new ObservableCollection<CustomDataObject>();
		private static readonly Random Random = new Random();

		public ThreadsafeEventHandlingDemo()
		{
			InitializeComponent();

			for (int i = 0; i < 20; i++)
			{
				_collection.Add(new CustomDataObject());
			}

			grid.ItemsSource = _collection;

			grid.Headers[0]["Id0"].SortDirection = SortDirection.Ascending;
			grid.Headers[0]["Id3"].SortDirection = SortDirection.Descending;
		}

		private void OnAddItem(object sender, RoutedEventArgs e)
		{
			// The click handler returns at once, and the add happens later on a thread-pool
			// thread.
			ThreadPool.QueueUserWorkItem(o =>
											{
												lock (_collection)
												{
													_collection.Add(new CustomDataObject());
												}
											});
		}

		private void OnRemoveItem(object sender, RoutedEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(o =>
											{
												lock (_collection)
												{
													// The count is checked inside the lock because an
													// earlier queued removal may have emptied the list.
													// Without the check, Random.Next(0) returns 0 and
													// RemoveAt(0) throws on an empty list.
													if (_collection.Count > 0)
													{
														_collection.RemoveAt(Random.Next(_collection.Count));
													}
												}
											});
		}

		private void OnUpdateItem(object sender, RoutedEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(delegate
			{
				lock (_collection)
				{
					if (_collection.Count > 0)
					{
						var value = _collection[Random.Next(_collection.Count)];

						// Random.Next(7) yields 0 to 6, which maps one-to-one onto V0 to V6, so
						// each click changes exactly one property.
						switch (Random.Next(7))
						{
							case 0:
								value.V0 = Random.Next();
								break;
							case 1:
								value.V1 = Random.Next();
								break;
							case 2:
								value.V2 = Random.Next();
								break;
							case 3:
								value.V3 = Random.Next();
								break;
							case 4:
								value.V4 = Random.Next();
								break;
							case 5:
								value.V5 = Random.Next();
								break;
							case 6:
								value.V6 = Random.Next();
								break;
						}
					}
				}
			});
		}
	}
}
