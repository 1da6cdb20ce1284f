/*
 * Holds a top and bottom spacing pair and raises SpacingChanged whenever either side actually
 * changes. A shared Empty instance refuses changes, so it can be handed out freely. Its nested
 * TypeConverter writes the pair as the "Top: n, Bottom: m" text that ToString produces and parses
 * that text back. It also emits an InstanceDescriptor naming the (top, bottom) constructor for
 * designer code, in which ShouldSerializeTop and ShouldSerializeBottom leave out values that are
 * not positive.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Cysavan.Net.Ui
{
    [TypeConverter(typeof(VerticalSpacingTypeConverter))]
    public class VerticalSpacing
    {
        int _bottom;
        int _top;

        /// <summary>
        /// Shared zero instance. Both setters throw InvalidOperationException on it, so it never
        /// changes.
        /// </summary>
        static readonly VerticalSpacing _empty = new VerticalSpacing();

        public VerticalSpacing()
        {
        }

        /// <summary>
        /// Copies only the two values; handlers attached to SpacingChanged on the source are not
        /// carried over.
        /// </summary>
        public VerticalSpacing(VerticalSpacing spacing)
        {
            _bottom = spacing._bottom;
            _top = spacing._top;
        }

        public VerticalSpacing(int top, int bottom)
        {
            _bottom = bottom;
            _top = top;
        }

        /// <summary>
        /// Raised after Top or Bottom takes a new value; assigning the current value raises
        /// nothing.
        /// </summary>
        public event EventHandler<EventArgs> SpacingChanged;

        /// <summary>
        /// RefreshProperties.All makes the property grid re-read every property after a change, so
        /// the collapsed text stays current.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public int Top
        {
            get { return _top; }

            set
            {
                if (ReferenceEquals(this, _empty))
                    throw new InvalidOperationException();
                if (_top != value)
                {
                    _top = value;
                    if (SpacingChanged != null)
                        SpacingChanged.Invoke(this, EventArgs.Empty);
                }
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        public int Bottom
        {
            get { return _bottom; }

            set
            {
                if (ReferenceEquals(this, _empty))
                    throw new InvalidOperationException();
                if (_bottom != value)
                {
                    _bottom = value;
                    if (SpacingChanged != null)
                        SpacingChanged.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public static VerticalSpacing Empty
        {
            get { return _empty; }
        }

        public override string ToString()
        {
            return string.Format("Top: {0}, Bottom: {1}", _top, _bottom);
        }

        public bool Equals(VerticalSpacing verticalSpacing)
        {
            if (verticalSpacing._bottom != _bottom || verticalSpacing._top != _top)
                return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            // Only an exact VerticalSpacing can compare equal; an instance of a derived type
            // returns false.
            if (obj.GetType() != typeof(VerticalSpacing))
                return false;
            return Equals((VerticalSpacing)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked keeps the multiply wrapping even in a checked build. Example: Bottom 2
                // and Top 3 give (2*397) ^ 3 = 794 ^ 3 = 793.
                return (_bottom * 397) ^ _top;
            }
        }

        /// <summary>
        /// Designer code writes Top only when it is positive; zero and negative values are left
        /// out.
        /// </summary>
        private bool ShouldSerializeTop()
        {
            return Top > 0;
        }

        private bool ShouldSerializeBottom()
        {
            return Bottom > 0;
        }

        private class VerticalSpacingTypeConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                    return true;
                return base.CanConvertFrom(context, sourceType);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(string) || destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                    return true;
                return base.CanConvertTo(context, destinationType);
            }

            /// <summary>
            /// Parses text in the form ToString writes: exactly one comma, exactly one colon in
            /// each half, and whole numbers after the colons. The first half is read as Top and the
            /// second as Bottom, whatever the labels say, so "Top: 4, Bottom: 6" gives (4, 6). Text
            /// that does not fit, including an empty string, yields a new zero spacing instead of
            /// an error.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string)
                {
                    var s = value.ToString();
                    if (!string.IsNullOrEmpty(s))
                    {
                        var arr = s.Split(new[] { ',' });
                        if (arr.Length == 2)
                        {
                            var t = arr[0].Split(new[] { ':' });
                            var b = arr[1].Split(new[] { ':' });
                            if (t.Length == 2 && b.Length == 2)
                            {
                                try
                                {
                                    var ts = t[1].Trim();
                                    var bs = b[1].Trim();
                                    if (!string.IsNullOrEmpty(ts) && !string.IsNullOrEmpty(bs))
                                    {
                                        int top, bottom;
                                        if (int.TryParse(ts, out top) && int.TryParse(bs, out bottom))
                                            return new VerticalSpacing(top, bottom);
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    return new VerticalSpacing();
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                // Exact-type check; any other value goes to the base converter.
                if (value.GetType() == typeof(VerticalSpacing))
                {
                    if (destinationType == typeof(string))
                        return value.ToString();
                    if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                    {
                        VerticalSpacing vd = (VerticalSpacing)value;
                        // Values are passed as Top then Bottom to match the (int top, int bottom)
                        // constructor, so generated code rebuilds the same pair.
                        System.Collections.ICollection ic = new object[] { vd.Top, vd.Bottom };
                        Type[] types = new[] { typeof(int), typeof(int) };
                        System.Reflection.ConstructorInfo ci = typeof(VerticalSpacing).GetConstructor(types);
                        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci, ic);
                    }
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
