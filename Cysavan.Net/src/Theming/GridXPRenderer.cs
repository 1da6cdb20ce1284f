/*
 * Paints headers and row selectors with the operating system's visual styles when they are
 * supported, and otherwise with a flat button and a raised inner border. Header renderers are
 * created once per instance and reused. An element that fails to create stays null, which sends
 * drawing to the fallback. Row selectors are drawn by painting a header image into a bitmap with
 * swapped sides and rotating it a quarter turn, so the horizontal header look fits a vertical
 * strip.
 */
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Cysavan.Net.Ui;
using Appearance = Cysavan.Net.Ui.Appearance;


namespace Cysavan.Net.Theming
{
	public class GridXPRenderer : IGridRenderer
	{
		public GridXPRenderer(Grid.ThemeAppearance appearance)
		{
			_appearance = appearance;
		}

		public Grid.ThemeAppearance Appearance
		{
			get
			{
				return _appearance;
			}
		}

		public void DrawColumnBackground(Grid grid, Appearance appearance, ElementState state, 
			Rectangle visibleBounds, Rectangle virtualBounds, Graphics graphics)
		{
			VisualStyleRenderer renderer = null;

			if (VisualStyleRenderer.IsSupported)
			{
				// Pressed styling is used for Active, hot for Hover and normal for every other
				// state.
				CreateRenderers();
				switch (state)
				{
					case ElementState.Active:
					renderer = _pressedColumnRenderer;
					break;

					case ElementState.Hover:
					renderer = _hotColumnRenderer;
					break;

					default:
					renderer = _normalColumnRenderer;
					break;
				}
			}

			if (renderer != null)
			{
				// Styled drawing covers the full virtual bounds, while the fallback uses only the
				// visible bounds and skips empty ones.
				renderer.DrawBackground(graphics, virtualBounds);
			}
			else if (visibleBounds.Width > 0 && visibleBounds.Height > 0)
			{
				ControlPaint.DrawButton(graphics, visibleBounds, ButtonState.Flat);
				ControlPaint.DrawBorder3D(graphics, visibleBounds, Border3DStyle.RaisedInner);
			}
		}

		public void DrawRowSelectorBackground(Grid grid, Appearance appearance, ElementState state, 
			Rectangle bounds, Graphics graphics)
		{
			CreateRenderers();
			if (_rowSelectorRenderer != null && VisualStyleRenderer.IsSupported && bounds.Width > 0 && bounds.Height > 0)
			{
				VisualStyleRenderer destRenderer;
				switch (state)
				{
					case ElementState.Hover:
					destRenderer = _hotColumnRenderer;
					break;

					default:
					destRenderer = _rowSelectorRenderer;
					break;
				}

				// Example: a 40x20 selector needs a 20x40 bitmap; after Rotate270 it is 40x20
				// again and is drawn at the selector's origin.
				using (Bitmap bitmap = new Bitmap(bounds.Height, bounds.Width))
				{
					using (Graphics bitmapGraph = Graphics.FromImage(bitmap))
					{
						destRenderer.DrawBackground(bitmapGraph, new Rectangle(0, 0, bounds.Height, bounds.Width));
						bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
						graphics.DrawImage(bitmap, bounds.X, bounds.Y);
					}
				}
			}
			else if(bounds.Width > 0 && bounds.Height > 0)
			{
				ControlPaint.DrawButton(graphics, bounds, ButtonState.Flat);
				ControlPaint.DrawBorder3D(graphics, bounds, Border3DStyle.RaisedInner);
			}
		}

		private void CreateRenderers()
		{
			// While visual styles are unsupported, _created stays false, so creation is tried
			// again on the next call.
			if (_created == false && VisualStyleRenderer.IsSupported)
			{
				_hotColumnRenderer = CreateRenderer(VisualStyleElement.Header.Item.Hot);
				_normalColumnRenderer = CreateRenderer(VisualStyleElement.Header.Item.Normal);
				_pressedColumnRenderer = CreateRenderer(VisualStyleElement.Header.Item.Pressed);
				_rowSelectorRenderer = CreateRenderer(VisualStyleElement.Header.Item.Normal);
				_created = true;
			}
		}

		private static VisualStyleRenderer CreateRenderer(VisualStyleElement vse)
		{
			try
			{
				// The constructor throws for elements the current theme does not define; null is
				// returned instead.
				return new VisualStyleRenderer(vse);
			}
			catch
			{
				return null;
			}
		}

		public IGridRenderer Clone()
		{
			return new GridXPRenderer(new Grid.ThemeAppearance(Appearance));
		}

		private readonly Grid.ThemeAppearance _appearance;
		private bool _created;
		private VisualStyleRenderer _hotColumnRenderer;
		private VisualStyleRenderer _normalColumnRenderer;
		private VisualStyleRenderer _pressedColumnRenderer;
		private VisualStyleRenderer _rowSelectorRenderer;
	}
}
