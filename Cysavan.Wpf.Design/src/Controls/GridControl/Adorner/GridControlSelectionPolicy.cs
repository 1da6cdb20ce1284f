using System.Collections.Generic;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.Policies;

namespace Cysavan.Wpf.Design.Controls.GridControl.Adorner
{
	#region GridControlSelectionPolicy class

	/// <summary>
	/// Gives the grid adorner the grid control that is selected or that holds the selected item
	/// (a header or column in its markup), so the adorner stays while a part of the grid is selected.
	/// </summary>
	class GridControlSelectionPolicy : SelectionPolicy
	{
		protected override IEnumerable<ModelItem> GetPolicyItems(Selection selection)
		{
			ModelItem item = selection.PrimarySelection;
			while (item != null && !typeof(Cysavan.Wpf.Controls.GridControl).IsAssignableFrom(item.ItemType))
				item = item.Parent;

			if (item != null)
				yield return item;
		}
	}

	#endregion // GridControlSelectionPolicy class
}
