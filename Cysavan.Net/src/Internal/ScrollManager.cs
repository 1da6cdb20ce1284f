using System;
using System.Windows.Forms;

using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Keeps the grid's scroll positions and ranges and shows them on the window's own scroll
	/// bars. Vertical positions count rows, horizontal positions count pixels. A range is set as
	/// (position, max, page size) like a Win32 scroll bar, so the largest position is
	/// max - page size + 1. Between BeginUpdate and EndUpdate the scroll bars are not touched.
	/// </summary>
	internal sealed class ScrollManager : IScrollManager
	{
		private const int SB_HORZ = 0;
		private const int SB_VERT = 1;
		private const int SIF_RANGE = 0x0001;
		private const int SIF_PAGE = 0x0002;
		private const int SIF_POS = 0x0004;
		private const int SIF_TRACKPOS = 0x0010;

		/// <summary>
		/// Pixels moved by one horizontal line step.
		/// </summary>
		private const int LineWidth = 16;

		private readonly Grid _grid;
		private readonly Bar _horizontal = new Bar(SB_HORZ);
		private readonly Bar _vertical = new Bar(SB_VERT);
		private int _updateCount;

		public ScrollManager(Grid grid)
		{
			_grid = grid;
		}

		public event EventHandler<ScrollChangeEventArgs> HorizontalScrollChanged;

		public event EventHandler<ScrollChangeEventArgs> VerticalScrollChanged;

		public int HorizontalPosition
		{
			get { return _horizontal.Position; }
			set { SetPosition(_horizontal, value); }
		}

		public int VerticalPosition
		{
			get { return _vertical.Position; }
			set { SetPosition(_vertical, value); }
		}

		public int HorizontalMaxRange
		{
			get { return _horizontal.Max; }
		}

		public int HorizontalPageSize
		{
			get { return _horizontal.Page; }
		}

		public int VerticalMaxRange
		{
			get { return _vertical.Max; }
		}

		/// <summary>
		/// True between BeginUpdate and the matching EndUpdate.
		/// </summary>
		public bool IsLocked
		{
			get { return _updateCount > 0; }
		}

		public void BeginUpdate()
		{
			_updateCount++;
		}

		/// <summary>
		/// Ends one BeginUpdate. The last one shows the ranges on the scroll bars and lets the
		/// scrollable layout recount the vertical range, since rows shown below the page while
		/// locked did not update it.
		/// </summary>
		public void EndUpdate()
		{
			if (_updateCount > 0 && --_updateCount == 0)
			{
				Apply(_horizontal, true);
				_grid._impl.GridLayout.ScrollableLayout.RebuildCache();
			}
		}

		/// <summary>
		/// Shows the kept ranges and positions again, after the window handle has been recreated.
		/// </summary>
		public void Reset()
		{
			Apply(_horizontal, true);
			Apply(_vertical, true);
		}

		public void SetHorizontalScroll(int position, int max, int pageSize)
		{
			SetScroll(_horizontal, position, max, pageSize, true);
		}

		public void SetVerticalScroll(int position, int max, int pageSize, bool redraw)
		{
			SetScroll(_vertical, position, max, pageSize, redraw);
		}

		/// <summary>
		/// Handles WM_HSCROLL sent by the grid's horizontal scroll bar.
		/// </summary>
		public void OnHScrollMessage(ref Message m)
		{
			OnScrollMessage(_horizontal, ScrollOrientation.HorizontalScroll, LineWidth, ref m);
		}

		/// <summary>
		/// Handles WM_VSCROLL sent by the grid's vertical scroll bar.
		/// </summary>
		public void OnVScrollMessage(ref Message m)
		{
			OnScrollMessage(_vertical, ScrollOrientation.VerticalScroll, 1, ref m);
		}

		private void OnScrollMessage(Bar bar, ScrollOrientation orientation, int line, ref Message m)
		{
			int code = (int)m.WParam.ToInt64();
			int oldPosition = bar.Position;
			int position = oldPosition;
			switch (code & 0xffff)
			{
				case (int)SB.LINEUP:
					position -= line;
					break;
				case (int)SB.LINEDOWN:
					position += line;
					break;
				case (int)SB.PAGEUP:
					position -= Math.Max(1, bar.Page);
					break;
				case (int)SB.PAGEDOWN:
					position += Math.Max(1, bar.Page);
					break;
				case (int)SB.THUMBPOSITION:
				case (int)SB.THUMBTRACK:
					// The 32-bit track position; the high word of wParam holds only 16 bits.
					var info = new SafeNativeMethods.SCROLLINFO();
					info.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(SafeNativeMethods.SCROLLINFO));
					info.fMask = SIF_TRACKPOS;
					position = SafeNativeMethods.GetScrollInfo(_grid.Handle, bar.Id, ref info) ? info.nTrackPos : (code >> 16) & 0xffff;
					break;
				case (int)SB.TOP:
					position = 0;
					break;
				case (int)SB.BOTTOM:
					position = bar.MaxPosition;
					break;
			}
			SetPosition(bar, position);
			_grid._impl.FireScrollEvent(orientation, code, oldPosition, bar.Position);
		}

		private void SetScroll(Bar bar, int position, int max, int pageSize, bool redraw)
		{
			int oldPosition = bar.Position;
			bar.Max = max;
			bar.Page = pageSize;
			bar.Position = bar.Clamp(position);
			Apply(bar, redraw);
			if (oldPosition != bar.Position)
			{
				OnScrollChanged(bar, oldPosition);
			}
		}

		private void SetPosition(Bar bar, int position)
		{
			int oldPosition = bar.Position;
			bar.Position = bar.Clamp(position);
			if (oldPosition != bar.Position)
			{
				Apply(bar, true);
				OnScrollChanged(bar, oldPosition);
			}
		}

		private void OnScrollChanged(Bar bar, int oldPosition)
		{
			var handler = bar == _horizontal ? HorizontalScrollChanged : VerticalScrollChanged;
			if (handler != null)
			{
				handler(this, new ScrollChangeEventArgs(bar.Position, oldPosition, this));
			}
		}

		/// <summary>
		/// Puts range, page and position on the scroll bar; Windows hides the bar when the page
		/// covers the whole range.
		/// </summary>
		private void Apply(Bar bar, bool redraw)
		{
			if (IsLocked || _grid.IsDisposed || _grid.Disposing)
			{
				return;
			}
			var info = new SafeNativeMethods.SCROLLINFO();
			info.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(SafeNativeMethods.SCROLLINFO));
			info.fMask = SIF_RANGE | SIF_PAGE | SIF_POS;
			info.nMin = 0;
			info.nMax = Math.Max(0, bar.Max);
			info.nPage = Math.Max(0, bar.Page);
			info.nPos = bar.Position;
			SafeNativeMethods.SetScrollInfo(_grid.Handle, bar.Id, ref info, redraw);
		}

		private sealed class Bar
		{
			public readonly int Id;
			public int Position;
			public int Max;
			public int Page;

			public Bar(int id)
			{
				Id = id;
			}

			public int MaxPosition
			{
				get { return Math.Max(0, Max - Math.Max(Page - 1, 0)); }
			}

			public int Clamp(int position)
			{
				return Math.Max(0, Math.Min(MaxPosition, position));
			}
		}
	}
}
