using System;

namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Provides data for the <see cref="Grid.ScrollChange"/> event.
	/// </summary>
	public sealed class ScrollChangeEventArgs : EventArgs
	{
		readonly int newPosition;
		readonly int oldPosition;
		readonly IScrollManager scrollManager;
		
		/// <summary>
		/// Creates new instance of the <see cref="ScrollChangeEventArgs"/> class.
		/// </summary>
		/// <param name="newPosition">New position of a scroll button.</param>
		/// <param name="oldPosition">Old position of a scroll button.</param>
		/// <param name="scrollManager">Scroll manager.</param>
		public ScrollChangeEventArgs(int newPosition, int oldPosition, IScrollManager scrollManager)
		{
			this.newPosition = newPosition;
			this.oldPosition = oldPosition;
			this.scrollManager = scrollManager;
		}

		/// <summary>
		/// Gets new position of a scroll button.
		/// </summary>
		public int NewPosition 
		{
			get { return newPosition; }
		}

		/// <summary>
		/// Gets old position of a scroll button.
		/// </summary>
		public int OldPosition 
		{
			get { return oldPosition; }
		}
		
		/// <summary>
		/// Gets the scroll manager that initiated the event.
		/// </summary>
		public IScrollManager ScrollManager 
		{ 
			get { return scrollManager; }
		}
	}
}
