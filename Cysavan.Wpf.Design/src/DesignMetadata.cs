using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Metadata;
using Cysavan.Wpf.Design.Controls.GridControl.Adorner;

[assembly: ProvideMetadata(typeof(Cysavan.Wpf.Design.DesignMetadata))]

namespace Cysavan.Wpf.Design
{
	#region DesignMetadata class

	/// <summary>
	/// Hands the designer the design-time features of the grid: the adorner that opens the grid designer.
	/// </summary>
	internal class DesignMetadata : IProvideAttributeTable
	{
		public AttributeTable AttributeTable
		{
			get
			{
				AttributeTableBuilder builder = new AttributeTableBuilder();
				builder.AddCustomAttributes(typeof(Cysavan.Wpf.Controls.GridControl), new FeatureAttribute(typeof(GridControlAdornerProvider)));
				return builder.CreateTable();
			}
		}
	}

	#endregion // DesignMetadata class
}
