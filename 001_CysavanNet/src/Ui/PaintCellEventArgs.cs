/*
 * Carries one cell paint request, with text, font, image, appearance and a PaintPart mask, and
 * paints the cell in separate layers that a handler can call one by one or all at once through
 * PaintAll. Most painting methods do nothing when measureOnly is set; in that mode PaintImage only
 * records the image width in imageMeasuredWidth. FinalAppearance blends focus, selection and
 * highlight colors into the base back color, and PaintBackground fills with that result. Text,
 * editor button and editor value painting share the same reserved widths, so the text rectangle
 * avoids the value strip and the edit button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DDesign = System.Drawing.Design;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Utils;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace Cysavan.Net.Ui
{

   public sealed class PaintCellEventArgs : EventArgs
   {
      /// <summary>
      /// Grid, cell, settings, appearance and graphics are fixed, while text, font, image,
      /// alignment, parts and renderer can be replaced by a handler before painting.
      /// </summary>
      internal PaintCellEventArgs(Grid grid, Cell cell, string text, System.Drawing.Font font, TextSettings textSettings, ContentAlignment textAlignment, System.Drawing.Image image,
         ImageSettings imageSettings, Appearance appearance, PaintPart parts, Rectangle clipBounds, IRender render, Graphics graphics, bool measureOnly)
      {
         this.grid = grid;
         this.cell = cell;
         this.text = text;
         this.font = font;
         this.textSettings = textSettings;
         this.textAlignment = textAlignment;
         this.image = image;
         this.imageSettings = imageSettings;
         this.appearance = appearance;
         this.parts = parts;
         this.clipBounds = clipBounds;
         this.render = render;
         this.graphics = graphics;
         this.measureOnly = measureOnly;
      }

      private readonly Cell cell;
      private readonly Rectangle clipBounds;
      private readonly Graphics graphics;
      private readonly Grid grid;
      private readonly ImageSettings imageSettings;
      private readonly TextSettings textSettings;
      private readonly Appearance appearance;
      /// <summary>
      /// When true, the paint methods draw nothing and the pass only collects measurements.
      /// </summary>
      private readonly bool measureOnly;
      private System.Drawing.Font font;
      private bool handled;
      private System.Drawing.Image image;
      private PaintPart parts;
      private IRender render;
      private string text;
      private ContentAlignment textAlignment;
      /// <summary>
      /// Written only by PaintImage in measure mode and read by other grid code.
      /// </summary>
      internal int imageMeasuredWidth;

      public Grid Grid
      {
         get
         {
            return this.grid;
         }
      }

      public Cell Cell
      {
         get { return cell; }
      }

      public string Text
      {
         get { return this.text; }
         set { this.text = value; }
      }

      public System.Drawing.Font Font
      {
         get
         {
            return this.font;
         }
         set
         {
            // A null font is rejected, although the font passed to the constructor may be null and
            // is then replaced by the renderer's default in PaintText.
            if (value == null) throw new ArgumentNullException();
            this.font = value;
         }
      }

      public TextSettings TextSettings
      {
         get { return this.textSettings; }
      }

      public ContentAlignment TextAlignment
      {
         get { return textAlignment; }
         set { textAlignment = value; }
      }

      public System.Drawing.Image Image
      {
         get
         {
            return this.image;
         }
         set
         {
            this.image = value;
         }
      }

      public ImageSettings ImageSettings
      {
         get
         {
            return imageSettings;
         }
      }

      public Appearance Appearance
      {
         get
         {
            return this.appearance;
         }
      }

      public PaintPart Parts
      {
         get
         {
            return this.parts;
         }
         set
         {
            this.parts = value;
         }
      }

      public Rectangle ClipBounds
      {
         get
         {
            return this.clipBounds;
         }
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
         get { return this.render; }
         set
         {
            if (value == null) throw new ArgumentNullException();
            this.render = value;
         }
      }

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
      /// Layers are painted in a fixed order, background first, then image, editor value, text,
      /// editor, selection, focus and tooltip marks, so later layers draw over earlier ones.
      /// </summary>
      public void PaintAll()
      {
         if ((this.parts & PaintPart.Background) != 0)
         {
            this.PaintBackground();
         }
         if ((this.parts & PaintPart.Image) != 0)
         {
            this.PaintImage();
         }
         if ((this.parts & PaintPart.EditorValue) != 0)
         {
            this.PaintEditorValue();
         }
         if ((this.parts & PaintPart.Text) != 0)
         {
            this.PaintText();
         }
         if ((this.parts & PaintPart.Editor) != 0)
         {
            this.PaintEditor();
         }
         if ((this.parts & PaintPart.Selection) != 0)
         {
            this.PaintSelection();
         }
         if ((this.parts & PaintPart.Focus) != 0)
         {
            this.PaintCellFocus();
         }
         if ((this.parts & PaintPart.TooltipCellFrame) != 0)
         {
            this.PaintTooltipCellFrame();
         }
         if ((this.parts & PaintPart.TooltipMessage) != 0)
         {
            this.PaintErrorMessageImage();
         }
      }

      public void PaintBackground()
      {
         if (!this.measureOnly)
         {
            // Fills the cell's virtual bounds with the blended appearance, clipped to clipBounds.
            this.render.Fill(this.FinalAppearance, this.cell.VirtualBounds, this.clipBounds, this.graphics);
         }
      }

      public void PaintSelection()
      {
         if (!this.measureOnly && this.cell.Row != null && this.cell.Row.Selected)
         {
            // Neighbours by visible index decide which edges get a frame line; a null neighbour
            // counts as unselected.
            Row prev = this.grid.Rows[this.cell.Row.VisibleIndex - 1];
            Row next = this.grid.Rows[this.cell.Row.VisibleIndex + 1];

            bool f1 = prev == null ? true : !prev.Selected;
            bool f2 = next == null ? true : !next.Selected;

            // For selected rows 3, 4 and 5, row 3 gets only a top line, row 4 none and row 5 only
            // a bottom line; a lone selected row gets both.
            BorderSide side = (BorderSide)(byte)((f1 ? BorderSide.Top : 0) | (f2 ? BorderSide.Bottom : 0));

            this.render.DrawFrame(Color.FromArgb(0xff, this.grid.Selection.Color), this.cell.VisibleBounds, ButtonBorderStyle.Solid, side, this.graphics);
         }
      }

      public void PaintCellFocus()
      {
         // A dotted frame is drawn only in cell focus mode, when both the cell's row and column
         // are focused.
         if (!this.measureOnly && this.cell != null && FocusMode.Cell.Equals(this.grid.FocusSettings.Mode) &&
             this.cell.row != null && this.cell.row.Focused &&
             this.cell.column != null && this.cell.column.Focused)
         {
            this.render.DrawFrame(Color.FromArgb(0xff, this.grid.FocusSettings.Color), this.cell.VirtualBounds, ButtonBorderStyle.Dotted, this.graphics);
         }
      }

      public void PaintTooltipCellFrame()
      {
         // The private tooltip field is checked first so that no tooltip object is touched when
         // none exists yet.
         if (this.grid.impl._tooltips != null && 
             this.grid.Tooltips.CellFrameEnabled &&
             this.grid.Tooltips.CurrentCell != null &&
             this.cell.Equals(this.grid.Tooltips.CurrentCell) &&
             this.grid.Tooltips.IsTooltipVisible())
         {
            this.render.DrawFrame(this.grid.Tooltips.CellFrameColor, this.cell.VirtualBounds, ButtonBorderStyle.Solid, this.graphics);
         }
      }

      public void PaintErrorMessageImage()
      {
         if (!String.IsNullOrEmpty(cell.TooltipMessage) && grid.Tooltips.CellMessageImageEnabled)
         {
            Image image = grid.Tooltips.CellMessageImage;
            if (image != null && image.Width > 0 && image.Height > 0)
            {
               Rectangle cellBounds = cell.VirtualBounds;
               // TopLeft and any unlisted alignment keep the cell's top-left corner; for example a
               // 16-pixel image in a 100-pixel cell with TopCenter sits at X plus 42.
               switch (grid.Tooltips.CellMessageImageAlignment)
               {
                  case ContentAlignment.TopCenter:
                     cellBounds.X = cellBounds.X + (cellBounds.Width - image.Width) / 2;
                     break;
                  case ContentAlignment.TopRight:
                     cellBounds.X = cellBounds.Right - image.Width;
                     break;
                  case ContentAlignment.MiddleLeft:
                     cellBounds.Y = cellBounds.Y + (cellBounds.Height - image.Height) / 2;
                     break;
                  case ContentAlignment.MiddleCenter:
                     cellBounds.Y = cellBounds.Y + (cellBounds.Height - image.Height) / 2;
                     cellBounds.X = cellBounds.X + (cellBounds.Width - image.Width) / 2;
                     break;
                  case ContentAlignment.MiddleRight:
                     cellBounds.Y = cellBounds.Y + (cellBounds.Height - image.Height) / 2;
                     cellBounds.X = cellBounds.Right - image.Width;
                     break;
                  case ContentAlignment.BottomLeft:
                     cellBounds.Y = cellBounds.Bottom - image.Height;
                     break;
                  case ContentAlignment.BottomCenter:
                     cellBounds.Y = cellBounds.Bottom - image.Height;
                     cellBounds.X = cellBounds.X + (cellBounds.Width - image.Width) / 2;
                     break;
                  case ContentAlignment.BottomRight:
                     cellBounds.Y = cellBounds.Bottom - image.Height;
                     cellBounds.X = cellBounds.Right - image.Width;
                     break;
               }
               // The target rectangle is shrunk to the image's own size, so the image is drawn
               // unscaled at the computed corner.
               cellBounds.Height = image.Height;
               cellBounds.Width = image.Width;
               // Fresh settings with no padding, centred and stretch NotSet are used so the cell's
               // own image settings do not affect this image.
               ImageSettings settings = new ImageSettings();
               settings.Padding = new Padding();
               settings.Alignment = ContentAlignment.MiddleCenter;
               settings.Stretch = ImageStretch.NotSet;
               
               this.render.DrawImage(image, settings, cellBounds, this.graphics);
            }
         }
      }

      ///<summary>
      ///</summary>
      ///<exception cref="InvalidOperationException"></exception>
      public void PaintImage()
      {
         if (!this.measureOnly)
         {
            if (this.image != null && this.image.Width > 0 && this.image.Height > 0)
            {
               Rectangle rect = PaintHelper.MeasureHeaderCaptionIconBounds(this.image, this.cell.VirtualBounds, this.ImageSettings);
               if (rect.Width > 0 && rect.Height > 0)
               {
                  this.render.DrawImage(this.image, this.ImageSettings, rect, this.graphics);
               }
            }
         }
         else
         {
            // In measure mode a null image leaves the previously measured width unchanged.
            this.imageMeasuredWidth = image != null ? image.Width : imageMeasuredWidth;
         }
      }

      public void PaintText()
      {
         if (!this.measureOnly)
         {
            Rectangle textRect = this.cell.VirtualBounds;
            // The text rectangle is derived from the cell bounds minus the space the image takes
            // under the current image settings.
            textRect = PaintHelper.MeasureHeaderCaptionTextBounds(this.imageSettings, this.image, textRect);

            this.PaintText(this.text, textRect);
         }
      }

      public void PaintText(string textToPaint, Rectangle rect)
      {
         // Nothing is drawn without text settings or for null or empty text; the brush and format
         // are disposed after drawing.
         if (this.textSettings != null && !String.IsNullOrEmpty(textToPaint))
         {
            using (Brush textBrush = new SolidBrush(this.appearance.ForeColor))
            {
               using (StringFormat stringFormat = new StringFormat())
               {
                  stringFormat.Alignment = PaintHelper.ContentToStringAlignment(this.textAlignment);
                  stringFormat.LineAlignment = PaintHelper.ContentToStringLineAlignment(this.textAlignment);
                  // Right-to-left, vertical direction and no-wrap flags are combined from the text
                  // settings into one flag value.
                  stringFormat.FormatFlags = (this.textSettings.RightToLeft ? StringFormatFlags.DirectionRightToLeft : 0) |
                     (this.textSettings.VerticalOrientation ? StringFormatFlags.DirectionVertical : 0) |
                     (!this.textSettings.Wrapping ? StringFormatFlags.NoWrap : 0);
                  stringFormat.Trimming = this.textSettings.Trimming;

                  //Adjust drawing rectangle by padding
                  rect.X += this.textSettings.Padding.Left;
                  // Vertical is top plus bottom, so a 100x20 rectangle with padding 2 on every
                  // side becomes 96x16 moved by 2,2.
                  rect.Y += this.textSettings.Padding.Top;
                  rect.Width -= this.textSettings.Padding.Horizontal;
                  rect.Height -= this.textSettings.Padding.Vertical;

                  //If font was not configured then use grid font
                  if (font == null) font = this.render.DefaultFont;

                  //Get editor paint value support
                  UITypeEditor editor = this.Cell.Editor;
                  // Leaves room for the value strip that PaintEditorValue draws at the left edge
                  // of the cell.
                  if (editor != null && editor.GetPaintValueSupported())
                  {
                     rect.X += Preferences.Grid.EditorPaintValueWidth;
                     rect.Width -= Preferences.Grid.EditorPaintValueWidth;
                  }

                  //Get editor edti button width when cell is editing
                  if ((this.parts & PaintPart.Editor) != 0 && editor != null)
                  {
                     // Modal and drop-down editors get a button at the right edge, as in
                     // PaintEditor, so the text width is reduced by the same scroll bar width.
                     switch (editor.GetEditStyle())
                     {
                        case UITypeEditorEditStyle.Modal:
                        case UITypeEditorEditStyle.DropDown:
                           rect.Width -= SystemInformation.VerticalScrollBarWidth;
                           break;
                     }
                  }

                  // When padding and reserved strips use up the whole rectangle, the text is
                  // skipped instead of drawn into an empty or negative area.
                  if (rect.Width > 0 && rect.Height > 0)
                  {
                     this.render.DrawText(textToPaint, this.font, textBrush, rect, stringFormat, this.Graphics);
                  }
               }
            }
         }
      }

      public void PaintEditor()
      {
         if (!this.measureOnly && this.grid.EditInPlace.Enabled &&
            this.cell.Editable && !this.grid.impl.MouseManager.IsColumnDragging)
         {
            // The button is as wide as a vertical scroll bar but never wider than the cell; a
            // 17-pixel button in a cell from X 100, 80 wide starts at X 163.
            int buttonWidth = SystemInformation.VerticalScrollBarWidth;
            buttonWidth = Math.Min(buttonWidth, this.cell.VirtualBounds.Width);
            Rectangle buttonRect = this.cell.VirtualBounds;
            buttonRect.X = buttonRect.Right - buttonWidth;
            buttonRect.Width = buttonWidth;

            UITypeEditor editor = this.cell.Editor;
            if (editor != null)
            {

               UITypeEditorEditStyle style = editor.GetEditStyle();
               switch (style)
               {
                  case UITypeEditorEditStyle.DropDown:
                     ControlPaint.DrawComboButton(this.graphics, buttonRect, ButtonState.Normal);
                     break;

                  case UITypeEditorEditStyle.Modal:
                     ControlPaint.DrawButton(this.graphics, buttonRect, ButtonState.Normal);
                     using (StringFormat sf = new StringFormat())
                     {
                        sf.Alignment = StringAlignment.Center;
                        sf.LineAlignment = StringAlignment.Center;
                        this.graphics.DrawString("...", this.render.DefaultFont, SystemBrushes.InfoText, buttonRect, sf);
                     }
                     break;
               }
            }

            if (grid.EditInPlace.HotFrameEnabled)
            {
               // The hot frame marks the cell being edited, or, while nothing is being edited, the
               // hot cell under the mouse cursor.
               if ((this.grid.impl.editingCell == null && 
                  this.grid.impl.MouseManager.GetHotCell() != null &&
                  this.cell.VisibleBounds.Contains(this.grid.PointToClient(Cursor.Position)) &&
                  this.cell.Equals(this.grid.impl.MouseManager.GetHotCell())) || this.cell.Equals(this.grid.impl.editingCell))
               {
                  this.render.DrawFrame(this.grid.EditInPlace.HotFrameColor, this.cell.VisibleBounds, ButtonBorderStyle.Solid, this.graphics);
               }
            }
         }
      }

      public void PaintEditorValue()
      {
         if (!this.measureOnly)
         {
            UITypeEditor editor = this.cell.Editor;
            if (editor != null && editor.GetPaintValueSupported())
            {
               Rectangle rect = this.cell.VirtualBounds;
               // The value strip sits one pixel inside the cell's top-left corner, is
               // EditorPaintValueWidth wide and two pixels shorter than the cell.
               rect = new Rectangle(rect.X + 1, rect.Y + 1, Preferences.Grid.EditorPaintValueWidth, rect.Height - 2);
               editor.PaintValue(this.cell.Value, this.graphics, rect);
               // The strip is shrunk by one because DrawRectangle draws the outline one pixel
               // beyond the given width and height.
               rect.Width -= 1;
               rect.Height -= 1;
               this.graphics.DrawRectangle(SystemPens.WindowText, rect);
            }
         }
      }

      public Appearance FinalAppearance
      {
         get
         {
            // Starting from the base back color, each active state adds one blend, so a focused
            // and selected cell gets the focus color and then the selection color blended in.
            Color finalColor = this.appearance.BackColor;
            if (this.cell.Row != null && (this.parts & PaintPart.Focus) != 0 && this.cell.Row.Focused)
            {
               if (FocusMode.Row.Equals(this.grid.FocusSettings.Mode))
               {
                  finalColor = PaintHelper.AlphaBlend(finalColor, this.grid.FocusSettings.Color);
               }
               else if (this.cell.column != null && this.cell.column.Focused)
               {
                  finalColor = PaintHelper.AlphaBlend(finalColor, this.grid.FocusSettings.Color);
               }

               // The add-data row tint is applied only inside the focused-row branch, so such a
               // row is tinted only while it has focus and the Focus part is requested.
               if (this.cell.row != null && this.cell.row.node.IsAddDataRow)
               {
                 finalColor = PaintHelper.AlphaBlend(finalColor, Color.FromArgb(50, Color.Red)); 
               }
            }
            if (this.cell.Row != null && (this.parts & PaintPart.Selection) != 0 && this.cell.Row.Selected)
            {
               finalColor = PaintHelper.AlphaBlend(finalColor, this.grid.Selection.Color);
            }
            // Highlighting is applied only while the cell has remaining highlight time and belongs
            // to both a row and a column.
            if ((this.parts & PaintPart.Highlighting) != 0)
            {
               var time = this.cell.RemainingHighlightTime;
               if (time.TotalMilliseconds > 0 && this.cell.row != null && this.cell.column != null)
               {
                  finalColor = PaintHelper.AlphaBlend(finalColor, this.cell.HighlightColor);
               }
            }

            // Without a gradient, or when both gradient colors are equal, the end color simply
            // repeats the blended start color.
            Color finalGradientEnd = finalColor;
            if (this.appearance.GradientEnabled && !Equals(this.appearance.BackColor, this.appearance.GradientEndBackColor))
            {
               finalGradientEnd = this.appearance.GradientEndBackColor;
               if (this.cell.Row != null && (this.parts & PaintPart.Focus) != 0 && this.cell.Row.Focused)
               {
                  if (FocusMode.Row.Equals(this.grid.FocusSettings.Mode))
                  {
                     finalGradientEnd = PaintHelper.AlphaBlend(finalGradientEnd, this.grid.FocusSettings.Color);
                  }
                  else if (this.cell.column != null && this.cell.column.Focused)
                  {
                     finalGradientEnd = PaintHelper.AlphaBlend(finalGradientEnd, this.grid.FocusSettings.Color);
                  }
               }
               if (this.cell.Row != null && (this.parts & PaintPart.Selection) != 0 && this.cell.Row.Selected)
               {
                  finalGradientEnd = PaintHelper.AlphaBlend(finalGradientEnd, this.grid.Selection.Color);
               }
               if ((this.parts & PaintPart.Highlighting) != 0)
               {
                  if (this.cell.RemainingHighlightTime.TotalMilliseconds > 0.0)
                  {
                     finalGradientEnd = PaintHelper.AlphaBlend(finalGradientEnd, this.cell.HighlightColor);
                  }
               }
            }

            // A new Appearance is returned each time, so the cell's original appearance is never
            // changed by the blending.
            return new Appearance(this.appearance.ForeColor, finalColor, this.appearance.GradientEnabled, finalGradientEnd, this.appearance.GradientDirection);
         }
      }
   }
}
