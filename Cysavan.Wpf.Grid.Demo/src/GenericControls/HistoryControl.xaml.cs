/*
 * Draws the values of Source as a connected line chart, newest first from the right edge leftward,
 * scaled so the largest value touches the top and the smallest the bottom. Setting Source runs the
 * coercion callback, which invalidates measure. The next measure pass then invalidates the visual,
 * so OnRender redraws with the new list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cysavan.Wpf.Grid.Demo.GenericControls
{
	/// <summary> Interaction logic for <see cref="HistoryControl"/>.xaml </summary>
	public partial class HistoryControl : UserControl
	{
		public static readonly DependencyProperty QuoteCountProperty = DependencyProperty.Register("QuoteCount", typeof(int), typeof(HistoryControl), new FrameworkPropertyMetadata(40));

		public int QuoteCount
		{
			get
			{
				return (int) GetValue(QuoteCountProperty);
			}
			set
			{
				SetValue(QuoteCountProperty, value);
			}
		}

		/// <summary>Constructs new instance</summary>
		public HistoryControl()
		{
			InitializeComponent();
		}

		public static readonly DependencyProperty SourceProperty =
			DependencyProperty.Register("Source", typeof (IList), typeof (HistoryControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, null, OnCoerceSource));

		/// <summary>
		/// Gets or sets value of the of source property
		/// </summary>
		public IList Source
		{
			get
			{
				return (IList) GetValue(SourceProperty);
			}
			set
			{
				SetValue(SourceProperty, value);
			}
		}

		private static object OnCoerceSource(DependencyObject d, object value)
		{
			var source = (HistoryControl) d;

			source.InvalidateMeasure();

			return value;
		}

		protected override Size MeasureOverride(Size constraint)
		{
			constraint = base.MeasureOverride(constraint);

			InvalidateVisual();

			return constraint;
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			// Any IList that is not an IList<double> draws nothing at all.
			var quotes = Source as IList<double>;

			if (quotes != null)
			{
				double? min = null, max = null;

				foreach (var quote in quotes)
				{
					min = !min.HasValue ? quote : Math.Min(min.Value, quote);
					max = !max.HasValue ? quote : Math.Max(max.Value, quote);
				}

				var geometry = new PathGeometry();

				Size rect = RenderSize;

				// An empty list or a single value leaves the geometry empty, because a segment
				// needs two points.
				if (min.HasValue && quotes.Count > 1)
				{
					for (var i = 0; i < QuoteCount; i++)
					{
						if (i < quotes.Count - 1)
						{
							var cur = quotes[i];
							var next = quotes[i + 1];

							// Points are spaced by QuoteCount, not by the list length. Width 390
							// and QuoteCount 40 give steps of 10, so index 0 sits at x=390 and
							// index 1 at x=380. Values beyond QuoteCount are not drawn.
							var curIndex = rect.Width - rect.Width * i / (QuoteCount - 1);
							var nextIndex = rect.Width - rect.Width * (i + 1) / (QuoteCount - 1);

							// Y grows downward, so the maximum maps to 0 and the minimum to the
							// full height. With min 10, max 20 and height 100, a value of 15 lands
							// at 50. A flat series is drawn across the middle.
							var curPerc = max.Value > min.Value ? (max.Value - cur) / (max.Value - min.Value) : 0.5;
							var nextPerc = max.Value > min.Value ? (max.Value - next) / (max.Value - min.Value) : 0.5;

							var curOff = curPerc * rect.Height;
							var nextOff = nextPerc * rect.Height;

							geometry.AddGeometry(new LineGeometry(new Point(curIndex, curOff), new Point(nextIndex, nextOff)));
						}
					}
				}

				// The stroke uses Foreground and the fill uses Background.
				var pen = new Pen(Foreground, 1.0);

				drawingContext.DrawGeometry(Background, pen, geometry);
			}
		}
	}
}
