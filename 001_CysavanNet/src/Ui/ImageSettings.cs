/*
 * Holds the padding, alignment and stretch mode used to place an image, with virtual properties
 * that subclasses can override.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
   public class ImageSettings
   {
      public ImageSettings() 
      {
      }

      /// <summary>
      /// Copies through the source's virtual getters, so an overriding source passes on its
      /// overridden values; a null source throws.
      /// </summary>
      public ImageSettings(ImageSettings settings)
      {
         this.alignment = settings.Alignment;
         this.padding = settings.Padding;
         this.stretch = settings.Stretch;
      }

      public virtual Padding Padding
      {
         get { return padding; }
         set { padding = value; }
      }

      public virtual ContentAlignment Alignment
      {
         get { return alignment; }
         set { alignment = value; }
      }

      public virtual ImageStretch Stretch
      {
         get { return stretch; }
         set { stretch = value; }
      }

      private Padding padding;
      private ContentAlignment alignment;
      private ImageStretch stretch;
   }
}
