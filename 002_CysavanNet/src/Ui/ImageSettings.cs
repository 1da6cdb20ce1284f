using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Represents the image settings for a element.
	/// </summary>
	[TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=9.0.8.0,Culture=neutral,PublicKeyToken=4427dced42249680")]
	public class ImageSettings
	{
		#region fields

		private ContentAlignment _alignment = ContentAlignment.MiddleCenter;
		private Padding _padding;
		private ImageStretch _stretch;

		#endregion

		#region Constructors

		/// <summary>
		/// Initialize a new instance of the ImageSettings class
		/// </summary>
		public ImageSettings()
		{
		}

		/// <summary>
		/// Initialize a new instance of the ImageSettings class
		/// </summary>
		/// <param name="settings">The instance of ImageSettings to clone</param>
		public ImageSettings(ImageSettings settings)
		{
			// The source must not be null; the three values are copied field by field.
			_alignment = settings.Alignment;
			_padding = settings.Padding;
			_stretch = settings.Stretch;
		}

		#endregion

		#region Public Property

		/// <summary>
		/// Gets or sets the padding setting for the image.
		/// </summary>
		[Description("An amount of space to insert between the image and its margin")]
		public virtual Padding Padding
		{
			get { return _padding; }
			set { _padding = value; }
		}

		/// <summary>
		/// Gets or sets the image alignment
		/// </summary>
		[Description("Alignment of the image on the drawing surface")]
		public virtual ContentAlignment Alignment
		{
			get { return _alignment; }
			set { _alignment = value; }
		}

		/// <summary>
		/// Gets or sets the image stretch setting.
		/// </summary>
		[Description("Specifies the layout for the image")]
		public virtual ImageStretch Stretch
		{
			get { return _stretch; }
			set { _stretch = value; }
		}

		#endregion

		#region Base class overrides

		/// <summary>
		/// Compares a specified object to the current instance of ImageSettings
		/// </summary>
		/// <param name="obj">The object instance to compare with the current ImageSettings instance</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			ImageSettings other = obj as ImageSettings;
			// Two settings are equal when alignment, padding and stretch all match, which keeps
			// Equals in step with GetHashCode.
			return (other != null
					&& Object.Equals(Alignment, other.Alignment)
					&& Object.Equals(Padding, other.Padding)
					&& Object.Equals(Stretch, other.Stretch));
		}

		/// <summary>
		/// Returns a int value with this current instance of ImageSettings
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Multiplying by the prime 397 spreads the three values; unchecked lets the product
			// wrap instead of throwing on overflow.
			unchecked
			{
				int hash = Padding.GetHashCode();
				hash = (hash * 397) ^ Alignment.GetHashCode();
				hash = (hash * 397) ^ Stretch.GetHashCode();
				return hash;
			}
		}

		#endregion
	}
}
