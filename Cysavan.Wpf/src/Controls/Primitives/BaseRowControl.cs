/*
 * Abstract base for grid rows, exposing a settable Node, a row-invalidation hook and a read-only
 * visible index.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace Cysavan.Wpf.Controls.Primitives
{
	[DesignTimeVisible (false)]
	public abstract class BaseRowControl : Control
	{
		internal abstract Cysavan.Wpf.Internal.Node Node { get; set; }

		internal abstract void InvalidateRow ();

		internal abstract int VisibleIndex { get; }
	}
}
