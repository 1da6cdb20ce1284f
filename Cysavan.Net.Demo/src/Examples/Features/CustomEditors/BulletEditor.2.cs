using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Cysavan.Net.Demo.Properties;
using Cysavan.Net.Editors;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.CustomEditors
{
  /// <summary>
  /// Bullet editor
  /// </summary>
  public class BulletEditor : UITypeEditorEx
  {
    #region Public methods

    /// <summary>
    /// Gets a value indicating whether this editor supports the PaintCell method.
    /// </summary>
    /// <returns></returns>
    public override bool GetPaintCellSupported()
    {
      return true;
    }

    /// <summary>
    /// Paints the cell.
    /// </summary>
    /// <param name="e">PaintCellEventArgs object</param>
    public override void PaintCell(PaintCellEventArgs e)
    {
      // The text is cleared so that PaintAll draws the background without the value. Handled stops
      // default painting.
      e.Text = string.Empty;
      e.PaintAll();
      e.Handled = true;

      Rectangle bounds = e.Cell.VirtualBounds;
      // Centres five image-wide slots: a 100 px cell with 16 px images gives dx = (100 - 80) / 2 =
      // 10. In a narrower cell dx is negative and is clamped to 0.
      int dx = (bounds.Width - 5 * Resources.star_grey.Width) / 2;

      bounds.X += System.Math.Max(0, dx);
      bounds.Width = Resources.star_grey.Width;

      

      for (int i = 0; i < 5; i++)
      {
        Image image = null;
        switch (i)
        {
          case 0:
            image = Resources.bullet_ball_glass_grey;
            break;
          case 1:
            image = Resources.bullet_ball_glass_green;
            break;
          case 2:
            image = Resources.bullet_ball_glass_blue;
            break;
          case 3:
            image = Resources.bullet_ball_glass_yellow;
            break;
          case 4:
            image = Resources.bullet_ball_glass_red;
            break;
        }

        if (image != null)
        {
          Rectangle destRect = bounds;
          // The selected bullet is drawn at full size and the others are inset 4 px per side.
          // Equals compares boxed values, so only an int 0–4 selects a bullet.
          if (!Equals(i, e.Cell.Value))
          {
            destRect.Inflate(-4, -4);
          }


          e.Graphics.DrawImage(image, destRect, new Rectangle(new Point(), image.Size), GraphicsUnit.Pixel);
          bounds.X += bounds.Width;
        }
      }

      base.PaintCell(e);
    }

    /// <summary>
    /// Edits the specified cell.
    /// </summary>
    /// <param name="service">Service</param>
    /// <param name="cell">Cell to edit</param>
    /// <param name="reason">
    /// Reason to start editing
    /// </param>
    /// <returns>
    /// Reason to stop editing or <see cref="F:Cysavan.Net.Editors.StopEditReason.None">StopEditReason.None</see>
    /// if the cell should continue it's editing
    /// </returns>
    public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
    {
      StopEditReason result = StopEditReason.None;

      // Only a left mouse click sets a value. Any other reason returns None.
      if (!ReferenceEquals(cell.Row, null) && Equals(StartEditReason.LButtonClick, reason))
      {
        Point point = cell.Row.Grid.PointToClient(Cursor.Position);
        Rectangle bounds = cell.VirtualBounds;
        // Must match the layout in PaintCell, or clicks map to the wrong bullet.
        int dx = (bounds.Width - 5 * Resources.star_grey.Width) / 2;
        bounds.X += System.Math.Max(0, dx);
        int width = Resources.star_grey.Width;

        if (bounds.Contains(point) && width > 0)
        {
          // Slot index: a point 45 px past the first slot with 16 px images gives 45 / 16 = 2, the
          // blue bullet. The width check avoids division by zero.
          cell.Value = (point.X - bounds.X) / width;
          cell.Invalidate();
        }

        // Ends editing at once, because the value is already set.
        result = StopEditReason.EditCanceling;
      }
      
      return result;
    }

    /// <summary>
    /// Gets the editing style of the System.Drawing.Design.UITypeEditor.EditValue(System.Drawing.Design.UITypeEditor)
    /// method.
    /// </summary>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/>
    /// that can be used to gain additional context information. </param>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.None;
    }
    
    /// <summary>
    /// Determines whether the cell that activates the editor can get the focus.
    /// </summary>
    /// <returns><see langword="True" /> if cell is navigable. Otherwise, <see langword="false"/></returns>
    public override bool Navigable
    {
      get
      {
        // Cells using this editor never take focus.
        return false;
      }
    }

    #endregion
  }
}
