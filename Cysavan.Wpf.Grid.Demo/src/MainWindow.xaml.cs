using System;
using System.Windows;
using System.Windows.Controls;
using Cysavan.Wpf.Grid.Demo.Internal;

namespace Cysavan.Wpf.Grid.Demo
{
	/// <summary>
	/// Lists the examples by group, filters them by name and shows the chosen one with its
	/// description.
	/// </summary>
	public partial class MainWindow : Window
	{
		public MainWindow()
		{
			InitializeComponent();
			Search(string.Empty);
			examples.ItemsSource = Internal.Examples.ExampleGroups;
		}

		private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
		{
			Search(search.Text);
		}

		/// <summary>
		/// An example stays visible when its name holds the text, case ignored; empty text shows
		/// them all.
		/// </summary>
		private static void Search(string text)
		{
			foreach (var group in Internal.Examples.ExampleGroups)
			{
				foreach (var example in group.Examples)
				{
					example.IsSelected = example.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
				}
			}
		}

		/// <summary>
		/// Choosing an example replaces the shown screen with a new one; the previous screen is
		/// disposed when it is disposable, which stops its timers and threads.
		/// </summary>
		private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			var example = e.NewValue as Example;
			if (example == null)
			{
				return;
			}

			var previous = host.Content as IDisposable;
			host.Content = null;
			if (previous != null)
			{
				previous.Dispose();
			}

			description.Text = example.Description;
			host.Content = example.CreateControl();
		}
	}
}
