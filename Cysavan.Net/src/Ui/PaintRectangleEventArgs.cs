using System;
using System.Drawing;

namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Provides data for the <see cref="Grid.PaintRectangle"/> event
	/// </summary>
	public sealed class PaintRectangleEventArgs : EventArgs
	{
		private readonly Grid grid;
		private readonly Rectangle clipRectangle;
		private readonly Graphics graphics;

		private bool handled;

		/// <summary>
		/// Initializes a new instance of the PaintRectangleEventArgs class.
		/// </summary>
		/// <param name="grid">Handled grid instance</param>
		/// <param name="clipRectangle">Clipping area that needs to be repainted by parent container.</param>
		/// <param name="graphics">Graphics surface of parent container.</param>
		public PaintRectangleEventArgs(Grid grid, Rectangle clipRectangle, Graphics graphics)
		{
			// This constructor is public, so host code can raise the event with its own Graphics.
			this.grid = grid;
			this.clipRectangle = clipRectangle;
			this.graphics = graphics;
		}

		/// <summary>
		/// Gets the <see cref="Grid"/> being painted.
		/// </summary>
		public Grid Grid
		{
			get { return grid; }
		}

		/// <summary>
		/// Gets the clipping area that needs to be repainted by parent container.
		/// </summary>
		public Rectangle ClipRectangle
		{
			get { return clipRectangle; }
		}

		/// <summary>
		/// Gets the System.Drawing.Graphics used to paint <see cref="Grid"/>.
		/// </summary>
		public Graphics Graphics
		{
			get { return graphics; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether <see cref="Grid"/> should prevent drawing filling with BackColor.
		/// </summary>
		public bool Handled
		{
			get { return handled; }
			set { handled = value; }
		}

		/// <summary>
		/// Paints <see cref="Grid"/> part within <see cref="ClipRectangle"/> using <see cref="Graphics"/>.
		/// </summary>
		public void PaintAll()
		{
			// Repaints the grid area inside ClipRectangle on the supplied Graphics.
			grid._impl.PaintBounds(clipRectangle, graphics);
		}
	}
}
