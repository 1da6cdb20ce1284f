using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Provides text layout settings.
	/// </summary>
	[TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]
	public class TextSettings
	{
		Padding padding = Padding.Empty;
		StringTrimming trimming;
		TextStyle textStyle;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="TextSettings"/>.
		/// </summary>
		public TextSettings()
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="TextSettings"/>.
		/// </summary>
		/// <param name="settings">The settings to copy.</param>
		public TextSettings(TextSettings settings)
		{
			if (settings == null)
				throw new ArgumentNullException("settings");
			
			this.padding = settings.Padding;
			this.trimming = settings.Trimming;
			this.textStyle = settings.textStyle;
		}
		
		/// <summary>
		/// Gets or sets an amount of space to insert between the text and its margin.
		/// </summary>
		[Description("An amount of space to insert between the text and its margin")]
		public virtual Padding Padding 
		{
			get { return this.padding; }
			set { this.padding = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating how to trim characters from a string that does not completely fit into a layout shape in the grid control.
		/// </summary>
		[Description("Value indicating how to trim characters from a string that does not completely fit into a layout shape")]
		public virtual StringTrimming Trimming 
		{
			get { return this.trimming; }
			set { this.trimming = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether a text can be wrapped.
		/// </summary>
		[Description("Specifies whether a text can be wrapped")]
		public virtual bool Wrapping 
		{
			get { return (this.textStyle & TextStyle.Wrapped) != 0; }
			set 
			{ 
				if (value)
					this.textStyle |= TextStyle.Wrapped;
				else
					this.textStyle &= ~TextStyle.Wrapped;
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether the text direction is from right to left.
		/// </summary>
		[Description("Specifies whether the text direction is from right to left")]
		public virtual bool RightToLeft 
		{
			get { return (this.textStyle & TextStyle.RightToLeft) != 0; } 
			set 
			{ 
				if (value)
					this.textStyle |= TextStyle.RightToLeft;
				else
					this.textStyle &= ~TextStyle.RightToLeft;
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether the text is orientated vertically.
		/// </summary>
		[Description("Specifies whether the text is orientated vertically")]
		public virtual bool VerticalOrientation 
		{
			get { return (this.textStyle & TextStyle.VerticalOrientation) != 0; }
			set 
			{ 
				if (value)
					this.textStyle |= TextStyle.VerticalOrientation;
				else
					this.textStyle &= ~TextStyle.VerticalOrientation;
			}
		}								
		
		public override bool Equals(object obj)
		{
			TextSettings info = obj as TextSettings;
			
			return info != null && (
				Object.Equals(Padding, info.Padding) &&
				Object.Equals(Trimming, info.Trimming) &&
				Object.Equals(Wrapping, info.Wrapping) &&
				Object.Equals(RightToLeft, info.RightToLeft) &&
				Object.Equals(VerticalOrientation, info.VerticalOrientation));
		}
		
		public override int GetHashCode()
		{
			var padding = this.Padding;			
			int hc = padding.GetHashCode();
			
			hc = (hc * 397) ^ this.Trimming.GetHashCode();
			hc = (hc * 397) ^ this.Wrapping.GetHashCode();
			hc = (hc * 397) ^ this.RightToLeft.GetHashCode();
			hc = (hc * 397) ^ this.VerticalOrientation.GetHashCode();
			
			return hc;
		}
	}
}
