using System.Windows;

namespace Cysavan.Wpf.Internal
{
	/// <summary>
	/// Finds the nearest visual ancestor or descendant of type T.
	/// </summary>
	internal static class VisualTreeHelper<T> where T : DependencyObject
	{
		/// <summary>
		/// Walks up from the element's parent; null when no ancestor is a T.
		/// </summary>
		public static T GetParent(DependencyObject element)
		{
			return GetParent(element, int.MaxValue);
		}

		/// <summary>
		/// Walks up at most maxDepth parents.
		/// </summary>
		public static T GetParent(DependencyObject element, int maxDepth)
		{
			var parent = element != null ? System.Windows.Media.VisualTreeHelper.GetParent(element) : null;
			for (var i = 0; parent != null && i < maxDepth; i++)
			{
				var result = parent as T;
				if (result != null)
				{
					return result;
				}
				parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
			}
			return null;
		}

		/// <summary>
		/// Depth-first search of the descendants; the element itself is not considered.
		/// </summary>
		public static T GetFirstChild(DependencyObject element)
		{
			var count = System.Windows.Media.VisualTreeHelper.GetChildrenCount(element);
			for (var i = 0; i < count; i++)
			{
				var child = System.Windows.Media.VisualTreeHelper.GetChild(element, i);
				var result = child as T ?? GetFirstChild(child);
				if (result != null)
				{
					return result;
				}
			}
			return null;
		}
	}
}
