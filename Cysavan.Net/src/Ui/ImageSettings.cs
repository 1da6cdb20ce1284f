/*
 * Holds the padding, alignment and stretch mode used to place an image, and compares and hashes by
 * value so two instances with the same three settings are interchangeable. The copy constructor
 * reads through the public virtual properties, so a subclass that overrides them decides what gets
 * copied.
 */
namespace Cysavan.Net.Ui
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]
    public class ImageSettings
    {
        #region Fields

        /// <summary>
        /// Alignment starts at MiddleCenter, while padding and stretch start at their type
        /// defaults.
        /// </summary>
        private ContentAlignment _alignment = ContentAlignment.MiddleCenter;
        private Padding _padding;
        private ImageStretch _stretch;

        #endregion Fields

        #region Constructors

        public ImageSettings()
        {
        }

        /// <summary>
        /// The source must not be null, because its properties are read without a check.
        /// </summary>
        public ImageSettings(ImageSettings settings)
        {
            _alignment = settings.Alignment;
            _padding = settings.Padding;
            _stretch = settings.Stretch;
        }

        #endregion Constructors

        #region Properties

        [Description("An amount of space to insert between the image and its margin")]
        public virtual Padding Padding
        {
            get { return _padding; }
            set { _padding = value; }
        }

        [Description("Alignment of the image on the drawing surface")]
        public virtual ContentAlignment Alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }

        [Description("Specifies the layout for the image")]
        public virtual ImageStretch Stretch
        {
            get { return _stretch; }
            set { _stretch = value; }
        }

        #endregion Properties

        /// <summary>
        /// The "as" cast means an instance of a subclass can compare equal to a base instance with
        /// the same settings.
        /// </summary>
        public override bool Equals(object obj)
        {
            var settings = obj as ImageSettings;
            return settings != null &&
                   Equals(Alignment, settings.Alignment) &&
                   Equals(Padding, settings.Padding) &&
                   Equals(Stretch, settings.Stretch);
        }

        /// <summary>
        /// Multiplication binds tighter than XOR, so each step is (result * 397) ^ next. It uses
        /// the same three properties as Equals, so equal instances hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var result = Padding.GetHashCode();
            result = result * 397 ^ Alignment.GetHashCode();
            result = result * 397 ^ Stretch.GetHashCode();
            return result;
        }
    }
}
