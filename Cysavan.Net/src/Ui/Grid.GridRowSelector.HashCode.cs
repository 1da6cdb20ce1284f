/*
 * Builds the hash by folding in the appearance (0 when null), visibility, width and resizability
 * one at a time, multiplying the running value by 397 before each XOR.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Cysavan.Net.Ui
{
	public partial class Grid: Control, ISupportInitialize
	{
		/// <summary>
		/// Represents the grid row selector.
		/// </summary>
		public sealed partial class GridRowSelector
		{
			public override int GetHashCode()
			{
				int hashCode = _appearance != null ? _appearance.GetHashCode() : 0;
				hashCode = (hashCode * 397) ^ _rowSelectorVisible.GetHashCode();
				hashCode = (hashCode * 397) ^ _rowSelectorWidth;
				hashCode = (hashCode * 397) ^ _resizable.GetHashCode();
				return hashCode;
			}
		}
	}
}
