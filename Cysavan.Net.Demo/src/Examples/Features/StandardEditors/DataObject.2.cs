/*
 * Holds seven values of different types for editing, each exposed as a property tagged with a
 * Field id from "Id1" to "Id7". The constructor fills them from a Random, and each setter raises
 * PropertyChanged only when the stored value actually changes.
 */
using System.ComponentModel;
using System.Drawing;

using Cysavan.Net.Data;


namespace Cysavan.Net.Demo.Examples.Features.StandardEditors {
	public class DataObject : INotifyPropertyChanged {
		private bool boolValue1;
		private bool boolValue2;
		private Color color1;
		private ContentAlignment contentAlignement;
		private Font font;
		private int intValue1;
		private System.DateTime dateTime;


		/// <summary>
		/// With a null Random no field is set, so they stay at their defaults: false, 0, an empty
		/// Color, a null Font and the default DateTime.
		/// </summary>
		public DataObject(System.Random r) {
			if (r != null) {
				// Next() is never negative, so the remainder is 0 or 1 and each flag is true about
				// half the time.
				boolValue1 = (r.Next() % 2 == 0);

				boolValue2 = (r.Next() % 2 == 0);

				// With n defined alignments, the index is Next() % n, always in range; for
				// example, if n is 9 and Next() returns 20, index 2 is chosen.
				var t1 = (ContentAlignment[]) System.Enum.GetValues(typeof (ContentAlignment));
				contentAlignement = t1[r.Next() % t1.Length];

				intValue1 = r.Next();

				// Each channel is 0 to 255; the three-argument FromArgb makes the colour fully
				// opaque.
				color1 = Color.FromArgb(r.Next() % 256,
				                        r.Next() % 256, r.Next()%256);

				font = SystemFonts.CaptionFont;

				dateTime = System.DateTime.Today;
			}
		}


		[Field("Id1")]
		public bool BoolValue1 {
			get { return boolValue1; }
			set {
				// The event carries the Field id "Id1", not the property name "BoolValue1", so
				// listeners must match on the id. Assigning the current value raises nothing.
				if (boolValue1 != value) {
					boolValue1 = value;
					if (PropertyChanged != null) {
						PropertyChanged(this, new PropertyChangedEventArgs("Id1"));
					}
				}
			}
		}


		[Field("Id2")]
		public bool BoolValue2 {
			get { return boolValue2; }
			set {
				if (boolValue2 != value) {
					boolValue2 = value;
					if (PropertyChanged != null) {
						PropertyChanged(this, new PropertyChangedEventArgs("Id2"));
					}
				}
			}
		}


		[Field("Id3")]
		public ContentAlignment ContentAlignement {
			get { return contentAlignement; }
			set {
				if (!contentAlignement.Equals(value)) {
					contentAlignement = value;
					if (PropertyChanged != null) {
						PropertyChanged(this, new PropertyChangedEventArgs("Id3"));
					}
				}
			}
		}


		[Field("Id4")]
		public int IntValue1 {
			get { return intValue1; }
			set {
				if (intValue1 != value) {
					intValue1 = value;
					if (PropertyChanged != null) {
						PropertyChanged(this, new PropertyChangedEventArgs("Id4"));
					}
				}
			}
		}


		[Field("Id5")]
		public Color Color {
			get { return color1; }
			set {
				if (!color1.Equals(value)) {
					color1 = value;
					if (PropertyChanged != null) {
						PropertyChanged(this, new PropertyChangedEventArgs("Id5"));
					}
				}
			}
		}


		[Field("Id6")]
		public Font Font {
			get { return font; }
			set {
				// The static Equals accepts a null on either side, so clearing or setting the font
				// from null does not throw.
				if (!Equals(font, value)) {
					font = value;
					if (PropertyChanged != null) {
						PropertyChanged(this, new PropertyChangedEventArgs("Id6"));
					}
				}
			}
		}


		[Field("Id7")]
		public System.DateTime DateTime {
			get { return dateTime; }
			set {
				if (!dateTime.Equals(value)) {
					dateTime = value;
					if (PropertyChanged != null) {
						PropertyChanged(this, new PropertyChangedEventArgs("Id7"));
					}
				}
			}
		}

		#region MEMBERS

		/// <summary>
		/// INotifyPropertyChanged
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
	}
} //Cysavan.Net.Demo.Examples.Features.StandardEditors
