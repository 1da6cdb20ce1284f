/*
 * Builds one randomly filled row object for the custom-editors grid, with five properties bound to
 * columns by Field id, three using custom editors and one a custom format. A null Random skips all
 * filling, leaving each number at 0 and the color at Color.Empty.
 */
using System;
using Cysavan.Net.Data;
using Cysavan.Net.Editors;
using Cysavan.Net.Demo.Examples.Features.SharedData;
using Cysavan.Net.Demo.Examples.Performance.MemoryConsumption;
using System.ComponentModel;
using Cysavan.Net.Formats;
using System.Drawing.Design;
using System.Collections.Generic;
using System.Drawing;

namespace Cysavan.Net.Demo.Examples.Features.CustomEditors
{
	// --
	public class DataObject
	{
		// --
		private Color color;
		private int plusMinusValue;
		private int rating;
		private int trackValue;
		private int intValue;

		// --
		public DataObject(Random r)
		{
			if (r != null)
			{
				// Random.Next is never negative, so each modulo gives a range from 0: rating 0..4,
				// track 0..10, plus-minus 0..999, and IntValue 0..4, which matches the five
				// bullets BulletEditor draws.
				rating = r.Next() % 5;
				trackValue = r.Next() % 11;
				plusMinusValue = r.Next() % 1000;
				intValue = r.Next() % 5;

				KnownColor[] colors = (KnownColor[])Enum.GetValues(typeof(KnownColor));
				List<Color> l = new List<Color>();

				foreach (KnownColor kColor in colors)
				{
					Color color = Color.FromKnownColor(kColor);
					if (!color.IsEmpty && !color.IsSystemColor)
					{
						l.Add(color);
					}
				}

				// This sets the field, not the loop's local; alpha 255 makes the picked color
				// opaque, even if Transparent was picked.
				color = Color.FromArgb(255, l[r.Next() % l.Count]);
			}
		}

		// --
		[Field("rating")]
		public int Rating
		{
			get { return rating; }
			set { rating = value; }
		}

		// --
		[Field("trackbar")]
		public int TrackValue
		{
			get { return trackValue; }
			set { trackValue = value; }
		}
		
		// --
		[Editor(typeof(PlusMinusEditor), typeof(UITypeEditor))]
		[Field("plusminus")]
		public int PlusMibusValue
		{
			get { return plusMinusValue; }
			set { plusMinusValue = value; }
		}

		// --
		[Field("color")]
		[Format(typeof(CustomColorFormat))]
		public Color Color
		{
			get { return color; }
			set { color = value; }
		}

		// --
		[Field("bullet")]
		[Editor(typeof(BulletEditor), typeof(UITypeEditor))]
		public int IntValue
		{
			get { return intValue; }
			set { intValue = value; }
		}

	}
}
