using System.Drawing;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal
{
	/// <summary>
	/// An appearance that reads every value from the appearance its subclass selects at the time
	/// of the read, so a theme change shows without copying values.
	/// </summary>
	internal abstract class AppearanceSelector : Appearance
	{
		/// <summary>
		/// Gets the appearance whose values are read.
		/// </summary>
		protected internal abstract Appearance InternalAppearance { get; }

		public override Color ForeColor
		{
			get { return InternalAppearance.ForeColor; }
		}

		public override Color BackColor
		{
			get { return InternalAppearance.BackColor; }
		}

		public override bool GradientEnabled
		{
			get { return InternalAppearance.GradientEnabled; }
		}

		public override GradientDirection GradientDirection
		{
			get { return InternalAppearance.GradientDirection; }
		}

		public override Color GradientEndBackColor
		{
			get { return InternalAppearance.GradientEndBackColor; }
		}
	}
}
