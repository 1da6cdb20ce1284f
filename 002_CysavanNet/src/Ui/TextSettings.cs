using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
    /// <summary>Provides the capability of customizing a text painting.</summary>
    [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=9.0.8.0,Culture=neutral,PublicKeyToken=4427dced42249680")]
    public class TextSettings
    {
        /// <summary>
        /// Trimming and padding are kept as separate fields, while the three boolean options share
        /// the textStyle bit set. The defaults are zero trimming, no style bits and empty padding.
        /// </summary>
        private StringTrimming trimming;
        private TextStyle textStyle;
        private Padding padding = Padding.Empty;

        /// <summary>Initializes a new instance of <see cref="TextSettings"/> class.</summary>
        public TextSettings()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="TextSettings"/> class by cloning an existing instance.
        /// </summary>
        /// <param name="settings"><see cref="TextSettings"/> to clone.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="settings"/> is null.</exception>
        public TextSettings(TextSettings settings)
        {
            // A null source is rejected up front, because the copy below dereferences it.
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            // Padding and Trimming are read through their virtual getters. The style bits are
            // copied straight from the field, so one copy carries all three boolean options
            // together, whatever a derived class does in their getters.
            padding = settings.Padding;
            trimming = settings.Trimming;
            textStyle = settings.textStyle;
        }

        /// <summary>An amount of space to insert between the text and its margin.</summary>
        [Description("An amount of space to insert between the text and its margin")]
        public virtual Padding Padding
        {
            get
            {
                return padding;
            }

            set
            {
                padding = value;
            }
        }

        /// <summary>Value indicating how to trim characters from a string that does not completely fit into a layout shape.</summary>
        [Description("Value indicating how to trim characters from a string that does not completely fit into a layout shape")]
        public virtual StringTrimming Trimming
        {
            get
            {
                return trimming;
            }

            set
            {
                trimming = value;
            }
        }

        /// <summary>Specifies whether a text can be wrapped.</summary>
        [Description("Specifies whether a text can be wrapped")]
        public virtual bool Wrapping
        {
            get
            {
                // Wrapping, RightToLeft and VerticalOrientation each own one TextStyle bit.
                // Setting one of them leaves the other two unchanged.
                return (textStyle & TextStyle.Wrapping) != 0;
            }

            set
            {
                if (value)
                {
                    textStyle |= TextStyle.Wrapping;
                }
                else
                {
                    // Clearing uses the complement mask, so only this bit is removed and the other
                    // style bits stay as they are.
                    textStyle &= ~TextStyle.Wrapping;
                }
            }
        }

        /// <summary>Specifies whether the text direction is from right to left.</summary>
        [Description("Specifies whether the text direction is from right to left")]
        public virtual bool RightToLeft
        {
            get
            {
                return (textStyle & TextStyle.RightToLeft) != 0;
            }

            set
            {
                if (value)
                {
                    textStyle |= TextStyle.RightToLeft;
                }
                else
                {
                    textStyle &= ~TextStyle.RightToLeft;
                }
            }
        }

        /// <summary>Specifies whether the text is orientated vertically.</summary>
        [Description("Specifies whether the text is orientated vertically")]
        public virtual bool VerticalOrientation
        {
            get
            {
                return (textStyle & TextStyle.VerticalOrientation) != 0;
            }

            set
            {
                if (value)
                {
                    textStyle |= TextStyle.VerticalOrientation;
                }
                else
                {
                    textStyle &= ~TextStyle.VerticalOrientation;
                }
            }
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            TextSettings settings = obj as TextSettings;
            // Equality compares the five public values through their getters, not the fields. A
            // derived class that overrides a getter changes what counts as equal.
            return settings != null && Equals(Padding, settings.Padding) && Equals(Trimming, settings.Trimming) &&
                   Equals(Wrapping, settings.Wrapping) && Equals(RightToLeft, settings.RightToLeft) && Equals(VerticalOrientation, settings.VerticalOrientation);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash combines the same five values as Equals, so settings that are equal always
            // hash alike. Multiplying by 397 makes the result depend on the order of the fields.
            // The int multiplication wraps silently on overflow in the default unchecked context.
            int hash = Padding.GetHashCode();
            hash = (hash * 397) ^ Trimming.GetHashCode();
            hash = (hash * 397) ^ Wrapping.GetHashCode();
            hash = (hash * 397) ^ RightToLeft.GetHashCode();
            hash = (hash * 397) ^ VerticalOrientation.GetHashCode();
            return hash;
        }
    }
}
