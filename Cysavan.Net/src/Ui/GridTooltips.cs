using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
	// ReSharper disable InconsistentNaming
	partial class Grid
	{
		/// <summary>
		/// Provides flexible settings for grid tooltips
		/// </summary>
		[TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]
		public sealed partial class GridTooltips:IDisposable
		{
			#region *** Local Fields ***

			private static readonly Image _defaultCellTooltipImage = Resources.icon_warning;
			private readonly ToolTip _toolTip;
			private readonly Grid _grid;
			Cell _cell;
			Color _cellFrameColor = Color.Orange;
			bool _cellFrameEnabled = true;
			Image _cellMessageImage = _defaultCellTooltipImage;
			ContentAlignment _cellMessageImageAlignment = ContentAlignment.MiddleRight;
			bool _cellMessageImageEnabled = true;
			TimeSpan _tooltipDuration = TimeSpan.FromMilliseconds(10000);
			bool _tooltipEnabled = true;
			Timer _tooltipTimer;
			internal readonly PropertyContainer<string> _cellMessages = new PropertyContainer<string>();

			#endregion

			#region *** Public Constructors ***

			internal GridTooltips(Grid grid)
			{
				_grid = grid;
				_toolTip = new ToolTip();
				_toolTip.AutoSize = true;
				_toolTip.IsBalloon = true;
				_toolTip.Popup += OnTooltipPopup;
				_toolTip.Hide += OnTooltipHide;
				_tooltipTimer = new Timer();
				_tooltipTimer.Tick += (s, a) =>
				{
					if (_cell != null)
						_cell.Invalidate();
					_tooltipTimer.Stop();
				};
			}

			void OnTooltipHide(object sender, TooltipHideEventArgs e)
			{
				if (_cell != null)
					_cell.Invalidate();
			}

			void OnTooltipPopup(object sender, ToolTip.TooltipPopupEventArgs e)
			{
				if (_cell != null)
					_cell.Invalidate();
			}

			#endregion

			#region *** Public Properties ***

			/// <summary>
			/// Specifies whether tooltips are enabled
			/// </summary>
			[Description("Specifies whether tooltips are enabled")]
			[DefaultValue(true)]
			public bool TooltipEnabled
			{
				get { return _tooltipEnabled; }
				set
				{
					_tooltipEnabled = value;
				}
			}

			/// <summary>
			/// Specifies whether the grid can paint a frame around the cell if its tooltip is currently displayed
			/// </summary>
			[Description("Specifies whether the grid can paint a frame around the cell if its tooltip is currently displayed")]
			[DefaultValue(true)]
			public bool CellFrameEnabled
			{
				get { return _cellFrameEnabled; }
				set { _cellFrameEnabled = value; }
			}

			/// <summary>
			/// Cell frame color with tooltip displayed
			/// </summary>
			[Description("Cell frame color with tooltip displayed")]
			[DefaultValue(typeof(Color), "Orange")]
			public Color CellFrameColor
			{
				get { return _cellFrameColor; }
				set { _cellFrameColor = value; }
			}

			/// <summary>
			/// Background color of the tooltip
			/// </summary>
			[Description("Background color of the tooltip")]
			public Color TooltipColor
			{
				get { return _toolTip.BackColor; }
				set { _toolTip.BackColor = value; }
			}

			/// <summary>
			/// Tooltip display time
			/// </summary>
			[DefaultValue(typeof(TimeSpan), "00:00:10")]
			[Description("Tooltip display time")]
			public TimeSpan TooltipDuration
			{
				get { return _tooltipDuration; }
				set { _tooltipDuration = value; }
			}

			/// <summary>
			/// Specifies whether tooltips should be shown in a balloon window
			/// </summary>
			[DefaultValue(true)]
			[Description("Specifies whether tooltips should be shown in a balloon window")]
			public bool IsBalloon
			{
				get { return _toolTip.IsBalloon; }
				set { _toolTip.IsBalloon = value; }
			}

			/// <summary>
			/// Specifies tooltip orientation relative to the cell
			/// </summary>
			[DefaultValue(ContentAlignment.TopRight)]
			[Description("Specifies tooltip orientation relative to the cell")]
			public ContentAlignment Orientation
			{
				get { return _toolTip.Orientation; }
				set { _toolTip.Orientation = value; }
			}
			/// <summary>
			/// Gets the cell which content is currently displayed
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public Cell CurrentCell { get { return _cell; } }
			#endregion
		}
	}
}
