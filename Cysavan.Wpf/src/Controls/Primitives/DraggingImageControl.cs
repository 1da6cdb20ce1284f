/*
 * Draws one of several embedded icons, centred, in a WPF control that ignores the mouse, or draws
 * an up arrow and a down arrow stacked. Each instance converts the resource bitmaps into frozen
 * WPF images when it is built. Setting Image picks what OnRender draws. ImageSize reports the
 * space that choice needs, using the same mapping from ImageType to bitmap as OnRender.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cysavan.Wpf.Properties;

namespace Cysavan.Wpf.Controls.Primitives
{
	[DesignTimeVisible(false)]
	class DraggingImageControl : BasePrimitiveControl
	{
		static DraggingImageControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(DraggingImageControl), new FrameworkPropertyMetadata(typeof(DraggingImageControl)));
		}
		private readonly BitmapSource _arrowLeft = CreateBitmapSource(CommonResources.arrow_left);
		private readonly BitmapSource _arrowRight = CreateBitmapSource(CommonResources.arrow_right);
		private readonly BitmapSource _arrowUp = CreateBitmapSource(CommonResources.arrow_up);
		private readonly BitmapSource _arrowDown = CreateBitmapSource(CommonResources.arrow_down);
		private readonly BitmapSource _imageDelete = CreateBitmapSource(CommonResources.icon_delete);

		[DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr hObject);

		private static BitmapSource CreateBitmapSource(System.Drawing.Bitmap bitmap)
		{
			// GetHbitmap creates a GDI handle that the caller owns; the finally block frees it
			// with DeleteObject even when the conversion throws, so no GDI handle leaks.
			IntPtr hBitmap = bitmap.GetHbitmap();
			try
			{
				return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			}
			finally
			{
				DeleteObject(hBitmap);
			}
		}

		public DraggingImageControl()
		{
			// Freezing makes the bitmaps read-only, which lets WPF share them and use them from
			// other threads.
			_arrowLeft.Freeze();
			_arrowRight.Freeze();
			_arrowUp.Freeze();
			_arrowDown.Freeze();
			_imageDelete.Freeze();

			// The overlay takes no hit tests, so mouse input passes through to the elements under
			// it.
			IsHitTestVisible = false;
		}
		protected override void OnRender(DrawingContext drawingContext)
		{
			// Skips drawing while the control has no size yet.
			if (ActualWidth > 0 && ActualHeight > 0)
			{
				ImageSource imageSource = null;
				switch (_imageType)
				{
					case ImageType.ArrowLeft:
						imageSource = _arrowLeft;
						break;
					case ImageType.ArrowRight:
						imageSource = _arrowRight;
						break;
					case ImageType.ArrowUp:
						imageSource = _arrowUp;
						break;
					case ImageType.ArrowDown:
						imageSource = _arrowDown;
						break;
					case ImageType.ImageDelete:
						imageSource = _imageDelete;
						break;
				}
				if (imageSource != null && imageSource.Width > 0 && imageSource.Height > 0)
				{
					// Centres the image: with ActualWidth 40 and a 16-wide image, x is (40 - 16) /
					// 2 = 12.
					drawingContext.DrawImage(imageSource, new Rect((ActualWidth - imageSource.Width) / 2, (ActualHeight - imageSource.Height) / 2, imageSource.Width, imageSource.Height));
					return;
				}
				// ArrowUpDown maps to no single image in the switch above, so it reaches this
				// branch: the down arrow is drawn at the top and the up arrow at the bottom edge.
				if (Equals(_imageType, ImageType.ArrowUpDown))
				{
					drawingContext.DrawImage(_arrowUp, new Rect((ActualWidth - _arrowUp.Width) / 2, ActualHeight - _arrowDown.Height, _arrowUp.Width, _arrowUp.Height));
					drawingContext.DrawImage(_arrowDown, new Rect((ActualWidth - _arrowDown.Width) / 2, 0, _arrowDown.Width, _arrowDown.Height));
				}
			}
		}
		public enum ImageType
		{
			None,
			ArrowLeft,
			ArrowRight,
			ArrowUp,
			ArrowDown,
			ArrowUpDown,
			ImageDelete
		}
		private ImageType _imageType;
		public ImageType Image
		{
			get { return _imageType; }
			set
			{
				if (!Equals(_imageType, value))
					_imageType = value;
				Invalidate();
			}
		}

		public Size ImageSize
		{
			get
			{
				ImageSource imageSource = null;
				switch (_imageType)
				{
					case ImageType.ArrowLeft:
						imageSource = _arrowLeft;
						break;
					case ImageType.ArrowRight:
						imageSource = _arrowRight;
						break;
					case ImageType.ArrowUp:
						imageSource = _arrowUp;
						break;
					case ImageType.ArrowDown:
						imageSource = _arrowDown;
						break;
					case ImageType.ImageDelete:
						imageSource = _imageDelete;
						break;
				}
				if (imageSource != null)
					return new Size(imageSource.Width, imageSource.Height);
				if (Equals(_imageType, ImageType.ArrowUpDown))
					return new Size(Math.Max(_arrowUp.Width, _arrowDown.Width), _arrowUp.Height + _arrowDown.Height);
				// None yields an empty Size of 0 by 0.
				return new Size();
			}
		}
	}
}
