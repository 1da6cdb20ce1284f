using System;
using System.Drawing;
using System.Windows.Forms;

using Cysavan.Net.Data;
using Cysavan.Net.Internal;


using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;

using Padding = System.Windows.Forms.Padding;

namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Utility class used to manage <see cref="Appearance"/> objects
	/// </summary>
	public static class PaintHelper
	{
		/// <summary>
		/// Converts a <see cref="ContentAlignment"/> to 
		/// a horizontal <see cref="StringAlignment"/>
		/// </summary>
		/// <param name="alignment">A string alignment to convert</param>
		/// <param name="rtl">Sets whether to return right-aligned values rather than left-aligned values.</param>
		/// <returns>A horizontal <see cref="StringAlignment"/> value</returns>
		public static StringAlignment ContentToStringAlignment(ContentAlignment? alignment, bool rtl)
		{
			if (alignment == null || alignment == 0)
			{
				return StringAlignment.Center;
			}

			switch (alignment.Value)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					return rtl ? StringAlignment.Far : StringAlignment.Near;

				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					return StringAlignment.Center;

				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					return rtl ? StringAlignment.Near : StringAlignment.Far;

				default: throw new ArgumentException(DpfMessages.GetInvalidValue(), "alignment");
			}
		}

		/// <summary>
		/// Converts a <see cref="ContentAlignment"/> to 
		/// a vertical <see cref="StringAlignment"/>
		/// </summary>
		/// <param name="alignment">A string alignment to convert</param>
		/// <returns>A vertical <see cref="StringAlignment"/> value</returns>
		public static StringAlignment ContentToStringLineAlignment(ContentAlignment? alignment)
		{
			if (alignment == null || alignment == 0)
			{
				return StringAlignment.Center;
			}
			else
			{
				switch (alignment.Value)
				{
					case ContentAlignment.TopLeft:
					case ContentAlignment.TopCenter:
					case ContentAlignment.TopRight:
						return StringAlignment.Near;

					case ContentAlignment.MiddleLeft:
					case ContentAlignment.MiddleCenter:
					case ContentAlignment.MiddleRight:
						return StringAlignment.Center;

					case ContentAlignment.BottomLeft:
					case ContentAlignment.BottomCenter:
					case ContentAlignment.BottomRight:
						return StringAlignment.Far;

					default: throw new ArgumentException(DpfMessages.GetInvalidValue(), "alignment");
				}
			}			
		}

		/// <summary>
		/// Calculates an alpha blended color based 
		/// on the source color and the specified alpha color
		/// </summary>
		/// <param name="sourceColor">The color that alpha color will be appled on</param>
		/// <param name="alphaColor">The alpha color</param>
		/// <returns>An alplha blended color</returns>
		public static Color AlphaBlend(Color sourceColor, Color alphaColor)
		{
			var sR = alphaColor.R;
			var sG = alphaColor.G;
			var sB = alphaColor.B;
			var oR = sourceColor.R;
			var oG = sourceColor.G;
			var oB = sourceColor.B;

			var rr = (byte)(((sR * alphaColor.A) + ((255 - alphaColor.A) * oR)) / 255);
			var gg = (byte)(((sG * alphaColor.A) + ((255 - alphaColor.A) * oG)) / 255);
			var bb = (byte)(((sB * alphaColor.A) + ((255 - alphaColor.A) * oB)) / 255);

			return Color.FromArgb(sourceColor.A, rr, gg, bb);
		}

		/// <summary>
		/// Alpha blends the back colors of the appearance using the 
		/// specified alpha color
		/// </summary>
		/// <param name="appearance">An appearance to apply alpha blended color on</param>
		/// <param name="alphaColor">An alpha color</param>
		public static void AlphaBlend(Appearance appearance, Color alphaColor)
		{
			appearance.BackColor = AlphaBlend(appearance.BackColor, alphaColor);
			appearance.GradientEndBackColor = AlphaBlend(appearance.GradientEndBackColor, alphaColor);
		}

		/// <summary>
		/// Calculates a space required to render an interactive element in hierarchy component
		/// </summary>
		/// <param name="grid">The component holding the hierarchy the indent is being calculated for</param>
		/// <param name="level">Data level for which the indent should be calculated</param>
		/// <returns>Indentation for the specified level start from left edge</returns>
		public static int HierarchicalIndent(Grid grid, int level)
		{
			var indent = 0;

			if (grid != null)
			{
				var hier = grid.Hierarchy;

				switch (hier.ButtonBehaviour)
				{
					case ExpansionButtonBehaviour.HideWhenNoChildren:
					case ExpansionButtonBehaviour.ShowAlways:
					case ExpansionButtonBehaviour.ShowHover:
						indent += hier.ButtonWidth * (level + 1);
						break;
					case ExpansionButtonBehaviour.HideAlways:
						indent += hier.ButtonWidth * level;
						break;
					default: break;
				}

				indent += (grid.RowSelector.Visible) ? grid.RowSelector.Width : 0;
			}

			return indent;
		}

		/// <summary>
		/// Returns Size in Size.Empty if there is no image, and 
		/// actual image size otherwise.
		/// </summary>
		/// <param name="settings">Image settings</param>
		/// <param name="image">Image instance</param>
		/// <param name="bounds">A bounding rectangle</param>
		/// <param name="rtl">A value that specifies whether to use right to left layout.</param>
		/// <param name="location">Out. Calc. result. Image top left coordinates</param>
		/// <returns>Calculated image size</returns>
		public static Size ImageMetrics(ImageSettings settings, Image image, Rectangle bounds, bool rtl, out Point location)
		{
			location = Point.Empty;

			if (image != null && image.Width > 0 && image.Height > 0 && settings != null)
			{
				// apply mirroring to alignment
				var align = (rtl)	? RtlTranslateContent(settings.Alignment)
									: settings.Alignment;

				var bnd = bounds;
				
				var stretch	= settings.Stretch;

				var imgHeight = 0;
				var imgWidth = 0;

				switch (stretch)
				{
					case ImageStretch.Both:
						imgHeight = bounds.Height;
						imgWidth = bounds.Width;
						break;

					case ImageStretch.Vertical:
						imgHeight = bounds.Height;
						imgWidth = image.Width;
						break;
						
					case ImageStretch.Horizontal:
						imgWidth = bounds.Width;
						imgHeight = image.Height;
						break;
						
					case ImageStretch.NotSet:
						imgWidth = image.Width;
						imgHeight = image.Height;
						break;
						
					case ImageStretch.BestFit:

						if (image.Width * bounds.Height <= image.Height * bounds.Width)
						{
							imgHeight = bounds.Height; // image Y fixed to cell height
							imgWidth = (image.Width * bounds.Height) / image.Height; // resize X to ratio
						}
						else
						{
							imgWidth = bounds.Width; // image X fixed to cell width
							imgHeight = (image.Height * bounds.Width) / image.Width; // resize Y to ratio
						}

						break;
				}

				// no image piece greater than a cell
				imgWidth = Math.Min(imgWidth, bnd.Width);
				imgHeight = Math.Min(imgHeight, bnd.Height);

				location = bounds.Location;

				if (bounds.Height > imgHeight)
				{
					switch (align)
					{
						case ContentAlignment.TopLeft:
						case ContentAlignment.TopCenter:
						case ContentAlignment.TopRight:
							location.Y = bounds.Top;
							break;

						case ContentAlignment.MiddleLeft:
						case ContentAlignment.MiddleCenter:
						case ContentAlignment.MiddleRight:

							location.Y += (bounds.Height- imgHeight) / 2;
							break;

						case ContentAlignment.BottomLeft:
						case ContentAlignment.BottomCenter:
						case ContentAlignment.BottomRight:
							location.Y = bounds.Bottom - imgHeight;
							break;
					}
				}

				if (bounds.Width > imgWidth)
				{
					switch (align)
					{
						case ContentAlignment.TopLeft:
						case ContentAlignment.MiddleLeft:
						case ContentAlignment.BottomLeft:
							location.X = bounds.Left;
							break;

						case ContentAlignment.TopCenter:
						case ContentAlignment.MiddleCenter:
						case ContentAlignment.BottomCenter:
							location.X += (bounds.Width - imgWidth) / 2;
							break;

						case ContentAlignment.TopRight:
						case ContentAlignment.MiddleRight:
						case ContentAlignment.BottomRight:
							location.X = bounds.Right - imgWidth;
							break;
					}
				}
				return new Size(imgWidth, imgHeight);
			}

			return Size.Empty;
		}

		/// <summary>
		/// Calculates the part of the bounding rectangle that is available for rendering
		/// caption text of a grid header
		/// </summary>
		/// <param name="imageSettings">Header image settings instance</param>
		/// <param name="image">Image to calculate the metrics for</param>
		/// <param name="rect">Bounding rectangle that defines region occupied  by the header caption</param>
		/// <param name="rtl">A value that specifies whether to use right to left layout.</param>
		/// <returns>Bounding rectangle that defines the part of the <paramref name="rect"/></returns>
		public static Rectangle MeasureHeaderCaptionTextBounds(ImageSettings imageSettings, Image image, Rectangle rect, bool rtl)
		{
			var res = rect;

			if (imageSettings != null && image != null)
			{
				// apply mirroring to alignment
				var align =
					(rtl) ? RtlTranslateContent(imageSettings.Alignment)
								: imageSettings.Alignment;

				var icoBounds = MeasureHeaderCaptionIconBounds(image, rect,
					(rtl) ? new ProxyImageSettings(imageSettings) { Alignment = align } : imageSettings);

				// horizontal text
				if (!ImageStretch.Horizontal.Equals(imageSettings.Stretch)
					&& !ImageStretch.Both.Equals(imageSettings.Stretch))
				{
					switch (align)
					{
						case ContentAlignment.TopLeft:
						case ContentAlignment.MiddleLeft:
						case ContentAlignment.BottomLeft: // Left position
							
							res.Width = Math.Max(0, res.Width - icoBounds.Width);
							res.X = icoBounds.Right; break;

						case ContentAlignment.TopRight:
						case ContentAlignment.MiddleRight:
						case ContentAlignment.BottomRight: // Right position

							res.Width = Math.Max(0, icoBounds.X - res.X); break;
					}
				}
				
				// vertical text
				if (!ImageStretch.Vertical.Equals(imageSettings.Stretch)
					&& !ImageStretch.Both.Equals(imageSettings.Stretch))
				{
					switch (align)
					{
						case ContentAlignment.TopLeft:
						case ContentAlignment.TopCenter:
						case ContentAlignment.TopRight: // Top position
							
							res.Height = Math.Max(0, res.Height - icoBounds.Height);
							res.Y = icoBounds.Bottom; break;

						case ContentAlignment.BottomLeft:
						case ContentAlignment.BottomCenter:
						case ContentAlignment.BottomRight: // Bottom position

							res.Height = Math.Max(0, icoBounds.Y - res.Y); break;
					}
				}
			}

			return res;
		}

		public static Rectangle MeasureHeaderCaptionIconBounds(Image image, Rectangle bounds, ImageSettings imageSettings)
		{
			imageSettings = imageSettings ?? new ImageSettings();

			var res = bounds;

			if (image != null && image.Width > 0 && image.Height > 0)
			{
				var theBounds = res; 

				var padding = imageSettings.Padding;

				res.Width -= padding.Horizontal;
				res.Height -= padding.Vertical;
				
				res.X += padding.Left;
				res.Y += padding.Top;

				var stretch	= imageSettings.Stretch;

				var imgHeight = 0;
				var imgWidth = 0;

				switch (stretch)
				{
					case ImageStretch.Both:
						imgHeight = res.Height;
						imgWidth = res.Width;
						break;

					case ImageStretch.Vertical:
						imgHeight = res.Height;
						imgWidth = image.Width;
						break;

					case ImageStretch.Horizontal:
						imgWidth = res.Width;
						imgHeight = image.Height;
						break;

					case ImageStretch.NotSet:
						imgWidth = image.Width;
						imgHeight = image.Height;
						break;

					case ImageStretch.BestFit:

						if (image.Width * res.Height <= image.Height * res.Width)
						{
							imgHeight = res.Height; // image Y fixed to cell height
							imgWidth = (image.Width * res.Height) / image.Height; // resize X to ratio
						}
						else
						{
							imgWidth = res.Width; // image X fixed to cell width
							imgHeight = (image.Height * res.Width) / image.Width; // resize Y to ratio
						}

						break;
				}

				imgWidth += padding.Horizontal;
				imgHeight += padding.Vertical;

				// no image greater than a caption
				imgWidth = Math.Min(imgWidth, theBounds.Width);
				imgHeight = Math.Min(imgHeight, theBounds.Height);

				res = new Rectangle(res.X - padding.Left, res.Y - padding.Top, imgWidth, imgHeight);

				switch (imageSettings.Alignment)
				{
					case ContentAlignment.TopLeft:
					case ContentAlignment.MiddleLeft:
					case ContentAlignment.BottomLeft:
						break;

					case ContentAlignment.TopRight:
					case ContentAlignment.MiddleRight:
					case ContentAlignment.BottomRight:
						res.X = theBounds.Right - res.Width; break;

					case ContentAlignment.TopCenter:
					case ContentAlignment.MiddleCenter:
					case ContentAlignment.BottomCenter:
						res.X = res.X + (theBounds.Width - res.Width) / 2; break;
				}

				switch (imageSettings.Alignment)
				{
					case ContentAlignment.MiddleLeft:
					case ContentAlignment.MiddleCenter:
					case ContentAlignment.MiddleRight:
						{
							res.Y = res.Y + (theBounds.Height - res.Height) / 2;
							break;
						}

					case ContentAlignment.BottomLeft:
					case ContentAlignment.BottomCenter:
					case ContentAlignment.BottomRight:
						{
							res.Y = theBounds.Bottom - res.Height;
							break;
						}

				}
			}
			else
			{
				res.Width = 0; res.Height = 0; // no image requested
			}

			return res;
		}

		/// <summary>
		/// Converts <see cref="ContentAlignment"/> object to 
		/// a <see cref="HorizontalAlignment"/> object
		/// </summary>
		/// <param name="alignment">A <see cref="ContentAlignment"/> object to convert</param>
		/// <returns>A <see cref="HorizontalAlignment"/> object</returns>
		public static HorizontalAlignment TextAlignment(ContentAlignment alignment)
		{
			var textAlign = HorizontalAlignment.Center;
			
			switch (alignment)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					textAlign = HorizontalAlignment.Left; break;

				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					textAlign = HorizontalAlignment.Center; break;

				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					textAlign = HorizontalAlignment.Right; break;

				default: break;
			}

			return textAlign;
		}

		/// <summary>
		/// Automatically calculates the most probable alignment whether
		/// it is left, right or center for the specified type
		/// </summary>
		/// <param name="type">Defines a type that will be check against common alignment rules </param>
		/// <returns>Calculated alignment for the value type specified</returns>
		public static ContentAlignment AutoAlignment(Type type)
		{
			if (type != null)
			{
				if (typeof(string).Equals(type) || typeof(DateTime).Equals(type))
				{
					return ContentAlignment.MiddleLeft;
				}
				else if (typeof(byte).Equals(type)
					|| typeof(short).Equals(type)
					|| typeof(ushort).Equals(type)
					|| typeof(int).Equals(type)
					|| typeof(uint).Equals(type)
					|| typeof(long).Equals(type)
					|| typeof(ulong).Equals(type)
					|| typeof(int).Equals(type))
				{
					return ContentAlignment.MiddleRight;
				}
			}
			return ContentAlignment.MiddleCenter;
		}

		/// <summary>
		/// Calculates the alignment for the specified data field
		/// </summary>
		/// <param name="alignment">Alignment defined explicitly</param>
		/// <param name="field">A data field whose alignment is being calculated</param>
		/// <returns>An alignment that suites the best for the specified data field</returns>
		public static ContentAlignment AutoAlignment(ContentAlignment? alignment, IDataField field)
		{
			return alignment ?? AutoAlignment(field != null ? field.FieldType : null);
		}

		/// <summary>
		/// True if the cotrol and all its ancesters have RightToLeft 
		/// property set to <see cref="RightToLeft.Yes">Yes</see>
		/// </summary>
		/// <param name="control">Instance of a control</param>
		/// <returns>True or false</returns>
		internal static bool IsRightToLeft(Control control)
		{
			while (control != null)
			{
				var rightToLeft = control.RightToLeft;

				if (RightToLeft.Yes.Equals(rightToLeft))
				{
					return true;
				}
				else if (RightToLeft.No.Equals(rightToLeft))
				{
					return false;
				}

				control = control.Parent;
			}

			return false;
		}

		internal static ImageSettings RtlTranslateSettings(ImageSettings settings, Grid grid)
		{
			if (grid._impl.IsRightToLeft)
			{
				settings = new ProxyImageSettings(settings, null);
				
				if (settings.Padding.Left != settings.Padding.Right)
				{
					settings.Padding = new Padding(settings.Padding.Right, settings.Padding.Top, 
																settings.Padding.Left, settings.Padding.Bottom);
				}
				settings.Alignment = RtlTranslateContent(settings.Alignment);
			}

			return settings;
		}

		internal static ContentAlignment RtlTranslateContent(ContentAlignment align)
		{
			switch (align)
			{
				case ContentAlignment.TopLeft:
					return ContentAlignment.TopRight;
				case ContentAlignment.MiddleLeft:
					return ContentAlignment.MiddleRight;
				case ContentAlignment.BottomLeft:
					return ContentAlignment.BottomRight;
				case ContentAlignment.TopRight:
					return ContentAlignment.TopLeft;
				case ContentAlignment.MiddleRight:
					return ContentAlignment.MiddleLeft;
				case ContentAlignment.BottomRight:
					return ContentAlignment.BottomLeft;
			}

			return align;
		}

		internal static TextImageRelation RtlTranslateRelation(TextImageRelation textImageRelation)
		{
			switch (textImageRelation)
			{
				case TextImageRelation.ImageBeforeText:
					return TextImageRelation.TextBeforeImage;
				case TextImageRelation.TextBeforeImage:
					return TextImageRelation.ImageBeforeText;
			}

			return textImageRelation;
		}

		internal static Size GetTextSize(Size proposedSize, string text, Font font, TextFormatFlags textFormatFlags, bool vertical, bool useCompatibleTextRendering)
		{
			if (vertical)
			{
				proposedSize = FlipSize(proposedSize);
			}

			proposedSize = !string.IsNullOrEmpty(text) ? TextRenderer.MeasureText(text, font, proposedSize, textFormatFlags) : Size.Empty;

			if (vertical)
			{
				proposedSize = FlipSize(proposedSize);
			}

			return proposedSize;
		}

		internal static Rectangle Align(Size contentSize, Rectangle controlRc, ContentAlignment align)
		{
			switch (align)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					break;

				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					controlRc.X += controlRc.Width - contentSize.Width;
					break;
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					controlRc.X += (controlRc.Width - contentSize.Width) / 2;
					break;
			}

			controlRc.Width = contentSize.Width;

			switch (align)
			{
				case ContentAlignment.BottomLeft:
				case ContentAlignment.BottomCenter:
				case ContentAlignment.BottomRight:
					controlRc.Y += (controlRc.Height - contentSize.Height);
					break;

				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					controlRc.Y += (controlRc.Height - contentSize.Height) / 2;
					break;
			}

			controlRc.Height = contentSize.Height;

			return controlRc;
		}

		internal static bool IsOverlay(TextImageRelation relation, ContentAlignment imageAlign, bool opposite)
		{
			if (opposite)
			{
				relation = OppositeRelation(relation);
			}

			var bIsOverlay = true;

			switch (imageAlign)
			{
				case ContentAlignment.TopLeft:
					bIsOverlay =
					(relation == TextImageRelation.ImageBeforeText || relation == TextImageRelation.ImageAboveText);
					break;
				case ContentAlignment.TopCenter:
					bIsOverlay = (relation == TextImageRelation.ImageAboveText);
					break;
				case ContentAlignment.TopRight:
					bIsOverlay =
					(relation == TextImageRelation.TextBeforeImage || relation == TextImageRelation.ImageAboveText);
					break;
				case ContentAlignment.MiddleLeft:
					bIsOverlay = (relation == TextImageRelation.ImageBeforeText);
					break;
				case ContentAlignment.MiddleRight:
					bIsOverlay = (relation == TextImageRelation.TextBeforeImage);
					break;
				case ContentAlignment.BottomLeft:
					bIsOverlay =
					(relation == TextImageRelation.ImageBeforeText || relation == TextImageRelation.TextAboveImage);
					break;
				case ContentAlignment.BottomCenter:
					bIsOverlay = (relation == TextImageRelation.TextAboveImage);
					break;
				case ContentAlignment.BottomRight:
					bIsOverlay =
					(relation == TextImageRelation.TextBeforeImage || relation == TextImageRelation.TextAboveImage);
					break;
			}
			return !bIsOverlay;
		}


		internal static ContentAlignment AdjustAlignment(TextImageRelation relation, ContentAlignment align)
		{
			if (TextImageRelation.Overlay == relation)
				return align;

			switch (relation)
			{
				case TextImageRelation.ImageAboveText: // Image top, Text bottom
				case TextImageRelation.TextAboveImage: // Text top, Image bottom

					switch (align)
					{
						case ContentAlignment.TopLeft: // top left
						case ContentAlignment.TopCenter: // top center
						case ContentAlignment.TopRight: // top right

							return ContentAlignment.TopCenter; // top center

						case ContentAlignment.BottomLeft: // bottom left
						case ContentAlignment.BottomCenter: // bottom center
						case ContentAlignment.BottomRight: // bottom right

							return ContentAlignment.BottomCenter; // bottom center
					}
					break;
				case TextImageRelation.ImageBeforeText: // Image left, Text right
				case TextImageRelation.TextBeforeImage: // Text left, Image right

					switch (align)
					{
						case ContentAlignment.TopLeft: // top left
						case ContentAlignment.MiddleLeft: // middle left
						case ContentAlignment.BottomLeft: // bottom left

							return ContentAlignment.MiddleLeft; // middle left

						case ContentAlignment.TopRight: // top right
						case ContentAlignment.MiddleRight: // middle right
						case ContentAlignment.BottomRight: // bottom right

							return ContentAlignment.MiddleRight; // middle right
					}

					break;
			}

			return ContentAlignment.MiddleCenter; // middle center
		}

		[SuppressMessage("", "CA1502")]
		internal static TextImageRelation OppositeRelation(TextImageRelation relation)
		{
			switch (relation)
			{
				case TextImageRelation.ImageAboveText:
					relation = TextImageRelation.TextAboveImage; break;
				case TextImageRelation.TextAboveImage:
					relation = TextImageRelation.ImageAboveText; break;
				case TextImageRelation.ImageBeforeText:
					relation = TextImageRelation.TextBeforeImage; break;
				case TextImageRelation.TextBeforeImage:
					relation = TextImageRelation.ImageBeforeText; break;
			}

			return relation;
		}

		internal static void SplitRegion(Rectangle bounds, Size specifiedContent, AnchorStyles region1Align, out Rectangle region1, out Rectangle region2)
		{
			region1 = region2 = bounds;

			switch (region1Align)
			{
				case (AnchorStyles.Top):
					region1.Height = specifiedContent.Height;
					region2.Y += specifiedContent.Height;
					region2.Height -= specifiedContent.Height;
					break;

				case (AnchorStyles.Bottom):
					region1.Y += bounds.Height - specifiedContent.Height;
					region1.Height = specifiedContent.Height;
					region2.Height -= specifiedContent.Height;
					break;

				case (AnchorStyles.Left):
					region1.Width = specifiedContent.Width;
					region2.X += specifiedContent.Width;
					region2.Width -= specifiedContent.Width;
					break;

				case AnchorStyles.Right:

					region1.X += bounds.Width - specifiedContent.Width;
					region1.Width = specifiedContent.Width;
					region2.Width -= specifiedContent.Width;
					break;
			}
		}

		internal static void ExpandRegionsToFillBounds(Rectangle bounds, AnchorStyles region1Align, ref Rectangle region1, ref Rectangle region2)
		{
			switch (region1Align)
			{
				case (AnchorStyles.Top):

					region1 = SubstituteSpecifiedBounds(bounds, region1, AnchorStyles.Bottom);
					region2 = SubstituteSpecifiedBounds(bounds, region2, AnchorStyles.Top);

					break;

				case (AnchorStyles.Bottom):

					region1 = SubstituteSpecifiedBounds(bounds, region1, AnchorStyles.Top);
					region2 = SubstituteSpecifiedBounds(bounds, region2, AnchorStyles.Bottom);

					break;

				case (AnchorStyles.Left):

					region1 = SubstituteSpecifiedBounds(bounds, region1, AnchorStyles.Right);
					region2 = SubstituteSpecifiedBounds(bounds, region2, AnchorStyles.Left);
					break;

				case (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left):
				case (AnchorStyles.Bottom | AnchorStyles.Left):
				case (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right):
				case (AnchorStyles.Bottom | AnchorStyles.Right):
				case (AnchorStyles.Top | AnchorStyles.Bottom):
				case (AnchorStyles.Top | AnchorStyles.Left):

					break;

				case AnchorStyles.Right:

					region1 = SubstituteSpecifiedBounds(bounds, region1, AnchorStyles.Left);
					region2 = SubstituteSpecifiedBounds(bounds, region2, AnchorStyles.Right);
					break;
			}
		}

		private static Rectangle SubstituteSpecifiedBounds(Rectangle originalBounds, Rectangle substitutionBounds, AnchorStyles specified)
		{
			var left = ((specified & AnchorStyles.Left) != 0) ? substitutionBounds.Left : originalBounds.Left;
			var top = ((specified & AnchorStyles.Top) != 0) ? substitutionBounds.Top : originalBounds.Top;
			var right = ((specified & AnchorStyles.Right) != 0) ? substitutionBounds.Right : originalBounds.Right;
			var bottom = ((specified & AnchorStyles.Bottom) != 0) ? substitutionBounds.Bottom : originalBounds.Bottom;

			return Rectangle.FromLTRB(left, top, right, bottom);
		}

		internal static void LayoutTextAndImage(Rectangle rc, string text, ContentAlignment textAlign,
			TextFormatFlags flags, Font font, ContentAlignment imageAlign, Size imageSize, TextImageRelation relation, bool verticalText, 
			bool compatibleRendering, out Rectangle rcText, out Rectangle rcImage)
		{
			Size textSize;

			if (imageSize.IsEmpty || string.IsNullOrEmpty(text) || TextImageRelation.Overlay.Equals(relation))
			{
				textSize = GetTextSize(rc.Size, text, font, flags, verticalText, compatibleRendering);
				rcImage = Align(imageSize, rc, imageAlign);
				rcText = Align(textSize, rc, textAlign);
				return;
			}
			bool iconBeforeText = relation == TextImageRelation.TextAboveImage
										|| relation == TextImageRelation.ImageAboveText;

			var textBlockSize = rc.Size;

			if (iconBeforeText)
			{
				textBlockSize.Height -= imageSize.Height;
			}
			else
			{
				textBlockSize.Width -= imageSize.Width;
			}

			textSize = GetTextSize(textBlockSize, text, font, flags, verticalText, compatibleRendering);

			var rWhole = rc;
			var szGroup = textSize;
			if (iconBeforeText)
			{
				szGroup.Width = Math.Max(szGroup.Width, imageSize.Width);
				szGroup.Height += imageSize.Height;
			}
			else
			{
				szGroup.Width += imageSize.Width;
				szGroup.Height = Math.Max(szGroup.Height, imageSize.Height);
			}

			rWhole.Size = new Size(Math.Max(rWhole.Width, szGroup.Width), Math.Max(rWhole.Height, szGroup.Height));


			var imageAlignAdjusted = AdjustAlignment(relation, imageAlign);
			var groupAlignment = Align(szGroup, rWhole, imageAlignAdjusted);
			SplitRegion(groupAlignment, imageSize, (AnchorStyles)relation, out rcImage, out rcText);
			ExpandRegionsToFillBounds(rWhole, (AnchorStyles)relation, ref rcImage, ref rcText);

			rcImage = Align(imageSize, rcImage, imageAlign);
			rcText = Align(textSize, rcText, textAlign);
		}

		private static Size FlipSize(Size size)
		{
			var h = size.Width;
			size.Width = size.Height;
			size.Height = h;

			return size;
		}
	}
}
