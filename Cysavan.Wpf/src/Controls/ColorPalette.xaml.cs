/*
 * Picks a color from a two-dimensional saturation/brightness field for a fixed hue taken from
 * PaletteColor, and exposes the pick through the read-only SelectedColor. Mouse input goes through
 * UpdateMarkerPosition, which clamps the point, moves the marker, converts the point to saturation
 * and brightness, and raises SelectedColorChanged. Setting Saturation or Brightness from outside
 * runs the change callbacks, which recompute SelectedColor and move the marker. The shared
 * _internalChanging flag stops those callbacks from acting while the control writes the properties
 * itself.
 */
#region Using Index

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Cysavan.Wpf.Internal;

#endregion

namespace Cysavan.Wpf.Controls
{
	/// <summary/>
	[DesignTimeVisible(false)]
	public partial class ColorPalette : UserControl
	{
		#region Public Fields

		/// <summary/>
		public static readonly DependencyProperty PaletteColorProperty = 
			DependencyProperty.Register("PaletteColor", typeof(Color), typeof(ColorPalette));

		/// <summary/>
		public static readonly DependencyProperty SaturationProperty = 
			DependencyProperty.Register("Saturation", typeof(double), typeof(ColorPalette), new PropertyMetadata(OnSaturationChanged));

		/// <summary/>
		public static readonly DependencyProperty BrightnessProperty =
			DependencyProperty.Register("Brightness", typeof(double), typeof(ColorPalette), new PropertyMetadata(OnBrightnessChanged));

		/// <summary/>
		internal static readonly DependencyPropertyKey SelectedColorPropertyKey = 
			DependencyProperty.RegisterReadOnly("SelectedColor", typeof(Color), typeof(ColorPalette), new PropertyMetadata());

		/// <summary/>
		public static readonly DependencyProperty SelectedColorProperty = 
			SelectedColorPropertyKey.DependencyProperty;

