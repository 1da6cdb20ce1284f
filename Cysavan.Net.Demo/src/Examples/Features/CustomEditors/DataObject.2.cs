/*
 * Holds five values that a grid binds by field name through the Field attribute. Two of them are
 * edited with custom UITypeEditors and the color is shown through a custom format. The constructor
 * fills every value at random when it is given a Random.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Cysavan.Net.Data;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Demo.Examples.Features.CustomEditors {
  public class DataObject {
    /// <summary>
    /// With a null Random, the ints stay 0 and the color stays Color.Empty.
    /// </summary>
    public DataObject(Random r) {
      if (r != null) {
        // Random.Next() is never negative, so % 5 gives 0 to 4, % 11 gives 0 to 10 and % 1000
        // gives 0 to 999.
        this.rating = r.Next() % 5;
        this.trackValue = r.Next() % 11;
        this.plusMinusValue = r.Next() % 1000;
        this.intValue = r.Next() % 5;

        var values = (KnownColor[])Enum.GetValues(typeof(KnownColor));

        List<Color> colors = new List<Color>();

        foreach (var value in values) {
          Color color = Color.FromKnownColor(value);

          // Dropping system colors leaves only fixed named colors to pick from.
          if (!color.IsEmpty && !color.IsSystemColor) {
            colors.Add(color);
          }
        }

        // An alpha of 255 makes the pick fully opaque, even when the named color is Transparent.
        color1 = Color.FromArgb(255, colors[r.Next() % colors.Count]);
      }
    }

    [Field("rating")]
    public int Rating {
      get { return rating; }
      set { rating = value; }
    }

    [Field("trackbar")]
    public int TrackValue {
      get { return trackValue; }
      set { trackValue = value; }
    }

    [Field("plusminus")]
    [Editor(typeof(PlusMinusEditor), typeof(UITypeEditor))]
    public int PlusMibusValue {
      get { return plusMinusValue; }
      set { plusMinusValue = value; }
    }

    [Format(typeof(CustomColorFormat))]
    [Field("color")]
    public Color Color {
      get { return color1; }
      set { color1 = value; }
    }

    [Editor(typeof(BulletEditor), typeof(UITypeEditor))]
    [Field("bullet")]
    public int IntValue {
      get { return intValue; }
      set { intValue = value; }
    }

    #region Fields (5)

    private Color color1;
    private int plusMinusValue;
    private int rating;
    private int trackValue;
    private int intValue;

    #endregion Fields 
  }
}
