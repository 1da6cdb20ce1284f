/*
 * Carries one background paint request for the grid: the clip area, graphics, renderer and the
 * original WinForms paint event, plus a Handled flag that handlers set.
 */
using System;
using System.Drawing;
using Cysavan.Net.Exceptions;
using Ui = Cysavan.Net.Ui;
using DDesign = System.Drawing.Design;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
   public sealed class PaintBackgroundEventArgs : EventArgs
   {
      internal PaintBackgroundEventArgs(Rectangle clipBounds, Grid grid, Graphics graphics, IRender render, PaintEventArgs originalEvents)
      {
         this.clipBounds = clipBounds;
         this.grid = grid;
         this.graphics = graphics;
         this.render = render;
         this.originalEvents = originalEvents;
      }

      private readonly Rectangle clipBounds;
      private readonly Graphics graphics;
      private readonly Grid grid;
      private readonly IRender render;
      private bool handled;
      private readonly PaintEventArgs originalEvents;

      public Rectangle ClipBounds
      {
         get
         {
            return this.clipBounds;
         }
      }

      public Grid Grid
      {
         get { return this.grid; }
      }

      public Graphics Graphics
      {
         get
         {
            return this.graphics;
         }
      }

      public IRender Render
      {
         get
         {
            return this.render;
         }
      }

      /// <summary>
      /// A handler sets this to report that it painted the background itself.
      /// </summary>
      public bool Handled
      {
         get
         {
            return this.handled;
         }
         set
         {
            this.handled = value;
         }
      }

      /// <summary>
      /// Runs the grid's own background painting with the original paint event, letting a handler
      /// draw the default first and then add to it.
      /// </summary>
      public void PaintAll()
      {
         this.grid.DoPaintBackground(this.originalEvents);
      }
   }
}