		/// <summary/>
		public static readonly RoutedEvent SelectedColorChangedEvent = 
			EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ColorPalette));

		/// <summary/>
		public static readonly DependencyProperty PaletteOpacityProperty = 
			DependencyProperty.Register("PaletteOpacity", typeof(double), typeof(ColorPalette));

		#endregion

		#region Private Fields

		/// <summary>
		/// True while this control holds mouse capture from a press, so a later move or release
		/// knows whether there is capture to release.
		/// </summary>
		private bool _captured;
		/// <summary>
		/// While true, the Saturation and Brightness change callbacks do nothing.
		/// </summary>
		private bool _internalChanging;
		/// <summary>
		/// Given to the marker element in the constructor; its X and Y are pixel offsets within
		/// this control.
		/// </summary>
		private readonly TranslateTransform _markerTransform = new TranslateTransform();
		/// <summary>
		/// Time of the last accepted drag write, so a drag makes at most one saturation/brightness
		/// write per 30 ms.
		/// </summary>
		private DateTime _lastDragUpdate = DateTime.UtcNow;

		#endregion

		#region Construction

		/// <summary/>
		public ColorPalette()
		{
			InitializeComponent();

			// Has to follow InitializeComponent, which creates PART_ColorMarker from the markup.
			PART_ColorMarker.RenderTransform = _markerTransform;
		}

		#endregion

		#region Public Properties

		/// <summary/>
		public Color PaletteColor
		{
			get { return (Color) GetValue(PaletteColorProperty); }
			set { SetValue(PaletteColorProperty, value); }
		}

		/// <summary/>
		public double Saturation
		{
			get { return (double) GetValue(SaturationProperty); }
			set { SetValue(SaturationProperty, value); }
		}

		private static void OnSaturationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var colorPalette = (ColorPalette)d;
			// Skips the recompute when the drag path wrote the value, because that path sets
			// SelectedColor itself.
			if (colorPalette._internalChanging == false)
			{
				colorPalette._internalChanging = true;

				colorPalette.SelectedColor =
					ColorUtilities.HsvToRgb(ColorUtilities.GetHue(colorPalette.PaletteColor), colorPalette.Saturation, colorPalette.Brightness);

				colorPalette.UpdateMarkerLocation();

				colorPalette._internalChanging = false;
			}
		}

		/// <summary/>
		public double Brightness
		{
			get { return (double) GetValue(BrightnessProperty); }
			set { SetValue(BrightnessProperty, value); }
		}

		private static void OnBrightnessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var colorPalette = (ColorPalette)d;
			if (colorPalette._internalChanging == false)
			{
				colorPalette._internalChanging = true;

				colorPalette.SelectedColor =
					ColorUtilities.HsvToRgb(ColorUtilities.GetHue(colorPalette.PaletteColor), colorPalette.Saturation, colorPalette.Brightness);

				colorPalette.UpdateMarkerLocation();

				colorPalette._internalChanging = false;
			}
		}

		/// <summary/>
		public Color SelectedColor
		{
			get { return (Color) GetValue(SelectedColorProperty); }
			private set { SetValue(SelectedColorPropertyKey, value); }
		}
		 
		/// <summary/>
		public event RoutedEventHandler SelectedColorChanged
		{
			add { AddHandler(SelectedColorChangedEvent, value); }
			remove { RemoveHandler(SelectedColorChangedEvent, value); }
		}

		/// <summary/>
		public double PaletteOpacity
		{
			get { return (double) GetValue(PaletteOpacityProperty); }
			set { SetValue(PaletteOpacityProperty, value); }
		}

		#endregion

		#region Private Methods

		private void UpdateMarkerLocation()
		{
			// Saturation runs left to right and brightness is inverted top to bottom; for a
			// 200x100 control, saturation 0.5 and brightness 0.25 put the marker at (100, 75).
			var p = new Point(Saturation, 1 - Brightness);
			p.X = p.X * ActualWidth;
			p.Y = p.Y * ActualHeight;

			_markerTransform.X = p.X;
			_markerTransform.Y = p.Y;
		}

		private void UpdateMarkerPosition(Point p)
		{
			// Clamps the point to the control's bounds, so dragging outside still gives values
			// from 0 to 1; (250, -10) in a 200x100 control becomes (200, 0), which is saturation 1
			// and brightness 1.
			if (p.X > ActualWidth)
			{
				p.X = ActualWidth;
			}
			else if (p.X < 0)
			{
				p.X = 0;
			}
			if (p.Y > ActualHeight)
			{
				p.Y = ActualHeight;
			}
			else if (p.Y < 0)
			{
				p.Y = 0;
			}

			_markerTransform.X = p.X;
			_markerTransform.Y = p.Y;

			p.X = p.X / ActualWidth;
			p.Y = p.Y / ActualHeight;

			SetSaturationBrightnass(p.X, 1 - p.Y);
			
			// Handlers of the event run with the flag set, so any Saturation or Brightness they
			// assign does not run the recompute.
			_internalChanging = true;
			RaiseEvent(new RoutedEventArgs(SelectedColorChangedEvent));
			_internalChanging = false;
		}

		private void SetSaturationBrightnass(double saturation, double brightness)
		{
			// Blocks the change callbacks so the drag alone decides SelectedColor, and the marker
			// stays at the mouse position.
			_internalChanging = true;
			// A write within 30 ms of the last accepted one leaves Saturation and Brightness
			// unchanged, so SelectedColor below comes from the previous stored values.
			if (DateTime.UtcNow - _lastDragUpdate > TimeSpan.FromMilliseconds(30))
			{
				_lastDragUpdate = DateTime.UtcNow;
				SetValue(SaturationProperty, saturation);
				SetValue(BrightnessProperty, brightness);
			}
			_internalChanging = false;
			SelectedColor = ColorUtilities.HsvToRgb(ColorUtilities.GetHue(PaletteColor), Saturation, Brightness);
		}

		#endregion

		#region Protected Methods

		/// <summary/>
		protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseDown(e);

			// Any button press moves the marker to the point, then capture keeps moves outside the
			// control coming here.
			UpdateMarkerPosition(e.GetPosition(this));
			CaptureMouse();
			_captured = true;
		}

		/// <summary/>
		protected override void OnPreviewMouseMove(MouseEventArgs e)
		{
			base.OnPreviewMouseMove(e);

			if (e.LeftButton == MouseButtonState.Pressed)
			{
				UpdateMarkerPosition(e.GetPosition(this));
				return;
			}

			// Releases capture left over when the left button is no longer down.
			if (_captured == true)
			{
				ReleaseMouseCapture();
				_captured = false;
			}
		}
	
		/// <summary/>
		protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseUp(e);

			if (_captured == true)
			{
				// Resets the throttle time so the release commits the final marker position even
				// if the last move fell inside the 30 ms window.
				_lastDragUpdate = DateTime.MinValue;
				UpdateMarkerPosition(new Point(_markerTransform.X, _markerTransform.Y));
				ReleaseMouseCapture();
				_captured = false;
			}
		}

		/// <summary/>
		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			base.OnRenderSizeChanged(sizeInfo);

			// Keeps the marker at the same saturation and brightness after a resize.
			UpdateMarkerLocation();
		}

		#endregion
	}
}
