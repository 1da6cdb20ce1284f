/*
 * Holds one record of seven values, each exposed as a property tagged with a Field id from "Id1"
 * to "Id7". A Random passed to the constructor seeds the two booleans, the alignment, the integer
 * and the colour; the font and date are fixed. Each setter stores a new value and raises
 * PropertyChanged, naming the changed field by its Field id.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Cysavan.Net.Data;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Examples.Features.StandardEditors {
    public class DataObject : INotifyPropertyChanged {

        private bool boolValue1;
        private bool boolValue2;
        private Color color1;
        private ContentAlignment contentAlignement;
        private Font font;
        private int intValue1;
        private DateTime dateTime;

        /// <summary>
        /// With a null Random no field is set: the booleans stay false, the integer and alignment
        /// stay 0, the colour is Color.Empty, the font is null and the date is DateTime.MinValue.
        /// </summary>
        public DataObject(Random r) {
            if(r != null) {
                // Each Next call draws a fresh number, so the two booleans are independent; an
                // even draw gives true.
                boolValue1 = r.Next() % 2 == 0;
                boolValue2 = r.Next() % 2 == 0;

                Array contentAlignementArray = Enum.GetValues(typeof(ContentAlignment));
                // The remainder is a valid index into the enum's values; for example, a draw of 20
                // over 9 values gives index 2, the third entry that GetValues returns.
                contentAlignement = (ContentAlignment) 
                    contentAlignementArray.GetValue(r.Next() % contentAlignementArray.Length);

                intValue1 = r.Next();
                // Each channel is reduced to 0..255, and the three-argument FromArgb makes the
                // colour fully opaque.
                color1 = Color.FromArgb(r.Next()%256, r.Next()%256, r.Next()%256);
                font = SystemFonts.CaptionFont;

                dateTime = DateTime.Today;
            }
        }

        /// <summary>
        /// The event carries the Field id "Id1", not the property name, and is raised only when the
        /// value actually changes.
        /// </summary>
        [Field("Id1")]
        public bool BoolValue1 {
            get { return boolValue1; }
            set { 
                if(boolValue1 != value) {
                    boolValue1 = value;
                    if(PropertyChanged != null) {
                        PropertyChanged(this, new PropertyChangedEventArgs("Id1"));
                    }
                }
            }
        }

        [Field("Id2")]
        public bool BoolValue2 {
            get { return boolValue2; }
            set { 
                if(boolValue2 != value) {
                    boolValue2 = value;
                    if(PropertyChanged != null) {
                        PropertyChanged(this, new PropertyChangedEventArgs("Id2"));
                    }
                }
            }
        }

        [Field("Id3")]
        public ContentAlignment ContentAlignement {
            get { return contentAlignement; }
            set { 
                if(!contentAlignement.Equals(value)) {
                    contentAlignement = value;
                    if(PropertyChanged != null) {
                        PropertyChanged(this, new PropertyChangedEventArgs("Id3"));
                    }
                }
            }
        }

        [Field("Id4")]
        public int IntValue1 {
            get { return intValue1; }
            set { 
                if(intValue1 != value) {
                    intValue1 = value;
                    if(PropertyChanged != null) {
                        PropertyChanged(this, new PropertyChangedEventArgs("Id4"));
                    }
                }
            }
        }

        [Field("Id5")]
        public Color Color {
            get { return color1; }
            set { 
                if(!color1.Equals(value)) {
                    color1 = value;
                    if(PropertyChanged != null) {
                        PropertyChanged(this, new PropertyChangedEventArgs("Id5"));
                    }
                }
            }
        }

        [Field("Id6")]
        public Font Font {
            get { return font; }
            set { 
                // The static object.Equals accepts null on either side, so assigning or replacing
                // a null font does not throw.
                if(!Equals(font, value)) {
                    font = value;
                    if(PropertyChanged != null) {
                        PropertyChanged(this, new PropertyChangedEventArgs("Id6"));
                    }
                }
            }
        }

        [Field("Id7")]
        public DateTime DateTime {
            get { return dateTime; }
            set { 
                if(!dateTime.Equals(value)) {
                    dateTime = value;
                    if(PropertyChanged != null) {
                        PropertyChanged(this, new PropertyChangedEventArgs("Id7"));
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
