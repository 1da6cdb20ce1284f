using System.ComponentModel;
using System.Windows;

namespace Cysavan.Wpf.Controls.Primitives
{
	/// <summary>
	/// The strip below the rows. It holds nothing, so it takes no space.
	/// </summary>
	[DesignTimeVisible(false)]
	internal class FooterControl : BasePrimitiveControl
	{
		protected override Size MeasureOverride(Size constraint)
		{
			return new Size();
		}
	}
}
